/*
 * Turns Unity keyboard, joystick-button and axis input into game action queries, and can answer
 * from recorded per-frame bitmasks instead. Bindings sit in parallel tables: l2keymap holds two
 * KeyCodes per action, l2buttommap and l2buttommapnonstring hold two button or axis tokens, and
 * l2keydata keeps the same bindings as strings for setKeyCodeData to read back. ring runs each
 * frame: it fills sys.p_event.actionKeys from fresh presses, snapshots input to decide whether a
 * held repeat goes on, advances the dummy ring buffer when dummy input is on, and unlocks repeat
 * queries. getL2Keys answers NORMAL, DOWN, UP and REPEAT queries, handing off to getDummyL2Keys
 * while the DUMMYINPUT flag is set and SHOPING is clear; both paths share one repeat state.
 */
using UnityEngine;
using System;

namespace L2Base
{
	/// <summary>
	/// Only one action at a time can be auto-repeating, because the repeat fields below are single
	/// values rather than per-action arrays.
	/// </summary>
	public class L2InputManager
	{
		/// <summary>
		/// Frames a repeat must stay held, counted by ring, before the first repeat fires; the
		/// real, dummy and getL2keySUB repeat logic all use it.
		/// </summary>
		private const int repeat_farst_wait_frame	= 30;
		/// <summary>
		/// Frames between later repeats once repeating has begun; after each repeat the counter
		/// restarts at 0 and the next one is due when ring has raised it to 3.
		/// </summary>
		private const int repeat_wait_frame			= 3;
		/// <summary>
		/// Frames counted by ring while a repeat is tracked; compared with the two wait constants
		/// and zeroed when a repeat step fires or the repeat is cancelled.
		/// </summary>
		private int		 repeatcounter				= 0;
		/// <summary>
		/// 0 while waiting out the long first delay, 1 once the short repeat interval applies.
		/// </summary>
		private int		 repeatdepth				= 0;
		/// <summary>
		/// 0 when no repeat is tracked, 1 after a REPEAT query caught a new press of repeat_key.
		/// </summary>
		private int		 repeatstate				= 0;
		/// <summary>
		/// Set when a REPEAT query starts tracking a press; while set, every further REPEAT query
		/// returns false until ring clears it at its end, so one press cannot start repeats for two
		/// actions before the next ring.
		/// </summary>
		private bool	 repeat_lock_flag			= false;
		/// <summary>
		/// Marks that the repeat started since the last ring, so that ring does not cancel it on
		/// the snapshot comparison that follows the press; every REPEAT query made outside the lock
		/// clears it.
		/// </summary>
		private bool	 lrepeat_first_flag			= false;
		/// <summary>
		/// Action index the repeat state belongs to, -1 before any press; while the state is 1,
		/// REPEAT queries for other actions return false.
		/// </summary>
		private int		 repeat_key					= -1;

		/// <summary>
		/// Per-action step, frame counter and held flag for the getL2keySUB axis state machine, one
		/// entry per PLAYERACTIONKEYS value.
		/// </summary>
		private int[] key_step;
		private int[] key_step_wait;
		private bool[] key_now_on;

		/// <summary>
		/// Row 0 and row 1 are the primary and secondary binding of each action, indexed by its
		/// L2KEYS value; l2keymap stores the KeyCode as an int, and KeyCode.None marks an unbound
		/// slot.
		/// </summary>
		public int[,]		l2keymap;
		/// <summary>
		/// Holds a Unity button name or an axis token: U, D, L, R for the main stick and names such
		/// as LT or AX4H for other axes; null means unbound.
		/// </summary>
		public string[,]	l2buttommap;
		/// <summary>
		/// Same as l2buttommap for real buttons but null for axis tokens, so buuferingKeyMapState
		/// calls Input.GetButton only on real button names.
		/// </summary>
		public string[,]	l2buttommapnonstring;

		/// <summary>
		/// Number of PLAYERACTIONKEYS values; bounds the snapshot loops.
		/// </summary>
		private int keymaxnum;
		/// <summary>
		/// 0 or 1, the snapshot slot buuferingKeyMapState writes next; it flips after each
		/// snapshot, so the two slots hold this frame and the one before.
		/// </summary>
		private int keybuffcounter;
		/// <summary>
		/// Indexed [snapshot slot, binding row, action]: key and button states from the last two
		/// ring calls, compared by compareKeyMapState.
		/// </summary>
		private bool[,,] keybuff;
		private bool[,,] buttombuff;

		private L2System sys;
		/// <summary>
		/// Bit value for each action, filled in PLAYERACTIONKEYS order; ring ORs entry i into
		/// actionKeys when L2KEYS value i is newly pressed, so entry i of one enum pairs with value
		/// i of the other.
		/// </summary>
		private int[] addbuff;

		/// <summary>
		/// Ring of 30 per-frame action bitmasks for dummy input: dummyKeyBufferCounter is the slot
		/// setDummyKey writes, the slot before it is what getDummyL2Keys reads as the current
		/// frame, and the one before that is the previous frame.
		/// </summary>
		private const int		dummyKeyBufferSize = 30;
		private uint[]			dummyKeyBuffer;
		private int				dummyKeyBufferCounter;

		/// <summary>
		/// One string record per L2KEYS value, mirroring the bindings in the form getKeyCodeData
		/// hands out and setKeyCodeData reads back.
		/// </summary>
		private KeyCodeData[]	l2keydata;

		/// <summary>
		/// Source of the latest getL2Keys result: keyboard, joypad, or Non when it returned false;
		/// every call overwrites it, including the 28 made by ring.
		/// </summary>
		private isPush lastpush;

		/// <summary>
		/// Threshold the U, D, L and R stick tokens must pass in checkJoyPadStick; the other axis
		/// tokens only need a nonzero value of the right sign.
		/// </summary>
		private const float joynormal = 0.5f;

		/// <summary>
		/// setDefaultKeys touches only the map tables and l2keydata, which is why it can run before
		/// the repeat arrays are built.
		/// </summary>
		public L2InputManager(L2System oya)
		{
			sys = oya;
			addbuff = new int [32];

			int n = 0;
			// Copies each PLAYERACTIONKEYS value into addbuff in declaration order; the array has
			// room for 32.
			foreach (PLAYERACTIONKEYS l2key in System.Enum.GetValues(typeof(PLAYERACTIONKEYS))) {
				addbuff[n] = (int)l2key; n++;
			}

			l2keymap			= new int[2,28];
			l2buttommap			= new string[2,28];
			l2buttommapnonstring	= new string[2,28];


			dummyKeyBuffer = new uint[dummyKeyBufferSize];
			dummyKeyBufferCounter = 0;

			// One KeyCodeData per L2KEYS name, each created empty so setL2KeyMap can fill its
			// fields.
			l2keydata = new KeyCodeData[System.Enum.GetNames(typeof(L2KEYS)).Length];
			for (int i = 0 ; i < l2keydata.Length ; i++) {
				l2keydata[i] = new KeyCodeData();
			}

			setDefaultKeys();

			int names_len = System.Enum.GetNames(typeof(PLAYERACTIONKEYS)).Length;

			key_step = new int[names_len];
			key_step_wait = new int[names_len];
			key_now_on = new bool[names_len];
			for (int i = 0 ; i < names_len ; i++) {
				key_step[i]		= 0;
				key_step_wait[i]= 0;
				key_now_on[i]	= false;
			}

			keymaxnum		= names_len;
			keybuffcounter	= 0;

			keybuff			= new bool[2,2,keymaxnum];
			buttombuff		= new bool[2,2,keymaxnum]; //[?] [O/X] [NUM]

			repeatcounter = 0;
			repeatdepth = 0;
			repeatstate = 0;
			repeat_lock_flag = false;
			lrepeat_first_flag = false;
			repeat_key = -1;

			lastpush = isPush.Non;
		}

		/// <summary>
		/// Returns the stored array itself, so edits by a caller change these strings but not the
		/// maps until setKeyCodeData applies them.
		/// </summary>
		public KeyCodeData[] getKeyCodeData()
		{
			return(l2keydata);
		}

		/// <summary>
		/// Turns the literal text "null", which setL2KeyMap stores for a missing second button,
		/// back into a real null.
		/// </summary>
		string changeNullString(string st){
			if ( st == "null" )	return null;
			return st;
		}

		/// <summary>
		/// Each saved record's action name, two button names and two key names are converted back
		/// and passed to setL2KeyMap, which rewrites both the maps and the record itself.
		/// </summary>
		public void setKeyCodeData(KeyCodeData[] kcd)
		{
			for (int i = 0 ; i < kcd.Length ; i++) {
				setL2KeyMap(	L2Math.getStringToL2Keys(kcd[i].Lamulana2Key),
								changeNullString(kcd[i].element.joyname1),
								L2Math.getStrignToKeyCode(kcd[i].element.keycode1),
								changeNullString(kcd[i].element.joyname2),
				                L2Math.getStrignToKeyCode(kcd[i].element.keycode2));
			}
		}

		/// <summary>
		/// Sets both bindings of one action and mirrors them as strings into l2keydata; kc2
		/// defaults to 0, which is KeyCode.None, so a one-binding call leaves the secondary key
		/// unbound. A null primary button is stored as null, while a null secondary is stored as
		/// the text "null", which changeNullString undoes on load.
		/// </summary>
		public void setL2KeyMap(L2KEYS key ,string button ,KeyCode kc, string button2 = null, KeyCode kc2 = 0)
		{
			l2keydata[(int)key].Lamulana2Key		= L2Math.getL2KeyToString(key);
			l2keydata[(int)key].element.joyname1	= button;
			if ( button2 == null ) {
				l2keydata[(int)key].element.joyname2 = "null";
			} else {
				l2keydata[(int)key].element.joyname2	= button2;
			}
			l2keydata[(int)key].element.keycode1	= L2Math.getKeyCodeToStrings(kc);
			l2keydata[(int)key].element.keycode2	= L2Math.getKeyCodeToStrings(kc2);

			l2keymap[0,(int)key] = (int)kc;
			l2keymap[1,(int)key] = (int)kc2;
			setL2KeyMap_sub((int)key,0,button);
			setL2KeyMap_sub((int)key,1,button2);
		}

		/// <summary>
		/// Main stick direction names become the letters U, D, L, R, and the listed trigger and AX
		/// names are kept as they are; in both cases the non-string table gets null so the token is
		/// never passed to Input.GetButton. Any other name, null included, is copied into both
		/// tables.
		/// </summary>
		private void setL2KeyMap_sub(int key, int no, string button)
		{
			if ( button == "VERTICALUP" ) {
				l2buttommapnonstring[no, key] = null;
				l2buttommap[no, key] = "U";
			}
			else if ( button == "VERTICALDOWN" ) {
				l2buttommapnonstring[no, key] = null;
				l2buttommap[no, key] = "D";
			}
			else if ( button == "HORIZONTALLEFT" ) {
				l2buttommapnonstring[no, key] = null;
				l2buttommap[no, key] = "L";
			}
			else if ( button == "HORIZONTALRIGHT" ) {
				l2buttommapnonstring[no, key] = null;
				l2buttommap[no, key] = "R";
			}
            else if ( button == "LT" ) {
                l2buttommapnonstring[no, key] = null;
                l2buttommap[no, key] = button;
            }
            else if ( button == "RT" ) {
                l2buttommapnonstring[no, key] = null;
                l2buttommap[no, key] = button;
            }
            else if ( button == "AX4H" ) {
                l2buttommapnonstring[no, key] = null;
                l2buttommap[no, key] = button;
            }
            else if ( button == "AX4L" ) {
                l2buttommapnonstring[no, key] = null;
                l2buttommap[no, key] = button;
            }
            else if ( button == "AX5H" ) {
                l2buttommapnonstring[no, key] = null;
                l2buttommap[no, key] = button;
            }
            else if ( button == "AX5L" ) {
                l2buttommapnonstring[no, key] = null;
                l2buttommap[no, key] = button;
            }
            else if ( button == "AX8H" ) {
                l2buttommapnonstring[no, key] = null;
                l2buttommap[no, key] = button;
            }
            else if ( button == "AX8L" ) {
                l2buttommapnonstring[no, key] = null;
                l2buttommap[no, key] = button;
            }
            else if ( button == "AX9H" ) {
                l2buttommapnonstring[no, key] = null;
                l2buttommap[no, key] = button;
            }
            else if ( button == "AX9L" ) {
                l2buttommapnonstring[no, key] = null;
                l2buttommap[no, key] = button;
            }
            else if ( button == "AX10H" ) {
                l2buttommapnonstring[no, key] = null;
                l2buttommap[no, key] = button;
            }
            else if ( button == "AX10L" ) {
                l2buttommapnonstring[no, key] = null;
                l2buttommap[no, key] = button;
            }
            else if ( button == "AX11H" ) {
                l2buttommapnonstring[no, key] = null;
                l2buttommap[no, key] = button;
            }
            else if ( button == "AX11L" ) {
                l2buttommapnonstring[no, key] = null;
                l2buttommap[no, key] = button;
            }
            else if ( button == "AX12H" ) {
                l2buttommapnonstring[no, key] = null;
                l2buttommap[no, key] = button;
            }
            else if ( button == "AX12L" ) {
                l2buttommapnonstring[no, key] = null;
                l2buttommap[no, key] = button;
            }
            else if ( button == "AX6H" ) {
                l2buttommapnonstring[no, key] = null;
                l2buttommap[no, key] = button;
            }
            else if ( button == "AX6L" ) {
                l2buttommapnonstring[no, key] = null;
                l2buttommap[no, key] = button;
            }
            else if ( button == "AX7H" ) {
                l2buttommapnonstring[no, key] = null;
                l2buttommap[no, key] = button;
            }
            else if ( button == "AX7L" ) {
                l2buttommapnonstring[no, key] = null;
                l2buttommap[no, key] = button;
            }
			else {
				l2buttommap[no, key] = button;
				l2buttommapnonstring[no, key] = button;
			}
		}

		/// <summary>
		/// Per-action press-and-repeat state on one axis, with odd choosing the positive (true) or
		/// negative (false) side past 0.8. Step 0 returns true when the DOWN reading passes, step 1
		/// counts held calls up to 30, step 2 returns true and moves to 3, step 3 counts 3 held
		/// calls and goes back to 2. Holding gives true on the press, on the 32nd held call, then
		/// every fourth call; releasing at any step returns to 0.
		/// </summary>
		private bool getL2keySUB(AXISTYPE ax ,int key, bool odd){
			switch ( key_step[key] ){
			case 0: //入力が入ったかどうか判定する。
					if ( odd ? sys.GetAxisBuff(ax ,KEYSTATE.DOWN) > 0.8f : sys.GetAxisBuff(ax ,KEYSTATE.DOWN) < -0.8f ) {
						key_step[key] = 1;
						key_step_wait[key] = 0;
						key_now_on[key] = true;
						return true;
					} break;
			case 1: //for連射
					if ( odd ? sys.GetAxisBuff(ax ,KEYSTATE.NORMAL) > 0.8f : sys.GetAxisBuff(ax ,KEYSTATE.NORMAL) < -0.8f ) {
						key_step_wait[key]++;
						key_now_on[key] = true;
						if ( key_step_wait[key] >= repeat_farst_wait_frame ) {
							key_step[key] = 2;
							key_step_wait[key] = 0;
						}
					} else {
						key_step[key] = 0;
						key_step_wait[key] = 0;
					}
					break;
			case 2: //入力のみチェック・上がってたら0に戻す
					if ( odd ? sys.GetAxisBuff(ax ,KEYSTATE.NORMAL) > 0.8f : sys.GetAxisBuff(ax ,KEYSTATE.NORMAL) < -0.8f ) {
						key_step[key] = 3;
						key_step_wait[key] = 0;
						key_now_on[key] = true;
						return true;
					} else {
						key_step[key] = 0;
						key_step_wait[key] = 0;
					}
					break;
			case 3:	//for連射
					if ( odd ? sys.GetAxisBuff(ax ,KEYSTATE.NORMAL) > 0.8f : sys.GetAxisBuff(ax ,KEYSTATE.NORMAL) < -0.8f ) {
						key_step_wait[key]++;
						key_now_on[key] = true;
						if ( key_step_wait[key] >= repeat_wait_frame ) {
							key_step[key] = 2;
							key_step_wait[key] = 0;
						}
					} else {
						key_step[key] = 0;
						key_step_wait[key] = 0;
					}
					break;
			}
			return false;
		}

		/// <summary>
		/// Takes one snapshot of every action's two key states and two button states into slot
		/// keybuffcounter, then flips the slot. Axis-token bindings are recorded as false because
		/// their non-string entry is null; compareKeyMapState checks axes through
		/// sys.compareAxsisBuff instead.
		/// </summary>
		private void buuferingKeyMapState(){//[START][主にこの関数]
			for ( int i = 0 ; i < keymaxnum ; i++ ) {
				if ( Input.GetKey((KeyCode)l2keymap[0,i]) ) {
					keybuff[keybuffcounter,0,i] = true;
				} else {
					keybuff[keybuffcounter,0,i] = false;
				}

				if ( Input.GetKey((KeyCode)l2keymap[1,i]) ) {
					keybuff[keybuffcounter,1,i] = true;
				} else {
					keybuff[keybuffcounter,1,i] = false;
				}

				if ( l2buttommapnonstring[0,i] != null ) {
					if ( Input.GetButton(l2buttommap[0,i]) ) {
						buttombuff[keybuffcounter,0,i] = true;
					} else {
						buttombuff[keybuffcounter,0,i] = false;
					}
				} else {
					buttombuff[keybuffcounter,0,i] = false;
				}
				if ( l2buttommapnonstring[1,i] != null ) {
					if ( Input.GetButton(l2buttommap[1,i]) ) {
						buttombuff[keybuffcounter,1,i] = true;
					} else {
						buttombuff[keybuffcounter,1,i] = false;
					}
				} else {
					buttombuff[keybuffcounter,1,i] = false;
				}


			}
			keybuffcounter ^= 1; // 0,[1 = XOR 0] keybuffcounter = 1 - keybuffcounter
		}//[END][主にこの関数]

		/// <summary>
		/// True only when sys reports the axis buffer unchanged and all four key and button states
		/// of every action match between the two snapshots; ring cancels a running repeat on a
		/// false result.
		/// </summary>
		private bool compareKeyMapState() {
			if ( sys.compareAxsisBuff() ) {
				for ( int i = 0 ; i < keymaxnum ; i++ ) {
					if ( keybuff[0,0,i] != keybuff[1,0,i] ) return false;
					if ( keybuff[0,1,i] != keybuff[1,1,i] ) return false;
					if ( buttombuff[0,0,i] != buttombuff[1,0,i] ) return false;
					if ( buttombuff[0,1,i] != buttombuff[1,1,i] ) return false;
				}
			} else {
				return false;
			}
			return true;
		}

		/// <summary>
		/// Reads the axis behind a token bound to this action with the given KEYSTATE. ret becomes
		/// true as soon as either row holds a token, even if the axis is not pushed, and callers
		/// then skip both button checks because tokens are not button names. Only the first token
		/// found in the chain is tested: with U in row 0 and LT in row 1, only the vertical axis is
		/// read.
		/// </summary>
		private bool checkJoyPadStick(int key, KEYSTATE ks, out bool ret) {
			ret = false;
			if ( (l2buttommap[0,key]=="U" || l2buttommap[1,key]=="U" ) ) {
				ret = true;
				float ax = sys.GetAxisBuff(AXISTYPE.VERTICAL, ks);
				if ( ax > joynormal ) {
					return true;
				}
			} else if ( (l2buttommap[0,key]=="D" || l2buttommap[1,key]=="D" ) ) {
				ret = true;
				float ax = sys.GetAxisBuff(AXISTYPE.VERTICAL, ks);
				if ( ax < -joynormal ) {
					return true;
				}
			} else if ( (l2buttommap[0,key]=="L" || l2buttommap[1,key]=="L" ) ) {
				ret = true;
				float ax = sys.GetAxisBuff(AXISTYPE.HORIZONTAL, ks);
				if ( ax < -joynormal ) {
					return true;
				}
			} else if ( (l2buttommap[0,key]=="R" || l2buttommap[1,key]=="R" ) ) {
				ret = true;
				float ax = sys.GetAxisBuff(AXISTYPE.HORIZONTAL, ks);
				if ( ax > joynormal ) {
					return true;
				}
			} else if ( (l2buttommap[0,key]=="LT" || l2buttommap[1,key]=="LT" ) ) {
                    // LT and RT share the TRIGGER axis: a positive reading counts for LT and a
                    // negative one for RT.
                    ret = true;
                    float ax = sys.GetAxisBuff( AXISTYPE.TRIGGER, ks );
                    if ( ax > 0.0f ) {
                        return true;
                    }
            } else if ( (l2buttommap[0,key]=="RT" || l2buttommap[1,key]=="RT" ) ) {
                    ret = true;
                    float ax = sys.GetAxisBuff( AXISTYPE.TRIGGER, ks );
                    if ( ax < 0.0f ) {
                        return true;
                    }
            }
            else if ( (l2buttommap[0, key] == "AX4H" || l2buttommap[1, key] == "AX4H")) {
                ret = true;
                float ax = sys.GetAxisBuff(AXISTYPE.AX4, ks);
                if (ax > 0.0f) {
                    return true;
                }
            }
            else if ((l2buttommap[0, key] == "AX4L" || l2buttommap[1, key] == "AX4L")) {
                ret = true;
                float ax = sys.GetAxisBuff(AXISTYPE.AX4, ks);
                if (ax < 0.0f) {
                    return true;
                }
            }
            else if ((l2buttommap[0, key] == "AX5H" || l2buttommap[1, key] == "AX5H")) {
                ret = true;
                float ax = sys.GetAxisBuff(AXISTYPE.AX5, ks);
                if (ax > 0.0f) {
                    return true;
                }
            }
            else if ((l2buttommap[0, key] == "AX5L" || l2buttommap[1, key] == "AX5L")) {
                ret = true;
                float ax = sys.GetAxisBuff(AXISTYPE.AX5, ks);
                if (ax < 0.0f) {
                    return true;
                }
            }
            else if ((l2buttommap[0, key] == "AX8H" || l2buttommap[1, key] == "AX8H")) {
                ret = true;
                float ax = sys.GetAxisBuff(AXISTYPE.AX8, ks);
                if (ax > 0.0f) {
                    return true;
                }
            }
            else if ((l2buttommap[0, key] == "AX8L" || l2buttommap[1, key] == "AX8L")) {
                ret = true;
                float ax = sys.GetAxisBuff(AXISTYPE.AX8, ks);
                if (ax < 0.0f) {
                    return true;
                }
            }
            else if ((l2buttommap[0, key] == "AX9H" || l2buttommap[1, key] == "AX9H")) {
                ret = true;
                float ax = sys.GetAxisBuff(AXISTYPE.AX9, ks);
                if (ax > 0.0f) {
                    return true;
                }
            }
            else if ((l2buttommap[0, key] == "AX9L" || l2buttommap[1, key] == "AX9L")) {
                ret = true;
                float ax = sys.GetAxisBuff(AXISTYPE.AX9, ks);
                if (ax < 0.0f) {
                    return true;
                }
            }
            else if ((l2buttommap[0, key] == "AX10H" || l2buttommap[1, key] == "AX10H")) {
                ret = true;
                float ax = sys.GetAxisBuff(AXISTYPE.AX10, ks);
                if (ax > 0.0f) {
                    return true;
                }
            }
            else if ((l2buttommap[0, key] == "AX10L" || l2buttommap[1, key] == "AX10L")) {
                ret = true;
                float ax = sys.GetAxisBuff(AXISTYPE.AX10, ks);
                if (ax < 0.0f) {
                    return true;
                }
            }
            else if ((l2buttommap[0, key] == "AX11H" || l2buttommap[1, key] == "AX11H")) {
                ret = true;
                float ax = sys.GetAxisBuff(AXISTYPE.AX11, ks);
                if (ax > 0.0f) {
                    return true;
                }
            }
            else if ((l2buttommap[0, key] == "AX11L" || l2buttommap[1, key] == "AX11L")) {
                ret = true;
                float ax = sys.GetAxisBuff(AXISTYPE.AX11, ks);
                if (ax < 0.0f) {
                    return true;
                }
            }
            else if ((l2buttommap[0, key] == "AX12H" || l2buttommap[1, key] == "AX12H")) {
                ret = true;
                float ax = sys.GetAxisBuff(AXISTYPE.AX12, ks);
                if (ax > 0.0f) {
                    return true;
                }
            }
            else if ((l2buttommap[0, key] == "AX12L" || l2buttommap[1, key] == "AX12L")) {
                ret = true;
                float ax = sys.GetAxisBuff(AXISTYPE.AX12, ks);
                if (ax < 0.0f) {
                    return true;
                }
            }
            else if ((l2buttommap[0, key] == "AX6H" || l2buttommap[1, key] == "AX6H")) {
                ret = true;
                float ax = sys.GetAxisBuff(AXISTYPE.AX6, ks);
                if (ax > 0.0f) {
                    return true;
                }
            }
            else if ((l2buttommap[0, key] == "AX6L" || l2buttommap[1, key] == "AX6L")) {
                ret = true;
                float ax = sys.GetAxisBuff(AXISTYPE.AX6, ks);
                if (ax < 0.0f) {
                    return true;
                }
            }
            else if ((l2buttommap[0, key] == "AX7H" || l2buttommap[1, key] == "AX7H")) {
                ret = true;
                float ax = sys.GetAxisBuff(AXISTYPE.AX7, ks);
                if (ax > 0.0f) {
                    return true;
                }
            }
            else if ((l2buttommap[0, key] == "AX7L" || l2buttommap[1, key] == "AX7L"))
            {
                ret = true;
                float ax = sys.GetAxisBuff(AXISTYPE.AX7, ks);
                if (ax < 0.0f)
                {
                    return true;
                }
            }
            
            return false;
        }

		/// <summary>
		/// Answers whether an action is held (NORMAL), pressed this frame (DOWN), released this
		/// frame (UP) or due for an auto-repeat (REPEAT). Checks run in a fixed order, main axes
		/// for direction actions, axis tokens, keys, then buttons; the first hit returns true and
		/// sets lastpush, and KeyCode.None or null slots are skipped.
		/// </summary>
		public bool getL2Keys(L2KEYS key, KEYSTATE ks){
			bool setflag = false;

			// A key block from sys wins over everything, dummy input included.
			if ( sys.isKeyBlock() ) {	//グループキーでブロックされてんのかい
				lastpush = isPush.Non;
				return false;
			}
			// While dummy input is live, answers come from the recorded bitmasks, except when the
			// SHOPING flag is set, which falls through to the real devices.
			if ( isDummyKeySystemLive() && sys.checkSysFlag(SYSTEMFLAG.SHOPING) == 0 ) {
				lastpush = isPush.Non;
				return getDummyL2Keys(key, ks);
			}


			KeyCode ch1 = (KeyCode)l2keymap[0,(int)key];
			KeyCode ch2 = (KeyCode)l2keymap[1,(int)key];

			// REPEAT uses the shared state: state 0 catches a new press and records its action in
			// repeat_key; state 1 then returns true once the input has been steady for 30 ring
			// frames and again every 3 frames after that. Any snapshot change makes ring drop back
			// to state 0.
			if ( ks == KEYSTATE.REPEAT ) {
				//リピート処理（バッファ処理が必要）[START]
				// state 0 : キーは押してない、状態
				// state 1 : キーを一度押した状態
				// depth 0 : リピート切り替えまでの時間待ち
				// depth 1 : リピート継続中
				if ( !repeat_lock_flag ) {
					lrepeat_first_flag = false;
					switch ( repeatstate ) {
					case 0 :					//それっぽいものを見つけたら下にひきずり込む
						repeatstate = 1;
						repeat_lock_flag = true;
						lrepeat_first_flag = true;

						// Direction actions first test the main axes, read with KEYSTATE.DOWN,
						// with a zero threshold, so any push to the matching side counts.
						bool ax_flag = false;
						switch ( key ) {
						case L2KEYS.left		:	if ( sys.GetAxisBuff(AXISTYPE.HORIZONTAL, KEYSTATE.DOWN) < 0.0f ) {
														ax_flag = true;
													} break;
						case L2KEYS.right		:	if ( sys.GetAxisBuff(AXISTYPE.HORIZONTAL, KEYSTATE.DOWN) > 0.0f ) {
														ax_flag = true;
													} break;
						case L2KEYS.up			:	if ( sys.GetAxisBuff(AXISTYPE.VERTICAL, KEYSTATE.DOWN) > 0.0f ) {
														ax_flag = true;
													} break;
						case L2KEYS.down		:	if ( sys.GetAxisBuff(AXISTYPE.VERTICAL, KEYSTATE.DOWN) < 0.0f ) {
														ax_flag = true;
													} break;
						}
						if ( ax_flag ) {
							repeat_key		= (int)key;
							repeatdepth		= 0;
							repeatcounter	= 0;
							lastpush		= isPush.joypad;
							return true;
						}

						if ( checkJoyPadStick((int)key, KEYSTATE.DOWN, out setflag) ) {
							repeat_key		= (int)key;
							repeatdepth		= 0;
							repeatcounter	= 0;
							lastpush		= isPush.joypad;
							return true;
						}
						// Keys need GetKeyDown here, so a key still held after the state was reset
						// does not restart the repeat until it is pressed again.
						if ( l2keymap[0,(int)key] != (int)KeyCode.None &&
							 Input.GetKeyDown(ch1) ) {
							repeat_key		= (int)key;
							repeatdepth		= 0;
							repeatcounter	= 0;
							lastpush		= isPush.Keybord;
							return true;
						}
						if ( l2keymap[1,(int)key] != (int)KeyCode.None &&
							 Input.GetKeyDown(ch2) ) {
							repeat_key		= (int)key;
							repeatdepth		= 0;
							repeatcounter	= 0;
							lastpush		= isPush.Keybord;
							return true;
						}
						// setflag came from checkJoyPadStick; when the action has an axis token,
						// both button lookups are skipped.
						if ( !setflag ) {
							if ( l2buttommap[0,(int)key] != null &&
								 Input.GetButtonDown(l2buttommap[0,(int)key]) ) {
								repeat_key		= (int)key;
								repeatdepth		= 0;
								repeatcounter	= 0;
								lastpush		= isPush.joypad;
								return true;
							}
							if ( l2buttommap[1,(int)key] != null &&
								 Input.GetButtonDown(l2buttommap[1,(int)key]) ) {
								repeat_key		= (int)key;
								repeatdepth		= 0;
								repeatcounter	= 0;
								lastpush		= isPush.joypad;
								return true;
							}
						}
						//見つからなかったので初期化して出直し
						repeatstate			= 0;
						repeat_lock_flag	= false;
						lrepeat_first_flag	= false;
						break;
					case 1 : //立上り待ちカウンタ開始・指定時間たっても離されてない場合はdepth1へ
						//** repeat_keyにキーが設定されてない場合はfalseを返さなければならない!
						if ( repeat_key != (int)key )	break;
						// Depth 0 waits out the long first delay and depth 1 repeats at the short
						// interval; the checks mirror state 0 but use held readings (NORMAL,
						// GetKey, GetButton).
						switch ( repeatdepth ) {
						case 0 :
							// Only ring raises the counter: a press caught at frame F reaches 30
							// after 30 more ring calls with no snapshot change, and the next
							// REPEAT query then returns true and moves to depth 1.
							if ( repeatcounter >= repeat_farst_wait_frame ) {
								ax_flag = false;
								switch ( key ) {
								case L2KEYS.left		:	if ( sys.GetAxisBuff(AXISTYPE.HORIZONTAL, KEYSTATE.NORMAL) < 0.0f ) {
																ax_flag = true;
															} break;
								case L2KEYS.right		:	if ( sys.GetAxisBuff(AXISTYPE.HORIZONTAL, KEYSTATE.NORMAL) > 0.0f ) {
																ax_flag = true;
															} break;
								case L2KEYS.up			:	if ( sys.GetAxisBuff(AXISTYPE.VERTICAL, KEYSTATE.NORMAL) > 0.0f ) {
																ax_flag = true;
															} break;
								case L2KEYS.down		:	if ( sys.GetAxisBuff(AXISTYPE.VERTICAL, KEYSTATE.NORMAL) < 0.0f ) {
																ax_flag = true;
															} break;
								}
								if ( ax_flag ) {
									repeatdepth		= 1;
									repeatcounter	= 0;
									lastpush		= isPush.joypad;
									return true;
								}

								if ( checkJoyPadStick((int)key, KEYSTATE.NORMAL, out setflag) ) {
									repeatdepth		= 1;
									repeatcounter	= 0;
									lastpush		= isPush.joypad;
									return true;
								}
								if ( l2keymap[0,(int)key] != (int)KeyCode.None &&
									 Input.GetKey(ch1) ) {
									repeatdepth		= 1;
									repeatcounter	= 0;
									lastpush		= isPush.Keybord;
									return true;
								}
								if ( l2keymap[1,(int)key] != (int)KeyCode.None &&
									 Input.GetKey(ch2) ) {
									repeatdepth		= 1;
									repeatcounter	= 0;
									lastpush		= isPush.Keybord;
									return true;
								}
								if ( !setflag ) {
									if ( l2buttommap[0,(int)key] != null &&
										 Input.GetButton(l2buttommap[0,(int)key]) ) {
										repeatdepth		= 1;
										repeatcounter	= 0;
										lastpush		= isPush.joypad;
										return true;
									}
									if ( l2buttommap[1,(int)key] != null &&
										 Input.GetButton(l2buttommap[1,(int)key]) ) {
										repeatdepth		= 1;
										repeatcounter	= 0;
										lastpush		= isPush.joypad;
										return true;
									}
								}
							}
							break;
						case 1 :
							if ( repeat_key != (int)key )	break;
							if ( repeatcounter >= repeat_wait_frame ) {
								// The counter restarts before the held checks, so the next chance
								// comes 3 frames later whether or not this one returns true.
								repeatcounter	= 0;
								ax_flag	= false;
								switch ( key ) {
								case L2KEYS.left		:	if ( sys.GetAxisBuff(AXISTYPE.HORIZONTAL, KEYSTATE.NORMAL) < 0.0f ) {
																ax_flag = true;
															} break;
								case L2KEYS.right		:	if ( sys.GetAxisBuff(AXISTYPE.HORIZONTAL, KEYSTATE.NORMAL) > 0.0f ) {
																ax_flag = true;
															} break;
								case L2KEYS.up			:	if ( sys.GetAxisBuff(AXISTYPE.VERTICAL, KEYSTATE.NORMAL) > 0.0f ) {
																ax_flag = true;
															} break;
								case L2KEYS.down		:	if ( sys.GetAxisBuff(AXISTYPE.VERTICAL, KEYSTATE.NORMAL) < 0.0f ) {
																ax_flag = true;
															} break;
								}
								if ( ax_flag ) {
									lastpush		= isPush.joypad;
									return true;
								}

								if ( checkJoyPadStick((int)key, KEYSTATE.NORMAL, out setflag) ) {
									lastpush		= isPush.joypad;
									return true;
								}
								if ( l2keymap[0,(int)key] != (int)KeyCode.None &&
									 Input.GetKey(ch1) ) {
									lastpush		= isPush.Keybord;
									return true;
								}
								if ( l2keymap[1,(int)key] != (int)KeyCode.None &&
									 Input.GetKey(ch2) ) {
									lastpush		= isPush.Keybord;
									return true;
								}
								if ( !setflag ) {
									if ( l2buttommap[0,(int)key] != null &&
										 Input.GetButton(l2buttommap[0,(int)key]) ) {
										lastpush		= isPush.joypad;
										return true;
									}
									if ( l2buttommap[1,(int)key] != null &&
										 Input.GetButton(l2buttommap[1,(int)key]) ) {
										lastpush		= isPush.joypad;
										return true;
									}
								}
							}
							break;
						} 
						break;
					}
				}

				//リピート処理（バッファ処理が必要）[END]
			} else {
				// Outside REPEAT, direction actions read the main axes with the caller's KEYSTATE
				// and a zero threshold before any binding is consulted.
				switch ( key ) {
				case L2KEYS.left		:	if ( sys.GetAxisBuff(AXISTYPE.HORIZONTAL, ks) < 0.0f ) {
													lastpush		= isPush.joypad;
													return true;
											} break;
				case L2KEYS.right		:	if ( sys.GetAxisBuff(AXISTYPE.HORIZONTAL, ks) > 0.0f ) {
													lastpush		= isPush.joypad;
													return true;
											} break;
				case L2KEYS.up			:	if ( sys.GetAxisBuff(AXISTYPE.VERTICAL, ks) > 0.0f ) {
													lastpush		= isPush.joypad;
													return true;
											} break;
				case L2KEYS.down		:	if ( sys.GetAxisBuff(AXISTYPE.VERTICAL, ks) < 0.0f ) {
													lastpush		= isPush.joypad;
													return true;
											} break;
				}
				// Axis tokens are read with the same KEYSTATE; setflag records whether any were
				// bound.
				if ( checkJoyPadStick((int)key, ks, out setflag) ) {
					lastpush		= isPush.joypad;
					return true;
				}
				// Keys and buttons use the Unity call matching ks: GetKey and GetButton for
				// NORMAL, the Down variants for DOWN, the Up variants for UP.
				switch ( ks ) {
				case KEYSTATE.NORMAL	:
					if ( l2keymap[0,(int)key] != (int)KeyCode.None &&
						 Input.GetKey(ch1) ) {
						lastpush		= isPush.Keybord;
						return true;
					}
					if ( l2keymap[1,(int)key] != (int)KeyCode.None &&
					     Input.GetKey(ch2) ) {
						lastpush		= isPush.Keybord;
						return true;
					}
					if ( !setflag ) {
						if ( l2buttommap[0,(int)key] != null &&
							 Input.GetButton(l2buttommap[0,(int)key]) ) {
							lastpush		= isPush.joypad;
							return true;
						}
						if ( l2buttommap[1,(int)key] != null &&
							 Input.GetButton(l2buttommap[1,(int)key]) ) {
							lastpush		= isPush.joypad;
							return true;
						}
					}
					break;
				case KEYSTATE.DOWN		:
					if ( l2keymap[0,(int)key] != (int)KeyCode.None &&
					     Input.GetKeyDown(ch1) ) {
						lastpush		= isPush.Keybord;
						return true;
					}
					if ( l2keymap[1,(int)key] != (int)KeyCode.None &&
					     Input.GetKeyDown(ch2) ) {
						lastpush		= isPush.Keybord;
						return true;
					}
					if ( !setflag ) {
						if ( l2buttommap[0,(int)key] != null &&
							 Input.GetButtonDown(l2buttommap[0,(int)key]) ) {
							lastpush		= isPush.joypad;
							return true;
						}
						if ( l2buttommap[1,(int)key] != null &&
							 Input.GetButtonDown(l2buttommap[1,(int)key]) ) {
							lastpush		= isPush.joypad;
							return true;
						}
					}
					break;
				case KEYSTATE.UP		:
					if ( l2keymap[0,(int)key] != (int)KeyCode.None &&
					     Input.GetKeyUp(ch1) ) {
						lastpush		= isPush.Keybord;
						return true;
					}
					if ( l2keymap[1,(int)key] != (int)KeyCode.None &&
					     Input.GetKeyUp(ch2) ) {
						lastpush		= isPush.Keybord;
						return true;
					}
					if ( !setflag ) {
						if ( l2buttommap[0,(int)key] != null &&
							 Input.GetButtonUp(l2buttommap[0,(int)key]) ) {
							lastpush		= isPush.joypad;
							return true;
						}
						if ( l2buttommap[1,(int)key] != null &&
							 Input.GetButtonUp(l2buttommap[1,(int)key]) ) {
							lastpush		= isPush.joypad;
							return true;
						}
					}
					break;
				}
			}

			// Reached when nothing matched, when REPEAT was locked, when the repeat belongs to
			// another action, or when a repeat step is not yet due.
			lastpush = isPush.Non;
			return false;
		}

		/****
		 * 毎フレーム回されてるやつの最初
		 * */
		public void ring() {
			// Rebuilds actionKeys from DOWN queries of the first 28 actions, pairing L2KEYS value
			// i with addbuff[i]; these calls also overwrite lastpush.
			sys.p_event.actionKeys	= 0;

			for ( int i = 0 ; i < 28 ; i++ ) {
				if ( getL2Keys((L2KEYS)i,KEYSTATE.DOWN) ) {
					sys.p_event.actionKeys |= addbuff[i];
				}
			}

			// In dummy mode the repeat continues only while the frame just written equals the one
			// before it; the buffer advances afterwards, so getDummyL2Keys then reads the newly
			// finished frame.
			if ( isDummyKeySystemLive() ) { 
				if ( repeatstate > 0 ) {
					repeatcounter++;
					if ( !checkCompareDummyKeyBufferBefor() ) {
						repeatstate		= 0;
						repeatcounter	= 0;
						repeatdepth		= 0;
					}
				}
				countUPtoDummyKeyCounter();
			} else {
				// Takes a snapshot, then cancels the repeat when it differs from the previous
				// frame, except on the first ring after the repeat started.
				buuferingKeyMapState();
				if ( repeatstate > 0 ) {
					repeatcounter++;
					if ( !compareKeyMapState() && !lrepeat_first_flag ) {
						repeatstate		= 0;
						repeatcounter	= 0;
						repeatdepth		= 0;
					}
				}
			}
			// Unlocks REPEAT queries for the coming frame.
			repeat_lock_flag = false;
		} //[主にこの関数]

		/// <summary>
		/// Clears all 30 recorded frames and any running repeat before turning the flag on; the
		/// write position stays where it is.
		/// </summary>
		public void startDummyKeySystem()
		{
			clearDummyKeyBuffer();
			repeatstate		= 0;
			repeatcounter	= 0;
			repeatdepth		= 0;
			sys.setSysFlag(SYSTEMFLAG.DUMMYINPUT);
		}
		/// <summary>
		/// Drops only the flag; the recorded frames stay in the buffer.
		/// </summary>
		public void endDummyKeySystem()
		{
			sys.delSysFlag(SYSTEMFLAG.DUMMYINPUT);
		}
		public bool isDummyKeySystemLive()
		{
			if ( (sys.checkSysFlag(SYSTEMFLAG.DUMMYINPUT) != 0) ) {
				return true;
			}
			return false;
		}
		public void clearDummyKeyBuffer()
		{
			for ( int i = 0 ; i < dummyKeyBufferSize ; i++ ) {
				dummyKeyBuffer[i] = 0;
			}
		}
		/// <summary>
		/// Overwrites, rather than ORs, the slot for the current frame; getDummyL2Keys reads it as
		/// the current frame only after the next ring advances the counter.
		/// </summary>
		public void setDummyKey(uint keys)
		{
			dummyKeyBuffer[dummyKeyBufferCounter] = keys;
		}

		/****
		 * 1フレーム進める。Push_bufferの処理とか
		 * */
		private void countUPtoDummyKeyCounter()
		{
			// Moves to the next slot, wrapping 29 to 0, and zeroes it so a frame with no
			// setDummyKey call reads as nothing pressed.
			dummyKeyBufferCounter++;
			if ( dummyKeyBufferCounter >= dummyKeyBufferSize ) {
				dummyKeyBufferCounter = 0;
			}
			dummyKeyBuffer[dummyKeyBufferCounter] = 0;

		}

		/// <summary>
		/// Gives each action its bit in the dummy bitmask, the same bits copyDummyKeyFromKeys sets;
		/// an action not listed maps to 0, which makes every getDummyL2Keys query for it false.
		/// </summary>
		public uint l2KeysToUint(L2KEYS key)
		{
			uint retk;
			switch ( key ) {
			case L2KEYS.bunsyou		:	retk = 0x04000000	; break;
			case L2KEYS.cancel		:	retk = 0x00800000	; break;
			case L2KEYS.down		:	retk = 0x00000200	; break;
			case L2KEYS.ingate		:	retk = 0x00000002	; break;
			case L2KEYS.jump		:	retk = 0x00000080	; break;
			case L2KEYS.lchange		:	retk = 0x00010000	; break;
			case L2KEYS.lchange2	:	retk = 0x00040000	; break;
			case L2KEYS.lchange3	:	retk = 0x00100000	; break;
			case L2KEYS.left		:	retk = 0x00000400	; break;
			case L2KEYS.lslide		:	retk = 0x01000000	; break;
			case L2KEYS.mainattack	:	retk = 0x00000010	; break;
			case L2KEYS.mantra		:	retk = 0x00004000	; break;
			case L2KEYS.menu		:	retk = 0x00001000	; break;
			case L2KEYS.ok			:	retk = 0x00400000	; break;
			case L2KEYS.pause		:	retk = 0x00002000	; break;
			case L2KEYS.pushL		:	retk = 0x00000004	; break;
			case L2KEYS.pushR		:	retk = 0x00000008	; break;
			case L2KEYS.rchange		:	retk = 0x00020000	; break;
			case L2KEYS.rchange2	:	retk = 0x00080000	; break;
			case L2KEYS.rchange3	:	retk = 0x00200000	; break;
			case L2KEYS.right		:	retk = 0x00000800	; break;
			case L2KEYS.rslide		:	retk = 0x02000000	; break;
			case L2KEYS.setwait		:	retk = 0x00000001	; break;
			case L2KEYS.subattack	:	retk = 0x00000020	; break;
			case L2KEYS.torude		:	retk = 0x00008000	; break;
			case L2KEYS.up			:	retk = 0x00000100	; break;
			case L2KEYS.use			:	retk = 0x00000040	; break;
			default : retk = 0x00; break;
			}
			return retk;
		}

		/// <summary>
		/// True if the key bit was set in the slot two before the current counter, the frame
		/// before the one getDummyL2Keys reads.
		/// </summary>
		private bool checkDummyKeyBefor( uint key )
		{
			// Steps two slots back with wraparound: with the counter at 0 the latest frame is slot
			// 29 and this checks slot 28.
			int checkbuffer = getBeforDummyCounter();
			checkbuffer--;
			if ( checkbuffer < 0 ) {
				checkbuffer = dummyKeyBufferSize - 1;
			}
			if ( (dummyKeyBuffer[checkbuffer] & key) != 0 ) {
				return true;
			}
			return false;
		}

		//キーバッファがさっきと同じならtrueを返す
		private bool checkCompareDummyKeyBufferBefor()
		{
			// Compares the write slot with the slot before it; ring calls this before advancing,
			// so it tells whether the frame just recorded matches the previous one.
			int checkbuffer = dummyKeyBufferCounter;
			checkbuffer--;
			if ( checkbuffer < 0 ) {
				checkbuffer = dummyKeyBufferSize - 1;
			}
			if ( dummyKeyBuffer[checkbuffer] == dummyKeyBuffer[dummyKeyBufferCounter] ) {
				return true;
			}
			return false;
		}

		private int getBeforDummyCounter()
		{
			// Slot just behind the write position, the latest completed frame; a counter of 0
			// gives 29.
			int checkbuffer = dummyKeyBufferCounter;
			checkbuffer--;
			if ( checkbuffer < 0 ) {
				checkbuffer = dummyKeyBufferSize - 1;
			}
			return checkbuffer;
		}


		/****
		 * 上記をDummyKeyBufferに適用させる。(repeatの連射速度が変わるから)
		 * */
		public bool getDummyL2Keys( L2KEYS key, KEYSTATE ks )
		{
			// Mirrors getL2Keys on bitmasks: NORMAL means the bit is set in the latest frame, DOWN
			// means set now but clear the frame before, UP means clear now but set before. REPEAT
			// shares repeatstate and the wait constants with the real path but does not check
			// repeat_key, and the first query that finds a step due resets the counter, so later
			// queries in that frame miss it.
			uint		keys = l2KeysToUint(key);
			int			checkbuffer = getBeforDummyCounter();

			switch ( ks ) {
			case KEYSTATE.REPEAT:			//繰返し防止機能付
				switch ( repeatstate ) {
				case 0 :					//それっぽいものを見つけたら下にひきずり込む
					if ( ((dummyKeyBuffer[checkbuffer]&keys) != 0) &&
						 !checkDummyKeyBefor(keys) ) { //さっき押してな
						repeatcounter	= 0;
						repeatdepth		= 0;
						repeatstate		= 1;
						return true;
					} break;
				case 1 :
					// Steady means the write slot matches the latest finished one; any difference
					// drops the repeat back to state 0.
					if ( checkCompareDummyKeyBufferBefor() ) {
						switch ( repeatdepth ) {
						case 0 :
							if ( repeatcounter >= repeat_farst_wait_frame ) {
								repeatdepth		= 1;
								repeatcounter	= 0;
								if ( ((dummyKeyBuffer[checkbuffer]&keys) != 0) ) {
									return true;
								}
							} break;
						case 1 :
							if ( repeatcounter >= repeat_wait_frame ) {
								repeatcounter	= 0;
								if ( ((dummyKeyBuffer[checkbuffer]&keys) != 0) ) {
									return true;
								}
							} break;
						} break;
					} else {
						repeatcounter	= 0;
						repeatdepth		= 0;
						repeatstate		= 0;
					} break;
				} break;
			case KEYSTATE.NORMAL:
				if ( ((dummyKeyBuffer[checkbuffer]&keys) != 0) ) {
					return true;
				} break;
			case KEYSTATE.DOWN:
				if ( ((dummyKeyBuffer[checkbuffer]&keys) != 0) &&
					 !checkDummyKeyBefor(keys) ) {
					return true;
				}break;
			case KEYSTATE.UP:
				if ( ((dummyKeyBuffer[checkbuffer]&keys) == 0) &&
					 checkDummyKeyBefor(keys) ) {
					return true;
				}
				break;
			}
				return false;

		}

		/// <summary>
		/// Fakes an axis reading of -1, 0 or 1 from recorded action bits: down, left or lchange2
		/// gives -1, up, right or rchange2 gives +1, and the negative action wins when both are
		/// set. It calls getDummyL2Keys directly, so the key block and SHOPING checks do not apply.
		/// </summary>
		public float GetDummyAxisBuff(AXISTYPE st, KEYSTATE ks) {
			float retd = 0.0f;
			switch ( st ) {
			case AXISTYPE.VERTICAL		: if ( getDummyL2Keys(L2KEYS.down, ks) )		retd = -1.0f;
										  else if ( getDummyL2Keys(L2KEYS.up, ks) )		retd = 1.0f;
										  break;
			case AXISTYPE.HORIZONTAL	: if ( getDummyL2Keys(L2KEYS.left, ks) )		retd = -1.0f;
										  else if ( getDummyL2Keys(L2KEYS.right, ks) )	retd = 1.0f;
										  break;
			case AXISTYPE.TRIGGER		: if ( getDummyL2Keys(L2KEYS.lchange2, ks) )	retd = -1.0f;
										  else if ( getDummyL2Keys(L2KEYS.rchange2, ks) )	retd = 1.0f;
										  break;
			}
			return retd;
		}

		/// <summary>
		/// Records the real device state as one dummy frame: the flag is removed so getL2Keys reads
		/// real input, each held action sets its bit, and the flag is restored only if it was on. A
		/// key block makes every query false, so such a frame is stored as 0.
		/// </summary>
		public void copyDummyKeyFromKeys()
		{
			uint keydatas = 0x00;
			bool dummyflag = false;
			if ( sys.checkSysFlag(SYSTEMFLAG.DUMMYINPUT) != 0 ) {
				sys.delSysFlag(SYSTEMFLAG.DUMMYINPUT);
				dummyflag = true;
			}
			if ( getL2Keys(L2KEYS.bunsyou, KEYSTATE.NORMAL) )	keydatas |= 0x04000000;
			if ( getL2Keys(L2KEYS.cancel, KEYSTATE.NORMAL) )	keydatas |= 0x00800000;
			if ( getL2Keys(L2KEYS.down, KEYSTATE.NORMAL) )		keydatas |= 0x00000200;
			if ( getL2Keys(L2KEYS.ingate, KEYSTATE.NORMAL) )	keydatas |= 0x00000002;
			if ( getL2Keys(L2KEYS.jump, KEYSTATE.NORMAL) )		keydatas |= 0x00000080;
			if ( getL2Keys(L2KEYS.lchange, KEYSTATE.NORMAL) )	keydatas |= 0x00010000;
			if ( getL2Keys(L2KEYS.lchange2, KEYSTATE.NORMAL) )	keydatas |= 0x00040000;
			if ( getL2Keys(L2KEYS.lchange3, KEYSTATE.NORMAL) )	keydatas |= 0x00100000;
			if ( getL2Keys(L2KEYS.left, KEYSTATE.NORMAL) )		keydatas |= 0x00000400;
			if ( getL2Keys(L2KEYS.lslide, KEYSTATE.NORMAL) )	keydatas |= 0x01000000;
			if ( getL2Keys(L2KEYS.mainattack, KEYSTATE.NORMAL) ) keydatas |= 0x00000010;
			if ( getL2Keys(L2KEYS.mantra, KEYSTATE.NORMAL) )	keydatas |= 0x00004000;
			if ( getL2Keys(L2KEYS.menu, KEYSTATE.NORMAL) )		keydatas |= 0x00001000;
			if ( getL2Keys(L2KEYS.ok, KEYSTATE.NORMAL) )		keydatas |= 0x00400000;
			if ( getL2Keys(L2KEYS.pause, KEYSTATE.NORMAL) )		keydatas |= 0x00002000;
			if ( getL2Keys(L2KEYS.pushL, KEYSTATE.NORMAL) )		keydatas |= 0x00000004;
			if ( getL2Keys(L2KEYS.pushR, KEYSTATE.NORMAL) )		keydatas |= 0x00000008;
			if ( getL2Keys(L2KEYS.rchange, KEYSTATE.NORMAL) )	keydatas |= 0x00020000;
			if ( getL2Keys(L2KEYS.rchange2, KEYSTATE.NORMAL) )	keydatas |= 0x00080000;
			if ( getL2Keys(L2KEYS.rchange3, KEYSTATE.NORMAL) )	keydatas |= 0x00200000;
			if ( getL2Keys(L2KEYS.right, KEYSTATE.NORMAL) )		keydatas |= 0x00000800;
			if ( getL2Keys(L2KEYS.rslide, KEYSTATE.NORMAL) )	keydatas |= 0x02000000;
			if ( getL2Keys(L2KEYS.setwait, KEYSTATE.NORMAL) )	keydatas |= 0x00000001;
			if ( getL2Keys(L2KEYS.subattack, KEYSTATE.NORMAL) )	keydatas |= 0x00000020;
			if ( getL2Keys(L2KEYS.torude, KEYSTATE.NORMAL) )	keydatas |= 0x00008000;
			if ( getL2Keys(L2KEYS.up, KEYSTATE.NORMAL) )		keydatas |= 0x00000100;
			if ( getL2Keys(L2KEYS.use, KEYSTATE.NORMAL) )		keydatas |= 0x00000040;
			setDummyKey(keydatas);
			if ( dummyflag ) {
				sys.setSysFlag(SYSTEMFLAG.DUMMYINPUT);
			}
		}

		/// <summary>
		/// Reflects only the outcome of the latest getL2Keys call.
		/// </summary>
		public isPush getLastInputType(){
			return lastpush;
		}
		
		public void SetVibration() {
		}

		public void StopVibration() {
		}

		/// <summary>
		/// Several actions share a binding, such as setwait and down on VERTICALDOWN and DownArrow,
		/// so one input answers both; actions given null and KeyCode.None have no primary binding,
		/// and every secondary slot stays unbound.
		/// </summary>
		public void setDefaultKeys(){
			setL2KeyMap(L2KEYS.up			,"VERTICALUP"			,KeyCode.UpArrow);
			setL2KeyMap(L2KEYS.down			,"VERTICALDOWN"			,KeyCode.DownArrow);
			setL2KeyMap(L2KEYS.left			,"HORIZONTALLEFT"		,KeyCode.LeftArrow );
			setL2KeyMap(L2KEYS.right		,"HORIZONTALRIGHT"		,KeyCode.RightArrow);
			setL2KeyMap(L2KEYS.mainattack	,"JB3"					,KeyCode.X);
			setL2KeyMap(L2KEYS.ok			,"JB1"					,KeyCode.Z);
			setL2KeyMap(L2KEYS.subattack	,"JB2"					,KeyCode.C);
			setL2KeyMap(L2KEYS.use			,"JB4"					,KeyCode.V);

			setL2KeyMap(L2KEYS.setwait		,"VERTICALDOWN"			,KeyCode.DownArrow);
			setL2KeyMap(L2KEYS.ingate		,"VERTICALUP"			,KeyCode.UpArrow);
			setL2KeyMap(L2KEYS.pushL		,"HORIZONTALLEFT"		,KeyCode.LeftArrow);
			setL2KeyMap(L2KEYS.pushR		,"HORIZONTALRIGHT"		,KeyCode.RightArrow);
			setL2KeyMap(L2KEYS.jump			,"JB1"					,KeyCode.Z);
			setL2KeyMap(L2KEYS.cancel		,"JB2"					,KeyCode.X);
			setL2KeyMap(L2KEYS.menu			,"JB7"					,KeyCode.F2); //JOY7
			setL2KeyMap(L2KEYS.pause		,"JB6"					,KeyCode.F1); //JOY6
			setL2KeyMap(L2KEYS.mantra		,null					,KeyCode.None);
			setL2KeyMap(L2KEYS.torude		,null					,KeyCode.None);
			setL2KeyMap(L2KEYS.lchange		,"LB"					,KeyCode.A);
			setL2KeyMap(L2KEYS.rchange		,"RB"					,KeyCode.S);
			setL2KeyMap(L2KEYS.lslide		,"LB"					,KeyCode.A);
			setL2KeyMap(L2KEYS.rslide		,"RB"					,KeyCode.S);
			setL2KeyMap(L2KEYS.lchange2		,"LT"					,KeyCode.D);
			setL2KeyMap(L2KEYS.rchange2		,"RT"					,KeyCode.F);
			setL2KeyMap(L2KEYS.lchange3		,null					,KeyCode.None);
			setL2KeyMap(L2KEYS.rchange3		,null					,KeyCode.None);
			setL2KeyMap(L2KEYS.bunsyou		,null					,KeyCode.None);
		}
	}
}
