/*
 * Runs a music-player menu as a state machine that Farst steps through according to sta. Init
 * builds the canvas once and registers the menu and a meta callback. Each StartSwitch then resets
 * the cursor, list scroll and playback, and chooses a slide-in state from the value passed to
 * setAdjust. ListRefresh fills parallel arrays of track IDs and titles by running script lines
 * whose "data" callback sets MusicId. Track changes go through NextMusicSet, and play_mode decides
 * which track follows when a player stops or has looped more than once. Leaving through either
 * slide or EndSwitch stops the player and turns musica mode off.
 */
using UnityEngine;
using L2Menu;
using TMPro;
using UnityEngine.UI;

public class MusicaMenu : MenuObjBase {
    /// <summary>
    /// Running value for rand, reset to a fixed start in Init; rand is also called on every
    /// main-state step in Farst, so the shuffle order depends on how many steps have run before it
    /// is built.
    /// </summary>
    int seed;

    /// <summary>
    /// Slide direction stored by setAdjust; StartSwitch treats 0 as no slide, 1 as entering from
    /// +800 and 2 as entering from -800.
    /// </summary>
    int scroll;
    /// <summary>
    /// Offset added to the resting x of -530 while sliding; it moves 80 units per step.
    /// </summary>
    float scroll_pos;
    /// <summary>
    /// Steps left in the current slide; each slide state decrements it first, so a count of 10
    /// gives 9 moving steps and a final step that snaps or hides.
    /// </summary>
    int scroll_count;

    /// <summary>
    /// Written by metacall while script_run executes a line; ListRefresh reads it straight
    /// afterwards as that entry's track number.
    /// </summary>
    int MusicId;
    /// <summary>
    /// Number of loaded entries; it bounds the cursor, the wrap of playPos and the shuffle, and the
    /// arrays below hold at most 100.
    /// </summary>
    int MusicCount;
    string ListTextMain;
    RectTransform MusicaBase;
	MusicaMenuController con;
    /// <summary>
    /// Selected button: 0 play/pause, 1 stop, 2 mode; cursol_y is the selected list row.
    /// </summary>
    int cursol_x;
    int cursol_y;
    L2SystemCore L2Core;
    MusicManager Musica_MusicManager;
    MusicPlayer Musica_MusicPlayer;
    /// <summary>
    /// ListText, ListID and positions in the list share the same index, so row i shows ListText[i]
    /// and plays ListID[i].
    /// </summary>
    string[] ListText=new string[100];
    int[] ListID = new int[100];
    /// <summary>
    /// Playback order for shuffle mode, stepped through by shuffle_counter and wrapped at
    /// shuffle_max.
    /// </summary>
    int[] shuffle = new int[100];
    /// <summary>
    /// 9999 marks that no track has been chosen since StartSwitch; the mode button checks it before
    /// building a shuffle.
    /// </summary>
    int NowPlay_ID;
    /// <summary>
    /// Rotation per step while the disk slows down: it starts at -2 and rises by 0.1, so the spin
    /// fades out over about 20 steps.
    /// </summary>
    float DiskAngle;
    float panel_scroll_y;
    /// <summary>
    /// 0 stopped or not started, 1 playing, 2 paused; IconCursol shows the play, play-on or pause
    /// icon to match.
    /// </summary>
    int play_status;
    /// <summary>
    /// Read on every main step to choose the next track and by IconCursol to choose the mode icon.
    /// </summary>
    int play_mode;
    int shuffle_counter;
    int shuffle_max;
    /// <summary>
    /// 0 still, 1 spinning at a fixed -2 per step, 2 slowing down via DiskAngle.
    /// </summary>
    int DiskStatus;
    /// <summary>
    /// List index of the current track, used by order mode to pick the next row and wrapped to 0
    /// past MusicCount.
    /// </summary>
    int playPos;

    //転送開始設定
    public override void StartSwitch () {
		// Only runs after Init has cleared first; every visit starts stopped, with no track
		// chosen, the cursor on row 0 and the list scrolled to the top.
		if (!first) {
			Musica_MusicManager = L2Core.musicManager;
			// A player from an earlier visit is only dropped here; leftSlide, rightSlide and
			// EndSwitch stop it before the menu is left.
			Musica_MusicPlayer = null;
			m_obj.SetActive (true);

			DiskAngle = 0;
			DiskStatus = 0;
			cursol_x = 0;
			cursol_y = 0;
			panel_scroll_y = 0;
			NowPlay_ID = 9999;
			con.MusicTitle.text =string.Empty;
			Vector3 pos = con.ListBase.transform.localPosition;
			pos.y = 0;
			con.ListBase.transform.localPosition = pos;

			play_status = 0;
			play_mode = 0;

			ListRefresh ();
			//ここで現在転送可能なボタンの設定を行う


			IconRefresh ();
			// Rows are 25.5 units apart going down, with a 12-unit offset, so row 0 puts the
			// cursor at y = -12.
			float y = cursol_y * -25.5f;
			Vector3 vec2 = con.cursol.transform.localPosition;
			vec2.y = y - 12;
			con.cursol.transform.localPosition = vec2;




			// With no slide the menu waits in state 30; otherwise it starts 800 units to one side
			// and moves back to -530 in state 80 or 81.
			switch (scroll) {
			case 0:
				MusicaBase.transform.localPosition = new Vector3 (-530, -297, 600);

				sta = 30;
				break;
			case 2:
				scroll_pos = -800;
				MusicaBase.transform.localPosition = new Vector3 (scroll_pos - 530, -297, 600);

				sta = 80;
				scroll_count = 10;
				break;
			case 1:
				scroll_pos = 800;
				MusicaBase.transform.localPosition = new Vector3 (scroll_pos - 530, -297, 600);

				sta = 81;
				scroll_count = 10;
				break;
			}
		}
	}
    //終了設定
    public override void EndSwitch () {
        // Stops any current player and turns musica mode off; state 100 hides the canvas on the
        // next Farst call.
        if (Musica_MusicPlayer != null) Musica_MusicPlayer.stop (false);
        Musica_MusicManager.setMusicaMode (false);
        sta=100;
    }
    //左スライド要求
    public override MENUOBJECT leftSlide () {
        // State 83 moves the panel right by 80 per step and then hides it and calls callSlideEnd;
        // the returned value is the neighbour menu taken from sys.
        sta=83;
        scroll_count = 10;
        scroll_pos = 0;
        if (Musica_MusicPlayer != null) Musica_MusicPlayer.stop (false);
        Musica_MusicManager.setMusicaMode (false);
        return sys.getLeftSideMenu(MENUOBJECT.music);
    }
    //右スライド要求
    public override MENUOBJECT rightSlide () {
        // Mirror of leftSlide: state 82 moves the panel left by 80 per step before hiding it.
        sta=82;
        scroll_count = 10;
        scroll_pos = 0;
        if (Musica_MusicPlayer != null) Musica_MusicPlayer.stop (false);
        Musica_MusicManager.setMusicaMode (false);
        return sys.getRightSideMenu(MENUOBJECT.music);
        
    }
    //初期化
    public override void Init () {
        // The canvas is built from the resource only once and stays inactive until StartSwitch
        // shows it.
        if (first) {
			m_obj = (GameObject)Instantiate (Resources.Load ("Draderia/musicaCanvas"), Vector3.zero, Quaternion.identity);
			m_obj.transform.SetParent (transform, false);
			m_obj.SetActive (false);
            m_obj.GetComponent<Canvas> ().sortingOrder = 0;
            sys.setMenuObject(this, MENUOBJECT.music);
            transform.SetParent(sys_obj.transform, false);

			GameObject obj = m_obj.transform.Find ("MusicaBase").gameObject;
            MusicaBase=obj.GetComponent<RectTransform> ();
			L2Core = sys.getL2SystemCore();
			con = m_obj.GetComponent<MusicaMenuController> ();
            // Fixed start, so rand gives the same sequence on every run that makes the same calls.
            seed=3279;
            first = false;
            // Lets script lines hand back "data" values, which metacall turns into MusicId.
            sys.setMetaCallBack (metacall);
        }

    }

    public override  bool Farst () {
        float y;

        // Lower edge of the visible list window, 248 units below the current scroll offset; rows
        // below it make the list scroll.
        float vscr_p = panel_scroll_y - 248;            //ここではリストの表示容量を入力する

		// The handle takes one row's share of the bar; with 20 tracks its size is 0.05 and each
		// row moves the value by 1/19.
		con.sc_bar.size = 1f/MusicCount;
		float scrollValueStep=1f/(MusicCount-1);
        switch (sta) {
            case 0:				//待機（なにもしない）
                break;
            case 1:                         //メインプログラム
				IconCursol();
                rand();
                // Auto-advance only runs once a player exists; a paused player (play_status 2) is
                // not playing but is left as it is.
                if (Musica_MusicPlayer != null) {                           //転送後の音が鳴っている設定、プレイモードで
                    if (Musica_MusicPlayer.isPlaying ()) {
                        switch (play_mode) {
                            case 0:
                                // A track that is still playing counts as finished once its
                                // LoopCount passes 1, so looping tracks still move on in order and
                                // shuffle modes, while repeat mode lets them keep looping.
                                if (Musica_MusicPlayer.LoopCount > 1) {
                                  playPos++;
                                  // Order mode wraps around: with 20 tracks, playPos 19 becomes 20
                                  // and then 0.
                                  if(playPos >=MusicCount){
                                    playPos=0;
                                  }
                                  NowPlay_ID = ListID[playPos];
                                  NextMusicSet (NowPlay_ID);
                                }
                                break;
                            case 1:
                                break;
                            case 2:
                                if (Musica_MusicPlayer.LoopCount > 1) {
                                    //次の曲のリストIDを得る
                                    NowPlay_ID = shuffle[shuffle_counter];
                                    // SetShuffle leaves the counter at 1, so the starting track in
                                    // slot 0 comes last in each pass through the order.
                                    shuffle_counter++;
                                    if (shuffle_counter >= shuffle_max) { //シャッフルカウンタが目的の数に達したら最初に戻す
                                        shuffle_counter = 0;
                                    }

                                    NextMusicSet (NowPlay_ID);
                                }
                                break;
                        }
                    }else if(play_status !=2){
                        switch (play_mode) {
                            case 0:
                                playPos++;
                                if(playPos >=MusicCount){
                                  playPos=0;
                                }
                                NowPlay_ID = ListID[playPos];
                                NextMusicSet (NowPlay_ID);
                                break;
                            case 1:
                                NextMusicSet (NowPlay_ID);
                                break;
                            case 2:
                                //次の曲のリストIDを得る
                                NowPlay_ID = shuffle[shuffle_counter];
                                shuffle_counter++;
                                if (shuffle_counter >= shuffle_max) { //シャッフルカウンタが目的の数に達したら最初に戻す
                                    shuffle_counter = 0;
                                }

                                NextMusicSet (NowPlay_ID);
                                break;
                        }

                    }



                }
                //入力制御
                if (sys.getL2Keys(L2Base.L2KEYS.up, L2Base.KEYSTATE.REPEAT)) {
                    if(cursol_y>0){
                      cursol_y--;
                    }else{
                      cursol_y=MusicCount-1;
                    }
                    
                } else if (sys.getL2Keys(L2Base.L2KEYS.down, L2Base.KEYSTATE.REPEAT)) {
                    if(cursol_y<MusicCount-1){
                      cursol_y++;
                    }else{
                      cursol_y=0;
                    }
                    
                } else if (sys.getL2Keys(L2Base.L2KEYS.left, L2Base.KEYSTATE.DOWN)) {
                    cursol_x--;
                    if(cursol_x<0){cursol_x=2;}
					MusicaArrow arrowlobj = con.ArrowL.GetComponent<MusicaArrow>();
					arrowlobj.SetStatus(1);


                } else if (sys.getL2Keys(L2Base.L2KEYS.right, L2Base.KEYSTATE.DOWN)) {
                    cursol_x++;
                    if(cursol_x>2){cursol_x=0;}

					MusicaArrow arrowrobj = con.ArrowR.GetComponent<MusicaArrow>();
					arrowrobj.SetStatus(1);

                }else if (sys.getL2Keys(L2Base.L2KEYS.ok, L2Base.KEYSTATE.DOWN)) {
                    switch (cursol_x) {
                        case 0:
							MusicaButton playobj = con.ButtonBase0.gameObject.GetComponent<MusicaButton>();
							playobj.SetStatus(1);
							// A different row goes to state 2, which waits for musica mode before
							// switching; the slide-block and menu-key flags are only set when the
							// mode was off, and state 2 clears them.
							if (NowPlay_ID != ListID[cursol_y]) {
                                //カーソル位置と現在の演奏する曲が違うのなら
                                if (!Musica_MusicManager.isMusicaOn()) {
                                    //BGMが鳴っていなければ
                                    sys.setSysFlag(L2Base.SYSTEMFLAG.MSLIDEBLOCK);                         //流石に演奏中にタイトルは許さんよ
                                    sys.setSysFlag(L2Base.SYSTEMFLAG.BKMENUKEY);                         //流石に演奏中にタイトルは許さんよ
                                    Musica_MusicManager.setMusicaMode (true);           //ミュージカモードオン
                                }
                                // In shuffle mode the order is rebuilt starting from the newly
                                // chosen track.
                                if(play_mode==2){
                                  SetShuffle(ListID[cursol_y]);
                                }
                                sta=2;
                                DiskStatus=1;
                            } else {
                                //カーソル位置と現在の演奏する曲が同じなら楽隊が生きている状態から
                                switch (play_status) {
                                    // Play status 0 on the current row means it was stopped with
                                    // the stop button; NowPlay_ID is kept, so state 3 plays it
                                    // again without the flags.
                                    case 0:
                                      //初めて再生する場合
                                      if (!Musica_MusicManager.isMusicaOn()) {
                                        //BGMが鳴っていなければ
                                        Musica_MusicManager.setMusicaMode (true);           //ミュージカモードオン
                                      }
                                      sta=3;
                                      DiskStatus=1;
                                      break;
                                    case 1:
                                        // Pausing also starts the disk slow-down, but only if it
                                        // was spinning.
                                        Musica_MusicPlayer = Musica_MusicManager.getMusicPlayer(ListID[cursol_y]);
                                        Musica_MusicPlayer.pause ();
                                        play_status = 2;
                                        if(DiskStatus==1){
                                          DiskStatus=2;
                                          DiskAngle=-2;
                                        }
                                        break;
                                    case 2:
                                        Musica_MusicPlayer = Musica_MusicManager.getMusicPlayer(ListID[cursol_y]);
                                        Musica_MusicPlayer.play (0, 0);
                                        play_status = 1;
                                        DiskStatus=1;
                                        break;
                                }
                            }

                            break;
                        case 1://停止
                            // Stop does nothing until a player exists; it fades the player out and
                            // drops it, so auto-advance stops until another track is played.
                            if (Musica_MusicPlayer != null) {
								MusicaButton stopobj = con.ButtonBase1.gameObject.GetComponent<MusicaButton>();
								stopobj.SetStatus(1);
								
                                Musica_MusicPlayer.fadeOut(10, 0, true, false);
                                Musica_MusicPlayer = null;
                                if(DiskStatus==1){
                                  DiskStatus=2;
                                  DiskAngle=-2;
                                }
                                play_status = 0;

                            }
                            break;
                        case 2://モード

							MusicaButton modeobj = con.ButtonBase2.gameObject.GetComponent<MusicaButton>();
							modeobj.SetStatus(1);

							// Mode cycles 0 order, 1 repeat, 2 shuffle. Moving into shuffle once
							// a track has been chosen builds the shuffle array from that track;
							// otherwise it is built on the next new track selected.
							play_mode++;
                            if(play_mode>2){
                              play_mode=0;
                            }
                            if(play_mode==2 && NowPlay_ID != 9999){
                              SetShuffle(NowPlay_ID);
                            }
                            break;
                    }
                }
                if (sys.getL2Keys(L2Base.L2KEYS.cancel, L2Base.KEYSTATE.DOWN)) {
                }
				{
					// Moves the cursor to its row, then scrolls the list so that row stays inside
					// the window.
					y = cursol_y * -25.5f;

					Vector3 VecCol2 = con.cursol.transform.localPosition;                     //カーソルの位置
					VecCol2.y = y - 12;
					con.cursol.transform.localPosition = VecCol2;

					// Scrolls down when the row's bottom goes below the window: at panel_scroll_y
					// 0 the edge is -248, and row 10 (y -255, bottom -280.5) sets panel_scroll_y
					// to -32.5, raising the list by 32.5.
					if ((y - 25.5f) < vscr_p)
					{
						panel_scroll_y = panel_scroll_y + ((y - 25.5f) - vscr_p);
						Vector3 pos = con.ListBase.transform.localPosition;
						pos.y = -panel_scroll_y;
						con.ListBase.transform.localPosition = pos;
					}

					// Scrolls up when the row's top is above the window top by setting
					// panel_scroll_y to y; wrapping from the last row to row 0 gives y 0 and
					// returns the list to the top.
					if (y > panel_scroll_y)
					{
						panel_scroll_y = panel_scroll_y - (panel_scroll_y - y);
						Vector3 pos = con.ListBase.transform.localPosition;
						pos.y = -panel_scroll_y;
						con.ListBase.transform.localPosition = pos;
					}
					// The bar reads 1 on the first row and 0 on the last.
					con.sc_bar.value=1f-(scrollValueStep*cursol_y) ;
				}
                switch(DiskStatus){
                    case 0:
                          break;
                    case 1:
                    con.Disk.Rotate(new Vector3(0, 0,-2));
                          break;
                    case 2:
                          // Each step the angle moves 0.1 closer to 0 and the disk turns by that
                          // smaller amount until it stops.
                          DiskAngle+=0.1f;
                          if(DiskAngle>=0){
                              DiskStatus=0;
                          }
                    con.Disk.Rotate(new Vector3(0, 0,DiskAngle));
                          break;
                }
                break;
            case 2:     //カーソルの音楽に演奏が開始された時
                // Waits for musica mode to come on; NowPlay_ID and playPos are only updated if
                // NextMusicSet found a player for the row.
                if (Musica_MusicManager.isMusicaOn()) {
                    sys.delSysFlag(L2Base.SYSTEMFLAG.MSLIDEBLOCK);                         //もう演奏中にタイトルまでスライドしていいよ
                    sys.delSysFlag(L2Base.SYSTEMFLAG.BKMENUKEY);
                    if (NextMusicSet(ListID[cursol_y])) {                                 //カーソル位置の音楽データを持ってくる
                        NowPlay_ID = ListID[cursol_y];
                        playPos=cursol_y;
                    }
                    sta = 4;
                }
                break;
            case 3:     //カーソルの音楽を演奏を開始した時
                // Unlike state 2, this sets NowPlay_ID and playPos whatever NextMusicSet returns.
                if (Musica_MusicManager.isMusicaOn()) {
                    NextMusicSet(ListID[cursol_y]);
                    NowPlay_ID = ListID[cursol_y];
                    playPos=cursol_y;
                    sta = 1;
                }
                break;
            case 4:     //フェードアウト待つ（カーソル位置変更の時ね）
                // States 4 and 5 both wait until the current player reports that it is playing,
                // then return to state 1.
                if (Musica_MusicPlayer.isPlaying ()) {
                    sta = 5;
                }
                break;
            case 5:     //フェードイン及び演奏開始
                if (Musica_MusicPlayer.isPlaying ()) {
                    sta = 1;
                }
                break;
			case 30: // スタート時待機
				// Input is not taken until musica mode is off.
				if(!Musica_MusicManager.isMusicaOn()) {
					sta = 1;
				}
				break;
            case 80://差暈デスライドイン

					// From -800, nine steps of +80 reach -80; the tenth call snaps to the resting
					// x of -530 and goes to state 30.
					scroll_count--;
                    if(scroll_count!=0){
                        scroll_pos += 80;
                        MusicaBase.transform.localPosition = new Vector3 (scroll_pos-530, -297, 600);
                    }else{
                      MusicaBase.transform.localPosition = new Vector3 (-530, -297, 600);
						sta=30;
                    }
                break;
            case 81://差暈デスライドイン

					scroll_count--;
                    if(scroll_count!=0){
                        scroll_pos -= 80;
                        MusicaBase.transform.localPosition = new Vector3 (scroll_pos-530, -297, 600);
                    }else{
                      MusicaBase.transform.localPosition = new Vector3 (-530, -297, 600);
						sta=30;
                    }

                break;
            case 82://差暈デスライドアウト
					scroll_count -=1;
					if (scroll_count != 0) {

						scroll_pos -= 80;
						MusicaBase.transform.localPosition = new Vector3 (scroll_pos - 530, -297, 600);
					} else {
						// Hides the canvas and calls callSlideEnd so the system can finish the
						// switch to the neighbour menu.
						m_obj.SetActive (false);
						sta = 0;
						sys.callSlideEnd ();
					}
                break;
            case 83://差暈デスライドアウト
					scroll_count -= 1;
					if (scroll_count != 0) {
						scroll_pos += 80;
						MusicaBase.transform.localPosition = new Vector3 (scroll_pos - 530, -297, 600);
					} else {
						m_obj.SetActive (false);
						sta = 0;
						sys.callSlideEnd ();
					}

                break;
            case 100:
                m_obj.SetActive (false);
                sta = 0;
                break;
            default:
                // Prints a message for any sta value without a case.
                print ("エラーだってよ");
                break;

        }
        return true;
    }

    public override  bool Back () {
        return true;
    }


    /// <summary>
    /// Looks up the IDs "0", "1", "2" and so on in the Music sheet until one is missing; each
    /// entry's line runs through script_run so metacall sets MusicId, and the title is read from
    /// the same sheet and ID.
    /// </summary>
    void ListRefresh () {                    //ミュージカを見た後に一周する場合に使う曲のリストを更新する

        int count = 0;
        string str;
		int memo;
        bool flag = true;

		Musica_MusicManager = L2Core.musicManager;
		Musica_MusicPlayer = null;

        //グローバルフラグ（記録済みミュージカ）解析
        string SheetName = "Music";                                                                        //ミュージカ
        sys.setMetaCallBack (metacall);        //データを受け取ります
        while (flag) {
            str = count.ToString ();                                                          //flagの番号で取る
            // mojiIdToNo returns -1 for an ID the sheet lacks, which ends the loop.
            memo = sys.mojiIdToNo (SheetName, str, sys.getMojiScript(GarvoZa.mojiScriptType.system));
            if (memo != -1) {
                // The return value is not checked, so the entry is stored with whatever MusicId
                // holds after the run.
                script_run (ref SheetName, ref str);                                    //flagの番号で取る
                ListID[count] = MusicId;                                                     //曲番号
                ListText[count] = sys.getMojiText (false, SheetName, str, GarvoZa.mojiScriptType.system);                  //曲名
                count++;
            } else {

                flag = false;
            }
        }
        //しぐれが花屋敷を聴いたのならソフト１での折り返しだと仮定する
        //だってあのままだと聞けないもん
        if (sys.isSoftLive (sys.isNowSoftSet(), ItemDatabaseSystem.ItemNames.BeoEgLana)) {
            //花屋敷を持っていたらね、
            con.Disk.gameObject.SetActive(true);
            // Numbering carries on from count, so after 20 Music entries the first ID looked up in
            // Music2 is "20".
            SheetName = "Music2";                                                //ミュージカ
            flag = true;
            while (flag) {
                str = count.ToString ();                                        //flagの番号で取る
                memo = sys.mojiIdToNo (SheetName, str, sys.getMojiScript (GarvoZa.mojiScriptType.system));
                if (memo != -1) {
                    script_run (ref SheetName, ref str);                        //flagの番号で取る
                    ListID[count] = MusicId;                                    //曲番号
                    ListText[count] = sys.getMojiText (false, SheetName, str, GarvoZa.mojiScriptType.system);                  //曲名
                    count++;
                } else {
                    flag = false;
                }
            }
        }else{
            // Without the item the disk graphic is hidden and only the Music sheet is listed.
            con.Disk.gameObject.SetActive(false);
        }
        MusicCount = count;                                                     //ソフト1と2の曲を合わせて曲数にする

        // One line per track: a two-digit number, a colon and the title, e.g. "01:" before the
        // first title.
        ListTextMain = string.Empty;
        for (int i = 0; i < MusicCount; i++) {
            ListTextMain = ListTextMain + conv2character2(i+1)+":" + ListText [i]+"\n";
        }
        con.ListText.text = ListTextMain;

    }

	/// <summary>
	/// Puts the controls back to their first look: both arrows idle, only the play highlight shown,
	/// and the play, stop and normal-mode icons visible.
	/// </summary>
	void IconRefresh(){
		con.ArrowL.gameObject.SetActive (true);
		con.ArrowR.gameObject.SetActive (true);

		MusicaArrow arrowlobj = con.ArrowL.GetComponent<MusicaArrow>();
		arrowlobj.SetStatus(0);
		MusicaArrow arrowrobj = con.ArrowR.GetComponent<MusicaArrow>();
		arrowrobj.SetStatus(0);


		con.ButtonBase0.gameObject.SetActive (true);
		con.ButtonBase1.gameObject.SetActive (false);
		con.ButtonBase2.gameObject.SetActive (false);

		con.Icon_Play.gameObject.SetActive (true);
		con.Icon_PlayOn.gameObject.SetActive (false);
		con.Icon_Pause.gameObject.SetActive (false);
		con.Icon_Stop.gameObject.SetActive (true);
		con.Icon_Pause.gameObject.SetActive (false);
		con.Icon_normal.gameObject.SetActive (true);
		con.Icon_random.gameObject.SetActive (false);
		con.Icon_loop.gameObject.SetActive (false);



	}

	/// <summary>
	/// Called on every main step: shows only the selected button's highlight, and refreshes the
	/// play icon or the mode icon only when that button is selected, so the other keeps what it
	/// last showed.
	/// </summary>
	void IconCursol(){
		switch(cursol_x){
			case 0:
				con.ButtonBase0.gameObject.SetActive (true);
				con.ButtonBase1.gameObject.SetActive (false);
				con.ButtonBase2.gameObject.SetActive (false);

				switch (play_status) {
				case 0:
					con.Icon_Play.gameObject.SetActive (true);
					con.Icon_PlayOn.gameObject.SetActive (false);
					con.Icon_Pause.gameObject.SetActive (false);
					break;
				case 1:
					con.Icon_Play.gameObject.SetActive (false);
					con.Icon_PlayOn.gameObject.SetActive (true);
					con.Icon_Pause.gameObject.SetActive (false);
					break;
				case 2:
					con.Icon_Play.gameObject.SetActive (false);
					con.Icon_PlayOn.gameObject.SetActive (false);
					con.Icon_Pause.gameObject.SetActive (true);
					break;
				}

				break;
			case 1:
				con.ButtonBase0.gameObject.SetActive (false);
				con.ButtonBase1.gameObject.SetActive (true);
				con.ButtonBase2.gameObject.SetActive (false);
				break;
			case 2:
				con.ButtonBase0.gameObject.SetActive (false);
				con.ButtonBase1.gameObject.SetActive (false);
				con.ButtonBase2.gameObject.SetActive (true);

				switch (play_mode)
				{
				case 0:
					con.Icon_normal.gameObject.SetActive (true);
						con.Icon_random.gameObject.SetActive (false);
						con.Icon_loop.gameObject.SetActive (false);
						break;
					case 1:
						con.Icon_normal.gameObject.SetActive (false);
						con.Icon_random.gameObject.SetActive (false);
						con.Icon_loop.gameObject.SetActive (true);
						break;
					case 2:
						con.Icon_normal.gameObject.SetActive (false);
						con.Icon_random.gameObject.SetActive (true);
						con.Icon_loop.gameObject.SetActive (false);
						break;
				}
				break;
			}
	}

    /// <summary>
    /// Finds the row of the ID by a linear search; an ID that is not in the list falls back to row
    /// 0, so the first title is shown.
    /// </summary>
    void PlayOnNameSet (int pid) {
        int count = 0;
        for (int i = 0; i < MusicCount; i++) {
            if (pid==ListID [i]) {
                count = i;
                break;
            }
        }
        con.MusicTitle.text = conv2character2 (count + 1) + ":" + ListText [count];
    }

    //テスト用のテキスト表示
    void TestNameSet (bool flag) {
        if (flag) {
            con.MusicTitle.text =  "TRUE";
        } else {
            con.MusicTitle.text =  "FALSE";
        }
    }



    void SetShuffle(int NowId){
      // Fills slots with their own index and swaps the start value into slot 0 (slot NowId gets
      // 0). Then 200 random swaps between slots 1 and MusicCount-1 mix the rest, and slot 0 never
      // moves.
      shuffle_max=MusicCount;
      Debug.Log(">>>>>>>>>>>>>"+shuffle_max);
      int ry,lx,wk;
      for(int i=0;i<MusicCount;i++){
        shuffle[i]=i;
      }
      shuffle[0]=NowId;
      shuffle[NowId]=0;
      for(int i=0;i<200;i++){
        ry=rand()%(shuffle_max-1)+1;
        lx=rand()%(shuffle_max-1)+1;
        wk=shuffle[ry];
        shuffle[ry]=shuffle[lx];
        shuffle[lx]=wk;
      }
      shuffle_counter=1;
    }

    int rand () {
        // Multiplies by 3 and adds 9; from the first seed 3279 this gives 9846. A negative result
        // is negated before it is stored and returned, because callers use it with %.
        seed=seed*3+9;
        
        if(seed<0){
          return seed*=-1;
        }
        
        return seed;
    }

    public bool metacall (string st1, string st2) {
        // Only the "data" key is handled, and its text is parsed as an integer into MusicId; every
        // call returns true.
        switch (st1) {
            case "data":
                string buf = st2;
                MusicId = int.Parse (buf);
                    break;
        }
        return true;
    }

    bool script_run (ref string sheet, ref string id_name) {
        int wsheet;
        int wid;
        try {
            //シートの番号とIDの番号を収得
            do {
                wsheet = sys.mojiSheetNameToNo (sheet, sys.getMojiScript (GarvoZa.mojiScriptType.system));                        //シート名から、番号を調べる
                wid = sys.mojiIdToNo (sheet, id_name, sys.getMojiScript (GarvoZa.mojiScriptType.system));              //ID名から、番号を調べる
            } while (sys.runScriptLine (sys.getMojiScriptData (wsheet, wid, sys.getMojiScript (GarvoZa.mojiScriptType.system)), wsheet, wid, ref sheet, ref id_name));

        } catch (System.Exception) {
            // Any exception while running ends the loop and returns false.
            print ("Musicスクリプトエラー");
            return false;
        }
        return true;

    }
    //2桁変換
    string conv2character2(int n){
      int lenn;
      // Adds a leading zero and keeps the last two characters: 7 gives "07" and 12 gives "12".
      string tmpCol="0"+n;
      lenn=tmpCol.Length;
      return tmpCol.Substring (lenn-2,2);
      
    }

    /// <summary>
    /// Returns false and changes nothing when the manager has no player for the ID. Otherwise it
    /// fades the old player out, fades the new one in, shows its title and sets play_status to 1;
    /// both new selections and auto-advance use it.
    /// </summary>
    bool NextMusicSet (int PlayId) {
      MusicPlayer Tmp_MusicPlayer = Musica_MusicManager.getMusicPlayer (PlayId);          //カーソル位置の音楽データを持ってくる
      if (Tmp_MusicPlayer != null) {
        if(Musica_MusicPlayer != null){
          //現在の音楽が空じゃない場合、フェードアウトさせるぜ
          Musica_MusicPlayer.fadeOut (10, 0, true, false);
        }
        Musica_MusicPlayer = Tmp_MusicPlayer;
        Musica_MusicPlayer.fadeIn (1, 1, 0);
        PlayOnNameSet(PlayId);
        
        //プレイ済みが宇宙船地球号ソング７の場合、フラグを立てる
        if(PlayId==26){
          sys.setFlagData(sys.SeetNametoNo ("01View"), 52, 1);
        }
        play_status = 1;
        return true;
      }
      return false;
    }
    /// <summary>
    /// Stores the slide direction that the next StartSwitch uses.
    /// </summary>
    public override void setAdjust (int lr) {
        scroll = lr;
    }
    public override void Hit () {

    }
    //自動処理
    public override void Final () {

    }
    //ポーズ
    public override void pause (int level) {

    }
    //指示情報
    public override void setMess (int mess) { }
}
