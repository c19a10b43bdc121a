/*
 * Holds the player's running status (raw HP, experience, level, coins, weight count, and per-item
 * counts, owned flags and equipped choice for main weapons, sub weapons and use items) and pushes
 * each change to the status bar and, for several values, to flag data on the "00system" sheet.
 * setPlayerStatus has to come first: it looks up the game system and status canvas, records the
 * on-screen and off-screen positions of the status bar, top and bottom masks and boss HP panel,
 * registers the object as a task, and then loads starting values through resetPlayerStatus. Once
 * registered, Farst runs each tick. It eases a displayed HP value toward the real one, slides the
 * panels and masks in or out depending on system flags, and turns the shoulder keys into weapon
 * and item cycling. The change* methods walk fixed rings of enum values to find the next owned
 * entry, and the set* methods equip through the system by item name.
 */
using UnityEngine;
using L2Base;
using L2Task;

namespace L2STATUS
{
	public class Status : L2TaskSystemBase
	{
		/// <summary>
		/// Raw HP per level. The bar is given raw values divided by 100, so each level adds 32 bar
		/// units; level 3 gives 9600 raw, shown as 96.
		/// </summary>
		int HPTANK=3200;
        /// <summary>
        /// These counts size the have and count arrays, which are indexed by casting an enum value
        /// to int, so every enum value used as an index must be below its enum's name count.
        /// </summary>
        int main_num= System.Enum.GetNames(typeof(L2Hit.MAINWEAPON)).Length;
        int sub_num= System.Enum.GetNames(typeof(L2Hit.SUBWEAPON)).Length;
        int use_num= System.Enum.GetNames(typeof(L2Hit.USEITEM)).Length;
		/// <summary>
		/// Raw units: setHP multiplies its argument by 100 before adding it here.
		/// </summary>
		public		int l2_hp;
		public		int l2Exp;
		int player_level;
		public      int l2_coin;
        /// <summary>
        /// Weight count. addWait caps it at 999 and both setters mirror it to the "weight" flag as
        /// a short.
        /// </summary>
        public int l2_wait;
        /// <summary>
        /// Owned flags, kept in parallel with the count arrays below at the same enum indices.
        /// </summary>
        public bool[] l2_main_have;
		public bool[] l2_sub_have;
		public bool[] l2_use_have;
		/// <summary>
		/// Per-entry counts. Sub-weapon ammo lives under the _B entries, which excSubSubToSubMain
		/// maps to from the base weapon.
		/// </summary>
		public		int[] l2_main;
		public        int[] l2_sub;
		public        int[] l2_use;
		public L2Hit.MAINWEAPON l2_eq_main;
		public L2Hit.SUBWEAPON l2_eq_sub;
		public L2Hit.USEITEM l2_eq_use;
		public int max_hp;
		float max_hpbarlength= 240;	// 体力バーの最大の長さ
		/// <summary>
		/// Farst steps this by one raw unit per tick toward l2_hp, and setHPLength reads it.
		/// </summary>
		int live_hp;			// Enemyから変化し始める今の体力　max_hpと同じになれば他は同期（移動させない。）
		StatusBarIF statusbar;
		public int max_coin;
        int system_sheet_no;
        /// <summary>
        /// Each group of three keeps the on-screen position read in setPlayerStatus (ini), an
        /// off-screen position offset from it (out) and the current one (now). Only y is ever
        /// changed afterwards.
        /// </summary>
        Vector3 bar_ini_pos;
        Vector3 bar_now_pos;
        Vector3 bar_out_pos;
        Vector3 top_ini_pos;
        Vector3 top_now_pos;
        Vector3 top_out_pos;
        Vector3 bot_ini_pos;
        Vector3 bot_now_pos;
        Vector3 bot_out_pos;
        Vector3 boss_ini_pos;
        Vector3 boss_now_pos;
        Vector3 boss_out_pos;
        /// <summary>
        /// Only forwards to the status bar and does not touch l2Exp.
        /// </summary>
        public void resetExp()
        {
            statusbar.resetExp();
        }
        /// <summary>
        /// Zeroes HP, coins, weight, every count and owned flag, and both maxima, and sets all
        /// three equipped fields to NON. These fields are set directly, so nothing is unequipped
        /// through the system here.
        /// </summary>
        public void clearItemsNum()
        {
			l2_hp= 0;
			l2_coin= 0;
            l2_wait = 0;
			int n;
			for(n=0;n<main_num;n++)
			{
				l2_main[n]= 0;
				l2_main_have[n]= false;
			}
			for(n=0;n<sub_num;n++)
			{
				l2_sub[n]= 0;
				l2_sub_have[n]= false;
			}
			for(n=0;n<use_num;n++)
			{
				l2_use[n]= 0;
				l2_use_have[n]= false;
			}
			max_hp= 0;
			max_coin= 0;
			l2_eq_main= L2Hit.MAINWEAPON.NON;
			l2_eq_sub= L2Hit.SUBWEAPON.NON;
			l2_eq_use= L2Hit.USEITEM.NON;
		}
		/// <summary>
		/// These getters hand out the live arrays rather than copies, so a caller's writes change
		/// this object's state.
		/// </summary>
		public bool[] getMainHave()
		{
			return l2_main_have;
		}
		public bool[] getSubHave()
		{
			return l2_sub_have;
		}
		public bool[] getUseHave()
		{
			return l2_use_have;
		}
		public int [] getMainNum()
		{
			return l2_main;
		}
		public int [] getSubNum()
		{
			return l2_sub;
		}
		public int [] getUseNum()
		{
			return l2_use;
		}
		// task IF

		public override void Init()
		{
            // Hit時にプレーヤーかえらずにタスク後から来るとまずいので利用前にInitはしない
            l2_main_have = new bool[main_num];
            l2_sub_have = new bool[sub_num];
            l2_use_have = new bool[use_num];
            l2_main = new int[main_num];
            l2_sub = new int[sub_num];
            l2_use = new int[use_num];
            // clearItemsNum indexes the arrays, so they have to be allocated just before this
            // call.
            clearItemsNum();
			
            // Cached sheet number that the weight, gold, sub-weapon and Holly flag writes use.
            system_sheet_no = sys.SeetNametoNo("00system");
            // Uses sys and the out positions, which setPlayerStatus assigns before it registers
            // this task.
            outOfScreenMasks();
			// Starts the eased HP at the real value, so Farst has nothing to step toward until HP
			// changes.
			live_hp= l2_hp;
		}
        /// <summary>
        /// Snaps the status bar and both masks to their off-screen y at once, with no sliding, and
        /// keeps the current x and z.
        /// </summary>
        public void outOfScreenMasks()
        {
            // bar
            bar_now_pos.y = bar_out_pos.y;
            sys.setStatusPos(bar_now_pos);
            // top
            top_now_pos.y = top_out_pos.y;
            sys.setTopMaskPos(top_now_pos);
            // bot
            bot_now_pos.y = bot_out_pos.y;
            sys.setBotMaskPos(bot_now_pos);
        }

		/// <summary>
		/// Per-tick update. It always returns true, and each panel moves only until it reaches its
		/// target, after which it is left alone.
		/// </summary>
		public override bool Farst()
		{
			// Moves one raw unit per tick, so a 3200-raw drop takes 3200 ticks to catch up.
			if(l2_hp > live_hp){live_hp++;}
			else if(l2_hp < live_hp){live_hp--;}
            // When the system asks for the boss HP panel it eases in; otherwise it slides out and
            // is switched off once fully out.
            if(sys.getDrawBossHPFlag())
            {
                if(boss_now_pos.y > boss_ini_pos.y)
                {
                    // Moves a quarter of the remaining gap each tick (1.5 → 1.125 → 0.84…) and
                    // snaps once within 0.01, because repeated quartering would never reach the
                    // target exactly.
                    boss_now_pos.y -= ((boss_now_pos.y - boss_ini_pos.y)/4.0f);
                    if((boss_now_pos.y - boss_ini_pos.y) < 0.01f)
                    {
                        boss_now_pos.y = boss_ini_pos.y;
                    }
                    sys.setBossStatusPos(boss_now_pos);
                }
            }
            else
            {
                if(boss_now_pos.y < boss_out_pos.y)
                {
                    // Adds the current offset plus 1/300 of the range, so the step roughly
                    // doubles. With a range of 1.5 the offset runs 0.005, 0.015, 0.035, 0.075, …
                    // and passes 1.5 on the ninth tick.
                    boss_now_pos.y += boss_now_pos.y - boss_ini_pos.y + (((boss_out_pos.y - boss_ini_pos.y)/300.0f));
                    if(boss_now_pos.y >= boss_out_pos.y)
                    {
                        // Deactivates the panel before the position is clamped and sent.
                        sys.setActiveBossStatus(false);
                        boss_now_pos.y = boss_out_pos.y;
                    }
                    sys.setBossStatusPos(boss_now_pos);
                }
            }

            // While the title flag is set, the status bar and both masks are held at their
            // off-screen positions every tick.
            if(sys.checkSysFlag(SYSTEMFLAG.TITLENOW) != 0)
			{
                // 画面は全体マスクがかかってるので動かさない
                bar_now_pos.y = bar_out_pos.y;
                sys.setStatusPos(bar_now_pos);
                if(top_now_pos.y != top_out_pos.y)
                {
                    top_now_pos.y = top_out_pos.y;
                    sys.setTopMaskPos(top_now_pos);
                }

                if(bot_now_pos.y != bot_out_pos.y)
                {
                    bot_now_pos.y = bot_out_pos.y;
                    sys.setBotMaskPos(bot_now_pos);
                }
            }
			else
			{
                // The top mask comes down one unit per tick, so the offset of 8 set in
                // setPlayerStatus takes 8 ticks. MASKFULLON is raised when it lands.
                if(top_now_pos.y != top_ini_pos.y)
                {
                    top_now_pos.y -= 1;
                    if(top_now_pos.y <= top_ini_pos.y)
                    {
                        top_now_pos.y = top_ini_pos.y;
                        sys.setSysFlag(SYSTEMFLAG.MASKFULLON);
                    }
                    sys.setTopMaskPos(top_now_pos);
                }

                // The bottom mask rises one unit per tick over the same 8-unit offset, but its
                // arrival sets no flag.
                if(bot_now_pos.y != bot_ini_pos.y)
                {
                    bot_now_pos.y += 1;
                    if(bot_now_pos.y >= bot_ini_pos.y)
                    {
                        bot_now_pos.y = bot_ini_pos.y;
                    }
                    sys.setBotMaskPos(bot_now_pos);
                }

                // The bar moves 0.8 per tick, so 10 ticks cover the 8-unit offset. When it is not
                // asked to go up it comes back down and raises MASKFULLON on arrival.
                if(sys.checkStatsBarUP())
                {
                    if(bar_now_pos.y < bar_out_pos.y)
                    {
                        bar_now_pos.y += 0.8f;
                        if(bar_now_pos.y > bar_out_pos.y)
                        {
                            bar_now_pos.y = bar_out_pos.y;
                        }
                        sys.setStatusPos(bar_now_pos);
                    }
                }
                else
                {
                    if(bar_now_pos.y > bar_ini_pos.y)
                    {
                        bar_now_pos.y -= 0.8f;
                        if(bar_now_pos.y <= bar_ini_pos.y)
                        {
                            bar_now_pos.y = bar_ini_pos.y;
                            sys.setSysFlag(SYSTEMFLAG.MASKFULLON);
                        }
                        sys.setStatusPos(bar_now_pos);
                    }

					// Weapon and item cycling is read only while the bar is not being held up and
					// a player object exists. 0 means left and 1 right, matching the change*
					// methods.
					if(sys.getPlayer() != null)
					{
	                    // Main-weapon switching waits until the player reports it is ready for its
	                    // next main attack. Sub-weapon and item switching do not wait.
	                    if(sys.getPlayer().isNextMainAttack())
	                    {	

							if(sys.getL2Keys(L2KEYS.lchange,KEYSTATE.DOWN))
							{
								sys.slideMainWeapon(0);
							}
							else if(sys.getL2Keys(L2KEYS.rchange,KEYSTATE.DOWN))
							{
								sys.slideMainWeapon(1);
							}

	                    }
						if(sys.getL2Keys(L2KEYS.lchange2,KEYSTATE.DOWN))
						{
							sys.slideSubWeapon(0);
						}
						else if(sys.getL2Keys(L2KEYS.rchange2,KEYSTATE.DOWN))
						{
							sys.slideSubWeapon(1);
						}

						if(sys.getL2Keys(L2KEYS.lchange3,KEYSTATE.DOWN))	// USE ITEM
						{
							sys.slidUseItem(0);
						}
						else if(sys.getL2Keys(L2KEYS.rchange3,KEYSTATE.DOWN))
						{
							sys.slidUseItem(1);
						}
					}
				}
			}

			// Always true. No path here ends the task.
			return true;
		}
		/// <summary>
		/// Hit, Back, Final and pause do nothing; Back reports true.
		/// </summary>
		public override void Hit(){}
		public override bool Back(){return true;}
		public override void Final(){}

        // ポーズ中
        public override void pause(int level){}

        /// <summary>
        /// Gives one Whip through the system and equips it. resetPlayerStatus calls this after
        /// clearing, so it runs on every reset.
        /// </summary>
        void InitSetItem()
        {
            sys.setItem("Whip",1,false,false,true); 
            sys.equipItem("Whip" , true); // task追加（Initは除く）EQ 自動で
        }

        void debugInit()
        {
            // select-itemテスト
            sys.setItem("H Scanner",1,false,false,true);
            sys.setItem("Knife",1,false,false,true);
            sys.setItem("Xelputter",1,false,false,true); // last の方がEQされる
            sys.equipItem("Xelputter" , true); // task追加（Initは除く）EQ
            sys.setSoftLive(0,ItemDatabaseSystem.ItemNames.Xelputter ,true);
            sys.setSoftLiveDataOne(0 , 0, ItemDatabaseSystem.ItemNames.Xelputter);  
            sys.setItem("G Map",1,false,false,true);
            sys.equipItem("G Map" , true); // task追加（Initは除く）EQ
            sys.setSoftLive(0,ItemDatabaseSystem.ItemNames.GMap,true);
            sys.setSoftLiveDataOne(0 , 1, ItemDatabaseSystem.ItemNames.GMap);  
            // デバッグ用
            sys.setItem("Weight",10,false,false,true);
            sys.setItem("Holy Grail",1,false,false,true); 
		}


        /// <summary>
        /// Entry point that has to run once before anything else. It wires up sys and statusbar,
        /// records the panel positions, registers the task and loads the starting values.
        /// </summary>
        public void setPlayerStatus(int lv , int hp , int mcoin, int coin , int wait, int exp, L2Hit.MAINWEAPON now_wea , int now_wea_num , L2Hit.SUBWEAPON now_sub , int now_sub_num , L2Hit.USEITEM now_use , int now_use_num)
        {
            // Keeps this object alive across scene loads, so the status survives scene changes.
            DontDestroyOnLoad(this);
			// Looks both objects up by name, so objects with exactly these names must exist in the
			// scene at this point.
			sys= GameObject.Find("GameSystem").GetComponent<L2System>();
            statusbar= GameObject.Find("statusCanvas").GetComponent<StatusBarIF>();
            bar_ini_pos = sys.getStatusPos();
            bar_now_pos = bar_ini_pos;
            bar_out_pos = bar_ini_pos;
            // The bar and top mask go off-screen by +8 in y, and the bottom mask by -8.
            bar_out_pos.y += 8;
            top_ini_pos = sys.getTopMaskPos();
            top_now_pos = top_ini_pos;
            top_out_pos = top_ini_pos;
            top_out_pos.y += 8;
            bot_ini_pos = sys.getBotMaskPos();
            bot_now_pos = bot_ini_pos;
            bot_out_pos = bot_ini_pos;
            bot_out_pos.y -= 8;

            boss_ini_pos = sys.getBossStatusPos();
            boss_now_pos = boss_ini_pos;
            boss_out_pos = boss_ini_pos;
            // The boss panel's off-screen offset is only 1.5, which sets the range Farst eases
            // over.
            boss_out_pos.y += 1.5f;
			// Registered before resetPlayerStatus runs. The existing comment gives -1 as the
			// always-running setting.
			sys.setTask(this , -1 , true);	//ずっと稼働 -1 or global灰 1~ その他
            resetPlayerStatus(lv , hp , mcoin, coin , wait, exp, now_wea , now_wea_num , now_sub , now_sub_num , now_use , now_use_num);
        }

		/// <summary>
		/// Clears everything, grants the starting Whip, then applies the given level, HP, coins,
		/// weight, experience and equipped entries with their counts, and redraws the bar.
		/// </summary>
		public void resetPlayerStatus(int lv , int hp , int mcoin, int coin , int wait, int exp, L2Hit.MAINWEAPON now_wea , int now_wea_num , L2Hit.SUBWEAPON now_sub , int now_sub_num , L2Hit.USEITEM now_use , int now_use_num)
		{
            clearItemsNum();

            // 初期所持アイテム設定
            InitSetItem();

            //プレイヤーのステータスを読む
            player_level = lv;
			    // The stored level is raised to at least 1, but HP and max_hp below are computed
			    // from lv as passed.
			    if(player_level < 1)
                {
                    player_level = 1;
                }
            // An hp below 1 means full health: lv 3 gives 3 × 3200 = 9600 raw.
            if (hp < 1){l2_hp = HPTANK * lv;}
			else
			{
			    l2_hp = hp;	
			}
			
			max_hp = HPTANK * lv;				
			
            max_coin = mcoin;                    
			l2_coin = coin;					
		// LWHIP is always marked owned, so setMainWeapon below can at least equip it.
		haveMainWeapon(L2Hit.MAINWEAPON.LWHIP,true);		// 持ってる武器フラグ true

			// The setters equip only entries whose owned flag is set; otherwise the equipped field
			// stays NON from the clear.
			setMainWeapon(now_wea);	            // 装備してる武器
            // Counts are written at the requested index even when that entry was not equipped.
            l2_main[(int)now_wea] = now_wea_num;                //持ってる武器の数
			setSubWeapon(now_sub);	            // 装備してる武器
            l2_sub[(int)now_sub] = now_sub_num;                //持ってる武器の数
			setUseItem(now_use);	            // 装備してるアイテム
            l2_use[(int)now_use] = now_use_num;                //持ってるアイテムの数

            // The bar works in hundredths of raw HP, e.g. 9600/3200 shows as 96/32.
            statusbar.setInitHP(l2_hp/100, max_hp/100);	// MAXをステータスバーから求める（初期化用）
            l2Exp = exp;					
			statusbar.setExp(exp);
			// A max below 1000 selects a 3-digit coin display with a 999 cap; anything else
			// selects 4 digits and 2000.
			if(max_coin < 1000)
			{
				statusbar.setCoin(l2_coin,3);
				statusbar.changeCoinMax(999);
			}
			else
			{
				statusbar.setCoin(l2_coin,4);
				statusbar.changeCoinMax(2000);
			}
            l2_wait= wait;
			statusbar.setWait(wait);
            statusbar.setMain(l2_eq_main,l2_main[(int)now_wea]);
            statusbar.setSub(l2_eq_sub,l2_sub[(int)now_sub]);
            statusbar.setUse(l2_eq_use,l2_use[(int)now_use]);
		}



        /// <summary>
        /// Clamps only the upper end at 999. A negative num can take the weight below 0.
        /// </summary>
        public void addWait(int num)
        {
            l2_wait += num;
            if(l2_wait > 999)
            {
                l2_wait = 999;
            }
            statusbar.setWait(l2_wait);
			// Persisted as a short alongside the on-screen value.
			sys.setFlagData( system_sheet_no , "weight"
					 , (short)l2_wait );
        }
        /// <summary>
        /// Unlike addWait, this applies no cap.
        /// </summary>
        public void setWait(int num)
        {
            l2_wait= num;
            statusbar.setWait(l2_wait);
			sys.setFlagData( system_sheet_no , "weight"
					 , (short)num );
        }
        public int getWait(){return l2_wait;}

        /// <summary>
        /// Changes only the display's maximum. max_coin and the clamping in addCoin are left as
        /// they are.
        /// </summary>
        public void changeCoinMax(int max){    statusbar.goldNum.setMaxCount(max);        }

        /// <summary>
        /// The cap comes from the "Gold Bangle" flag on the "02Items" sheet, not from max_coin. Any
        /// nonzero value allows 2000 with 4 digits; zero caps at 999 with 3 digits.
        /// </summary>
        public void addCoin(int num)
		{
			short gbn = 0;
            sys.getFlag(sys.SeetNametoNo("02Items") , "Gold Bangle" , ref gbn);
			// No lower bound is applied, so a large negative num gives a negative coin count.
			l2_coin += num;
			if(gbn != 0)
			{
				if(l2_coin > 2000){l2_coin = 2000;}
				statusbar.setCoin(l2_coin,4);
			}
			else
			{
				if(l2_coin > 999){l2_coin = 999;}
				statusbar.setCoin(l2_coin,3);
			}
			// The clamped total is persisted as a short under "Gold".
			sys.setFlagData( system_sheet_no , "Gold" , (short)l2_coin);
		}
        /// <summary>
        /// Same clamping and persistence as addCoin, but it replaces the count instead of adding to
        /// it.
        /// </summary>
        public void setCoin(int num)
        {
			short gbn = 0;
            sys.getFlag(sys.SeetNametoNo("02Items") , "Gold Bangle" , ref gbn);
            l2_coin = num;
			if(gbn != 0)
			{
				if(l2_coin > 2000){l2_coin = 2000;}
				statusbar.setCoin(l2_coin,4);
			}
			else
			{
				if(l2_coin > 999){l2_coin = 999;}
				statusbar.setCoin(l2_coin,3);
			}
			sys.setFlagData( system_sheet_no , "Gold" , (short)l2_coin);
        }
        public int getCoin(){ return l2_coin;}

		/// <summary>
		/// Reports 2000 only for a positive bangle flag, where addCoin and setCoin test for
		/// nonzero.
		/// </summary>
		public int getMaxCoint()
		{
			short gbn = 0;
            sys.getFlag(sys.SeetNametoNo("02Items") , "Gold Bangle" , ref gbn);
			if(gbn > 0)
				{    return 2000;}
			return 999;
		}
		/// <summary>
		/// Stores the value and changes the display maximum without clamping the current coins.
		/// </summary>
		public void setMaxCoin(int mc){max_coin= mc;statusbar.changeCoinMax(mc);}

        public void initBossHP(int npwHP) { statusbar.initBossHP(npwHP); }
        public void setBossHP(int npwHP) { statusbar.setBossHP(npwHP); }

		/// <summary>
		/// Takes raw HP directly (no ×100) and floors it at 0 before redrawing current and max.
		/// </summary>
		public void initSetHP(int directhp)
		{
			l2_hp = directhp;
			if(l2_hp < 0)
			{
				l2_hp = 0;
			}
            statusbar.setInitHP(l2_hp/100, max_hp/100);
		}

        /// <summary>
        /// The argument is in bar units: setHP(-5) removes 500 raw. The result is floored at 0 and
        /// the new raw HP is returned.
        /// </summary>
        public int setHP(int hp)
		{
		    int old_hp = l2_hp;
		    bool dieflag = false;
			l2_hp += hp * 100;
			if(l2_hp <= 0)
			{
				l2_hp = 0;
			    dieflag = true;
			}
			// Returns early without redrawing, e.g. when already at 0 and hit again.
			if(old_hp == l2_hp){return l2_hp;}	// 前と変化のなければ処理しない。
			if(dieflag)
            {
                // The second argument to the bar is 5 when HP reaches 0 and 20 otherwise.
                statusbar.setHP(l2_hp/100,5);// ステータスも進行左上。
            }
            else
            {
                statusbar.setHP(l2_hp/100,20);// ステータスも進行左上。
            }
			return l2_hp;
		}
		/// <summary>
		/// Refills to max_hp and redraws with the non-death argument.
		/// </summary>
		public void reCoverHp()
		{
			l2_hp = max_hp;
			statusbar.setHP(l2_hp/100,20);
		}

		/// <summary>
		/// A level-up happens at player_level × 32. At level 2 the threshold is 64, so 60 + 10 = 70
		/// wraps to 6, plays the level-up sound and refills HP. The level itself is not raised
		/// here.
		/// </summary>
		public int addExp(int exp)
		{
			l2Exp += exp;
			if(l2Exp >= (player_level*32))
			{
				// A single modulo, so even a gain past several thresholds gives one sound and one
				// refill.
				l2Exp %= (player_level*32);
                    sys.getL2SystemCore().seManager.playSE(null, L2SoundManager.DEFINE.LEVELUP);
					reCoverHp();
			}
			statusbar.setExp(l2Exp);// ステータスも進行左上。
			return l2Exp;
		}
		public void setExp(int exp)
		{
			l2Exp = exp;
			statusbar.setExp(l2Exp);// ステータスも進行左上。
		}
		public void setDirectExp()
		{
			statusbar.setDirectExpDraw();
		}
		public int getExp()
		{
			return l2Exp;
		}
		// 今のHP
		public int getHP()
		{
			return l2_hp;
		}
		// 最大HP
		public int getMaxHP()
		{
			return max_hp;
		}
		public int getPlayerLevel()
		{
			return player_level;
		}
		/// <summary>
		/// Recomputes max_hp from the new level, e.g. level 4 gives 12800, shown as 128. Then it
		/// resizes the bar and refills HP.
		/// </summary>
		public void setPLayerLevel(int lv)
		{
			player_level = lv;
			max_hp = HPTANK*lv;
            statusbar.setMaxHP(max_hp/100);
			reCoverHp();
		}
		public L2Hit.MAINWEAPON getMainWeapon()
		{
			return l2_eq_main;
		}
		/// <summary>
		/// Indexes by the equipped enum, which is NON after a clear.
		/// </summary>
		public int getNowMainWeaponNum()
		{
			return l2_main[(int)l2_eq_main];
		}
		public int getMainWeaponNum(L2Hit.MAINWEAPON mp)
		{
			return l2_main[(int)mp];
		}
		public void haveMainWeapon(L2Hit.MAINWEAPON mp,bool flag)
		{
			l2_main_have[(int)mp]= flag;
		}
		public bool isMainWeapon(L2Hit.MAINWEAPON mp)
		{
			return l2_main_have[(int)mp];
		}
		/// <summary>
		/// Clamps the count to 0..999 through setValue, then lets setMaineWwaponSub decide whether
		/// the bar or equipment changes.
		/// </summary>
		public void addMainWeaponNum(L2Hit.MAINWEAPON mp,int add)
		{
			int num = (int)mp;
			setValue(ref l2_main[num],add);
			setMaineWwaponSub(mp , num);
		}
		public void setMainWeaponNum(L2Hit.MAINWEAPON mp,int num)
		{
			int current = (int)mp;
			l2_main[current]= num;
			setMaineWwaponSub(mp , current);
		}
		/// <summary>
		/// When a whip is equipped and the changed entry is any whip, the bar shows that whip and
		/// the system is asked to equip it by name. When no whip is equipped, the bar is refreshed
		/// only if the changed entry is the equipped weapon. In all other cases nothing is redrawn.
		/// </summary>
		public void setMaineWwaponSub(L2Hit.MAINWEAPON mp , int mwp)
		{
			if(l2_eq_main== L2Hit.MAINWEAPON.LWHIP
				|| l2_eq_main== L2Hit.MAINWEAPON.MWIHP
				|| l2_eq_main== L2Hit.MAINWEAPON.HWHIP)
			{
		        if(mp== L2Hit.MAINWEAPON.LWHIP
				|| mp== L2Hit.MAINWEAPON.MWIHP
				|| mp== L2Hit.MAINWEAPON.HWHIP)
                {
				    statusbar.setMain(mp,l2_main[mwp]);
					// 文字列に変換して、ついでにEQもしてくれる。
				    sys.equipItem( sys.exchengeMainWeaponEnumToName(mp) , true); // task追加（Initは除く）EQ 自動で常に切り替えるため
				}
			}
			else if(mp== l2_eq_main)
			{
				statusbar.setMain(l2_eq_main,l2_main[mwp]);
				sys.equipItem( sys.exchengeMainWeaponEnumToName(mp) , true); // task追加（Initは除く）EQ 自動で常に切り替えるため
			}
		}
		/// <summary>
		/// Ignores weapons whose owned flag is false. Otherwise it unequips the old name, switches
		/// the field and equips the new name, in that order, and shows a count of 1.
		/// </summary>
		public void setMainWeapon(L2Hit.MAINWEAPON mp)
		{
			if(l2_main_have[(int)mp])
			{
				sys.unEquipItem(sys.exchengeMainWeaponEnumToName(l2_eq_main));	//前のし
				l2_eq_main= mp;
				sys.equipItem(sys.exchengeMainWeaponEnumToName(l2_eq_main),false);	//新しいの
				statusbar.setMain(mp,1);
			}
		}

		/// <summary>
		/// Same owned check and unequip-then-equip order. The bar count comes from the ammo entry,
		/// e.g. SUB_GUN shows the SUB_GUN_B count.
		/// </summary>
		public void setSubWeapon(L2Hit.SUBWEAPON sp)
		{
			if(l2_sub_have[(int)sp])
			{
				sys.unEquipItem(sys.exchengeSubWeaponEnumToName(l2_eq_sub));	//前のし
				l2_eq_sub= sp;
				sys.equipItem(sys.exchengeSubWeaponEnumToName(l2_eq_sub),false);	//新しいの
				statusbar.setSub(sp,getSubWeaponNum(excSubSubToSubMain(sp)));
			}
		}
		public void setUseItem(L2Hit.USEITEM ui)
		{
			if(l2_use_have[(int)ui])
			{
				sys.unEquipItem(sys.exchengeUseItemEnumToName(l2_eq_use));	//前のし
				l2_eq_use= ui;
				sys.equipItem(sys.exchengeUseItemEnumToName(l2_eq_use),false);	//新しいの
				statusbar.setUse(ui,getUseItemNum(ui));
			}
		}
		public L2Hit.SUBWEAPON getSubWeapon()
		{
			return l2_eq_sub;
		}
		/// <summary>
		/// Returns the _B ammo entry paired with the equipped sub weapon, or the weapon itself when
		/// it has no pair.
		/// </summary>
		public L2Hit.SUBWEAPON getSubWeaponBullet()
		{
			return excSubSubToSubMain(l2_eq_sub);
		}
		/// <summary>
		/// The jewel count lives in the "A_Jewel" flag instead of the array. Other weapons read the
		/// equipped index itself, not its _B entry.
		/// </summary>
		public int getNowSubWeaponNum()
		{
			if(l2_eq_sub== L2Hit.SUBWEAPON.SUB_ANKJEWEL)
			{
				short num = 0;
			    sys.getFlag(sys.SeetNametoNo("00system") , "A_Jewel" , ref num);
				return num;
			}
			return l2_sub[(int)l2_eq_sub];
		}
		public int getSubWeaponNum(L2Hit.SUBWEAPON sw)
		{
			if(sw== L2Hit.SUBWEAPON.SUB_ANKJEWEL)
			{
				short num = 0;
			    sys.getFlag(sys.SeetNametoNo("00system") , "A_Jewel" , ref num);
				return num;
			}
			return l2_sub[(int)sw];
		}
		/// <summary>
		/// Gaining a weapon equips it only if nothing is equipped. Losing the equipped one moves to
		/// the next owned weapon to the left, or hides the sub display and sets NON if none is
		/// left.
		/// </summary>
		public void haveSubWeapon(L2Hit.SUBWEAPON sw,bool flag)
		{
			l2_sub_have[(int)sw]= flag;
			if(flag)
			{//１個でも増えたら、
				if(l2_eq_sub== L2Hit.SUBWEAPON.NON)
				{//今EQ０だったら
					setSubWeapon(sw);	//受け取った新規Weaponをセット
				}
			}
			else
			{//Weaponがない場合は
				if(sw == getSubWeapon())
				{//それが今装備武器なら
					// The flag for sw is already cleared above, so the search cannot land back on
					// it.
					L2Hit.SUBWEAPON next_sw = changeSubWeapon(0);
			        if(next_sw != L2Hit.SUBWEAPON.NON)
					{
						setSubWeapon(next_sw);
					}
					else
					{
						statusbar.hideSubWeapon();
						l2_eq_sub= L2Hit.SUBWEAPON.NON;
					}
				}
			}
		}
		public bool isSubWeapon(L2Hit.SUBWEAPON sw)
		{
			return l2_sub_have[(int)sw];
		}
		/// <summary>
		/// Clamps to 0..sys.getSubWeaponMax(sw) and persists the count as a short under the
		/// weapon's name. Adding to SUB_GUN_B while SUB_GUN is equipped redraws the count, because
		/// excSubMainToSubSub maps the _B entry back to its base.
		/// </summary>
		public void addSubWeaponNum(L2Hit.SUBWEAPON sw,int add)
		{	
			int num= (int)sw;
			setSubValue(ref l2_sub[num],add , sys.getSubWeaponMax(sw)); // 最大数保証
			// __BulletShare__ 一時的にフルMAX多重呼び出しにしとく。
			sys.setFlagData( system_sheet_no , sys.exchengeSubWeaponEnumToName(sw)
							 , (short)l2_sub[num] );
			if(excSubMainToSubSub(sw)== l2_eq_sub)
			{
				statusbar.setSub(l2_eq_sub,l2_sub[num]);
			}
			else if(isShieldEquipChange(l2_eq_sub , sw))
			{
				// 結局同じだけど昔通りシールド更新処理循環を使いたいので変更
				// 反動でゲットしたものが装備されてしまうが今回は仕方ないか
				// 実は最大時にでもThroughしてるので最小更新になってるかも
				sys.unEquipItem(sys.exchengeSubWeaponEnumToName(l2_eq_sub));
				l2_eq_sub = sw; // 入れ替え
				sys.equipItem( sys.exchengeSubWeaponEnumToName(l2_eq_sub) , false);
				statusbar.setSub(sw,l2_sub[num]);
				// subItemの入れ替え部分は終わっているのであとは反動処理だけ
				if(sys.getPlayer() != null)
				{
					sys.getPlayer().checkEquipItem(); // 反動だけあると影響が出る可能性が高くなるので以下の１つと入れ替えで行う
				}
			}
		}
		/// <summary>
		/// Applies no clamping. Pass direct = true when the value already came from the flag data,
		/// so it is not written back.
		/// </summary>
		public void setSubWeaponNum(L2Hit.SUBWEAPON sw,int num , bool direct = false)
		{
			int now = (int)sw;
			l2_sub[now]= num;
			// direct (flagと直接会話)フラグがなければflagと会話する。
			if(!direct)
			{
				sys.setFlagData( system_sheet_no , sys.exchengeSubWeaponEnumToName(sw)
								 , (short)num );
			}
			// Uses the same redraw and shield-swap rules as addSubWeaponNum.
			if(excSubMainToSubSub(sw)== l2_eq_sub)
			{
				statusbar.setSub(l2_eq_sub,l2_sub[now]);
			}
			else if(isShieldEquipChange(l2_eq_sub , sw))
			{
				// 結局同じだけど昔通りシールド更新処理循環を使いたいので変更
				// 反動でゲットしたものが装備されてしまうが今回は仕方ないか
				// 実は最大時にでもThroughしてるので最小更新になってるかも
				sys.unEquipItem(sys.exchengeSubWeaponEnumToName(l2_eq_sub));
				l2_eq_sub = sw; // 入れ替え
				sys.equipItem( sys.exchengeSubWeaponEnumToName(l2_eq_sub) , false);
				statusbar.setSub(sw,l2_sub[now]);
				// subItemの入れ替え部分は終わっているのであとは反動処理だけ
				if(sys.getPlayer() != null)
				{
					sys.getPlayer().checkEquipItem(); // 反動だけあると影響が出る可能性が高くなるので以下の１つと入れ替えで行う
				}
			}
		}
		/// <summary>
		/// Writes slot 13 directly and derives its owned flag from num &gt; 0, without updating the
		/// bar or the flags.
		/// </summary>
		public void setSubWeaponAnkjwel(int num)
		{
			int ankj = 13;
			l2_sub[ankj]= num;
			if(num > 0){l2_sub_have[ankj]= true;} 
			else      {l2_sub_have[ankj]= false;}
		}

		/// <summary>
		/// Maps each _B ammo entry to its base weapon. Any value not listed is returned unchanged.
		/// </summary>
		private L2Hit.SUBWEAPON excSubMainToSubSub(L2Hit.SUBWEAPON sws)
		{
			switch(sws)
			{
			case L2Hit.SUBWEAPON.SUB_BOM_B:
				return L2Hit.SUBWEAPON.SUB_BOM;
			case L2Hit.SUBWEAPON.SUB_CHAKURA_B:
				return L2Hit.SUBWEAPON.SUB_CHAKURA;
			case L2Hit.SUBWEAPON.SUB_DAICHI_B:
				return L2Hit.SUBWEAPON.SUB_DAICHI;
			case L2Hit.SUBWEAPON.SUB_DISK_B:
				return L2Hit.SUBWEAPON.SUB_DISK;
			case L2Hit.SUBWEAPON.SUB_GUN_B:
				return L2Hit.SUBWEAPON.SUB_GUN;
			case L2Hit.SUBWEAPON.SUB_HATUDAN_B:
				return L2Hit.SUBWEAPON.SUB_HATUDAN;
			case L2Hit.SUBWEAPON.SUB_KURUMA_B:
				return L2Hit.SUBWEAPON.SUB_KURUMA;
			case L2Hit.SUBWEAPON.SUB_MAKIBI_B:
				return L2Hit.SUBWEAPON.SUB_MAKIBI;
			case L2Hit.SUBWEAPON.SUB_SYURIKEN_B:
				return L2Hit.SUBWEAPON.SUB_SYURIKEN;
			}
			return sws;
		}
		/// <summary>
		/// The inverse mapping, from base weapon to _B ammo entry. Any value not listed is returned
		/// unchanged.
		/// </summary>
		private L2Hit.SUBWEAPON excSubSubToSubMain(L2Hit.SUBWEAPON sws)
		{
			switch(sws)
			{
			case L2Hit.SUBWEAPON.SUB_BOM:
				return L2Hit.SUBWEAPON.SUB_BOM_B;
			case L2Hit.SUBWEAPON.SUB_CHAKURA:
				return L2Hit.SUBWEAPON.SUB_CHAKURA_B;
			case L2Hit.SUBWEAPON.SUB_DAICHI:
				return L2Hit.SUBWEAPON.SUB_DAICHI_B;
			case L2Hit.SUBWEAPON.SUB_DISK:
				return L2Hit.SUBWEAPON.SUB_DISK_B;
			case L2Hit.SUBWEAPON.SUB_GUN:
				return L2Hit.SUBWEAPON.SUB_GUN_B;
			case L2Hit.SUBWEAPON.SUB_HATUDAN:
				return L2Hit.SUBWEAPON.SUB_HATUDAN_B;
			case L2Hit.SUBWEAPON.SUB_KURUMA:
				return L2Hit.SUBWEAPON.SUB_KURUMA_B;
			case L2Hit.SUBWEAPON.SUB_MAKIBI:
				return L2Hit.SUBWEAPON.SUB_MAKIBI_B;
			case L2Hit.SUBWEAPON.SUB_SYURIKEN:
				return L2Hit.SUBWEAPON.SUB_SYURIKEN_B;
			}
			return sws;
		}
		// どちらも
		private bool isShieldEquipChange(L2Hit.SUBWEAPON sw1, L2Hit.SUBWEAPON sw2)
		{
			// True only when both values are among SHIELD1..3, including the same shield twice.
			if(sw1 == L2Hit.SUBWEAPON.SUB_SHIELD1
				|| sw1 == L2Hit.SUBWEAPON.SUB_SHIELD2
				|| sw1 == L2Hit.SUBWEAPON.SUB_SHIELD3)
			{
				if(sw2 == L2Hit.SUBWEAPON.SUB_SHIELD1
					|| sw2 == L2Hit.SUBWEAPON.SUB_SHIELD2
					|| sw2 == L2Hit.SUBWEAPON.SUB_SHIELD3)
				{
					return true;
				}
			}
			return false;
		}
		public L2Hit.USEITEM getUseItem()
		{
			return l2_eq_use;
		}
		public int getNowUseItemNum()
		{
			return getUseItemNum(l2_eq_use);
		}
		/// <summary>
		/// The two _B use items are counted from flags on the "00system" sheet, looked up by name.
		/// Every other item reads its array slot.
		/// </summary>
		public int getUseItemNum(L2Hit.USEITEM ui)
		{
			short num1 = 0;
			int num2 = 0;
			switch(ui)
			{
			    case L2Hit.USEITEM.USE_PEPPER_B:
			        sys.getFlag("00system", "Pepper-b" , ref num1);
			        num2 = num1;
			    break;
			    case L2Hit.USEITEM.USE_CRYSTAL_S_B:
			        sys.getFlag("00system", "Crystal S-b" , ref num1);
			        num2 = num1;
			    break;
			    default:
				    num2 = l2_use[(int)ui];
			    break;
			}
			return num2;
		}
		/// <summary>
		/// Sets the flag and, if nothing is equipped, tries to equip the item, which only succeeds
		/// when flag is true. Clearing the flag of the equipped item leaves it equipped.
		/// </summary>
		public void haveUsesItem(L2Hit.USEITEM ui,bool flag)
		{
			l2_use_have[(int)ui]= flag;
			if(l2_eq_use== L2Hit.USEITEM.NON)
			{//今EQ０だったら
				setUseItem(ui);	//受け取った新規Weaponをセット
			}
		}
		public bool isUseItem(L2Hit.USEITEM ui)
		{
			return l2_use_have[(int)ui];
		}
		/// <summary>
		/// Clamps to 0..999 and redraws only when the item is the equipped one.
		/// </summary>
		public void addUseItemNum(L2Hit.USEITEM ui,int add)
		{
			int num= (int)ui;
			setValue(ref l2_use[num],add);
			if(ui== l2_eq_use)
			{
				statusbar.setUse(l2_eq_use,l2_use[num]);
			}
		}
		/// <summary>
		/// Replaces the count with no clamp.
		/// </summary>
		public void setUseItemNum(L2Hit.USEITEM ui,int add)
		{
			int num= (int)ui;
			l2_use[num]= add;
			if(ui== l2_eq_use)
			{
				statusbar.setUse(l2_eq_use,l2_use[num]);
			}
		}
		/// <summary>
		/// The bar length scales the eased HP into 240: with live_hp 1600 and max_hp 3200 the
		/// result is 120.
		/// </summary>
		private float setHPLength()
		{
			return (float)(max_hpbarlength*((float)live_hp/(float)max_hp));
		}

		/// <summary>
		/// Clamps to 0..999 in place: 995 + 10 gives 999, and 3 - 5 gives 0.
		/// </summary>
		private void setValue(ref int data,int add)
		{
			data += add;
			if(data> 999)
			{
				data= 999;	
			}
			else if(data < 0)
			{
				data= 0;
			}
		}
		/// <summary>
		/// Same as setValue but with a caller-given upper bound.
		/// </summary>
		private void setSubValue(ref int data,int add,int max)
		{
			data += add;
			if(data > max)
			{
				data = max;
			}
			else if(data< 0)
			{
				data= 0;
			}
		}

		/// <summary>
		/// Steps around the ring whip → KNIFE → RAPIER → AXE → SWORD → whip until an owned weapon
		/// is found. Any value other than 1 steps left. There is no step limit, so the equipped
		/// value must be on this ring and some weapon on it must be owned for the loop to end.
		/// </summary>
		public L2Hit.MAINWEAPON changeMainWeapon(int slide_vector/*必ずどちらか0 = L 1 = R*/)
		{
			L2Hit.MAINWEAPON now_weapon= getMainWeapon();
			// §対応武器追加項目
			do{
				if(slide_vector == 1) // R
				{
					switch(now_weapon)
					{
						case L2Hit.MAINWEAPON.LWHIP:	now_weapon= L2Hit.MAINWEAPON.KNIFE;	break;
						case L2Hit.MAINWEAPON.MWIHP:	now_weapon= L2Hit.MAINWEAPON.KNIFE;	break;
						case L2Hit.MAINWEAPON.HWHIP:	now_weapon= L2Hit.MAINWEAPON.KNIFE;	break;
						case L2Hit.MAINWEAPON.KNIFE:	now_weapon= L2Hit.MAINWEAPON.RAPIER;	break;
						case L2Hit.MAINWEAPON.RAPIER:	now_weapon= L2Hit.MAINWEAPON.AXE;	break;
						case L2Hit.MAINWEAPON.AXE:	now_weapon= L2Hit.MAINWEAPON.SWORD;	break;
						case L2Hit.MAINWEAPON.SWORD:
							// Coming round to the whips picks the best owned one: HWHIP, then
							// MWIHP, then LWHIP.
							if(isMainWeapon(L2Hit.MAINWEAPON.HWHIP)){now_weapon= L2Hit.MAINWEAPON.HWHIP;}
							else if(isMainWeapon(L2Hit.MAINWEAPON.MWIHP)){now_weapon= L2Hit.MAINWEAPON.MWIHP;}
							else{now_weapon= L2Hit.MAINWEAPON.LWHIP;}
							break;
					}
				}
				else	//L
				{
					switch(now_weapon)
					{
						case L2Hit.MAINWEAPON.LWHIP:	now_weapon= L2Hit.MAINWEAPON.SWORD;	break;
						case L2Hit.MAINWEAPON.MWIHP:	now_weapon= L2Hit.MAINWEAPON.SWORD;	break;
						case L2Hit.MAINWEAPON.HWHIP:	now_weapon= L2Hit.MAINWEAPON.SWORD;	break;
						case L2Hit.MAINWEAPON.KNIFE:
							if(isMainWeapon(L2Hit.MAINWEAPON.HWHIP)){now_weapon= L2Hit.MAINWEAPON.HWHIP;}
							else if(isMainWeapon(L2Hit.MAINWEAPON.MWIHP)){now_weapon= L2Hit.MAINWEAPON.MWIHP;}
							else{now_weapon= L2Hit.MAINWEAPON.LWHIP;}
							break;
						case L2Hit.MAINWEAPON.RAPIER:	now_weapon= L2Hit.MAINWEAPON.KNIFE;	break;
						case L2Hit.MAINWEAPON.AXE:	now_weapon= L2Hit.MAINWEAPON.RAPIER;	break;
						case L2Hit.MAINWEAPON.SWORD:	now_weapon= L2Hit.MAINWEAPON.AXE;	break;
					}
				}
			}while(!isMainWeapon(now_weapon));
			return now_weapon;
		}

		private L2Hit.SUBWEAPON isMaxShield()
		{
			L2Hit.SUBWEAPON max_shield;

			if(isSubWeapon(L2Hit.SUBWEAPON.SUB_SHIELD3)){max_shield = L2Hit.SUBWEAPON.SUB_SHIELD3;}
			else if(isSubWeapon(L2Hit.SUBWEAPON.SUB_SHIELD2)){max_shield = L2Hit.SUBWEAPON.SUB_SHIELD2;}
			else if(isSubWeapon(L2Hit.SUBWEAPON.SUB_SHIELD1)){max_shield = L2Hit.SUBWEAPON.SUB_SHIELD1;}
			else{max_shield=L2Hit.SUBWEAPON.NON;}
			return max_shield;
		}
		/// <summary>
		/// Ring of ten positions: the eight thrown weapons, the best owned shield, and the jewel.
		/// NON enters at SYURIKEN. The shield position is skipped straight to the jewel or GUN when
		/// no shield is owned.
		/// </summary>
		public L2Hit.SUBWEAPON changeSubWeapon(int slide_vector/*必ずどちらか0 = L 1 = R*/)
		{
			int count= 0;
			L2Hit.SUBWEAPON now_weapon= getSubWeapon();
			// §対応武器追加項目
			do{
				if(slide_vector == 1) // R
				{
					switch(now_weapon)
					{
						case L2Hit.SUBWEAPON.SUB_SYURIKEN:			now_weapon= L2Hit.SUBWEAPON.SUB_KURUMA;	break;
						case L2Hit.SUBWEAPON.SUB_KURUMA:		now_weapon= L2Hit.SUBWEAPON.SUB_DAICHI;	break;
						case L2Hit.SUBWEAPON.SUB_DAICHI:		now_weapon= L2Hit.SUBWEAPON.SUB_HATUDAN;	break;
						case L2Hit.SUBWEAPON.SUB_HATUDAN:		now_weapon= L2Hit.SUBWEAPON.SUB_MAKIBI;	break;
						case L2Hit.SUBWEAPON.SUB_MAKIBI:		now_weapon= L2Hit.SUBWEAPON.SUB_CHAKURA;	break;
						case L2Hit.SUBWEAPON.SUB_CHAKURA:		now_weapon= L2Hit.SUBWEAPON.SUB_BOM;	break;
						case L2Hit.SUBWEAPON.SUB_BOM:			now_weapon= L2Hit.SUBWEAPON.SUB_GUN;	break;
						case L2Hit.SUBWEAPON.SUB_GUN:
							now_weapon = isMaxShield();
							if(now_weapon == L2Hit.SUBWEAPON.NON)
							{
								now_weapon= L2Hit.SUBWEAPON.SUB_ANKJEWEL;
							}
							break;// まずShieldを探してそこからJewel
						case L2Hit.SUBWEAPON.SUB_SHIELD1:	now_weapon= L2Hit.SUBWEAPON.SUB_ANKJEWEL;	break;
						case L2Hit.SUBWEAPON.SUB_SHIELD2:	now_weapon= L2Hit.SUBWEAPON.SUB_ANKJEWEL;	break;
						case L2Hit.SUBWEAPON.SUB_SHIELD3:	now_weapon= L2Hit.SUBWEAPON.SUB_ANKJEWEL;	break;
						case L2Hit.SUBWEAPON.SUB_ANKJEWEL:	now_weapon= L2Hit.SUBWEAPON.SUB_SYURIKEN;	break;
						case L2Hit.SUBWEAPON.NON:	now_weapon= L2Hit.SUBWEAPON.SUB_SYURIKEN;	break;
					}
				}
				else
				{
					switch(now_weapon)
					{
						case L2Hit.SUBWEAPON.SUB_SYURIKEN:		now_weapon= L2Hit.SUBWEAPON.SUB_ANKJEWEL;	break;
						case L2Hit.SUBWEAPON.SUB_KURUMA:		now_weapon= L2Hit.SUBWEAPON.SUB_SYURIKEN;	break;
						case L2Hit.SUBWEAPON.SUB_DAICHI:		now_weapon= L2Hit.SUBWEAPON.SUB_KURUMA;	break;
						case L2Hit.SUBWEAPON.SUB_HATUDAN:		now_weapon= L2Hit.SUBWEAPON.SUB_DAICHI;	break;
						case L2Hit.SUBWEAPON.SUB_MAKIBI:		now_weapon= L2Hit.SUBWEAPON.SUB_HATUDAN;	break;
						case L2Hit.SUBWEAPON.SUB_CHAKURA:		now_weapon= L2Hit.SUBWEAPON.SUB_MAKIBI;	break;
						case L2Hit.SUBWEAPON.SUB_BOM:			now_weapon= L2Hit.SUBWEAPON.SUB_CHAKURA;	break;
						case L2Hit.SUBWEAPON.SUB_GUN:			now_weapon= L2Hit.SUBWEAPON.SUB_BOM;	break;
						case L2Hit.SUBWEAPON.SUB_SHIELD1:	now_weapon= L2Hit.SUBWEAPON.SUB_GUN;	break;
						case L2Hit.SUBWEAPON.SUB_SHIELD2:	now_weapon= L2Hit.SUBWEAPON.SUB_GUN;	break;
						case L2Hit.SUBWEAPON.SUB_SHIELD3:	now_weapon= L2Hit.SUBWEAPON.SUB_GUN;	break;
						case L2Hit.SUBWEAPON.SUB_ANKJEWEL:	
							now_weapon = isMaxShield();
							if(now_weapon == L2Hit.SUBWEAPON.NON)
							{
								now_weapon= L2Hit.SUBWEAPON.SUB_GUN; 
							}
							break;
						case L2Hit.SUBWEAPON.NON:	now_weapon= L2Hit.SUBWEAPON.SUB_SYURIKEN;	break;
					}
				}
			// Stops at the first owned entry. After 10 misses, enough to cover the ring, it gives
			// up and returns NON.
			if(isSubWeapon(now_weapon)){break;}
			count++;
			if(count>9){now_weapon= L2Hit.SUBWEAPON.NON;break;}
			}while(true);
			return now_weapon;
		}
		/// <summary>
		/// Ring of 16 use items from SCANA to TALISMAN. NON enters at SCANA going right or at
		/// TALISMAN going left. The _B items are not on the ring.
		/// </summary>
		public L2Hit.USEITEM changeUseItem(int slide_vector/*必ずどちらか0 = L 1 = R*/)
		{
			L2Hit.USEITEM now_item = getUseItem();
			int count= 0;
			// §対応武器追加項目
			do{
				if(slide_vector == 1) // R
				{
					switch(now_item)
					{
						case L2Hit.USEITEM.NON:			now_item= L2Hit.USEITEM.USE_SCANA;	break;	
						case L2Hit.USEITEM.USE_SCANA:	now_item= L2Hit.USEITEM.USE_DJED;	break;
						case L2Hit.USEITEM.USE_DJED:	now_item= L2Hit.USEITEM.USE_MJOLNIR;	break;
						case L2Hit.USEITEM.USE_MJOLNIR:	now_item= L2Hit.USEITEM.USE_BEHERIT;	break;
						case L2Hit.USEITEM.USE_BEHERIT:	now_item= L2Hit.USEITEM.USE_BATTERY;	break;
						case L2Hit.USEITEM.USE_BATTERY:	now_item= L2Hit.USEITEM.USE_LAMP;	break;
						case L2Hit.USEITEM.USE_LAMP:	now_item= L2Hit.USEITEM.USE_P_KEY;	break;
						case L2Hit.USEITEM.USE_P_KEY:	now_item= L2Hit.USEITEM.USE_CRYSTAL_P;	break;
						case L2Hit.USEITEM.USE_CRYSTAL_P:	now_item= L2Hit.USEITEM.USE_CRYSTAL_S;	break;
						case L2Hit.USEITEM.USE_CRYSTAL_S:	now_item= L2Hit.USEITEM.USE_VESSEL;	break;
						case L2Hit.USEITEM.USE_VESSEL:	now_item= L2Hit.USEITEM.USE_PEPPER;	break;
						case L2Hit.USEITEM.USE_PEPPER:	now_item= L2Hit.USEITEM.USE_EGG;	break;
						case L2Hit.USEITEM.USE_EGG:		now_item= L2Hit.USEITEM.USE_G_PIPE;	break;
						case L2Hit.USEITEM.USE_G_PIPE:	now_item= L2Hit.USEITEM.USE_GEAR;	break;
						case L2Hit.USEITEM.USE_GEAR:	now_item= L2Hit.USEITEM.USE_TALISMAN;	break;
						case L2Hit.USEITEM.USE_TALISMAN:	now_item= L2Hit.USEITEM.USE_SCANA;	break;
					}
				}
				else
				{
					switch(now_item)
					{
						case L2Hit.USEITEM.NON:			now_item= L2Hit.USEITEM.USE_TALISMAN;	break;	
						case L2Hit.USEITEM.USE_SCANA:	now_item= L2Hit.USEITEM.USE_TALISMAN;	break;
						case L2Hit.USEITEM.USE_DJED:	now_item= L2Hit.USEITEM.USE_SCANA;	break;
						case L2Hit.USEITEM.USE_MJOLNIR:	now_item= L2Hit.USEITEM.USE_DJED;	break;
						case L2Hit.USEITEM.USE_BEHERIT:	now_item= L2Hit.USEITEM.USE_MJOLNIR;	break;
						case L2Hit.USEITEM.USE_BATTERY:	now_item= L2Hit.USEITEM.USE_BEHERIT;	break;
						case L2Hit.USEITEM.USE_LAMP:	now_item= L2Hit.USEITEM.USE_BATTERY;	break;
						case L2Hit.USEITEM.USE_P_KEY:	now_item= L2Hit.USEITEM.USE_LAMP;	break;
						case L2Hit.USEITEM.USE_CRYSTAL_P:	now_item= L2Hit.USEITEM.USE_P_KEY;	break;
						case L2Hit.USEITEM.USE_CRYSTAL_S:	now_item= L2Hit.USEITEM.USE_CRYSTAL_P;	break;
						case L2Hit.USEITEM.USE_VESSEL:	now_item= L2Hit.USEITEM.USE_CRYSTAL_S;	break;
						case L2Hit.USEITEM.USE_PEPPER:	now_item= L2Hit.USEITEM.USE_VESSEL;	break;
						case L2Hit.USEITEM.USE_EGG:		now_item= L2Hit.USEITEM.USE_PEPPER;	break;
						case L2Hit.USEITEM.USE_G_PIPE:	now_item= L2Hit.USEITEM.USE_EGG;	break;
						case L2Hit.USEITEM.USE_GEAR:	now_item= L2Hit.USEITEM.USE_G_PIPE;	break;
						case L2Hit.USEITEM.USE_TALISMAN:	now_item= L2Hit.USEITEM.USE_GEAR;	break;
					}
				}
			if(isUseItem(now_item)){break;}
			count++;
			// 16 misses cover the whole ring, after which NON is returned.
			if(count>15){now_item= L2Hit.USEITEM.NON;break;}
			}while(true);
			return now_item;
		}
		/// <summary>
		/// Writes 1 or 0 to the system sheet for the twenty listed names only (HollyA0–A9,
		/// HollyB1–B9, HollyC0). Any other name is ignored.
		/// </summary>
		public void setSekihiFlag(string name, bool flag)
        {
            short num = 0;
            if(flag == true){num = 1;}
            else            {num = 0;}

		    switch(name)	//名前で消し分け
		    {
			    case "HollyA0":
                    sys.setFlagData( system_sheet_no , name , num );
			    break;
			    case "HollyA1":
                    sys.setFlagData( system_sheet_no , name , num );
			    break;
			    case "HollyA2":
                    sys.setFlagData( system_sheet_no , name , num );
			    break;
			    case "HollyA3":
                    sys.setFlagData( system_sheet_no , name , num );
			    break;
			    case "HollyA4":
                    sys.setFlagData( system_sheet_no , name , num );
			    break;
			    case "HollyA5":
                    sys.setFlagData( system_sheet_no , name , num );
			    break;
			    case "HollyA6":
                    sys.setFlagData( system_sheet_no , name , num );
			    break;
			    case "HollyA7":
                    sys.setFlagData( system_sheet_no , name , num );
			    break;
			    case "HollyA8":
                    sys.setFlagData( system_sheet_no , name , num );
			    break;
			    case "HollyA9":
                    sys.setFlagData( system_sheet_no , name , num );
			    break;
			    
			    case "HollyB1":
                    sys.setFlagData( system_sheet_no , name , num );
			    break;
			    case "HollyB2":
                    sys.setFlagData( system_sheet_no , name , num );
			    break;
			    case "HollyB3":
                    sys.setFlagData( system_sheet_no , name , num );
			    break;
			    case "HollyB4":
                    sys.setFlagData( system_sheet_no , name , num );
			    break;
			    case "HollyB5":
                    sys.setFlagData( system_sheet_no , name , num );
			    break;
			    case "HollyB6":
                    sys.setFlagData( system_sheet_no , name , num );
			    break;
			    case "HollyB7":
                    sys.setFlagData( system_sheet_no , name , num );
			    break;
			    case "HollyB8":
                    sys.setFlagData( system_sheet_no , name , num );
			    break;
			    case "HollyB9":
                    sys.setFlagData( system_sheet_no , name , num );
			    break;
			    case "HollyC0":
                    sys.setFlagData( system_sheet_no , name , num );
			    break;
		    }
		}
		/// <summary>
		/// Reads the same twenty names. An unlisted name leaves num at 0 and so reports false.
		/// </summary>
		public bool isSekihiFlag(string name)
		{
            short num = 0;
		    switch(name)	//名前で消し分け
		    {
			    case "HollyA0":
                    sys.getFlag(system_sheet_no , name , ref num);
			    break;
			    case "HollyA1":
                    sys.getFlag(system_sheet_no , name , ref num);
			    break;
			    case "HollyA2":
                    sys.getFlag(system_sheet_no , name , ref num);
			    break;
			    case "HollyA3":
                    sys.getFlag(system_sheet_no , name , ref num);
			    break;
			    case "HollyA4":
                    sys.getFlag(system_sheet_no , name , ref num);
			    break;
			    case "HollyA5":
                    sys.getFlag(system_sheet_no , name , ref num);
			    break;
			    case "HollyA6":
                    sys.getFlag(system_sheet_no , name , ref num);
			    break;
			    case "HollyA7":
                    sys.getFlag(system_sheet_no , name , ref num);
			    break;
			    case "HollyA8":
                    sys.getFlag(system_sheet_no , name , ref num);
			    break;
			    case "HollyA9":
                    sys.getFlag(system_sheet_no , name , ref num);
			    break;
			    
			    case "HollyB1":
                    sys.getFlag(system_sheet_no , name , ref num);
			    break;
			    case "HollyB2":
                    sys.getFlag(system_sheet_no , name , ref num);
			    break;
			    case "HollyB3":
                    sys.getFlag(system_sheet_no , name , ref num);
			    break;
			    case "HollyB4":
                    sys.getFlag(system_sheet_no , name , ref num);
			    break;
			    case "HollyB5":
                    sys.getFlag(system_sheet_no , name , ref num);
			    break;
			    case "HollyB6":
                    sys.getFlag(system_sheet_no , name , ref num);
			    break;
			    case "HollyB7":
                    sys.getFlag(system_sheet_no , name , ref num);
			    break;
			    case "HollyB8":
                    sys.getFlag(system_sheet_no , name , ref num);
			    break;
			    case "HollyB9":
                    sys.getFlag(system_sheet_no , name , ref num);
			    break;
			    case "HollyC0":
                    sys.getFlag(system_sheet_no , name , ref num);
			    break;
		    }
            if(num == 0){return false;}
            else        {return true ;}
        }

        /// <summary>
        /// Redraws with a count of 0, and only when the jewel is equipped.
        /// </summary>
        public void updateSubWeapon()
		{
			if(l2_eq_sub == L2Hit.SUBWEAPON.SUB_ANKJEWEL)	//めんどくさいからHitタスクから通知
			{
				statusbar.setSub(l2_eq_sub,0);
			}
		}
        /// <summary>
        /// Redraws the equipped use item with a count of 0.
        /// </summary>
        public void updateUseIcon()
		{
				statusbar.setUse(l2_eq_use,0);
		}
        /// <summary>
        /// Refills HP and sets experience to 0, keeping the level.
        /// </summary>
        public void recoverStatus()
        {
            reCoverHp();
            setExp(0);
        }
	}
}
