/*
 * Turns menu and pause button presses into opening and closing the menu, the pause screen and the
 * seihai menu. In Farst it does nothing when isCheckKeys finds a blocking flag or player state, on
 * the title screen, or at zero HP. XBOX360 mode uses separate menu and pause buttons; the other
 * mode drives both from the pause button by how long it is held. menu_no records what this class
 * opened (-1 none, 0 menu, 1 pause, 2 seihai menu) and decides what a later press or cancel
 * closes.
 */
using UnityEngine;
using UnityEngine.UI;
using L2Base;

namespace L2Keys
{
	// 旧ゲームシステム
	// メインシステムキーズ
	// 解放されないのでシーンごとに別のコンポーネントを割り当ててはいけない
	public class GameSystemKeys : L2Task.L2TaskSystemBase
	{
		// コントローラータイプ
		public enum CONTTYPE
		{
			XBOX360 ,
			XBOXONE
		}


		private CONTTYPE conttype;			//!< コントローラータイプ
		private int pushcounter;			//!< 押しているカウンタ
		/// <summary>
		/// Becomes 2 only through changeGameSystemKeysMenuNo; the close paths depend on it matching
		/// the screen actually open.
		/// </summary>
		private int menu_no;				//!< メニューの番号


		// 起動
		void Start()
		{

			// Xbox360でゲームスタート
			this.conttype = CONTTYPE.XBOX360;

			// システム設定
			getAndSetL2System();
			sys.setTask( this, 2, true );
		}


		/// <summary>
		/// コントローラーのタイプ変更
		/// </summary>
		/// <param name="type">コントローラータイプ</param>
		public void changeContType( CONTTYPE type )
		{
			// Reset so a press counted under one controller type does not complete under another.
			this.pushcounter = 0;
			this.conttype = type;
		}

		/// <summary>
		/// コントローラータイプ取得
		/// </summary>
		/// <returns>コントローラータイプ</returns>
		public CONTTYPE getContType()
		{
			return this.conttype;
		}


		// 初期化
		public override void Init()
		{
			pushcounter = 0;
			// -1 means nothing opened by this class is showing.
			menu_no = -1;
		}


		// キー読み込み無効処理
		private bool isCheckKeys()
		{
			// Each flag is checked in turn, and the first one set returns false, which blocks all
			// menu and pause handling for that frame.
			if ( sys.checkSysFlag( L2Base.SYSTEMFLAG.DRAMATEJI ) != 0 )
			{
				return false;
			}
			if ( sys.checkSysFlag( L2Base.SYSTEMFLAG.KEYBLOCK ) != 0 )
			{
				return false;
			}
			if ( sys.checkSysFlag( L2Base.SYSTEMFLAG.DUMMYINPUT ) != 0 )
			{
				return false;
			}
			if ( sys.checkSysFlag( L2Base.SYSTEMFLAG.BKMENUKEY ) != 0 )
			{
				return false;
			}
			if ( sys.checkSysFlag( L2Base.SYSTEMFLAG.ONSCROLL ) != 0 )
			{
				return false;
			}
			if ( sys.checkSysFlag( L2Base.SYSTEMFLAG.SEKIHIBREK ) != 0 )
			{
				return false;
			}
			if ( sys.checkSysFlag( L2Base.SYSTEMFLAG.ITEMDIALOG ) != 0 )
			{
				return false;
			}
			if ( sys.checkSysFlag( L2Base.SYSTEMFLAG.ENEMYSTOP ) != 0 )
			{
				return false;
			}

			// ここまで
			// プレーヤー別の処理
			// グローブシステムフラグで兼管理できるのものはできない。
			// もしこちらになる場合にはゲームシステムキーズ用のフラグ用意する。
			if ( sys.getPlayer() != null )
			{
				// Also blocked while the player is in the GETITEM or GETITEM_J state; with no
				// player this check is skipped.
				if ( sys.getPlayer().getSta() == NewPlayer.PLAYER_MST.GETITEM || sys.getPlayer().getSta() == NewPlayer.PLAYER_MST.GETITEM_J )
				{
					return false;
				}
			}

			return true;
		}


		// 最初の処理
		public override bool Farst()
		{
			// キーチェック不可の場合は何もしない
			if ( isCheckKeys() == false )
			{
				return true;
			}

			// タイトルでは動かない
			if ( sys.checkSysFlag( L2Base.SYSTEMFLAG.TITLENOW ) == 0 && sys.getPlayerHP() > 0 )
			{
				// xbox360モード
				if ( this.conttype == CONTTYPE.XBOX360 )
				{

					// メニューモードボタンが押されたとき
					if ( sys.checkSysFlag( L2Base.SYSTEMFLAG.ONPOUSE ) == 0 && sys.getL2Keys( L2Base.L2KEYS.menu , KEYSTATE.DOWN ) )
					{
						// すでにメニューが開いている場合
						if ( sys.isOpenMenu() == L2Menu.OPENMENU.open )
						{
							// A menu press closes an open menu only when MENUOPEN is set and
							// SLCGINO is clear; it opens one only when the menu is closed and
							// MENUOPEN is clear.
							if ( sys.checkSysFlag( L2Base.SYSTEMFLAG.MENUOPEN ) != 0 && sys.checkSysFlag( L2Base.SYSTEMFLAG.SLCGINO ) == 0 )
							{
								// メニューを閉じる
								sys.closeMenu();
								menu_no = -1;
							}
						}
						else if ( sys.isOpenMenu() == L2Menu.OPENMENU.close && sys.checkSysFlag( L2Base.SYSTEMFLAG.MENUOPEN ) == 0 )
						{
							// メニューを開く
							sys.openMenu();
							menu_no = 0;
						}
					}


					// ポーズキーが押されたとき
					if ( sys.getL2Keys( L2Base.L2KEYS.pause , KEYSTATE.DOWN ) )
					{
						// すでにポーズが開いている場合
						if ( sys.isOpenPause() == L2Menu.OPENMENU.open || sys.isSeihaiMenuLive() == true )
						{
							// menu_no picks between closing pause and closing the seihai menu; any
							// other value closes nothing but still resets menu_no to -1.
							if ( sys.getSysFlag( L2Base.SYSTEMFLAG.MENUOPEN ) != 0 )
							{
								// ポーズを閉じる
								if ( menu_no == 1 )
								{
									sys.closePause();
								}
								else if ( menu_no == 2 )
								{
									sys.setSeihaimenu( false );
								}

								menu_no = -1;
							}
						}
						else if ( sys.isOpenPause() == L2Menu.OPENMENU.close && sys.checkSysFlag( L2Base.SYSTEMFLAG.MENUOPEN ) == 0 )
						{
							// ポーズを開く
							sys.openPause( true );
							menu_no = 1;
						}
					}
				}

				// それ以外の場合
				else
				{
					// まずはポーズが押されたか調べる
					if ( sys.getL2Keys( L2Base.L2KEYS.pause , KEYSTATE.DOWN ) )
					{
						// pushcounter is 0 when idle, 1 on the press frame, and grows while the
						// button is held. E.g. a release at 5 opens the menu. Holding to 16 fires
						// without a release and, with nothing open, opens pause because 16 is
						// above 10.
						pushcounter = 1;
					}

					// ずっと押されている場合は積極的に押されたとみなす
					if ( sys.getL2Keys( L2Base.L2KEYS.pause , KEYSTATE.NORMAL ) && pushcounter > 0 )
					{
						pushcounter++;
					}

					// 押したことを確認する
					if ( ( sys.getL2Keys( L2Base.L2KEYS.pause , KEYSTATE.UP ) && pushcounter != 0 ) || pushcounter == 16 )
					{
						// 16フレーム押し続けたら確定
						// メニューが開いている場合
						if ( menu_no > -1 )
						{
							// 押した時のメニューを開く
							switch ( menu_no )
							{
								//メニュー
								case 0:
									// メニューオープン
									if ( sys.isOpenMenu() == L2Menu.OPENMENU.open && sys.checkSysFlag( L2Base.SYSTEMFLAG.MENUOPEN ) != 0 )
									{
										// メニューを閉じる
										sys.closeMenu();
										menu_no = -1;
									}
									break;

								//ポーズ
								case 1:
									// ポーズを開く
									if ( sys.isOpenPause() == L2Menu.OPENMENU.open && sys.getSysFlag( L2Base.SYSTEMFLAG.MENUOPEN ) != 0 )
									{
										// ポーズを閉じる
										sys.closePause();
										menu_no = -1;
									}
									break;

								//清廃メニューの場合
								case 2:
									if ( sys.isSeihaiMenuLive() == true && sys.getSysFlag( L2Base.SYSTEMFLAG.MENUOPEN ) != 0 )
									{
										// 清廃メニューを閉じる
										sys.setSeihaimenu( false );
										menu_no = -1;
									}
									break;
							}
						}

						// 何も開いていない場合で長い場合
						else if ( pushcounter > 10 )
						{
							// ポーズを開く
							if ( sys.isOpenPause() == L2Menu.OPENMENU.close && sys.checkSysFlag( L2Base.SYSTEMFLAG.MENUOPEN ) == 0 )
							{
								// ポーズを開く
								sys.openPause( true );
								menu_no = 1;
							}
						}
						else
						{
							// メニューを開く
							if ( sys.isOpenMenu() == L2Menu.OPENMENU.close && sys.checkSysFlag( L2Base.SYSTEMFLAG.MENUOPEN ) == 0 )
							{
								// メニューを開く
								sys.openMenu();
								menu_no = 0;
							}
						}

						// Cleared after each trigger, so a held button fires once; the later
						// release sees 0 and does nothing.
						pushcounter = 0;
					}
				}


				// メニューを閉じる方法
				// マスターフラグが効いていた場合は閉じない
				if ( sys.checkSysFlag( L2Base.SYSTEMFLAG.MSDNTCANCEL ) == 0 )
				{
					// Cancel closes whichever screen menu_no names, unless MSDNTCANCEL is set.
					if ( this.sys.getL2Keys( L2Base.L2KEYS.cancel , L2Base.KEYSTATE.DOWN ) && menu_no > -1 )
					{
						// 押した時のメニューを開く
						switch ( menu_no )
						{
							//メニュー
							case 0:
								// メニューオープン
								if ( sys.isOpenMenu() == L2Menu.OPENMENU.open && sys.checkSysFlag( L2Base.SYSTEMFLAG.MENUOPEN ) != 0 )
								{
									// メニューを閉じる
									sys.closeMenu();
									menu_no = -1;
								}
								break;

							//ポーズ
							case 1:
								// ポーズを開く
								if ( sys.isOpenPause() == L2Menu.OPENMENU.open && sys.checkSysFlag( L2Base.SYSTEMFLAG.MENUOPEN ) != 0 )
								{
									// ポーズを閉じる
									sys.closePause();
									menu_no = -1;
								}
								break;

							//清廃メニューの場合
							case 2:
								if ( sys.isSeihaiMenuLive() == true && sys.checkSysFlag( L2Base.SYSTEMFLAG.MENUOPEN ) != 0 )
								{
									// 清廃メニューを閉じる
									sys.setSeihaimenu( false );
									menu_no = -1;
								}
								break;
						}
					}
				}
			}

			return true;
		}


		/// <summary>
		/// メニューＮｏを外部から設定
		/// 注意：なにかしらを解放させて行うため基本使用禁止。チートブート処理のみ使用
		/// </summary>
		public void changeGameSystemKeysMenuNo( int no )
		{
			// The value is not checked; the switches in Farst act only on 0, 1 and 2.
			menu_no = no;
		}



		// 戻る
		// falseを返すとdelTaskが実行される
		public override bool Back()
		{
			return true;
		}

		// 命令文。
		public override void Hit()
		{
		}


        /// <summary>
        /// 終了処理
        /// </summary>
        public override void Final()
        {
		}


		/// <summary>
		/// ポーズ時の処理
		/// </summary>
		/// <param name="level"></param>
		public override void pause( int level )
		{
		}
	}
}
