/*
 * Debug hotkeys for L2System. The constructor caches services from the L2System it is given.
 * getF00Object finds the scrolling stage layers and reports whether each is shown. debugkeys2
 * polls the keyboard and turns each key press into a cheat or diagnostic call, such as draining
 * player HP, driving a boss HP bar, raising flag ranges or adding experience. It relies on
 * Input.GetKeyDown, so it must run once per frame.
 */
using UnityEngine;

namespace L2Base
{
    public class L2SystemDebugKeys
    {
        private L2System sys;
        private DebugSystem debuger;

        private L2STATUS.Status playerst;
		private L2SystemCore l2core;
		private L2DebugSounds lds;

        private ShortCuts scdata;
		private bool fullscreenmode = false;

		private bool bgscroll_f;
		private GameObject bgscroll;

		private GameObject field00w;
		private GameObject staticobject;
		private GameObject moveobject;
		private GameObject enemy;
		private int f6debug = 0;

        /// <summary>
        /// Boss HP driven by the Home, PageUp and PageDown keys; it stays 0 until Home sets it to
        /// 150.
        /// </summary>
        private int bossHPdummy;

		/// <summary>
		/// Each reference is fetched only here, so L2System must already have them ready when this
		/// object is built.
		/// </summary>
		public L2SystemDebugKeys(L2System l2sys)
		{
			sys = l2sys;
			debuger = sys.getDebuger();

			playerst = sys.getPlayerST();
			l2core = sys.getL2SystemCore();
			lds = sys.getLds();

			scdata = sys.Scdata();
		}

		public void getF00Object()
		{
			try
			{
				bgscroll = GameObject.Find("BGScrollSystemBase").gameObject;
				field00w = bgscroll.transform.Find("MainScrollLayer").transform.Find("wall").transform.Find("field00w").gameObject;
				staticobject = bgscroll.transform.Find("MainScrollLayer").transform.Find("Static Objects").gameObject;
				moveobject = bgscroll.transform.Find("MainScrollLayer").transform.Find("Move Objects").gameObject;
				enemy = bgscroll.transform.Find("MainScrollLayer").transform.Find("Enemy").gameObject;
				// Set only after all four layers are found. If any Find returns null, the chained
				// access throws, the catch prints the message and the flag keeps its old value, so
				// objectActiveDraw skips the unset fields.
				bgscroll_f = true;
				objectActiveDraw();
			}
			catch (System.Exception e)
			{
				sys.L2Print(e.Message);
			}
		}
		/// <summary>
		/// Uses activeSelf, which reflects each object's own toggle and ignores whether its parents
		/// are active.
		/// </summary>
		public void objectActiveDraw()
		{
			if (bgscroll_f == true)
			{
				if (field00w.activeSelf == true)
				{
					sys.fieldwActiveDraw("Fieldw:ON");
				}
				else
				{
					sys.fieldwActiveDraw("Fieldw:OFF");
				}
				if (staticobject.activeSelf == true)
				{
					sys.staticActiveDraw("Static:ON");
				}
				else
				{
					sys.staticActiveDraw("Static:OFF");
				}
				if (moveobject.activeSelf == true)
				{
					sys.moveActiveDraw("Move:ON");
				}
				else
				{
					sys.moveActiveDraw("Move:OFF");
				}
				if (enemy.activeSelf == true)
				{
					sys.enemyActiveDraw("Enemy:ON");
				}
				else
				{
					sys.enemyActiveDraw("Enemy:OFF");
				}
			}
		}

		public void debugkeys()
		{
		}

		public void debugkeys2()
		{
            if (Input.GetKeyDown(KeyCode.F9))
			{
                playerst.setHP(-10000);
			}
			if(Input.GetKeyDown(KeyCode.F10))
			{
				sys.setSysFlag(SYSTEMFLAG.TASKSPEEDCHECK);
            }
            if(Input.GetKeyDown(KeyCode.Home))
            {
                sys.setDrawBossHPFlag(true, 150);
                bossHPdummy = 150;
            }
            if(Input.GetKeyDown(KeyCode.End))
            {
                sys.setDrawBossHPFlag(false, 150);
            }
            // Steps down by 10 and clamps at 0: 150 becomes 140, while 5 would become -5 and then
            // 0.
            if(Input.GetKeyDown(KeyCode.PageDown))
            {
                bossHPdummy -= 10;
                if(bossHPdummy < 0)
                {
                    bossHPdummy = 0;
                }
                sys.setBossHP(bossHPdummy);
            }
            if(Input.GetKeyDown(KeyCode.PageUp))
            {
                bossHPdummy += 10;
                sys.setBossHP(bossHPdummy);
            }
            //fpsを測る
            sys.getFPS();
			if (Input.GetKeyDown(KeyCode.F7))
			{
				debuger.debugFPS();
			}
			// F8 depends on debugger mode: when on, it plays sound 34 and calls changeBunsyouSave;
			// otherwise it plays sound 39 and calls getUseAndSoft.
			if (debuger.isDebugerON())
			{
                if (Input.GetKeyDown(KeyCode.F8))
				{
                    sys.getL2SystemCore().seManager.playSE(null, 34);
					debuger.changeBunsyouSave();
				}
			}
			else
			{
				if (Input.GetKeyDown(KeyCode.F8))
				{
                    sys.getL2SystemCore().seManager.playSE(null, 39);
					debuger.getUseAndSoft();
				}
			}

            // All four checks read the same key state, so one F4 press sets all four entries to
            // 10, in this order.
            if (Input.GetKeyDown(KeyCode.F4))
			{
				sys.setXeleptterData("murepoF021", 10);
			}
			if (Input.GetKeyDown(KeyCode.F4))
			{
				sys.setXeleptterData("nomantra", 10);
			}
			if (Input.GetKeyDown(KeyCode.F4))
			{
				sys.setXeleptterData("pwater", 10);
			}
			if (Input.GetKeyDown(KeyCode.F4))
			{
				sys.setXeleptterData("holeswitch", 10);
			}

			//アイテムコレクト
			if  (Input.GetKeyDown(KeyCode.F5))
			{
				itemCompleted();
                sys.getL2SystemCore().seManager.playSE(null, 34);
			}
			//フラグ全上げ
			if (Input.GetKeyDown(KeyCode.F6))
			{
				// Sets flags 0 through 232 of group 20 to 1.
				for (int i = 0; i < 233 ; i++)
				{
					sys.setFlagData(20, i, (short)1);
				}
                sys.getL2SystemCore().seManager.playSE(null, 34);
            }

            if (Input.GetKeyDown(KeyCode.F3))
			{
				sys.addExp(40);
			}
		}

		//アイテムフラグを上げる
		private bool itemCompleted()
		{
			// Writes group 2 flags: 0-14, 16-54, 56, 63-74, 101-127 and 131-151 get 1; 15 gets 2;
			// 62 and 75 get 3. It always returns true.
			int i;
			for (i = 0; i < 15; i++)
			{
				sys.setFlagData(2, i, (short)1);
			}
			sys.setFlagData(2, 15, (short)2);
			for (i = 16; i < 55; i++)
			{
				sys.setFlagData(2, i, (short)1);
			}
			sys.setFlagData(2, 56, (short)1);
			sys.setFlagData(2, 62, (short)3);
			for (i = 63; i < 75; i++)
			{
				sys.setFlagData(2, i, (short)1);
			}
			sys.setFlagData(2, 75, (short)3);
			for (i = 101; i < 128; i++)
			{
				sys.setFlagData(2, i, (short)1);
			}
			for (i = 131; i < 152; i++)
			{
				sys.setFlagData(2, i, (short)1);
			}
			return true;
		}
    }
}
