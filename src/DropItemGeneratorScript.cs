/*
 * Spawns pickup prefabs at a given position: sub-weapon ammo, N-Chips, weights, soul stones and
 * coins. Callers such as DropItemSettingScript choose what to drop. This class checks the system
 * state and builds the objects. setL2System must be called before any drop method, because every
 * drop method except dropWeight and makeCoin reads sys. Each spawned item gets its value where one
 * applies, and then initTask is called on it. Sub-weapon and chip drops report through their bool
 * result whether anything was created, so callers can fall back to other loot.
 */
using UnityEngine;
using L2Base;

public class DropItemGeneratorScript : MonoBehaviour {

    public enum SubBltType {
        SHURIKEN,WHEEL_SHURIKEN,FLARE,YARI,GRENADE,MAKIBISHI,CHAKRAM,GUN,NCHIP
    };
    
    //各弾頭
    public GameObject coin1Prefab;
    public GameObject coin2Prefab;
    public GameObject coin5Prefab;
    public GameObject coin10Prefab;
    public GameObject coin30Prefab;
    public GameObject coin50Prefab;
    public GameObject coin80Prefab;
    public GameObject coin100Prefab;

    public GameObject soulSPrefab;
    public GameObject soulLPrefab;
    public GameObject weightPrefab;

    public GameObject shurikenBltPrefab;
    public GameObject wheelShurikenBltPrefab;
    public GameObject flareBltPrefab;
    public GameObject yariBltPrefab;
    public GameObject grenadeBltPrefab;
    public GameObject makibishiBltPrefab;
    public GameObject chakramBltPrefab;
    public GameObject gunBltPrefab;
    public GameObject nchipPrefab;

    private L2System sys;

    public void setL2System(L2System l2sys) {
        sys = l2sys;
    }

    /// <summary>
    /// An item is spawned only if the player owns the matching sub-weapon and the prefab's
    /// itemActiveFlag passes checkStartFlag. NCHIP and unknown types reach default and return
    /// false. A non-zero fairy doubles the ammo, so a value of 5 becomes 10.
    /// </summary>
    public bool dropSubWeapon( SubBltType subtype, ref Vector3 pos, int value ,int fairy = 0) {

        GameObject prefab;
        switch (subtype) {
            case SubBltType.SHURIKEN:
                if (sys.isSubWeapon(L2Hit.SUBWEAPON.SUB_SYURIKEN) == false) return false;
                prefab = shurikenBltPrefab;
                break;
            case SubBltType.WHEEL_SHURIKEN:
                if (sys.isSubWeapon(L2Hit.SUBWEAPON.SUB_KURUMA) == false) return false;
                prefab = wheelShurikenBltPrefab;
                break;
            case SubBltType.FLARE:
                if (sys.isSubWeapon(L2Hit.SUBWEAPON.SUB_HATUDAN) == false) return false;
                prefab = flareBltPrefab;
                break;
            case SubBltType.YARI:
                if (sys.isSubWeapon(L2Hit.SUBWEAPON.SUB_DAICHI) == false) return false;
                prefab = yariBltPrefab;
                break;
            case SubBltType.GRENADE:
                if (sys.isSubWeapon(L2Hit.SUBWEAPON.SUB_BOM) == false) return false;
                prefab = grenadeBltPrefab;
                break;
            case SubBltType.GUN:
                if (sys.isSubWeapon(L2Hit.SUBWEAPON.SUB_GUN) == false) return false;
                prefab = gunBltPrefab;
                break;
            case SubBltType.MAKIBISHI:
                if (sys.isSubWeapon(L2Hit.SUBWEAPON.SUB_MAKIBI) == false) return false;
                prefab = makibishiBltPrefab;
                break;
            case SubBltType.CHAKRAM:
                if (sys.isSubWeapon(L2Hit.SUBWEAPON.SUB_CHAKURA) == false) return false;
                prefab = chakramBltPrefab;
                break;
            default:
                return false;
        }

        // The active flag is read from the prefab itself, so nothing is instantiated when the
        // check fails.
        var nowPrefab = prefab.GetComponent<AbstractItemBase>();

        if (sys.checkStartFlag(nowPrefab.itemActiveFlag)) {
            var pc = Instantiate(prefab, pos, Quaternion.identity);

            var item = pc.GetComponent<AbstractItemBase>();
            if (fairy == 0) {
                item.itemValue = value;
            } else {
                item.itemValue = value * 2;
            }
            item.initTask();
            return true;
        }
        return false;
    }

    /// <summary>
    /// A negative id means no chip. If the flag in group 20 at index id is non-zero, nothing drops.
    /// MonsterChipScript sets that flag to 1 when the chip is picked up. chipId and itemValue both
    /// carry the id.
    /// </summary>
    public bool dropNChip(ref Vector3 pos, int id) {
        if (id < 0) return false;

        short val = 0;
        sys.getFlag(20, id, ref val);
        if (val != 0) return false;

        var pc = Instantiate(nchipPrefab, pos, Quaternion.identity);

        var chip = pc.GetComponent<MonsterChipScript>();
        chip.chipId = id;
        chip.itemValue = id;

        chip.initTask();
        return true;
    }

    public void dropWeight(ref Vector3 pos, int value) {
        var pc = Instantiate(weightPrefab, pos, Quaternion.identity);
        var item = pc.GetComponent<AbstractItemBase>();
        item.itemValue = value;
        item.initTask();
    }

    /// <summary>
    /// When the player has _ExtSoulPower, the value is multiplied by 1.5 and rounded, so 12 becomes
    /// 18. Values above 15 use the large soul prefab, and smaller ones use the small prefab. Either
    /// way the whole value goes on a single stone.
    /// </summary>
    public void dropSoulStorn(ref Vector3 pos, int value) {
        if( sys.getPlayer()._ExtSoulPower) {
            value = Mathf.RoundToInt(value * 1.5f);

        }

        GameObject prefab;
        AbstractItemBase item;
        if (value > 15) {
            prefab = soulLPrefab;
            var pc = Instantiate(prefab, pos, Quaternion.identity);
            item = pc.GetComponent<AbstractItemBase>();
            item.itemValue = value;
        } else {
            prefab = soulSPrefab;
            var pc = Instantiate(prefab, pos, Quaternion.identity);
            item = pc.GetComponent<AbstractItemBase>();
            item.itemValue = value;
        }
        item.initTask();
    }

    /// <summary>
    /// Splits value into coin objects from the largest denomination to the smallest. At each step
    /// the count is the upper half of the remaining value divided by the denomination. For 250: one
    /// 100 leaves 150, no 80, one 50 leaves 100, one 30 leaves 70, three 10s leave 40, four 5s
    /// leave 20, five 2s leave 10, and the 1-coin step gets the rest. A zero or negative value
    /// spawns nothing.
    /// </summary>
    public void dropCoins(ref Vector3 pos, int value) {

        int halfVal = value / 2;
        int antiVal = value - halfVal;

        antiVal /= 100;
        if (antiVal > 0) {
            value -= 100 * antiVal;
            makeCoin(ref coin100Prefab, ref pos, antiVal);
        }
        halfVal = value / 2;
        antiVal = value - halfVal;
        antiVal /= 80;
        if (antiVal > 0) {
            value -= 80 * antiVal;
            makeCoin(ref coin80Prefab, ref pos, antiVal);
        }
        halfVal = value / 2;
        antiVal = value - halfVal;
        antiVal /= 50;
        if (antiVal > 0) {
            value -= 50 * antiVal;
            makeCoin(ref coin50Prefab, ref pos, antiVal);
        }
        halfVal = value / 2;
        antiVal = value - halfVal;
        antiVal /= 30;
        if (antiVal > 0) {
            value -= 30 * antiVal;
            makeCoin(ref coin30Prefab, ref pos, antiVal);
        }
        halfVal = value / 2;
        antiVal = value - halfVal;
        antiVal /= 10;
        if (antiVal > 0) {
            value -= 10 * antiVal;
            makeCoin(ref coin10Prefab, ref pos, antiVal);
        }
        halfVal = value / 2;
        antiVal = value - halfVal;
        antiVal /= 5;
        if (antiVal > 0) {
            value -= 5 * antiVal;
            makeCoin(ref coin5Prefab, ref pos, antiVal);
        }
        halfVal = value / 2;
        antiVal = value - halfVal;
        antiVal /= 2;
        if (antiVal > 0) {
            value -= 2 * antiVal;
            makeCoin(ref coin2Prefab, ref pos, antiVal);
        }

        // The 1-coins take whatever is left, so the coins always add up to the original value.
        makeCoin(ref coin1Prefab, ref pos, value);

    }

    /// <summary>
    /// Spawns val copies of the prefab at the same position and calls initTask on each copy's
    /// CoinScript. No item value is set here.
    /// </summary>
    private void makeCoin(ref GameObject target, ref Vector3 pos, int val) {
        //コイン生成
        for (int i = 0; i < val; i++) {
            var pc = Instantiate(target, pos, Quaternion.identity);
            CoinScript coinScr = pc.GetComponent<CoinScript>();
            coinScr.initTask();
        }
    }
}
