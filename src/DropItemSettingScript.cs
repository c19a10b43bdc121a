/*
 * Decides what an enemy drops when it dies, then asks the system's DropItemGenerator to spawn it
 * at this object's position. setItemValues must run before popDropItem, because it turns the base
 * values into difficulty-scaled amounts through the owning GroundCharacter and stores the chip id.
 * An N-Chip takes priority over everything else. After that, roomGurder drops every configured
 * item at exact amounts. Otherwise each sub-weapon setting gets a random roll, and if none of
 * those drops, one of coin, soul or weight is chosen. A non-zero value in flag group 0, index 47
 * increases every amount.
 */
using UnityEngine;
using L2MobTask;
using L2SoundManager;
using L2Flag;

public class DropItemSettingScript : MonoBehaviour {

    /// <summary>
    /// One configurable sub-weapon ammo drop. value holds the level-adjusted amount set by
    /// setItemValues.
    /// </summary>
    [System.Serializable]
    public class BulletSettings {
        [Tooltip("サブの種類です。")]
        public DropItemGeneratorScript.SubBltType bltType;
        [Tooltip("ドロップ率")]
        public float dropRate;
        [Tooltip("難易度調整対応、基本ドロップ弾数です。")]
        public int baseValue;
        private int value;
        [Tooltip("難易度調整対応、最大ドロップ弾数です。")]
        public int hardestValue = -1;


        public void setValue(int val) {
            value = val;
        }

        public int getValue() {
            return value;
        }
    }

    [Tooltip("錘ドロップ率 1.0で100%です。")]
    public float weightRate;
    [Tooltip("難易度調整対応、コイン量です。これに加えてランダムで増減するようになっています。")]
    public int baseCoinValue;
    [Tooltip("難易度調整対応、ソウル量です。これに加えてランダムで増減するようになっています。")]
    public int baseSoulValue;
    [Tooltip("難易度調整対応、錘量です。これはランダム増減しません。")]
    public int baseWeightValue;

    [Tooltip("サブウェポン弾設定です。")]
    public BulletSettings[] bulletSettings;

    [Tooltip("これにチェックが入っていると、設定したアイテムが全てドロップします。また、ドロップ量のぶれが無くなります。")]
    public bool roomGurder;

    [Tooltip("コインドロップ率 1.0で100%です。")]
    public float coinRate = 0.2f;
    [Tooltip("ソウルストーンドロップ率 1.0で100%です。")]
    public float soulRate = 0.2f;

    public int hardestCoinValue = -1;
    public int hardestSoulValue = -1;
    public int hardestWeightValue = -1;

    private L2Base.L2System sys;

    private L2SystemCore sysCore;

    private int coinVal;
    private int soulVal;
    private int weightVal;

    private int chipId;

    /// <summary>
    /// Captured in Start, so flipLocalPosition and resetLocalPosition both work from the original
    /// local offset.
    /// </summary>
    private Vector3 myBasePosition;

    void Start() {
        sysCore = GameObject.Find("SystemMain").GetComponent<L2SystemCore>();
        sys = sysCore.L2Sys;

        myBasePosition = transform.localPosition;
    }

    public void resetLocalPosition() {
        transform.localPosition = myBasePosition;
    }

    /// <summary>
    /// Raises the local position by objHeight, measured from the base position, so repeated calls
    /// do not add up.
    /// </summary>
    public void flipLocalPosition(float objHeight) {
        Vector3 flipPosition;
        flipPosition = myBasePosition;
        flipPosition.y += objHeight;
        transform.localPosition = flipPosition;
    }

    public void setItemValues(GroundCharacter myChara) {
        coinVal = myChara.getLevelModValue(baseCoinValue, hardestCoinValue);
        soulVal = myChara.getLevelModValue(baseSoulValue, hardestSoulValue);
        weightVal = myChara.getLevelModValue(baseWeightValue, hardestWeightValue);

        chipId = myChara.chipId;

        for (int i = 0; i < bulletSettings.Length; i++) {
            bulletSettings[i].setValue(myChara.getLevelModValue(bulletSettings[i].baseValue, bulletSettings[i].hardestValue));
        }

    }

    /// <summary>
    /// pos.z is set 0.1 below the parent's z value when the parent has a MoveCharacterBase.
    /// </summary>
    public void popDropItem() {
        Vector3 pos = transform.position;

        // Assumes a parent exists. The log calls use the parent's name, so pc may be
        // null when GetComponent finds nothing.
        var pc = transform.parent.gameObject.GetComponent<MoveCharacterBase>();
        if (pc != null) {
            pos.z = pc.getObjectZValue() - 0.1f;
        }

        // N-Chip
        if (chipId >= 0) {
            // A successful chip drop ends the method, so the enemy drops nothing else.
            if (sysCore.dropItemGenerator.dropNChip(ref pos, chipId)) {
                Debug.Log("Drop chip :" + transform.parent.gameObject.name + "/" + chipId);
                return;
            }
        }

        int drop;
        short val=0;
        // val is passed to dropSubWeapon as its fairy argument and is also used below to multiply
        // amounts.
        sys.getFlag(0, 47, ref val);

        // In this mode every sub-weapon is attempted with no roll. Every positive soul, weight and
        // coin amount drops without random variation.
        if (roomGurder) {
            for (int i = 0; i < bulletSettings.Length; i++) {
                sysCore.dropItemGenerator.dropSubWeapon(bulletSettings[i].bltType, ref pos, bulletSettings[i].getValue(), val);
            }
            // With the flag set, soul and weight amounts are doubled and coins are tripled.
            if (val != 0) {
                if (soulVal > 0) {
                    drop = Mathf.RoundToInt(soulVal * 2);
                    sysCore.dropItemGenerator.dropSoulStorn(ref pos, drop);
                }
                if (weightVal > 0) {
                    drop = Mathf.RoundToInt(weightVal * 2);
                    sysCore.dropItemGenerator.dropWeight(ref pos, drop);
                }
                if (coinVal > 0) {
                    drop = Mathf.RoundToInt(coinVal * 3);
                    sysCore.dropItemGenerator.dropCoins(ref pos, drop);
                }
            } else {
                if (soulVal > 0) {
                    sysCore.dropItemGenerator.dropSoulStorn(ref pos, soulVal);
                }
                if (weightVal > 0) {
                    sysCore.dropItemGenerator.dropWeight(ref pos, weightVal);
                }
                if (coinVal > 0) {
                    sysCore.dropItemGenerator.dropCoins(ref pos, coinVal);
                }
            }
        } else {
            // Each setting is rolled against its dropRate, using r = getRandom(100)/99f. The first
            // sub-weapon that actually spawns ends the method.
            for (int i = 0; i < bulletSettings.Length; i++) {
                //drop必要数値に達っしてない場合は判定
                if ((MoveCharacterBase.getRandom(100) / 99f) < bulletSettings[i].dropRate) {

                    if (sysCore.dropItemGenerator.dropSubWeapon(bulletSettings[i].bltType, ref pos, bulletSettings[i].getValue(), val)) {
                        Debug.Log("Drop sub :" + transform.parent.gameObject.name);
                        return;
                    }
                    
                }
            }

            // Each else-if makes a new roll, so the soul chance applies only after the coin roll
            // fails, and the weight chance only after both fail. With the flag set, the final else
            // drops coins, so something always drops here.
            if (val != 0) {

                if ((MoveCharacterBase.getRandom(100) / 99f) < coinRate) {
                    // With coinVal 10 this gives 1 + 7 + (int)(5 × r), so 8 at r = 0, and the
                    // result is then tripled.
                    drop = 1 + (int)(coinVal * 0.7f);
                    drop += (int)(coinVal * 0.5f * (MoveCharacterBase.getRandom(100) / 99f));
                    drop = Mathf.RoundToInt(drop * 3);
                    sysCore.dropItemGenerator.dropCoins(ref pos, drop);
                } else if ((MoveCharacterBase.getRandom(100) / 99f) < soulRate) {
                    drop = (int)(soulVal * 0.7f);
                    drop += (int)(soulVal * 0.5f * (MoveCharacterBase.getRandom(100) / 99f));
                    drop = Mathf.RoundToInt(drop * 2);
                    sysCore.dropItemGenerator.dropSoulStorn(ref pos, drop);
                } else if ((MoveCharacterBase.getRandom(100) / 99f) < weightRate) {
                    drop = Mathf.RoundToInt(weightVal * 2);
                    sysCore.dropItemGenerator.dropWeight(ref pos, drop);
                } else {
                    drop = 1 + (int)(coinVal * 0.7f);
                    drop += (int)(coinVal * 0.5f * (MoveCharacterBase.getRandom(100) / 99f));
                    drop = Mathf.RoundToInt(drop * 3);
                    sysCore.dropItemGenerator.dropCoins(ref pos, drop);
                }
            } else {

                // Without the flag there is no final fallback, so if all three rolls fail nothing
                // drops. The amounts have no +1 and no multiplier: coinVal 10 gives 7 plus (int)(5
                // × r).
                if ((MoveCharacterBase.getRandom(100) / 99f) < coinRate) {
                    drop = (int)(coinVal * 0.7f);
                    drop += (int)(coinVal * 0.5f * (MoveCharacterBase.getRandom(100) / 99f));
                    sysCore.dropItemGenerator.dropCoins(ref pos, drop);
                    Debug.Log("Drop coin :" + transform.parent.gameObject.name + "/" + drop);
                } else if ((MoveCharacterBase.getRandom(100) / 99f) < soulRate) {
                    drop = (int)(soulVal * 0.7f);
                    drop += (int)(soulVal * 0.5f * (MoveCharacterBase.getRandom(100) / 99f));
                    sysCore.dropItemGenerator.dropSoulStorn(ref pos, drop);
                    Debug.Log("Drop soul :" + transform.parent.gameObject.name + "/" + drop);
                } else if ((MoveCharacterBase.getRandom(100) / 99f) < weightRate) {
                    sysCore.dropItemGenerator.dropWeight(ref pos, weightVal);
                    Debug.Log("Drop spindle :" + transform.parent.gameObject.name + "/" + weightVal);
                }
            }


        }



    }
}
