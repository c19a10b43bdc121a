/*
 * Plays a scripted sequence of PlayerControllCommand entries on the player once CheckFlags turn
 * true. fz holds the state: 0 idle, 1 wait then act, 2 act every frame or walk toward a target,
 * and 3 finished, waiting for checkTargetFlags to fall. setAction moves to the next command and
 * picks the state from its waitMode. finishAction completes the current command and sets its
 * sectionEndFlags. Input is fed through sys.setDummyKey while the player's event dummy input mode
 * is on. After the last command, or in Final if the sequence was cut off, ActionFlags are set and
 * the player is released.
 */
using UnityEngine;
using L2Flag;
using L2MobTask;

public class PlayerActionController : MoveCharacterBase
{
	[Tooltip("動作チェック用フラグ。Trueになるとプレイヤ制御を開始します。")]
	public L2FlagBoxParent[]	CheckFlags;
	[Tooltip("アクションフラグ。プレイヤ制御終了後、このフラグを反映させ終了状態に入ります。")]
	public L2FlagBoxEnd[]	ActionFlags;
	[Tooltip("リセットフラグ。終了状態でfinishFlags(未設定時はCheckFlags)がfalseになるとこのフラグを反映させ、待機状態に戻ります。")]
	public L2FlagBoxEnd[] ResetFlags;
	[Tooltip("終了状態制御フラグ。終了状態でこのフラグがfalseになるとresetします。設定が無い場合はCheckFlagsが代用されます。")]
	public L2FlagBoxParent[] finishFlags;
	[Space]
	[Header("--コントロールコマンド--")]
	public PlayerControllCommand[] controllCommands;

	private bool animeOverride;
	private NewPlayer	pl;
	private float	hmove;
	private float	vmove;
	private int nowAction;
	private int waitCount;
	private L2FlagBoxParent[] checkTargetFlags;
	private PlayerControllCommand currentCommand;
	private bool animeMode;
	private bool activate;
	private bool posMoveMode;
	private bool skipMode;

	public override void Init()
	{
		systemStopFlg = 0x00010418;
		pl = sys.getPlayer();
		activate = false;
		posMoveMode = false;
		animeMode = false;
		// With no commands, fz 0xff leaves ActionCharacterFarst in its default branch, so the
		// object does nothing and checkTargetFlags stays unset.
		if(controllCommands.Length < 1)
		{
			fz = 0xff;
		}
		else
		{
			fz = 0x00;
			// The end-state flags fall back to CheckFlags when no finishFlags are configured.
			if(finishFlags.Length > 0)
			{
				checkTargetFlags = finishFlags;
			}
			else
			{
				checkTargetFlags = CheckFlags;
			}
			// If the end-state flags are already true at init, the sequence counts as done and
			// starts in state 3.
			if(sys.checkStartFlag(checkTargetFlags))
			{
				fz = 3;
			}
			else
			{
				fz = 0;
			}
		}
	}

	public override void resetActionCharacter(bool total_reset)
	{
		if(fz == 0xff)
		{
			return;
		}
	}

	private void setAction()
	{
		// nowAction is the index of the next command; it is incremented right after the fetch.
		if(controllCommands.Length > nowAction)
		{
			waitCount = 0;
			currentCommand = controllCommands[nowAction];
			nowAction ++;
			posMoveMode = false;
			if(currentCommand.skipFlags.Length > 0)
			{
				skipMode = true;
			}
			else
			{
				skipMode = false;
			}
			// Animation mode is used only when a label is set and there are no key inputs, so key
			// inputs take priority over the animation.
			if(currentCommand.animeLabel != 0 && currentCommand.keyInputs.Length < 1)
			{
				animeMode = true;
				if(currentCommand.positionFix)
				{
					// This is the per-frame offset for positionFix. For example, target x 10,
					// player x 4 and waitFrame 3 give hmove 2 per frame, with frames clamped to at
					// least 1.
					int frames = (currentCommand.waitFrame < 1) ? 1 : currentCommand.waitFrame;
					Vector3 pos = pl.getPlayerPositon();
					hmove = (currentCommand.targetPosition.x - pos.x) / frames;
					vmove = (currentCommand.targetPosition.y - pos.y) / frames;
				}
				else
				{
					hmove = 0;
					vmove = 0;
				}
			}
			else
			{
				animeMode = false;
			}
			// A hide left over from an earlier HIDE_AND_WAIT command is cancelled unless this
			// command also hides.
			if(pl.isPlayerHide() &&	currentCommand.waitMode != WAIT_MODE.HIDE_AND_WAIT)
			{
				pl.resetHideMode();
			}
			switch(currentCommand.waitMode)
			{
			case WAIT_MODE.ACTION_WAIT:
				// ACTION_WAIT starts the animation or presses the keys immediately, then state 2
				// repeats doAction until waitFrame runs out.
				if(animeMode)
				{
					pl.setPlayerAnimeOverride(currentCommand.animeLabel, currentCommand.loopCount, true);
					animeOverride = true;
				}
				else
				{
					doAction();
				}
				fz = 2;
				break;
			case WAIT_MODE.WAIT_AND_ACTION:
				fz = 1;
				break;
			case WAIT_MODE.MOVE_POSITION:
				posMoveMode = true;
				// The direction is fixed once here. State 2 then checks only x against the target
				// on that side.
				if(currentCommand.targetPosition.x < pl.getPlayerPositon().x)
				{
					MoveDirection = ObjectDirection.LEFT;
				}
				else
				{
					MoveDirection = ObjectDirection.RIGHT;
				}
				fz = 2;
				break;
			// The default case covers HIDE_AND_WAIT: the player is hidden and state 1 does the
			// waiting.
			default:
				pl.setActionOder(L2Base.PLAYERACTIONODER.hide);
				fz = 1;
				break;
			}
		}
		else
		{
			// With no commands left, the sequence ends: ActionFlags are set, any animation
			// override is dropped, dummy input is turned off and the object enters state 3.
			sys.setEffectFlag(ActionFlags);
			if(pl.getSta() == NewPlayer.PLAYER_MST.ANIME_MODE)
			{
				pl.setActionOder(L2Base.PLAYERACTIONODER.wait);
				animeOverride = false;
			}
			activate = false;
			pl.setEventDummyInputMode(false);
			fz = 3;
		}
	}

	/// <summary>
	/// This runs each frame of a state-2 command. It nudges the player by hmove and vmove, snaps
	/// the player to traceTarget, or presses the command's keys again.
	/// </summary>
	private void doAction()
	{
		if(animeMode)
		{
			if(currentCommand.positionFix)
			{
				if(currentCommand.traceTarget)
				{
					pl.setPlayerPosInView(currentCommand.traceTarget.transform.position);
				}
				else
				{
					Vector2 move;
					move.x = hmove;
					move.y = vmove;
					pl.movePlayer(move);
				}
			}
		}
		else
		{
			setDummyKey();
		}
	}

	private void setDummyKey()
	{
		int size = currentCommand.keyInputs.Length;
		// The player is taken out of animation mode before keys are pressed.
		if(size > 0 && pl.getSta() == NewPlayer.PLAYER_MST.ANIME_MODE)
		{
			pl.setActionOder(L2Base.PLAYERACTIONODER.wait);
		}
		// Every listed key is pressed in the same frame, so several entries act as a simultaneous
		// press. Each enum value maps to its own fixed code.
		for(	int i = 0 ; i < size ; i ++)
		{
			switch(currentCommand.keyInputs[i])
			{
			case PLAYER_INPUT_KEYS.UP:
				sys.setDummyKey(0x00000100);
				break;
			case PLAYER_INPUT_KEYS.DOWN:
				sys.setDummyKey(0x00000200);
				break;
			case PLAYER_INPUT_KEYS.LEFT:
				sys.setDummyKey(0x00000400);
				break;
			case PLAYER_INPUT_KEYS.RIGHT:
				sys.setDummyKey(0x00000800);
				break;
			case PLAYER_INPUT_KEYS.JUMP:
				sys.setDummyKey(0x00000080);
				break;
			case PLAYER_INPUT_KEYS.MAIN_ATTACK:
				sys.setDummyKey(0x00000010);
				break;
			case PLAYER_INPUT_KEYS.SUB_ATTACK:
				sys.setDummyKey(0x00000020);
				break;
			case PLAYER_INPUT_KEYS.USE_ITEM:
				sys.setDummyKey(0x00000040);
				break;
			}
		}
	}

	/// <summary>
	/// This closes a command. Position is set by the full remaining difference to targetPosition,
	/// which corrects any shortfall left by per-frame steps. For WAIT_AND_ACTION, the override
	/// animation starts only now, after the wait.
	/// </summary>
	private void finishAction()
	{
		sys.setEffectFlag(currentCommand.sectionEndFlags);
		if(animeMode)
		{
			if(currentCommand.positionFix)
			{
				if(currentCommand.traceTarget)
				{
					pl.setPlayerPosInView(currentCommand.traceTarget.transform.position);
				}
				else
				{
					Vector2 move;
					Vector3 pos = pl.getPlayerPositon();
					move.x = currentCommand.targetPosition.x - pos.x;
					move.y = currentCommand.targetPosition.y - pos.y;
					pl.movePlayer(move);
				}
			}
			if(currentCommand.waitMode == WAIT_MODE.WAIT_AND_ACTION)
			{
				pl.setPlayerAnimeOverride(currentCommand.animeLabel, currentCommand.loopCount, true);
				animeOverride = true;
			}
		}
		else if(posMoveMode)
		{
			Vector2 move;
			Vector3 pos = pl.getPlayerPositon();
			move.x = currentCommand.targetPosition.x - pos.x;
			move.y = currentCommand.targetPosition.y - pos.y;
			pl.movePlayer(move);
		}
		else
		{
			setDummyKey();
		}
	}


	public override bool ActionCharacterFarst()
	{
		switch(fz)
		{
		case 0:
			if(sys.checkStartFlag(CheckFlags))
			{
				fz = 1;
				activate = true;
				hmove = 0;
				vmove = 0;
				nowAction = 0;
				animeOverride = false;
				pl.setEventDummyInputMode(true);
				setAction();
			}
			else if(sys.checkStartFlag(checkTargetFlags))
			{
				fz = 3;
			}
			break;
		case 1:
			// While activeFlags are false nothing advances, including waitCount, so the command
			// pauses in place.
			if(sys.checkStartFlag(currentCommand.activeFlags))
			{
				if(skipMode && sys.checkStartFlag(currentCommand.skipFlags))
				{
					finishAction();
					setAction();
					break;
				}

				waitCount ++;
				// The comparison is strictly greater than, so waitFrame 3 finishes on the fourth
				// active frame and waitFrame 0 finishes on the first.
				if(waitCount > currentCommand.waitFrame)
				{
					finishAction();
					setAction();
				}
				else if(currentCommand.positionFix && 
					currentCommand.traceTarget != null)
				{
					pl.setPlayerPosInView(currentCommand.traceTarget.transform.position);
				}
			}
			break;
		case 2:
			if(sys.checkStartFlag(currentCommand.activeFlags))
			{
				if(skipMode && sys.checkStartFlag(currentCommand.skipFlags))
				{
					finishAction();
					setAction();
					break;
				}
				if(posMoveMode)
				{
					// In MOVE_POSITION mode, a left or right dummy key is held each frame until
					// the player's x reaches or passes the target.
					switch(MoveDirection)
					{
					case ObjectDirection.LEFT:
						if(pl.getPlayerPositon().x <= currentCommand.targetPosition.x)
						{
							finishAction();
							setAction();
						}
						else
						{
							sys.setDummyKey(0x00000400);
						}
						break;
					default:
						if(pl.getPlayerPositon().x >= currentCommand.targetPosition.x)
						{
							finishAction();
							setAction();
						}
						else
						{
							sys.setDummyKey(0x00000800);
						}
						break;
					}
				}
				else
				{
					waitCount ++;
					if(waitCount > currentCommand.waitFrame)
					{
						finishAction();
						setAction();
					}
					else
					{
						doAction();
					}
				}
			}
			break;
		case 3:
			// When the end-state flags fall, ResetFlags are set and the object rearms in state 0.
			if(!sys.checkStartFlag(checkTargetFlags))
			{
				sys.setEffectFlag(ResetFlags);
				fz = 0;
			}
			break;
		default:
			break;
		}

		return true;
	}
	public override bool ActionCharacterBack()
	{
		return true;
	}

	public override void Final()
	{
		// activate is true only while a sequence is running. This releases the player if the
		// object is finalized in the middle of one.
		if(activate)
		{
			sys.setEffectFlag(ActionFlags);
			if(animeOverride)
			{
				pl.setActionOder(L2Base.PLAYERACTIONODER.wait);
			}
			pl.setEventDummyInputMode(false);
		}
		base.Final();
	}

	public enum PLAYER_INPUT_KEYS
	{
		LEFT = 0,
		RIGHT = 1,
		UP = 2,
		DOWN = 3,
		JUMP = 4,
		MAIN_ATTACK = 5,
		SUB_ATTACK = 6,
		USE_ITEM = 7,
	}
	public enum WAIT_MODE
	{
		WAIT_AND_ACTION,
		ACTION_WAIT,
		MOVE_POSITION,
		HIDE_AND_WAIT,
	}
	[System.Serializable]
	public struct PlayerControllCommand
	{
		public WAIT_MODE	waitMode;
		[Tooltip("Wait ModeでWait Frameの扱いは変わります。WAIT_AND_ACTION:フレーム分待機後、アクションへ。 ACTION_WAIT:アクションを実行しフレーム分継続。プレイヤアニメの終了がわからないのでACTION_WAIT重要です。 HIDE_AND_WAIT プレイヤを画面から消してWAIT_AND_ACTIONします。ライトもフォグマスクもOFFに。")]
		public int			waitFrame;
		
		[Space]
		[Header("--Input Controll--")]
		[Tooltip("構造上、キー入力とアニメはどちらもありますが、同時には動作出来ません。優先度はキー＞アニメです。キーは１フレーム内の「同時押し」になるので注意してください。")]
		public PLAYER_INPUT_KEYS[]	keyInputs;

		[Space]
		[Header("--Anime Controll--")]
		[Tooltip("プレイヤのアニメーションオーバーライドです。指定したアニメを再生します。終了が検知出来ないのでACTION_WAITで制御しないとおかしな事になります。")]
		public L2Base.Charcter.PLAYERANIME	animeLabel;
		[Tooltip("プレイヤアニメーションのループカウントです。終了が検知出来るわけではないので注意してください。")]
		public int			loopCount;
		[Tooltip("チェックを入れると位置制御オーバライドを行います。Trace Targetがnullでない場合は、Trace Targetの位置に強制補正します。Target Positionは絶対値で、WaitFrame分かけて移動させます。現状、Zは移動させていません。")]
		public bool			positionFix;
		
		[Header("--Anime Controll & Move Position--")]
		[Tooltip("位置制御オーバライド用のターゲットになるGameObjectです。壁も床も何もかも無視します。これだけはダミーキー設定がないならばPosition Fixにチェックが入っていればどのモードでも動作します。")]
		public GameObject		traceTarget;
		[Tooltip("Move Positionモードは現状X方向にしか対応していません。坂があっても大丈夫ですがチェックはXのみです。")]
		public Vector3		targetPosition;

		[Header("--Flag Controlls--")]
		[Tooltip("このフラグがfalseになると動作の途中であろうがコマンドの進行を停止します。単にコマンドの進行を止めるだけなので途中だとどう止まるかは状況に寄ります。")]
		public L2FlagBoxParent[]	activeFlags;
		[Tooltip("このフラグがtrueになると動作の途中であろうがコマンドを進めます。ActiveFlagsがfalseの場合は停止を優先します。")]
		public L2FlagBoxParent[]	skipFlags;
		[Tooltip("このコントロールコマンドが終了した時に反映するフラグです。")]
		public L2FlagBoxEnd[]		sectionEndFlags;
	}
}
