/*
 * Groups the views of one room: each ViewProperty adds itself through setView, and every event
 * command the room receives is forwarded to all its views in order. The room also holds floor
 * switches that can adjust a position in turn. It decides whether its views scroll as one:
 * Scrolling reports the inspector flag unless changeRoomMode has overridden it. Start creates the
 * lists, so setView and setFloorSwitch only work after it has run.
 */
using System.Collections.Generic;
using UnityEngine;

public class RoomProperty : EventController {
    //************************Inspectorでいじる箇所**********************************
    [Tooltip( "ルーム名。デバグ用で、ゲーム中の名前は翻訳問題があるのでここからは取得しない" )]
    public string RoomName;
    [Tooltip("チェックを入れると同じルームを持った隣り合ったViewは任意スクロールの範囲になる")]
    public bool ScrollingFlag;
    //******************************************************************************

    bool overWrite;//Inspectorの値を元の値を一時的に変えるためのもの
    bool overWriteRoomMode;//Inspectorの値を元の値を一時的に変えるためのもの
    List<FloorSwitch> floorSwitches;
    int numOfFs;

    //このルームに属するView達。イベントシステムを管理する
    protected List< ViewProperty > views;

    void Start() {
        views = new List< ViewProperty >();
        // The override can only ever be the opposite of ScrollingFlag, since changeRoomMode sets
        // overWrite just when the requested mode differs from the flag.
        overWriteRoomMode = !ScrollingFlag;
        floorSwitches = new List<FloorSwitch>();
        numOfFs = 0;
    }

    public void setFloorSwitch(FloorSwitch fs)
    {
        floorSwitches.Add(fs);
        numOfFs++;
    }

    public void checkFloorSwitch(ref Vector3 pos)
    {
        // pos is passed by reference, so each switch sees the position as already adjusted by the
        // switches before it.
        for (int i = 0; i < numOfFs; i++)
                floorSwitches[i].checkFloorSwitch(ref pos);
    }

    public bool Scrolling
    {
        //普通はこの値だが・・・
        get { return overWrite ? overWriteRoomMode : ScrollingFlag; }
    }

    //Startで呼ぶ初期化で必ず呼ぶ
    public void setView( ViewProperty vp )
    {
        // Ignoring repeats keeps a view from getting each event command twice.
        if( views.Contains( vp ) )return;
        //イベント管理の為に記録
            views.Add( vp );
    }
    //ゲームスタート時と死亡復帰時に呼ぶ。イベントの初期設定を行う
    public override void initEvents() {
        // Each view resets and stops its own events, so the whole room starts out stopped.
        int num = views.Count;
        for( int i = 0; i < num; i++ ) {
            views[i].initEvents();
        }
    }

    //イベントのリセット。初期設定に戻す
    public override void resetEvents() {
        int num = views.Count;
        for( int i = 0; i < num; i++ ) {
            views[i].resetEvents();
        }
    }

    public override void flipReset()
    {
        int num = views.Count;
        for (int i = 0; i < num; i++)
        {
            views[i].flipReset();
        }
    }

    //フィールドの破棄
    public override void deleteEvents() {
    }

    //mode の切り替えで使用
    public override void stopEvents() {
        int num = views.Count;
        for( int i = 0; i < num; i++ ) {
            views[i].stopEvents();
        }
    }

    //mode の切り替えで使用
    public override void startEvents() {
        int num = views.Count;
        for( int i = 0; i < num; i++ ) {
            views[i].startEvents();
        }
    }

    public override void resetAndStopEvents() {
        int num = views.Count;
        for( int i = 0; i < num; i++ ) {
            views[i].resetAndStopEvents();
        }
    }

    //Stage切り替え型アクション型タワーでは使わないが今後の為に残し
    //View移動後、現在のViewが所属するRoomがきり変わった際に違うRoomに移動した際に
    //他の部屋へのMobを呼び出したり、BGMの変更するなどの処理を追加できるようにしておく。
    public void changeRoomMode(bool scrollMode) {
        //モードが違っていたときだけ実行する
        if (Scrolling != scrollMode) {
            // Trace with ScrollingFlag true: changeRoomMode(false) sets overWrite, so Scrolling
            // becomes false and events stop. A later changeRoomMode(true) clears overWrite, so
            // Scrolling returns to true and events start.
            if( ScrollingFlag != scrollMode ) {
                overWrite = true;
            } else {
                overWrite = false;
            }
            if( scrollMode ) {
                startEvents();
            } else {
                stopEvents();
            }
        }
    }
    //これをルームごとに呼ぶのも不自然と言えば不自然・・・初期化の時に呼ぶしか無い現状ではzprsリソースのMeshRendererで再度アクティブにしなければならない為、
    //隠すタイミングは明確に指定したいとの意図で呼ぶタイミングは個々の初期化時とした。
    public override void hideSpriteStudio() {
        int num = views.Count;
        for( int i = 0; i < num; i++ ) {
            views[ i ].hideSpriteStudio();
        }
    }
}
