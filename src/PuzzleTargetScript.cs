/*
 * Acts as a pressure plate for pushed blocks. While activeFlag holds, it watches the weight
 * resting on it, raises pressFlag once that reaches actionWeight and raises releaseFlag when it
 * falls below again. groundFirst parks fz at 255 whenever activeFlag is unmet, and neither case of
 * groundBack handles that value, so the plate does nothing then; resetActionCharacter chooses 0 or
 * 255 by the same test. With blockLock set, every PushObjectScript resting on the plate is locked
 * at the moment of pressing.
 */
using UnityEngine;
using L2Flag;
using L2Hit;
using L2Base;
using L2MobTask;
using mapDataControl;

public class PuzzleTargetScript : GroundCharacter
{
    //---------------------------------プロパティ
    /// <summary>
    /// このフラグがfalseだとPress、Release共にターゲット設置チェックを行いません。
    /// </summary>
    [Tooltip("このフラグがfalseだとPress、Release共にターゲット設置チェックを行いません。")]
    public L2FlagBoxParent[] activeFlag;
    /// <summary>
    /// このターゲットの判定メッシュ上にActionWeight分の重量が乗った時に反映するフラグです。
    /// </summary>
    [Tooltip("このターゲットの判定メッシュ上にActionWeight分の重量が乗った時に反映するフラグです。")]
    public L2FlagBoxEnd[] pressFlag;
    /// <summary>
    /// 一度乗った状態からリリースされた場合に反映するフラグです。
    /// </summary>
    [Tooltip("一度乗った状態からリリースされた場合に反映するフラグです。")]
    public L2FlagBoxEnd[] releaseFlag;
    /// <summary>
    /// ターゲット設置判定を動かす総重量です。
    /// </summary>
    [Tooltip("ターゲット設置判定を動かす総重量です。")]
    public int actionWeight;
    /// <summary>
    /// trueだと「ターゲット上の中央に一つだけ」物が乗っているかが与件に加わります。
    /// </summary>
    [Tooltip("これにチェックが入っていると「ターゲット上の中央に一つだけ」物が乗っている状態でないと設置判定をしません。\nただ、その上にさらに物が乗っている重量は普通に加算します。")]
    public bool centerCheck = false;
    /// <summary>
    /// これにチェックが入っていると、パズル完成状態になった時に上に乗っているPushObjectをロックします。
    /// </summary>
    [Tooltip("これにチェックが入っていると、パズル完成状態になった時に上に乗っているPushObjectをロックします。")]
    public bool blockLock = false;

    /// <summary>
    /// グラウンド型コンポーネントのGroundBack。GroundCharacter継承クラスのみ。
    /// </summary>
    public override bool groundBack()
    {
        // fz 0 is waiting for weight, 1 is pressed, and 255 is inactive.
        switch (fz)
        {
            case 0:
                if (getWeight(0) >= actionWeight)
                {
                    if (centerCheck)
                    {
                        // With centerCheck, pressing also needs exactly one object in the weight
                        // list, with its x within 0.01 of the plate's. For example, a block at
                        // 100.005 on a plate at 100 passes, and one at 100.02 does not.
                        if (weightCount[(int)readWeightTarget] != 1 || Mathf.Abs(weightObjects[(int)readWeightTarget, 0].getActionPosition().x - actionPosition.x) > 0.01f)
                        {
                            return true;
                        }
                    }
                    sys.setEffectFlag(pressFlag);
                    // fz becomes 1 right after pressFlag is set, so the press fires once until a
                    // release.
                    fz = 1;
                    if (blockLock)
                    {
                        // Each object in the readWeightTarget slot that has a PushObjectScript in
                        // its children gets lockObject.
                        int max = weightCount[(int)readWeightTarget];
                        for (int i = 0; i < max; ++i)
                        {
                            PushObjectScript targetBox = weightObjects[(int)readWeightTarget, i].GetComponentInChildren<PushObjectScript>();
                            if (null != targetBox)
                            {
                                targetBox.lockObject();
                            }
                        }
                    }
                }
                break;

            case 1:
                // Releases on too little weight, or, with centerCheck, when the one-centred-object
                // condition stops holding.
                if (getWeight(0) < actionWeight)
                {
                    sys.setEffectFlag(releaseFlag);
                    fz = 0;
                }
                else
                {
                    if (centerCheck)
                    {
                        if (weightCount[(int)readWeightTarget] != 1 || Mathf.Abs(weightObjects[(int)readWeightTarget, 0].getActionPosition().x - actionPosition.x) > 0.01f)
                        {
                            sys.setEffectFlag(releaseFlag);
                            fz = 0;
                        }
                    }
                }
                break;

            default:
                break;
        }
        return true;
    }

    /// <summary>
    /// グラウンド型コンポーネントのGroundFarst。GroundCharacter継承クラスのみ。
    /// </summary>
    public override bool groundFirst()
    {
        // The plate's position follows its transform every frame.
        actionPosition.x = this.transform.position.x;
        actionPosition.y = this.transform.position.y;
        actionPosition.z = this.transform.position.z;
        switch (fz)
        {
            // Only leaving 255 resets the plate to waiting. Losing the flag from any state parks
            // it without raising releaseFlag.
            case 255:
                if (sys.checkStartFlag(activeFlag)) // public フラグチェック
                {
                    // フラグ成立！
                    fz = 0;
                }
                break;
            default:
                if (!sys.checkStartFlag(activeFlag)) // publicフラグチェック
                {
                    // フラグが不成立時はここ
                    fz = 255;
                }
                break;
        }
        return true;
    }

    /// <summary>
    /// グラウンド型コンポーネントを初期化します
    /// </summary>
    public override void groundInit()
    {
        systemStopFlg = (uint)(SYSTEMFLAG.FALT | SYSTEMFLAG.GRABSHIELD | SYSTEMFLAG.DEAD);
        // Starts in the air with no speed, with the same stop flags as a block minus SLOWMODE.
        locMode = LocationMode.AIR;
        hSpeed = 0;
        vSpeed = 0;
    }

    /// <summary>
    /// リセットスタート位置にアクターが戻された時に呼ばれます。
    /// </summary>
    /// <param name="total_reset">true=total,false=inGame</param>
    public override void resetActionCharacter(bool total_reset)
    {
        if (sys.checkStartFlag(activeFlag)) // public フラグチェック
        {
            // フラグ成立！
            fz = 0;
        }
        else
        {
            // フラグが不成立時はここ
            fz = 255;
        }
    }
}
