using UnityEngine;

/// <summary>
/// BGスクロールカメラにキャラクターをトレースさせるためのスクリプト
/// </summary>
public class BGCharacterTraceCamera : L2Task.L2TaskSystemBase
{
    /* メンバフィールド */
    L2SystemCore sysMain;
    BGScrollSystem bgSys;

    // Use this for initialization
    void Start()
    {
        // Needs a SystemMain object holding L2SystemCore in the scene.
        sysMain = GameObject.Find("SystemMain").GetComponent<L2SystemCore>();
        sys = sysMain.L2Sys;

        // タスク登録
        sys.setTask(this, 9, true);
    }

    /// <summary>
    /// 処理開始
    /// </summary>
    public override void Init()
    {

    }

    /// <summary>
    /// 暴発防止処理
    /// </summary>
    /// <param name="level"></param>
    public override void pause(int level)
    {

    }

    /// <summary>
    /// フレーム単位処理
    /// </summary>
    /// <returns></returns>
    public override bool Farst()
    {
        // The scroll system is fetched lazily, once the core reports it is ready.
        if (bgSys == null)
        {
            // まだ初期化されてなかったら
            if (!sysMain.isBGScrollerInited()) return true;
            // BGスクロールかんらんシステが設定されているか確認
            bgSys = sysMain.ScrollSystem;
            // とりあえず座標位置設定
            bgSys.setPlayerPosition(this.transform.position, true);
        }

        // 視点追跡可能状態であれば追従動作
        if (bgSys.PlayerTraceActive) updateScrollPosition();

        return true;
    }

    /// <summary>
    /// 吹っ飛ばされる時に呼ばれる処理
    /// </summary>
    public override void Hit()
    {

    }

    public override bool Back()
    {
        return true;
    }

    /// <summary>
    /// 終了時に呼ばれる処理
    /// </summary>
    public override void Final()
    {
        Debug.Log("Camera Finish");
    }

    /// <summary>
    /// 視点トレース動作
    /// </summary>
    public void updateScrollPosition()
    {

        Vector3 nowCharacterPosition = this.transform.position;
        // キャラクター座標から対象座標を取得
        bgSys.fixCharacterPosition(ref nowCharacterPosition);

        // スクロールシステムの更新
        bgSys.UpdateScrollSystem();
    }
}
