/*
 * Holds the inspector settings for one environment area: its type, moving force and acceleration,
 * periodic HP change, speed ratio, and a hot-spring power-up with its entry and duration frames.
 * The class has no behavior of its own; it only exposes these public fields.
 */
using UnityEngine;

public class EnvironmentSetter : MonoBehaviour {

    [Tooltip("環境タイプ。ここの設定でプレイヤの制御モードやエフェクトが変わります。")]
    public EnvironmentEffectType environmentType;

    [Tooltip("移動力。ここの設定値が最大追加速度になります。この中に発生している移動力をXとYで設定します。色んなものに影響します。")]
    public Vector2 movingForce;

    [Tooltip("加速度設定。移動力の加速設定でX,Yそれぞれ０から1.0で設定します。0だと速度が変わらないので注意。１だと加速無しでいきなりmovingForceの値です。")]
    public Vector2 accellRatio;

    [Tooltip("HPコントロールモード。NONEだとなし。ABSだと絶対値で増減、RELだと最大HPからの相対値で増減。基本的に回復は相対値でダメージは絶対値が良いとは思います。")]
    public EnvironmentSlipMode hpMode;

    [Tooltip("HPコントロール値。継続ダメージや継続回復の「一回辺り」の値です。HpModeの設定で絶対値か相対値かが変わります。+-にも注意。+だと回復します。")]
    public float hpControllValue;

    [Tooltip("HPコントロールフレーム。HPの増減が何フレームに一度発生するか、の設定です。")]
    public int hpControllFrame;

    [Tooltip("温泉パワーアップモード。何も無い時はNoneです。")]
    public EnvironmentPowerUpMode spMode;

    [Tooltip("速度倍率。この中に居る時のプレイヤの動作スピード倍率になります。水は0.5になっていました。")]
    public float speedRatio = 0.5f;

    [Tooltip("温泉パワーアップモード発動入浴フレーム数。最低このフレームの間この環境セットに入っていないと温泉パワーが発動しません。初期値は5秒(300f)です。")]
    public int spModeStartFrame = 5 * 60;

    [Tooltip("温泉パワーアップモード持続秒数。このパワーアップがプレイヤに付随する時間です。初期値は３分（180秒）です。")]
    public int spModeSeconds = 3 * 60;

    /// <summary>
    /// These enums are stored as integer values in serialized data, so inserting or reordering
    /// entries changes what existing saved settings mean.
    /// </summary>
    [SerializeField]
    public enum EnvironmentEffectType {
        NONE,
        WATER,
        P_WATER,
        MAGMA,
        P_MAGMA,
        SNOW,
        GUS,
        E_BARRIER,
        ZERO_G,
        DEATH_BEAM,
        POISON,
        CURRY,
        LOW_GUS,
        LOW_AIR,
        LOW_TEMPRATURE,
        POISON_GUS
    }

    [SerializeField]
    public enum EnvironmentSlipMode {
        NONE,
        ABS,
        REL
    }
    [SerializeField]
    public enum EnvironmentPowerUpMode {
        NONE,
        SuperHeal,
        InfinitySub,
        EggSkin
    }
}
