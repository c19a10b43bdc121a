/*
 * Holds one screen-sized view of a room: its rectangle, camera bounds, neighbours and the mobs
 * placed in it. Setup runs in three steps. setCameraPosition fixes the rectangle and pins every
 * camera limit to the view centre. makeCameraLimit widens the room camera limits to same-room
 * neighbours' centres and stores the neighbours. makeViewLimit walks those neighbour chains to
 * stretch the movement limits to the farthest same-room edge. Getters pick whole-room or own-view
 * values by Room.Scrolling and mirror vertical values while flipMode is set. The event methods
 * forward to each registered event except shadow_stop ones.
 */
using UnityEngine;
using System.Collections.Generic;

public class ViewProperty : EventController {
    public enum ViewType {
        Base,//表示無し
        Blood,//血の帝都「storm」型
        Holy,//神の塔「Morn」型
        Shop,//ガーディアンシリーズ「spir」型/アイコン赤
        Gate,//ガーディアンシリーズ「gate」型
        Hidden,//ガーディアンシリーズ「hompa」型
    }

    // **************************************Inspectorでいじる箇所***************************************
    [Tooltip( "Roomデータ。RoomPropertyを持ったGameObjectを別に用意してください。RoomPropertyの座標は設定には反映されません。" )]
    public RoomProperty Room;

    [Tooltip( "View名称。これはデバッグ用です。ゲーム中の名前は翻訳の問題があるのでここからは取得しません。" )]
    public string DebugViewName;

    [Tooltip( "View名称Id。FieldRoomSetter側のビュー名シートからこの番号を元にView名を取得します。" )]
    public int viewNameId;

    [Tooltip( "マップ表示用部屋タイプ" )]
    public ViewType viewType;

    [Tooltip( "マップ表示用フラグデータ。聖杯石碑がある" )]
    public bool HolyTablet;

    [Tooltip( "マップ表示用フラグデータ。隠し聖杯石碑がある" )]
    public bool HiddenHolyTablet;

    [Tooltip( "マップ表示用フラグデータ。フィールド移動ゲート（ユグドラシルゲート）がある" )]
    public bool Gate;

    [Tooltip( "マップ表示用フラグデータ。ソウルゲートがある" )]
    public bool SoulGate;

    [Tooltip( "マップ表示用フラグデータ。血のゲートがある" )]
    public bool BloodGate;

    [Tooltip( "マップ表示用フラグデータ。店がある" )]
    public bool Shop;

    [Tooltip( "マップ表示用フラグデータ。語り部の部屋がある" )]
    public bool Talk;

    [Tooltip( "マップ表示用フラグデータ。妖精ポイントがある" )]
    public bool Fairly;

    [Tooltip( "マップ表示用フラグデータ。温泉がある" )]
    public bool Spa;

    [Tooltip( "マップ表示用フラグデータ。ランプ回復ポイントがある" )]
    public bool Lamp;

    public enum ExtraViewIcon {
        None,
        Mantra,
        Skull,
    }
/*
    *<summary>
     * @brief 隠し場所アイコンモード None:無し Mantra:マントラ Skull:ドクロ 
     *</summary>
     */
    [Tooltip( "隠し場所アイコンモード None:無し Mantra:マントラ Skull:ドクロ" )]
    public ViewProperty.ExtraViewIcon extraIcon;

    [Tooltip( "隠し場所アイコン表示フラグ。extraIconがNoneで無いかつ、このフラグがtrueの時はextraIconを表示する、と言うフラグ" )]
    public L2Flag.L2FlagBoxParent[] extraFlags;

    [Space]
    [Tooltip( "マップ表示用フラグデータ。上方向がほかのフィールドにつながっている" )]
    public bool Up = false;

    [Tooltip( "マップ表示用フラグデータ。下方向がほかのフィールドにつながっている" )]
    public bool Down;

    [Tooltip( "マップ表示用フラグデータ。左方向がほかのフィールドにつながっている" )]
    public bool Left;

    [Tooltip( "マップ表示用フラグデータ。右方向がほかのフィールドにつながっている" )]
    public bool Right;
    //**************************************************Inspectorでいじる箇所終***********************************************

    // Viewが持ったデータ。データに関しては「set - 」の関数を設定していじってください
    protected float CamX;//仮写真左の視点座標
    protected float CamY;//仮写真上の視点座標
    protected float CamLeft;//カメラ視点限界左
    protected float CamRight;//カメラ視点限界右
    protected float CamTop;//カメラ視点限界上
    protected float CamBottom;//カメラ視点限界下
    protected float RoomCamLeft;//次のの部屋に行くまでの左カメラ視点限界
    protected float RoomCamRight;//次のの部屋に行くまでの右カメラ視点限界
    protected float RoomCamTop;//次のの部屋に行くまでの上カメラ視点限界
    protected float RoomCamBottom;//次のの部屋に行くまでの下カメラ視点限界
    protected float ViewLimitLeft;//次の部屋以降も考慮した、キャラクタの移動する際の左限界
    protected float ViewLimitRight;//次の部屋以降も考慮した、キャラクタの移動する際の右限界
    protected float ViewLimitTop;//次の部屋以降も考慮した、キャラクタの移動する際の上限界
    protected float ViewLimitBottom;//次の部屋以降も考慮した、キャラクタの移動する際の下限界
    protected float MyLimitLeft;//ルームの左端
    protected float MyLimitRight;//ルームの右端
    protected float MyLimitTop;//ルームの上端
    protected float MyLimitBottom;//ルームの底面
    protected ViewProperty UpView;//縦スクロールで使用する場合、上の部屋までのポインタ
    protected ViewProperty DownView;//縦スクロールで使用する場合、下の部屋までのポインタ
    protected ViewProperty LeftView;//横スクロールで使用する場合、左の部屋までのポインタ
    protected ViewProperty RightView;//横スクロールで使用する場合、右の部屋までのポインタ
    protected Rect ViewRect;//View範囲
    protected Rect VFlipRect;//View範囲
    protected List<L2MobTask.MoveCharacterBase> eventList;//イベントリスト。eventクラスで使用される
    protected byte VX;//viewのX座標。マップの縦軸
    protected byte VY;//viewのY座標。マップの横軸
    protected bool flipMode;

    /// <summary>
    /// Views without a Room are not registered for room commands. The event list is created here,
    /// so setEventToView only works after Start.
    /// </summary>
    void Start() {
        if( Room != null ) {
            Room.setView( this );
        }
        eventList = new List<L2MobTask.MoveCharacterBase>();
    }

    public void setFlipMode(bool flp)
    {
        // This only stores the mode; events follow it on the next flipReset.
        flipMode = flp;
    }

    public bool VFlip
    {
        get { return flipMode; }
    }

    //ビューの初期化の時にやんないと駄目っすね
    public virtual void setCameraPosition( int bx, int by, float c_x, float c_y, float v_width, float v_height ) {
        // The casts keep only the low byte of out-of-range values, so 300 becomes 44.
        VX = (byte)bx;
        VY = (byte)by;
        flipMode = false;
        //ラップ用の数値入力
        CamX = c_x;
        CamY = c_y;
        // Every camera limit starts at the centre, so the camera stays fixed on (c_x, c_y) until
        // makeCameraLimit widens the Room limits. The Cam limits are not changed again in this
        // class.
        RoomCamRight = RoomCamLeft = CamRight = CamLeft = c_x;
        RoomCamTop = RoomCamBottom = CamTop = CamBottom = c_y;
        //ビューの範囲を決めておく
        ViewRect = new Rect( c_x - 0.5f * v_width, c_y - 0.5f * v_height, v_width, v_height );
        //特に制限しない
        MyLimitLeft = ViewLimitLeft = ViewRect.xMin;
        // ViewRect is centred on the camera point: centre (10, 5) with size 20 by 10 gives x 0 to
        // 20 and y 0 to 10. These edges become both the own-view limits and the starting movement
        // limits.
        MyLimitRight = ViewLimitRight = ViewRect.xMax;
        //上が＋なのでこの逆となる
        MyLimitTop = ViewLimitTop = ViewRect.yMax;
        MyLimitBottom = ViewLimitBottom = ViewRect.yMin;
        // Mirror of ViewRect across y = 0: y from 0 to 10 becomes -10 to 0, with the same x and
        // size.
        VFlipRect = new Rect( ViewRect.x, -1 * ( ViewRect.y + v_height ), v_width, v_height );
    }

    //ゲッター
    public float LimitLeft {
        get {
            // While the room scrolls, the limit spans the chain of same-room views; otherwise it
            // is this view's own edge.
            return Room.Scrolling ? ViewLimitLeft : MyLimitLeft;
        }
    }

    public float LimitRight {
        get {
            return Room.Scrolling ? ViewLimitRight : MyLimitRight;
        }
    }

    public float LimitTop {
        get {
            // Mirroring swaps top and bottom, so the flipped top is the negated bottom: bottom 0
            // and top 10 give a flipped top of 0 and a bottom of -10.
            if (flipMode)
                return Room.Scrolling ? -1 * ViewLimitBottom : -1 * MyLimitBottom;
            else
                return Room.Scrolling ? ViewLimitTop : MyLimitTop;
        }
    }

    public float LimitBottom {
        get {
            if (flipMode)
                return Room.Scrolling ? -1 * ViewLimitTop : -1 * MyLimitTop;
            else
                return Room.Scrolling ? ViewLimitBottom : MyLimitBottom;
        }
    }

    //特に使用しない予定だが必要だと思った直感で作られたゲッター
    public ViewProperty LView {
        get {
            return LeftView;
        }
    }

    //特に使用しない予定だが必要だと思った直感で作られたゲッター
    public ViewProperty RView {
        get {
            return RightView;
        }
    }

    //特に使用しない予定だが必要だと思った直感で作られたゲッター
    public ViewProperty UView {
        get {
            return UpView;
        }
    }

    //特に使用しない予定だが必要だと思った直感で作られたゲッター
    public ViewProperty DView {
        get {
            return DownView;
        }
    }

    //viewのX座標。マップの縦軸
    public int ViewX {
        get {
            return VX;
        }
    }

    //viewのY座標。マップの横軸
    public int ViewY {
        get {
            return VY;
        }
    }

    //隣り合う４つのView情報を取得し、見つからない場合はこのViewの値を参照する
    //初期化時、VierPositionControlSystemから呼び出される
    public void makeCameraLimit( ViewProperty upView, ViewProperty rightView, ViewProperty downView, ViewProperty leftView ) {
        //上に移動する際の限界座標を設定
        //しかし上下左右入力した部屋が同じなら同じ上限を使用する。
        if( upView!=null&&upView.Room == Room )RoomCamTop = upView.CameraY;
        //右に移動する際の限界座標を設定
        //しかし上下左右入力した部屋が同じなら同じ上限を使用する。
        if( rightView != null && rightView.Room == Room ) RoomCamRight = rightView.CameraX;
        //下に移動する際の限界座標を設定
        //しかし上下左右入力した部屋が同じなら同じ上限を使用する。
        if( downView != null && downView.Room == Room)RoomCamBottom = downView.CameraY;
        //左に移動する際の限界座標を設定
        //しかし上下左右入力した部屋が同じなら同じ上限を使用する。
        if( leftView != null && leftView.Room == Room ) RoomCamLeft = leftView.CameraX;
        //各View情報
        UpView = upView;
        // Only same-room neighbours move the Room camera limits. A right neighbour centred at x 30
        // lets a view centred at 10 pan to 30, while a neighbour in another room, or none, leaves
        // that limit at this view's centre. All four neighbours are stored even across rooms, and
        // makeViewLimit stops at the room border itself.
        DownView = downView;
        LeftView = leftView;
        RightView = rightView;
    }

    public void makeViewLimit() {
        // Needs makeCameraLimit done on every view first, as it follows the stored neighbours.
        // Each loop keeps moving outward while the next view is in the same room, and the last one
        // assigned wins. Three stacked same-room views with tops 10, 20 and 30 above this one
        // leave ViewLimitTop at 30.
        ViewProperty view = UpView;
        while (view != null && view.Room == Room) {
            ViewLimitTop = view.ViewTop;
            view = view.UView;
        }
        view = DownView;
        while (view != null && view.Room == Room) {
            ViewLimitBottom = view.ViewBottom;
            view = view.DView;
        }
        view = LeftView;
        while (view != null && view.Room == Room) {
            ViewLimitLeft = view.ViewLeft;
            view = view.LView;
        }
        view = RightView;
        while (view != null && view.Room == Room) {
            ViewLimitRight = view.ViewRight;
            view = view.RView;
        }
    }

    /// <summary>
    /// @brief 指定された座標がView座標内に入っているかどうか
    /// </summary>
    public bool isInView( float v_x, float v_y ) {
        // flipMode selects the mirrored rectangle, so a point at y -5 is inside a flipped view
        // whose unflipped span is 0 to 10.
        if( flipMode )
            return VFlipRect.Contains( new Vector2( v_x, v_y ) );
        else
            return ViewRect.Contains( new Vector2( v_x, v_y ) );
    }

    /// <summary>
    /// @brief 指定された座標がView座標内に入っているかどうか
    /// </summary>
    public bool isInViewRoom( float v_x, float v_y ) {
        if( Room.Scrolling ) {
            // Scrolling rooms test the whole-room movement limits, with left and bottom inclusive
            // and right and top exclusive, the same half-open rule Rect.Contains uses in isInView.
            if( v_x >= ViewLimitLeft && v_x < ViewLimitRight
                    && v_y >= ViewLimitBottom && v_y < ViewLimitTop )return true;
            else return false;
        }
        else return isInView( v_x, v_y );
    }

    public void fixToViewPositionV3( ref Vector3 vecpos ) {
    }

    // 現在のビューに所属するイベント一覧にイベント情報を追加する（主に敵）
    public void setEventToView( L2MobTask.MoveCharacterBase ev ) {
        // Duplicates are kept, and removeEventFromView removes only the first match.
        eventList.Add( ev );
    }

    // 現在のビューに所属するイベント一覧からイベント情報を削除する
    public void removeEventFromView( L2MobTask.MoveCharacterBase ev ) {
        eventList.Remove( ev );
    }

    //ゲームスタート時と死亡復帰時に呼ぶ。イベントの初期設定を行う
    public override void initEvents() {
        // Each event is reset with true and then stopped, so it stays stopped until startEvents
        // passes false to stopTask.
        int num = eventList.Count;
        for( int i = 0; i < num; i++ ) {
            L2MobTask.MoveCharacterBase ev = eventList[ i ];
            //影を引くために入れているイベントは除外する
            if( ev.shadow_stop ) continue;
            //ストップタスク状態にしている。一応状態をイベント自体にまとめておく為にresetやshadow_stopと合わせて記録を保つ
            ev.resetMoveCharacter( true );
            ev.stopTask( true );
        }
    }

    //イベントのリセット。初期設定に戻す
    public override void resetEvents() {
        int num = eventList.Count;
        for( int i = 0; i < num; i++ ) {
            L2MobTask.MoveCharacterBase ev = eventList[ i ];
            //影を引くために入れているイベントは除外する
            if( ev.shadow_stop ) continue;
            // Unlike initEvents, this passes false and leaves each event's running state as it
            // was.
            ev.resetMoveCharacter( false );
        }
    }

    public override void resetAndStopEvents() {
        int num = eventList.Count;
        for( int i = 0; i < num; i++ ) {
            L2MobTask.MoveCharacterBase ev = eventList[ i ];
            //影を引くために入れているイベントは除外する
            if( ev.shadow_stop ) continue;
            // Same reset as resetEvents, followed by a stop.
            ev.resetMoveCharacter( false );
            ev.stopTask( true );
        }
    }

    //フィールドの破棄
    public override void deleteEvents() {
    }

    //mode の切り替えで使用
    public override void stopEvents() {
        int num = eventList.Count;
        for( int i = 0; i < num; i++ ) {
            L2MobTask.MoveCharacterBase ev = eventList[ i ];
            //影を引くために入れているイベントは除外する
            if( ev.shadow_stop ) continue;
            ev.stopTask( true );
        }
    }

    //mode の切り替えで使用
    public override void startEvents() {
        int num = eventList.Count;
        for( int i = 0; i < num; i++ ) {
            L2MobTask.MoveCharacterBase ev = eventList[ i ];
            //影を引くために入れているイベントは除外する
            if( ev.shadow_stop ) continue;
            ev.stopTask( false );
        }
    }
    //これをルームごとに呼ぶのも不自然と言えば不自然・・・
    //初期化の時に呼ぶしか無い現状ではzprsリソースのMeshRendererで再度アクティブにしなければならない為、
    //隠すタイミングは明確に指定したいとの意図で呼ぶタイミングは個々の初期化時とした。
    public override void hideSpriteStudio() {
        int num = eventList.Count;
        for( int i = 0; i < num; i++ ) {
            L2MobTask.MoveCharacterBase ev = eventList[ i ];
            //影を引くために入れているイベントは除外する
            if( ev.shadow_stop ) continue;
            ev.hideSpriteStudio();
        }
    }
    //ビューフリップ時に呼ばれるイベントのリセット
    public override void flipReset() {
        int num = eventList.Count;
        for (int i = 0; i < num; i++) {
            L2MobTask.MoveCharacterBase ev = eventList[i];
            //影を引くために入れているイベントは除外する
            if (ev.shadow_stop) continue;
            // Passes the current flipMode, so setFlipMode must come first for the new mode to
            // reach the events.
            ev.resetStartPosition( flipMode );
        }
    }


    public float ViewLeft {
        get { return ViewRect.xMin; }
    }
    public float ViewBottom {
        // Only vertical values switch with flipMode; left and right stay the same because the flip
        // mirrors y alone.
        get { return flipMode ? VFlipRect.yMin : ViewRect.yMin; }
    }
    public float ViewRight {
        get { return ViewRect.xMax; }
    }
    public float ViewTop {
        get { return flipMode ? VFlipRect.yMax : ViewRect.yMax; }
    }
    public float CameraX {
        get { return CamX; }
    }
    public float CameraY {
        // Negated when flipped, and this is the value neighbours read in makeCameraLimit.
        get { return flipMode ? -1*CamY : CamY; }
    }
    public float MinX {
        get { return Room.Scrolling ? RoomCamLeft : CamLeft; }
    }
    public float MinY {
        get {
            // Flipped bounds are negated and swapped to keep MinY below MaxY: room limits 5 to 25
            // give -25 to -5.
            if(flipMode)
                return Room.Scrolling ? -1*RoomCamTop : -1*CamTop;
            else
                return Room.Scrolling ? RoomCamBottom : CamBottom;
        }
    }
    public float MaxX {
        get { return Room.Scrolling ? RoomCamRight : CamRight; }
    }
    public float MaxY {
        get {
            if(flipMode)
                return Room.Scrolling ? -1*RoomCamBottom : -1*CamBottom;
            else
                return Room.Scrolling ? RoomCamTop : CamTop;
        }
    }
}
