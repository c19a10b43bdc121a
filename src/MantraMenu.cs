/*
 * Mantra menu page, run as a state machine on sta and stepped once per Farst call: 0 is idle, 1
 * reads input, 80 and 81 slide the page in, 82 and 83 slide it out, and 100 closes it at once.
 * Init builds the canvas once. StartSwitch then loads the equipped bitmask from the system into
 * MantraCheck, places the cursor, refreshes the rows and picks the entry slide from the value
 * setAdjust stored. Ten mantras are read from flags "Mantra1"–"Mantra10" on sheet "02Items". Each
 * toggle writes the bitmask back through setMantraEq.
 */
using UnityEngine;
using L2Base;
using L2Menu;

public class MantraMenu : MenuObjBase
{
    private int scroll; // 0初期値、1左矢印、2右矢印
    private float scroll_pos;
    private int scroll_count;
    RectTransform MantraBase;
    MantraMenuController con;
    private int cursol_y;

    // システムコア
    private L2SystemCore L2Core;

    // マントラフラグ
    private bool[] MantraCheck = new bool[10];

    /// <summary>
    /// Does nothing until Init has run and cleared first, because con and MantraBase are set there.
    /// </summary>
    public override void StartSwitch()
    {
        if(!first)
        {
            // マントラ更新
            int iii = sys.getMantraEq();
            ChengeInt2Flg(iii);

            // カーソル位置の更新。１マントラも持っていない場合コースを非表示。
            int ll = MantraCount();
            // With no mantra owned, the cursor is hidden and cursol_y keeps its previous value.
            if(ll == 0)
            {
                con.cursol.gameObject.SetActive(false); 
            }
            else
            {
                int ii; 
                int gotF = 0;
                short findMantra = 0;
                // 初期化作業
                gotF = 0;
                // 最もマントラを習得している場所にカーソルを初期配置する。
                // マントラを取得してない場合はカーソル自体を非表示とする。
                for (ii = 0; ii < 10; ii++)
                {
                    // Scans from slot 0 and stops at the first slot with a flag above 0, so the
                    // cursor opens on the lowest owned slot.
                    sys.getFlag(sys.SeetNametoNo("02Items"), "Mantra"+(ii+1).ToString(), ref findMantra);
                    if(findMantra > 0){
                        gotF = ii;
                        break;
                    }
                }
                con.cursol.gameObject.SetActive(true);
                cursol_y = gotF;
                // Rows are 30 units apart, starting from 421. Row 3, for example, sits at y = 421
                // - 90 = 331.
                con.cursol.transform.localPosition = new Vector3(176, 421 - cursol_y*30, 0);  
            }

            // マントラの見た目更新反映
            MantraRefresh();

            // メニューを表示する
            m_obj.SetActive(true);

            // 移動位置と時間カウンターをセットし移動状態に移る
            switch(scroll){
                case 0:
                    // With no arrow, the page is placed at rest and goes straight to input.
                    MantraBase.transform.localPosition = new Vector3(-530, -297, 600);
                    sta = 1;
                    break;
                case 2: // 矢印（左側から入る） 
                    // Entering from the left starts 800 to the left. Each frame of state 80 adds
                    // 80 for nine frames (-720 up to -80), and the tenth frame snaps to rest. A
                    // scroll value other than 0, 1 or 2 leaves sta unchanged.
                    scroll_pos = -800;
                    MantraBase.transform.localPosition = new Vector3(scroll_pos-530, -297, 600);
                    sta = 80;
                    scroll_count = 10;
                    break;
                case 1: // 矢印（右側から入る） 
                    scroll_pos = 800;
                    MantraBase.transform.localPosition = new Vector3(scroll_pos-530, -297, 600);
                    sta = 81;
                    scroll_count = 10;
                    break;
            }
        }
    }
    public override void EndSwitch()
    {
        // The close happens on the next Farst call, in state 100, with no slide.
        sta = 100;
    }

    // 左にスライドする指示を受け取った時の処理
    public override MENUOBJECT leftSlide()
    {
        // State 83 moves the page right by 80 per frame before hiding it. The return value is the
        // neighbouring menu the system reports.
        sta = 83;
        scroll_count = 10;
        scroll_pos = 0;
        return sys.getLeftSideMenu(MENUOBJECT.mantra);
    }

    // 右にスライドする指示を受け取った時の処理
    public override MENUOBJECT rightSlide()
    {
        // State 82 moves the page left by 80 per frame before hiding it.
        sta = 82;
        scroll_count = 10;
        scroll_pos = 0;
        return sys.getRightSideMenu(MENUOBJECT.mantra);
    }

    // 初回インスタンス時の初期化処理
    public override void Init()
    {
        if (first)
        {
            // Runs once. It loads the canvas prefab from Resources, registers this page with the
            // system as the mantra menu, parents itself under sys_obj, caches the base rect, core
            // and controller, and clears every check.
            m_obj = (GameObject)Instantiate(Resources.Load("Draderia/mantraCanvas"), Vector3.zero, Quaternion.identity);
            m_obj.transform.SetParent(this.transform, false);
            m_obj.SetActive(false);
            m_obj.GetComponent<Canvas>().sortingOrder = 0;//0初期値、1矢印
            sys.setMenuObject(this, MENUOBJECT.mantra);
            this.transform.SetParent(sys_obj.transform, false);
            GameObject TMP = m_obj.transform.Find("MantraBase").gameObject;
            MantraBase = TMP.GetComponent<RectTransform>();
           	L2Core = sys.getL2SystemCore();
            con = m_obj.GetComponent<MantraMenuController>();
            first = false;
            for (int ii = 0; ii < 10; ii++){
                MantraCheck[ii] = false;
            }
        }
    }

    // メインループ
    public override bool Farst()
    {
        int ii;

        // Farst returns true in every state.
        switch (sta)
        {
            // 何もしない
            case 0:
                break;
            case 1: //通常状態
                #region

                if (sys.getL2Keys(L2KEYS.up, KEYSTATE.REPEAT))
                {
                    // The count guard is needed because MoveCursol loops until it reaches an owned
                    // slot, and with none owned it would never stop.
                    if (MantraCount() > 0)
                    {
                        MoveCursol(0, ref cursol_y);
                        con.cursol.transform.localPosition = new Vector3(176, 421 - cursol_y * 30, 0);
                        L2Core.seManager.playSE(null, 18);
                    }
                }
                else if (sys.getL2Keys(L2KEYS.down, KEYSTATE.REPEAT))
                {
                    if (MantraCount() > 0)
                    {
                        MoveCursol(1, ref cursol_y);
                        con.cursol.transform.localPosition = new Vector3(176, 421 - cursol_y * 30, 0);
                        L2Core.seManager.playSE(null, 18);
                    }
                }
                else if (sys.getL2Keys(L2KEYS.left, KEYSTATE.DOWN))
                {
                }
                else if (sys.getL2Keys(L2KEYS.right, KEYSTATE.DOWN))
                {
                }
                else if (sys.getL2Keys(L2KEYS.ok, KEYSTATE.DOWN))   // 決定ボタン
                {
                    // Toggles the check on the current row, which also writes the new bitmask to
                    // the system.
                    MantraAction();
                }
                else if (sys.getL2Keys(L2KEYS.cancel, KEYSTATE.DOWN))
                {
                }
                
                else
                {
                    // 何もしない
                }
                break;

                #endregion
            // 左側からマントラに遷移する
            case 80:                
                // Shared slide pattern: the count is decremented first, so nine frames move the
                // page and the tenth call fixes the final state.
                scroll_count--;
                if (scroll_count != 0)
                {
                    scroll_pos += 80;
                    MantraBase.transform.localPosition = new Vector3(scroll_pos-530, -297, 600);
                }
                else
                {
                    // 定位置に固定しキー入力受付状態にする
                    MantraBase.transform.localPosition = new Vector3(-530, -297, 600);
                    sta = 1;
                }
                break;

            // 右側からマントラに遷移する
            case 81:
                scroll_count--;
                if (scroll_count != 0)
                {
                    scroll_pos -= 80;
                    MantraBase.transform.localPosition = new Vector3(scroll_pos-530, -297, 600);
                }
                else
                {
                    // 定位置に固定しキー入力受付状態にする
                    MantraBase.transform.localPosition = new Vector3(-530, -297, 600);
                    sta = 1;
                }
                break;

            // 右矢印を受け取る
            case 82:
                scroll_count--;
                if (scroll_count != 0)
                {
                    scroll_pos -= 80;
                    MantraBase.transform.localPosition = new Vector3(scroll_pos-530, -297, 600);
                }
                else
                {
                    // メニューを終了する
                    m_obj.SetActive(false);
                    // Once off screen, the canvas is hidden, the page goes idle and the system is
                    // told the slide has finished.
                    sta = 0;

                    sys.callSlideEnd();
                }
                break;

            // 左矢印を受け取る
            case 83:
                scroll_count--;
                if (scroll_count != 0)
                {
                    scroll_pos += 80;
                    MantraBase.transform.localPosition = new Vector3(scroll_pos-530, -297, 600);
                }
                else
                {
                    // メニューを終了する
                    m_obj.SetActive(false);
                    sta = 0;

                    // デリケートエリア
                    sys.callSlideEnd();
                }
                break;

            // 終了命令
            case 100:                
                // Hides the canvas immediately, without any slide.
                m_obj.SetActive(false);
                sta = 0;
                break;

            default:
                // An unknown sta prints a message every frame and stays as it is.
                print("エラーだってよ");
                break;
        }
        return true;
    }

    // 値を返す
    public override bool Back()
    {
        return true;
    }
    // ---------------------------------------
    // 選択
    // ---------------------------------------
    private void MantraAction()
    {
        int ii;
        int ll;      
        ll = MantraCheck.Length;

        // Flips the check on the cursor row. Sound 121 plays on unchecking and 120 on checking.
        if(MantraCheck[cursol_y]) {  // 取得済み
            MantraCheck[cursol_y] = false;
            L2Core.seManager.playSE(null, 121);
        }else{  // 未使用
            MantraCheck[cursol_y] = true;
            L2Core.seManager.playSE(null, 120);
        }
        // 反映処理
        MantraRefresh();
    }

    /// <summary>
    /// Steps one row at a time, wrapping between 0 and 9, until a slot's flag is nonzero. With
    /// slots 0 and 5 owned, moving up from 0 visits 9, 8, 7 and 6 before stopping at 5. It returns
    /// true in every case.
    /// </summary>
    private bool MoveCursol(int move_status, ref int cy)
    {
        /* 0:UP  1:DOWN
        case 0: //上
            行数を１ずらす。表示される行数になるまで繰り返す。
            if( マントラカウントが０ )は処理なし。
        case 1: //下
            行数を１ずらす。表示される行数になるまで繰り返す。
            if( マントラカウントが０ )は処理なし。
        */
        int ii;
        short getflg = 0;   // 消耗品GetFlagの引数用
        int onry = cy;
        switch(move_status){
            case 0:
                do
                {
                    cy -= 1;
                    if(cy < 0){
                        cy = 10 - 1;
                    }
                    sys.getFlag(sys.SeetNametoNo("02Items"), "Mantra"+(cy+1).ToString(), ref getflg);
                }while(getflg == 0);
                break;
            case 1:
                do
                {
                    cy += 1;
                    if(cy > 10 - 1){
                        cy = 0;
                    }
                    sys.getFlag(sys.SeetNametoNo("02Items"), "Mantra"+(cy+1).ToString(), ref getflg);
                }while(getflg == 0);
                break;
            default:
                break;
        }
        return true;
    }

    // return マントラカウント数
    private int MantraCount()
    {
        int ii;
        int ll;
        int OT = 0;
        short getflg = 0;   // 消耗品GetFlagの引数用

        // Counts the slots among the ten whose flag is nonzero, whether the flag is 1 or 2.
        for(ii=0; ii<10; ii++){
            sys.getFlag(sys.SeetNametoNo("02Items"), "Mantra"+(ii+1).ToString(), ref getflg);
            if(getflg != 0){
                OT++;
            }
        }
        return OT;
    }

    // マントラ見た目情報を更新
    private void MantraRefresh()
    {
        // Flag 0 hides a row, 1 shows it without the second meaning and 2 shows it with the second
        // meaning. Any other value leaves the row as it was. The check marks then mirror
        // MantraCheck, and the bitmask is pushed to the system on every refresh.
        int ii;
        int ll;      
        ll = MantraCheck.Length;
        short getflg = 0; // フラグ用とりあえず代入

        // 獲得済みか未獲得かの表示の反映
        for(ii = 0; ii < 10; ii++){
            // getflg is reset before each slot is read, so every slot starts from 0.
            getflg = 0;
            sys.getFlag(sys.SeetNametoNo("02Items"), "Mantra"+(ii+1).ToString(), ref getflg); //マントラの所持フラグ
            switch(getflg){
                case 0:
                    con.MantraContents[ii].gameObject.SetActive(false);
                    break;
                case 1:
                    con.MantraContents[ii].gameObject.SetActive(true);
                    con.MantraMeaning2[ii].gameObject.SetActive(false);
                    break;
                case 2:
                    con.MantraContents[ii].gameObject.SetActive(true);
                    con.MantraMeaning2[ii].gameObject.SetActive(true);
                    break;                    
            }
        }

        // マントラチェックを反映
        for(ii = 0; ii < 10; ii++){
            if(MantraCheck[ii]){
                con.MantraCheck[ii].gameObject.SetActive(true);
            }else{
                con.MantraCheck[ii].gameObject.SetActive(false);
            }
        }

        // マントラ情報を保存
        sys.setMantraEq(GetMantraEquipData());
    }

    // システムへ送信用のデータを取得
    public int GetMantraEquipData()
    {
        int ii;
        int ll;
        int OT = 0;

        // Bit i is set when slot i is checked. Checks on slots 0 and 3, for example, give 1 | 8 =
        // 9.
        ll = MantraCheck.Length;
        if(MantraCheck[0]){
            OT |= 1;
        }
        if(MantraCheck[1]){
            OT |= 2;
        }
        if(MantraCheck[2]){
            OT |= 4;
        }
        if(MantraCheck[3]){
            OT |= 8;
        }
        if(MantraCheck[4]){
            OT |= 16;
        }
        if(MantraCheck[5]){
            OT |= 32;
        }        
        if(MantraCheck[6]){
            OT |= 64;
        }
        if(MantraCheck[7]){
            OT |= 128;
        }
        if(MantraCheck[8]){
            OT |= 256;
        }
        if(MantraCheck[9]){
            OT |= 512;
        }
        return OT;
    }

    // フラグ情報を受け取ったらフラグに変更する。
    private void ChengeInt2Flg(int data)
    {
        // The inverse of GetMantraEquipData: 9 sets slots 0 and 3. Bits above 512 are ignored, and
        // every slot is cleared first.
        int ii;
        for(ii = 0; ii < 10; ii++)
        {
            MantraCheck[ii] = false;
        }
        
        if( (data & 1) == 1){
            MantraCheck[0] = true;
        }
        if( (data & 2) == 2){
            MantraCheck[1] = true;
        }
        if( (data & 4) == 4){
            MantraCheck[2] = true;
        }
        if( (data & 8) == 8){
            MantraCheck[3] = true;
        }
        if( (data & 16) == 16){
            MantraCheck[4] = true;
        }
        if( (data & 32) == 32){
            MantraCheck[5] = true;
        }
        if( (data & 64) == 64){
            MantraCheck[6] = true;
        }
        if( (data & 128) == 128){
            MantraCheck[7] = true;
        }
        if( (data & 256) == 256){
            MantraCheck[8] = true;
        }
        if( (data & 512) == 512){
            MantraCheck[9] = true;
        }
    }

    public override void setAdjust(int lr)
    {
        // Read by the next StartSwitch: 1 enters from the right (state 81), 2 from the left (state
        // 80) and 0 with no slide.
        scroll = lr;
    }
    /// <summary>
    /// These base-class hooks do nothing on this page.
    /// </summary>
    public override void Hit()
    {
    }
    public override void Final()
    {
    }
    public override void pause(int level)
    {
    }
    public override void setMess(int mess)
    {
    }
}
