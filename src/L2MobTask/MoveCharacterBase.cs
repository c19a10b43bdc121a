/*
 * Base class for mobile characters that run inside the task system: it builds their animation
 * containers, particle bookkeeping, hit boxes and recovery object, and subclasses supply the
 * per-frame behaviour. Start (or initTask/initSystemTask) runs baseInitialization once, which
 * registers the character either with a view or as a field event. After that the task system
 * drives Farst, Hit and Back. Most state is coordinated through the eventActiveFlg bit set:
 * stopTask, taskOut and taskDead set bits, resetMoveCharacter clears them, and Farst, Hit and Back
 * read them to decide whether to run the subclass actions. Particle speeds and animation pause
 * states are saved before pauses and restored afterwards, so the save and restore calls have to
 * happen in pairs.
 */
using UnityEngine;
using L2Base;

namespace L2MobTask {

public abstract class MoveCharacterBase : L2Task.L2TaskSystemBase
{
	/// <summary>
	/// MoveDirection is copied into InitDirection during baseInitialization, so the value set in
	/// the inspector is kept as the starting facing.
	/// </summary>
	public enum ObjectDirection
	{
		LEFT,
		RIGHT
	}

	/// <summary>
	/// Chooses which recovery object baseInitialization builds. NEVER and any unlisted value both
	/// get an ObjectFieldRecovery.
	/// </summary>
	public enum RecoveryType
	{
		ANYWHERE,
		VIEW,
		ROOM,
		NEVER
	}

	/// <summary>
	/// VIEW registers the character with its view, and it stays suspended while another room is
	/// current. ANYWHERE registers it as a field event with the room setter. Final unregisters
	/// using this same value, and initSystemTask forces ANYWHERE before it initializes.
	/// </summary>
	public enum ActionstartAreaMode
	{
		VIEW,
		ANYWHERE,
	}

	public enum CharacterEffectType
	{
		NORMAL,
		BIG,
		MINI,
		NONE
	}

	/// <summary>
	/// getEnvMode produces these values from the environment under a point. AIR is the fallback
	/// when the point is in no listed environment or when envCheck is off.
	/// </summary>
	protected enum EnvironmentalMode
	{
		AIR,	//空中
		SPACE,	//宇宙空間
		WATER,	//水中
		MAGMA,	//溶岩中
		SNOW,	//雪中
		WATER_SURFACE,
		MAGMA_SURFACE,
		SNOW_SURFACE,
		CURRY,	//カレー中
		CURRY_SURFACE,
		DEATH_BEAM,	//デスビーム中
		DEATH_BEAM_SURFACE,
		GUS,	//砂中
		GUS_SURFACE,
	};

	protected enum LocationMode
	{
		GROUND,
		NARROW,
		LADDER,
		STEP,
		JUMP,
		FALL,
		EXFALL,
		THREWFALL,
		AIR,
		FLY,
		OUT,	//テーブル外
		// Modes the subclasses set; the base class tests none of them.
		ABYSS, ADD_POS_MOVE_4, AIR_FREE, ALWAYS_FRONT, ALWAYS_HIT_POINT, ANU_FLOOR, B4_FIXED, BACK,
		BACKGROUND_01, BACKWARD, BASE_VIEW_OUT_ALIVE, BOSS, BOTH_RESERVED, BOUND, BOUND_ANU_FLOOR, CANNOT_MOVING,
		CANNTOACT, CIRCLE, CUSTOM_FRONT, CustomWarp, DESTROY, DONOTHING, DUMMY, EFFECT,
		ENEMY_BOUND, ERROR, EVENT, FARCUT_AREAOUT, FIELD_FALL_MOVE, FIELD_FLY, FIX, FIXED,
		FLOAT, FOOT, FOOTREALPOS_E, FORCE_SETTING, FREE, GIMMICK, GONE, GROUND_HEAD,
		Ground, HANG, HIGH_MOVE, INSIDEPASS, INSTANCE_NORMAL, IN_CAM, JORMUNG_GROUND, KILL,
		KILLFALL, LAND, LARGE_ZERO, LIGHT_EFFECT, LOCBULLET, MIDDLE, MOVE, NOHITCHECK,
		NONE, NONE_INVIEW, NORMAL, NOT_ANGLE_TURN, NOT_GROUND, ONGROUND, ON_FALLING, ON_GROUND,
		OTHER, OUTOFGROUND, OUTOFTIME, OUT_OF_FIELD, PHAIABOA, RESET, RETURN, SACRIFICE,
		SCCHECK_MOVE_TO_DOWN, SCENE, SCREEN_OUT, SCRIPT_MODE, SKY, SLEEPING, SLIDE, SLOWFALL,
		SOUL, SPECIAL3, SPRITE_STUDIO_XY, STAND_BEHIND, STAY, SUB_WEAPON, TASK_START, THREWRETURN,
		THROUGH, THROW, THUNDER_AIR_HIT, TOP, UNIQUE_QUONTOM, UNUSE, UP_SCROLL, VIEW_INOUT,
		VRITRA_SPLASH, VariableMove, WALL, WARP, WORLDVIEW_OUT_ALIVE, X_1000, YORI2, fie_main_front2
	};

	/// <summary>
	/// One entry is recorded per accepted hit in hitElmList, parallel to hitresList. ATTAKER hits
	/// become SHIELD or HIT, DEFENDER hits become DAMAGE, and SHIELDING hits become GUARD.
	/// </summary>
	protected enum HitResponseType
	{
		HIT,
		SHIELD,
		DAMAGE,
		GUARD,
		EL_HIT,
		EL_GUARD
	}

	/// <summary>
	/// Single-bit collision results intended for collHitFlag, which baseInitialization clears to 0.
	/// </summary>
	protected const byte COL_RIGHT_EDGE = (1 << 0);
	protected const byte COL_LEFT_EDGE  = (1 << 1);
	protected const byte COL_RIGHT_WALL = (1 << 2);
	protected const byte COL_LEFT_WALL  = (1 << 3);
	protected const byte COL_ROOF = (1<<4);
	protected const byte COL_FLOOR = (1<<5);
	/// <summary>
	/// Each mask covers a left/right or roof/floor pair, so one AND tests either side at once.
	/// </summary>
	protected const byte COL_EDGE_MASK = ((1 << 0) | (1 << 1));
	protected const byte COL_WALL_MASK = ((1 << 2) | (1 << 3));
	protected const byte COL_VERT_MASK = ((1 << 4) | (1 << 5));
	/// <summary>
	/// Bits of eventActiveFlg. stopTask toggles WAIT, taskOut sets OUT, taskDead sets DEAD, and
	/// resetMoveCharacter clears them. PAUSE is only tested here, alongside DEAD, when deciding on
	/// recovery.
	/// </summary>
	protected const byte EVENT_FLG_PAUSE = (1 << 0);
	protected const byte EVENT_FLG_OUT   = (1 << 1);
	protected const byte EVENT_FLG_WAIT  = (1 << 2);
	protected const byte EVENT_FLG_DEAD  = (1 << 3);

	/// <summary>
	/// Remembers the active state of one particle GameObject so that it can be put back after a
	/// pause. Only "master" particles, meaning those whose parent has no ParticleSystem, have their
	/// state backed up or forcibly switched off; children follow their parent.
	/// </summary>
	public class ParticleActiveChecker
	{
		private bool masterParticle;
		private bool activeFlg;
		private bool forceActive;
		private GameObject particleObj;

		/// <summary>
		/// An object with no parent, or whose parent lacks a ParticleSystem component, is treated
		/// as a master. The current activeSelf is taken as the initial saved state.
		/// </summary>
		public ParticleActiveChecker(GameObject o)
		{
			Transform ts = o.transform.parent;
			if( ts == null )
			{
				masterParticle = true;
			}
			else
			{
				if( ts.GetComponent<ParticleSystem>() != null )
				{
					masterParticle = false;
				}
				else
				{
					masterParticle = true;
				}
			}
			activeFlg = o.activeSelf;
			particleObj = o;
		}

		/// <summary>
		/// Does nothing while a forced state is set, so forceSetActiveFlag's value survives later
		/// backups until resetForceActiveFlag is called.
		/// </summary>
		public void backUpActiveFlag()
		{
			if( forceActive )
			{
				return;
			}
			if( masterParticle == true )
			{
				activeFlg = particleObj.activeSelf;
			}
		}

		/// <summary>
		/// Calls SetActive only when the saved flag differs from the current state.
		/// </summary>
		public void recoverActiveFlag()
		{
			if( activeFlg != particleObj.activeSelf )
			{
				particleObj.SetActive(activeFlg);
			}
		}

		/// <summary>
		/// Pins the saved state to act. Backups are ignored until resetForceActiveFlag.
		/// </summary>
		public void forceSetActiveFlag(bool act)
		{
			activeFlg = act;
			forceActive = true;
		}

		/// <summary>
		/// Clears the pin and sets the saved state back to active. resetMoveCharacter calls this
		/// when a recovered character is fully reset.
		/// </summary>
		public void resetForceActiveFlag()
		{
			forceActive = false;
			activeFlg = true;
		}

		/// <summary>
		/// Non-master particles are left alone, because deactivating their parent already hides
		/// them.
		/// </summary>
		public void setActiveFalse()
		{
			if( masterParticle == true )
			{
				particleObj.SetActive(false);
			}
		}
		public bool isMasterParticle()
		{
			return masterParticle;
		}
	};	//ParticleActiveChecker

	/// <summary>
	/// Size of the character's box, used by the floor, roof and wall probes and by the camera range
	/// test in checkSpriteStudioRenderArea.
	/// </summary>
	protected float height;
	protected float width;
	public ActionstartAreaMode startAreaMode;

	public GameObject[] AnimeData;
	[Tooltip("ここにチェックが入っているとアニメデータの敵本体攻撃判定がシールド判定とセットになります")]
	public bool attackWithShieldMode;	//敵本体の攻撃判定がシールド判定と同居している場合チェック
	[Space]
	public CharacterEffectType characterEfxType;
	[Space]
	[Tooltip("ここにチェックが入っているとアニメデータの敵武器攻撃判定がシールド不可（body判定と同等）になります")]
	public bool weaponBodyMode;	//敵武器の攻撃判定がシールド不可と同居している場合チェック

	/// <summary>
	/// Starts at -1. baseInitialization overwrites it with the layer actually used, so the
	/// parameterless initTask/initSystemTask overloads pass the inspector value only before the
	/// first initialization.
	/// </summary>
	public int taskLayerNo = -1;
	/// <summary>
	/// Passed to the recovery object. Negative values are raised to 0 during initialization.
	/// </summary>
	public int RecoverySeconds = 60;

	private L2SystemCore sysMain;

	/// <summary>
	/// Set by baseInitialization so that Start does not initialize a second time after initTask or
	/// initSystemTask has already run.
	/// </summary>
	private bool taskinit_flg;
	/// <summary>
	/// True only when the character is registered with a view (VIEW mode with a view found). It
	/// makes Farst skip the character's actions while the current room differs.
	/// </summary>
	protected bool viewTaskFlag;
	protected int fz;
	public ObjectDirection MoveDirection;
	public RecoveryType RecoveryAreaType;
	protected AbstractObjectRecovery recoveryObj;
	protected LocationMode locMode;
	protected LocationMode preLocMode;
	protected ObjectDirection InitDirection;
	/// <summary>
	/// Upper bound handed to getEnvMode when resetMoveCharacter samples the environment with
	/// envCheck on.
	/// </summary>
	protected float envHeight = 10.0f;
	protected EnvironmentalMode envMode;
	protected EnvironmentalMode preEnvMode;
	protected bool envCheck;
	protected Vector3 envSurface;
	protected EnvironmentSetter envset;

	protected Vector3 FARWAY = new Vector3(10000.0f, 10000.0f, 10000.0f);

	/// <summary>
	/// backUpStartPositon keeps the position from initialization, and resetStartPosition rebuilds
	/// startPosition from it. actionPosition is the logical position that
	/// setActionPositionToTransformPosition writes to the transform.
	/// </summary>
	protected Vector3 startPosition;
	protected Vector3 actionPosition;
	protected Vector3 preActionPosition;
	protected Vector3 backUpStartPositon;

	protected float vSpeed;	//垂直方向への速さ
	protected float hSpeed;	//水平方向への速さ
	/// <summary>
	/// Offsets added to the transform in Hit while hit stop is active, then reset to 0.
	/// hitStopAction fills hAdd with the shake amount.
	/// </summary>
	protected float hAdd;	//image表示位置補正値（水平方向）
	protected float vAdd;	//image表示位置補正値（垂直方向）

	protected float zDrawOffset;	//Z方向ソートによる表示位置ずれ補正

	/// <summary>
	/// Holds COL_* bits; only initialization touches it here.
	/// </summary>
	protected byte collHitFlag;

	protected ViewProperty myView;
	protected ViewProperty currentView;

	/// <summary>
	/// One container per AnimeData entry. SSContPauseFlg keeps each container's pause state from
	/// before a hit stop or system stop, so it can be restored afterwards.
	/// </summary>
	protected SpriteStudioContainer[] SSContainers;
	protected bool[] SSContPauseFlg;

	/// <summary>
	/// Per-frame hit totals. Farst and Hit zero them, MoveCharacterHitCallBack accumulates them,
	/// and Back zeroes them again after ActionCharacterBack runs.
	/// </summary>
	protected int totalDmg;
	protected int totalHit;
	protected int totalGuard;
	protected int totalShield;

	/// <summary>
	/// hitstopValue is the starting length of a hit stop and hitstopCount is the frames remaining.
	/// hitstopFlg records that the animations were paused for it.
	/// </summary>
	protected int hitstopValue;
	protected int hitstopCount;
	protected bool hitstopFlg;

	protected bool somethingHit;
	/// <summary>
	/// Fixed-size buffer (hitResMax = 16) of accepted hits for the current frame. hitResCount is
	/// the fill level, and further hits are refused once it is full.
	/// </summary>
	protected L2Hit.HITRET[] hitresList;
	protected HitResponseType[] hitElmList;
	protected int hitResCount;
	protected int hitResMax;

	protected int bodyAttackPower;
	protected int weaponAttackPower;

	protected DropItemSettingScript dropitem;
	protected bool nodropitems;

	protected ParticleSystem[] mcParticles;
	protected Light[] mcLights;

	/// <summary>
	/// Parallel arrays indexed like mcParticles. The Init arrays hold the values captured at
	/// initialization. PlayFlg and SpdList hold the state saved before the most recent pause.
	/// PreWarm marks systems that are re-simulated instead of simply resumed.
	/// </summary>
	protected bool[] particlesPlayFlg;
	protected bool[] particlesInitFlg;
	protected bool[] particlesPreWarmFlg;
	protected float[] particlesInitSpd;
	protected float[] particlesSpdList;
	protected ParticleActiveChecker[] particlesActiveFlg;

	protected int ptclCnt;
	protected int lightCnt;
	protected bool ptclControll;

	/// <summary>
	/// Bit set of EVENT_FLG_* values. Zero means the character is fully active.
	/// </summary>
	protected byte eventActiveFlg;
	/// <summary>
	/// True while the system stop flag condition holds in Farst. It makes Farst save animation and
	/// particle states only once on entry and restore them once on exit.
	/// </summary>
	protected bool flgStopMode;

	protected uint hitWeaponId;	//攻撃側武器ID
	protected bool backHit;

	protected const int DeadSTANo = 1024;

	protected RaycastHit lastRayHit;

	/// <summary>
	/// Cast to SYSTEMFLAG and tested with checkSysFlag in Farst and Hit. A nonzero result stops the
	/// character and zeroes its attack power for that frame.
	/// </summary>
	protected uint systemStopFlg = 66680;
	protected int deadSta = DeadSTANo;

	/// <summary>
	/// Reused by Hit for every hit area, so no Rect is allocated per frame.
	/// </summary>
	protected Rect chHitRect = default(Rect);

	protected ParticleSystem landingParticle;
	protected ParticleSystem jumpParticle;
	protected ParticleSystem turnParticle;
	protected ParticleSystem waterParticle;
	protected ParticleSystem magmaParticle;

	/// <summary>
	/// Subclass hooks. resetActionCharacter receives true only on a total reset after the recovery
	/// object reports recovery. ActionCharacterFarst and ActionCharacterBack are called from Farst
	/// and Back, and their results are returned to the task system.
	/// </summary>
	public abstract void resetActionCharacter(bool total_reset);

	//first use priority action
	public abstract bool ActionCharacterFarst();

	//back use position action
	public abstract bool ActionCharacterBack();

	protected bool taskStopFlg;
	protected bool shadowOutFlg;
	protected int numAnimes;
	protected bool renderActive;
	protected bool renderCheckSkip;
	protected bool baseOnScenePosition;
	protected bool exPtclStop;
	protected int exPtclCnt;
	protected ParticleSystem[] exParticleList;

	/// <summary>
	/// Acts only when the requested state differs from the current one. Stopping freezes the extra
	/// particle systems by setting their speed to 0. Resuming stops and clears them before setting
	/// speed 1, so they restart empty rather than continuing the frozen effect.
	/// </summary>
	protected void exParticleStopper(bool flg)
	{
		if( exPtclStop != flg )
		{
			exPtclStop = flg;
			if( exPtclCnt > 0 )
			{
				ParticleSystem.MainModule m;
				float spd;

				if( exPtclStop == true )
				{
					spd = 0.0f;
					for(int i = 0; i < exPtclCnt; i++)
					{
						m = exParticleList[i].main;
						m.simulationSpeed  = spd;
					}
				}
				else
				{
					spd = 1.0f;
					for(int i = 0; i < exPtclCnt; i++)
					{
						exParticleList[i].Stop(true);
						exParticleList[i].Clear(true);
						m = exParticleList[i].main;
						m.simulationSpeed  = spd;
					}
				}
			}
		}
	}

	public byte _EventActiveFlag
	{
		get
		{
			return eventActiveFlg;
		}
	}

	// Use this for initialization
	public void Start()
	{
		// Start only initializes if no initTask/initSystemTask call has done so already.
		if( taskinit_flg == false )
		{
			taskinit_flg = true;
			initTask();
		}
	} 

	public override void pause(int level)
	{
	}


	/// <summary>
	/// Sets or clears WAIT, and always forwards the pause state to every animation container, even
	/// when stop matches the current taskStopFlg. Particle state is saved or restored only when the
	/// value actually changes.
	/// </summary>
	public virtual void stopTask(bool stop)
	{
		if( stop == true )
		{
			eventActiveFlg |= EVENT_FLG_WAIT;
		}
		else
		{
			eventActiveFlg &= unchecked((byte)(~EVENT_FLG_WAIT));
		}

		int i;
		int befAnimeNum = numAnimes;

		for(i = 0; i < befAnimeNum; i++)
		{
			SSContainers[i].pauseAnime(stop);
		}

		// The first phase is skipped while waiting, unless the character is dead. A dead character
		// still needs its first phase so that Farst can run the recovery check.
		if( ( (eventActiveFlg & EVENT_FLG_DEAD)==0 ) && ( ( eventActiveFlg & EVENT_FLG_WAIT ) != 0 ) )
		{
			farstSkip = true;
		}
		else
		{
			farstSkip = false;
		}

		// This early return keeps a repeated stop from saving the already-zeroed particle speeds
		// over the real ones.
		if( stop == taskStopFlg )
			return;
		
		taskStopFlg = stop;

		if( ptclControll == true )
		{
			//一旦再生を停止し、状態を退避する
			if( stop == true )
			{
				// A particle counts as playing if it is playing or paused. Its speed is saved only
				// when nonzero, so a system already frozen keeps its earlier saved speed.
				for(i = 0; i < ptclCnt; i++)
				{
					particlesPlayFlg[i] = mcParticles[i].isPlaying || mcParticles[i].isPaused;
					particlesActiveFlg[i].backUpActiveFlag();
					if( particlesPlayFlg[i] == true )
					{
						ParticleSystem.MainModule m = mcParticles[i].main;
						float spd = m.simulationSpeed;
						if( spd != 0.0f )
						{
							particlesSpdList[i] = spd;
							m.simulationSpeed  = 0.0f;
						}
					}
				}
				exParticleStopper(true);
			}
			//退避した状態から位置などを取得して再生を行う
			else
			{
				ParticleSystem.MainModule m;

				// Full resume, used only when no other event bit remains set: restore active state
				// and speed, then replay prewarm systems and systems that were playing, and stop
				// and clear the rest.
				if( eventActiveFlg == 0 )
				{
					for(i = 0; i < ptclCnt; i++)
					{
						particlesActiveFlg[i].recoverActiveFlag();
						m = mcParticles[i].main;
						m.simulationSpeed = particlesSpdList[i];
						if( particlesPreWarmFlg[i] == true )
						{
							if( mcParticles[i].isPlaying == false )
							{
								mcParticles[i].Play();
							}
						}
						else if( particlesPlayFlg[i] == true )
						{
							if( mcParticles[i].isPlaying == false )
							{
								mcParticles[i].Play();
							}
						}
						else
						{
							mcParticles[i].Stop(true);
							mcParticles[i].Clear(true);
						}
					}
					exParticleStopper(false);
				}
				else
				{
					// Some other bit (OUT, DEAD or PAUSE) is still set. Prewarm systems are
					// simulated through one full duration so they appear already running, all
					// others are stopped and cleared, the saved play flags are reset, and the
					// extra particles stay frozen.
					for(i = 0; i < ptclCnt; i++)
					{
						if( particlesPreWarmFlg[i] == true )
						{
							m = mcParticles[i].main;
							m.simulationSpeed = particlesSpdList[i];
							particlesActiveFlg[i].recoverActiveFlag();
							mcParticles[i].Simulate(m.duration);
						}
						else
						{
							if( particlesPlayFlg[i] == true )
							{
								particlesActiveFlg[i].recoverActiveFlag();
							}
							else
							{
								particlesActiveFlg[i].recoverActiveFlag();
							}
							mcParticles[i].Stop(true);
							mcParticles[i].Clear(true);
						}
						particlesPlayFlg[i] = false;
					}
					exParticleStopper(true);
				}

				// Landing, jump and turn particles are reactivated on any resume, because
				// hideSpriteStudio and taskOut deactivate them.
				if( landingParticle != null )
				{
					landingParticle.gameObject.SetActive(true);
				}
				if( jumpParticle != null )
				{
					jumpParticle.gameObject.SetActive(true);
				}
				if( turnParticle != null )
				{
					turnParticle.gameObject.SetActive(true);
				}
			}
		}
	}

	/// <summary>
	/// Only deactivates visuals (animations, particle objects and effect particles). It changes no
	/// event flags and saves no state.
	/// </summary>
	public virtual void hideSpriteStudio()
	{
		int befanime = numAnimes;
		for (int i = 0; i < befanime; i++)
		{
			SSContainers[i].setAnimeActive(false);
		}

		if( ptclControll == true )
		{
			for (int i = 0; i < ptclCnt; i++)
			{
				mcParticles[i].gameObject.SetActive(false);
			}
		}

		if( landingParticle != null )
		{
			landingParticle.gameObject.SetActive(false);
		}
		if( waterParticle != null )
		{
			waterParticle.gameObject.SetActive(false);
		}
		if( magmaParticle != null )
		{
			magmaParticle.gameObject.SetActive(false);
		}
		if( jumpParticle != null )
		{
			jumpParticle.gameObject.SetActive(false);
		}
		if( turnParticle != null )
		{
			turnParticle.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Marks the character as out and tears down its visuals. Particles are stopped and cleared as
	/// well as deactivated, and stopTask(true) is called last, so the particle states it saves are
	/// from after the clear.
	/// </summary>
	public virtual void taskOut()
	{
		eventActiveFlg |= EVENT_FLG_OUT;

		int i;
		int beforeAnimeNum = numAnimes;

		for(i = 0; i < beforeAnimeNum; i++)
		{
			SSContainers[i].setAnimeActive(false);
		}

		for(i = 0; i < ptclCnt; i++)
		{
			mcParticles[i].Stop(true);
			mcParticles[i].Clear(true);
			mcParticles[i].gameObject.SetActive(false);
		}

		if( landingParticle != null )
		{
			landingParticle.gameObject.SetActive(false);
		}
		if( waterParticle != null )
		{
			waterParticle.gameObject.SetActive(false);
		}
		if( magmaParticle != null )
		{
			magmaParticle.gameObject.SetActive(false);
		}
		if( jumpParticle != null )
		{
			jumpParticle.gameObject.SetActive(false);
		}
		if( turnParticle != null )
		{
			turnParticle.gameObject.SetActive(false);
		}

		// shadowOutFlg is set by taskDeadNoFlag, which makes taskDead skip pausing the shadow.
		// That pause happens here instead, and the flag is cleared so it happens only once.
		if( shadowOutFlg == true )
		{
			if( shdowtask != null )
			{
				shadowOutFlg = false;
				getShadowObject().pause(5);
			}
		}

		stopTask(true);
	}

	/// <summary>
	/// Sets DEAD, starts the recovery timer, and drops items unless nodropitems is set. From then
	/// on Farst asks recoveryObj.recoveryAction() each frame whether the character may come back.
	/// </summary>
	public virtual void taskDead()
	{
		eventActiveFlg |= EVENT_FLG_DEAD;
		recoveryObj.startRecovery();

		if( dropitem != null )
		{
			if( nodropitems == false )
			{
				dropitem.popDropItem();
			}
		}

		if( shdowtask != null )
		{
			if( shadowOutFlg == false )
			{
				getShadowObject().pause(5);
			}
		}

		for (int i = 0; i < numAnimes; i++)
		{
			SSContainers[i].resetForceUpdateFlag();
		}
	}

	/// <summary>
	/// Same as taskDead, except the shadow pause is deferred to a later taskOut.
	/// </summary>
	public virtual void taskDeadNoFlag()
	{
		shadowOutFlg = true;
		taskDead();
	}

	/// <summary>
	/// Fully resets the character when its shadow becomes visible. A view-bound character whose
	/// view is not current is then stopped and hidden. For scrolling rooms the comparison is by
	/// room, otherwise by view.
	/// </summary>
	public override void shadowVisble()
	{
		base.shadowVisble();
		resetMoveCharacter(true);

		if( viewTaskFlag == true )
		{
			ViewProperty v = sysMain.ScrollSystem.getCurrentView();
			if( (myView.Room.Scrolling == true && v.Room != myView.Room) || 
				(myView.Room.Scrolling == false && v != myView) )
			{
				//カレントではないので論理，可視属性を強制的に変更
				stopTask(true);
				hideSpriteStudio();
			}
		}
	}

	/// <summary>
	/// Stops the task first so that particle states are saved, then hides the animations.
	/// </summary>
	public override void shadowHide()
	{
		base.shadowHide();
		stopTask(true);
		int i;
		int beforeAnimeNum = numAnimes;

		for(i = 0; i < beforeAnimeNum; i++)
		{
			SSContainers[i].setAnimeActive(false);
		}
	}

	/// <summary>
	/// One-time setup shared by initTask and initSystemTask. The order matters: sys and sysMain
	/// must be obtained before the view lookup and the container construction, myView must exist
	/// before the recovery object is built, and startPosition is captured only after the transform
	/// may have been reparented.
	/// </summary>
	private void baseInitialization(int layerNo)
	{
		hitResMax = 16;
		hitresList = new L2Hit.HITRET[hitResMax];
		hitElmList = new HitResponseType[hitResMax];
		hitResCount = 0;

		exParticleList = null;
		exPtclStop = false;
		exPtclCnt = 0;

		// getAndSetL2System fills sys, which every later call here depends on.
		getAndSetL2System();
		sysMain = sys.getL2SystemCore();
		dropitem = gameObject.GetComponentInChildren<DropItemSettingScript>();

		// Routes hit results for this character's hit box into MoveCharacterHitCallBack.
		hitbox.callback = MoveCharacterHitCallBack;	
		hitWeaponId = sys.getWeaponID();

		if( RecoverySeconds < 0 )
		{
			RecoverySeconds = 0;
		}

		// A root object is moved under the scroll system, so it follows the scroll hierarchy from
		// then on.
		if( transform.parent == null )
		{
			transform.SetParent(sysMain.ScrollSystem.transform);
		}

		// The view is looked up from the world position. Mobs not placed in the scene get null
		// here and fall back to the current, front-most view.
		myView = sysMain.ScrollSystem.roomSetter.getCurrentView(
			this.transform.position.x ,this.transform.position.y);
		//シーン上に配置されていないMobはnullが返るため最前面ViewをMyViewとしてセットする
		if( myView == null )
		{
			myView = sysMain.ScrollSystem.getCurrentView();
		}

		switch(startAreaMode)
		{
		case ActionstartAreaMode.VIEW:
			if( myView == null )
			{
				Debug.LogError(this.name + " does not have View!" );
				viewTaskFlag = false;
			}
			else
			{
				myView.setEventToView(this);
				viewTaskFlag = true;
			}
			break;
		case ActionstartAreaMode.ANYWHERE:
		default:
			viewTaskFlag = false;
			sysMain.ScrollSystem.roomSetter.setFieldEvent(this);
			break;
		}

		// Both positions come from the transform after reparenting. The backup is what
		// resetStartPosition restores from later.
		backUpStartPositon = startPosition = this.transform.position;
		preActionPosition = actionPosition = startPosition;
		
		collHitFlag = 0;
		hitstopCount = 0;
		hitstopFlg = false;
		fz = 0;

		numAnimes = AnimeData.Length;

		SSContainers = new SpriteStudioContainer[numAnimes];
		SSContPauseFlg = new bool[numAnimes];

		mcLights = GetComponentsInChildren<Light>();
		lightCnt = mcLights.Length;

		jumpParticle = null;
		turnParticle = null;
		landingParticle = null;
		waterParticle = null;
		magmaParticle = null;
		mcParticles = GetComponentsInChildren<ParticleSystem>();
		ptclCnt = mcParticles.Length;

		int i;

		// Each particle's initial play-on-awake, speed and prewarm state is captured once here.
		// resetMoveCharacter restores these values after a recovery.
		if( ptclCnt > 0 )
		{
			ptclControll = true;
			particlesPlayFlg = new bool[ptclCnt];
			particlesInitFlg = new bool[ptclCnt];
			particlesSpdList = new float[ptclCnt];
			particlesInitSpd = new float[ptclCnt];
			particlesPreWarmFlg = new bool[ptclCnt];
			particlesActiveFlg = new ParticleActiveChecker[ptclCnt];
			for(i = 0; i < ptclCnt; i++)
			{
				particlesInitFlg[i] = particlesPlayFlg[i] = mcParticles[i].main.playOnAwake;
				particlesInitSpd[i] = particlesSpdList[i] = mcParticles[i].main.simulationSpeed;
				particlesPreWarmFlg[i] = mcParticles[i].main.prewarm;
				particlesActiveFlg[i] = new ParticleActiveChecker(mcParticles[i].gameObject);
			}
		}
		
		for (i = 0; i < numAnimes; i++)
		{
			// Every container receives the full mcParticles array and the shield-mode flag. The
			// final argument 32 is passed through unchanged.
			SSContainers[i] = new SpriteStudioContainer(sys, sysMain, this.gameObject, AnimeData[i], attackWithShieldMode, 32);
			SSContPauseFlg[i] = false;
			SSContainers[i].setParticleSystem(mcParticles);
		}

		InitDirection = MoveDirection;
		taskLayerNo = layerNo;

		backHit = false;

		// The recovery object decides when a dead character returns: anywhere (by start position),
		// by view, by room, or, for NEVER and unknown values, via ObjectFieldRecovery.
		switch (RecoveryAreaType)
		{
		case RecoveryType.ANYWHERE:
			recoveryObj = new ObjectAnywhereRecovery(sysMain.ScrollSystem, startPosition, RecoverySeconds);
			break;
		case RecoveryType.VIEW:
			recoveryObj = new ObjectViewRecovery(sysMain.ScrollSystem, myView, RecoverySeconds);
			break;
		case RecoveryType.ROOM:
			recoveryObj = new ObjectRoomRecovery(sysMain.ScrollSystem, myView, RecoverySeconds);
			break;
		case RecoveryType.NEVER:
			//別の専用クラスの作成を行うことで指定が出来る
			recoveryObj = new ObjectFieldRecovery();
			break;
		default:
			recoveryObj = new ObjectFieldRecovery();
			break;
		}
		// Also set here so that a direct initTask call blocks Start from initializing again.
		taskinit_flg = true;
	}

	public void initSystemTask()
	{
		initSystemTask(taskLayerNo);
	}

	/// <summary>
	/// Variant for characters created by the system rather than placed in a scene. It forces
	/// ANYWHERE, registers with sys.setTask, and resets the character at once.
	/// </summary>
	public void initSystemTask(int layerNo)
	{
		startAreaMode = ActionstartAreaMode.ANYWHERE;
		baseInitialization(layerNo);

		sys.setTask(this, layerNo, true);
		resetActionCharacter(true);
	}

	public void initTask()
	{
		initTask(taskLayerNo);
	}

	/// <summary>
	/// Registers with the scene task list using taskLayerNo, which baseInitialization has just set
	/// to layerNo.
	/// </summary>
	public void initTask(int layerNo)
	{
		baseInitialization(layerNo);

		sys.setSceneTask(this, taskLayerNo, true);

		// View-bound characters are not reset here. Their reset comes through resetMoveCharacter
		// once their view is handled.
		if( viewTaskFlag == false )
		{
			resetActionCharacter(true);
		}
	}

	/// <summary>
	/// Updates the containers only when the in-camera result changes, so each container sees one
	/// setRenderActive call per transition. renderCheckSkip turns the check off entirely.
	/// </summary>
	protected void checkSpriteStudioRenderArea()
	{
		if( renderCheckSkip == true )
			return;

		BGScrollCamera cam = sysMain.ScrollSystem.bgCamera;

		bool rflg = cam.isInCameraRange(ref actionPosition, height, width);
		
		if( rflg != renderActive )
		{
			renderActive = rflg;
			for ( int i = 0; i < numAnimes; i++)
			{
				SSContainers[i].setRenderActive(renderActive);
			}
		}
    }

	/// <summary>
	/// startPosition is restored from the backup and, when flip is true, its y is negated.
	/// actionPosition.y is negated whatever flip is. preActionPosition is then synced so no
	/// movement delta appears.
	/// </summary>
	public virtual void resetStartPosition(bool flip)
	{
		startPosition = backUpStartPositon;
		if( flip == true )
		{
			startPosition.y = backUpStartPositon.y * -1.0f;
		}
		actionPosition.y *= -1.0f;
		preActionPosition = actionPosition;
	}

	/// <summary>
	/// total_reset true clears every event bit and decides from the current view whether to run or
	/// suspend. false only clears OUT, sets WAIT and stops the animations. Both then restore
	/// position and environment, and finally push actionPosition to the transform.
	/// </summary>
	public virtual void resetMoveCharacter(bool total_reset)
	{
		nodropitems = false;
		shadowOutFlg = false;

		int i;
		int beforeAnimeNum = numAnimes;

		renderActive = true;

		for (i = 0; i < beforeAnimeNum; i++)
		{
			SSContainers[i].setRenderActive(renderActive);
		}

		// A view-bound character in another room stays stopped. In the same room it resumes only
		// if the room scrolls. A character that is not view-bound always resumes.
		if( total_reset == true )
		{
			eventActiveFlg = 0;
			if( viewTaskFlag == true )
			{
				ViewProperty v = sysMain.ScrollSystem.getCurrentView();
				if( v != myView )
				{
					if( v.Room != myView.Room )
					{
						stopTask(true);
					}
					else if( myView.Room.Scrolling == true )
					{
						//Scrolling中の補正を行う
						stopTask(false);
					}
					else
					{
						stopTask(true);
					}
				}
				else
				{
					//カレントでありTotal_resetの為、SpriteStudioの論理，可視属性をリセットする
					stopTask(false);
				}
			}
			else
			{
				//Viewに所属しない場合、見えている扱いにしフルリセットする
				stopTask(false);
			}
		}
		else
		{
			// A partial reset leaves the character waiting; a later stopTask(false) or total reset
			// is needed to run it.
			eventActiveFlg &= unchecked((byte)(~EVENT_FLG_OUT));
			eventActiveFlg |= EVENT_FLG_WAIT;
		}

		hAdd = 0.0f;
		vAdd = 0.0f;
		
		// With baseOnScenePosition set, the current transform becomes the new start. Otherwise the
		// transform is moved back to startPosition.
		if( baseOnScenePosition == true )
		{
			preActionPosition = actionPosition = startPosition = this.transform.position;
		}
		else
		{
			preActionPosition = actionPosition = startPosition;
			this.transform.position = startPosition;
		}

		hitstopCount = 0;
		hitstopFlg = false;

		int aLen = numAnimes;

		if( total_reset == false )
		{
			for (i = 0; i < aLen; i++)
			{
				SSContainers[i].stopAnime();
			}
		}

		if (envCheck == true)
		{
			preEnvMode = envMode = getEnvMode(ref actionPosition, envHeight);
		}
		else
		{
			preEnvMode = envMode = EnvironmentalMode.AIR;
		}

		// rflg is true only for a total reset after the recovery object reports recovery. Only
		// then are particles restored to their initial state, and rflg is also what
		// resetActionCharacter receives.
		bool rflg = (total_reset == true) && (recoveryObj.recovered() == true);

		if( (rflg == true) && (ptclControll == true) )
		{
			for (i = 0; i < ptclCnt; i++)
			{
				particlesPlayFlg[i] = particlesInitFlg[i];
				particlesSpdList[i] = particlesInitSpd[i];
				particlesActiveFlg[i].resetForceActiveFlag();
				if( particlesPreWarmFlg[i] == true )
				{
					mcParticles[i].gameObject.SetActive(true);
					ParticleSystem.MainModule m = mcParticles[i].main;
					m.simulationSpeed = particlesSpdList[i];
					mcParticles[i].Simulate(m.duration);
				}
			}
		}

		// Any reset lets the extra particle systems run again. They are cleared first, inside
		// exParticleStopper.
		if( ptclControll == true )
		{
			exParticleStopper(false);
		}

		resetActionCharacter(rflg);

		setActionPositionToTransformPosition();
	}

	/// <summary>
	/// All characters share one static seed, so calling this makes the sequence from getRandom
	/// repeat.
	/// </summary>
	public static void initCharacterRandomSeed()
	{
		rndSeed = 5831;
	}

	/// <summary>
	/// Linear congruential step: seed = (seed * 109 + 1021) % 32767. From 5831 this gives 14027, so
	/// getRandom(10) returns 7. The seed stays below 32767, so the product fits in an int. range 0
	/// throws DivideByZeroException.
	/// </summary>
	public static int getRandom(int range)
	{
		rndSeed = (rndSeed * ((2 * 54) + 1) + ((4 * 255) + 1)) % 32767;
		return rndSeed % range;
	}

	/// <summary>
	/// Returns false if a box (half-extents width/2 - 0.5, height/2 - 0.5, 1) cast along z from 10
	/// in front to 100 behind checkPos hits anything on mask 8192. When noWaterCheck is true, a
	/// second cast in the opposite z direction also returns false if the hit object carries a
	/// water, magma or snow EnvironmentSetter. The moveObj argument is not read.
	/// </summary>
	protected bool checkCharacterSpace(ref Vector3 checkPos, MoveCharacterBase moveObj, bool noWaterCheck = true)
	{
		RaycastHit hit;
		Vector3 box;
		box.x = width * 0.5f - 0.5f;
		box.y = height * 0.5f - 0.5f;
		box.z = 1.0f;

		Vector3 startPos = checkPos;
		Vector3 endPos = startPos;
		startPos.z += 10.0f;
		endPos.z -= 100.0f;

		if( L2Math.MyBoxCast(ref startPos, ref endPos, ref box, out hit, true, 8192) == true )
		{
			return false;
		}

		if( noWaterCheck == true )
		{
			startPos.z = checkPos.z - 20.0f;
			endPos.z = checkPos.z + 100.0f;
			if( L2Math.MyBoxCast(ref startPos, ref endPos, ref box, out hit, true, 8192) == true )
			{
				EnvironmentSetter es = hit.transform.gameObject.GetComponentInChildren<EnvironmentSetter>();
				if( es != null )
				{
					switch (es.environmentType)
					{
					case EnvironmentSetter.EnvironmentEffectType.WATER:
					case EnvironmentSetter.EnvironmentEffectType.P_WATER:
					case EnvironmentSetter.EnvironmentEffectType.MAGMA:
					case EnvironmentSetter.EnvironmentEffectType.P_MAGMA:
					case EnvironmentSetter.EnvironmentEffectType.SNOW:
						return false;
					default:
						break;
					}
				}
			}
		}
		return true;
	}

	/// <summary>
	/// Casts with direction index 2 from height above basePos at the right edge, over a length of
	/// height + 15. A hit returns false, with result set to the hit y minus basePos.y. No hit
	/// returns true.
	/// </summary>
	protected bool checkRightFloorEdge(ref Vector3 basePos, out float result)
	{
		result = 0.0f;
		RaycastHit hit;
		Vector3 pos = basePos;
		float baseY = pos.y;
		pos.y += height;
		pos.x += width * 0.5f;
		if( L2Math.MyRayCast(ref pos, 2, out hit, height + 15.0f, true) == true )
		{
			result = hit.point.y - baseY;
			return false;
		}
		return true;
	}

	/// <summary>
	/// Box cast from basePos over length along y against every layer (mask uint.MaxValue). Returns
	/// true when nothing is hit.
	/// </summary>
	protected bool checkRoofHall(ref Vector3 basePos, ref Vector3 box, float length)
	{
		Vector3 endPos;
		endPos.x = basePos.x;
		endPos.y = basePos.y + length;
		endPos.z = basePos.z;

		RaycastHit hit;
		if( L2Math.MyBoxCast(ref basePos, ref endPos, ref box, out hit, true, uint.MaxValue) == true )
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Mirror of checkRightFloorEdge at the left edge (x - width/2). It returns false on a hit and
	/// true when nothing is found.
	/// </summary>
	protected bool checkLeftFloorEdge(ref Vector3 basePos, out float result)
	{
		result = 0.0f;
		RaycastHit hit;
		Vector3 pos = basePos;
		float baseY = pos.y;
		pos.y += height;
		pos.x -= width * 0.5f;
		if( L2Math.MyRayCast(ref pos, 2, out hit, height + 15.0f, true) == true )
		{
			result = hit.point.y - baseY;
			return false;
		}
		return true;
	}

	/// <summary>
	/// Casts a ray of checkLength from each side of centerPos, with direction index 1 from the left
	/// end and 3 from the right end. Returns true if either ray hits.
	/// </summary>
	protected bool checkHall(ref Vector3 centerPos, float checkLength)
	{
		RaycastHit hit;
		Vector3 pos = centerPos;
		float half = checkLength * 0.5f;

		pos.x = centerPos.x - half;
		if( L2Math.MyRayCast(ref pos, 1, out hit, checkLength, true) == true )
		{
			return true;
		}

		pos.x = centerPos.x + half;
		if( L2Math.MyRayCast(ref pos, 3, out hit, checkLength, true) == true )
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// targetPos is modified in place: raised by 5, then snapped to the hit y if a cast of length
	/// 10 with direction index 2 hits. On a miss it returns false and targetPos.y is left 5 higher
	/// than it came in.
	/// </summary>
	protected bool targetFloorCheck(ref Vector3 targetPos)
	{
		targetPos.y += 5.0f;
		RaycastHit hit;
		if( L2Math.MyRayCast(ref targetPos, 2, out hit, 10.0f, true) == true )
		{
			targetPos.y = hit.point.y;
		}
		else
		{
			return false;
		}
		return true;
	}

	protected virtual bool checkFloor(ref Vector3 basePos, out float result)
	{
		return checkFloor(ref basePos, 0.0f, out result);
	}

	/// <summary>
	/// The ray starts height above basePos, shifted by -distance, and is |distance| + height + 10
	/// long. result is the hit y minus basePos.y, so with distance 0 a floor 3 below the feet gives
	/// -3. The hit is also kept in lastRayHit.
	/// </summary>
	protected virtual bool checkFloor(ref Vector3 basePos, float distance, out float result)
	{
		result = 0.0f;
		Vector3 pos = basePos;
		float len = height;
		len += Mathf.Abs(distance);
		float baseY = pos.y;
		pos.y -= distance;
		pos.y += height;
		if( L2Math.MyRayCast(ref pos, 2, out lastRayHit, len + 10.0f, true) == true )
		{
			result = lastRayHit.point.y - baseY;
			return true;
		}
		return false;
	}

	protected virtual bool checkRoof(ref Vector3 basePos, out float result)
	{
		return checkRoof(ref basePos, 0.0f, out result);
	}

	/// <summary>
	/// The ray starts at basePos.y - distance with direction index 0 and is height + 1 + |distance|
	/// long. result is measured from the top of the body (basePos.y + height), so it is 0 when the
	/// roof touches the head.
	/// </summary>
	protected virtual bool checkRoof(ref Vector3 basePos, float distance, out float result)
	{
		result = 0.0f;
		Vector3 pos = basePos;
		float topY = pos.y + height;
		float len = height + 1.0f;
		len += Mathf.Abs(distance);
		pos.y -= distance;
		if( L2Math.MyRayCast(ref pos, 0, out lastRayHit, len, true) == true )
		{
			result = lastRayHit.point.y - topY;
			return true;
		}
		return false;
	}

	protected virtual bool checkRightWall(ref Vector3 basePos, out float result, bool groundCheck = true)
	{
		return checkRightWall(ref basePos, 0.0f, out result, groundCheck);
	}

	/// <summary>
	/// Casts a thin box (x half-extent 0.1) rightward from 0.5 behind basePos.x - distance to
	/// width/2 + |distance| + 1 beyond it. result is the hit x minus the right edge (basePos.x +
	/// width/2), so a positive value is free space before the wall.
	/// </summary>
	protected virtual bool checkRightWall(ref Vector3 basePos, float distance, out float result, bool groundCheck = true)
	{
		result = 0.0f;
		Vector3 startPos = basePos;
		float len = width / 2.0f;
		float edgeX = startPos.x + len;
		len += Mathf.Abs(distance);

		Vector3 endPos, box;
		box.x = 0.1f;
		box.z = 1.0f;
		box.y = height * 0.5f;

		// On the ground, the box skips the feet so that slopes and steps are not seen as walls.
		// For height 30 the box is centred 14 up with half-height 8. Below height 15 it becomes a
		// 1-unit half-height band centred at mid-body.
		if( groundCheck == true )
		{
			if( height >= 15.0f )
			{
				startPos.y += 14.0f;
				box.y -= 7.0f;
			}
			else
			{
				startPos.y += height * 0.5f - 0.5f;
				box.y = 1.0f;
			}
		}
		else
		{
			// In the air, a rising jump shrinks the box by vSpeed, otherwise the bottom is trimmed
			// slightly. The half-height never goes below 0.5.
			if( vSpeed > 0.0f && locMode == LocationMode.JUMP )
			{
				box.y -= vSpeed;
			}
			else if( height > 4.0f )
			{
				startPos.y += 1.0f;
				box.y -= 0.5f;
			}
			else
			{
				startPos.y += 0.5f;
				box.y -= 0.25f;
			}
			if( box.y < 0.5f )
			{
				box.y = 0.5f;
			}
		}

		startPos.x -= distance;
		endPos.x = startPos.x + len + 1.0f;
		endPos.y = startPos.y;
		endPos.z = startPos.z;
		startPos.x -= 0.5f;

		if( L2Math.MyBoxCast(ref startPos, ref endPos, ref box, out lastRayHit, true, 8192) == true )
		{
			// For airborne checks, a surface with an upward-facing normal (normal.y > 0.01) gets a
			// correction of (height/2)/tan(angle), which moves the reported contact according to
			// the slope of the surface.
			result = lastRayHit.point.x - edgeX;
			if( groundCheck == false )
			{
				Vector3 normal = lastRayHit.normal;
				if( normal.y > 0.01f )
				{
					float angle = Mathf.Atan2(normal.y, normal.x) - Mathf.PI * 0.5f;
					result += height * 0.5f / Mathf.Tan(angle);
				}
			}
			return true;
		}
		return false;
	}

	protected virtual bool checkLeftWall(ref Vector3 basePos, out float result, bool groundCheck = true)
	{
		return checkLeftWall(ref basePos, 0.0f, out result, groundCheck);
	}

	/// <summary>
	/// Mirror of checkRightWall. The box is cast leftward, result is measured from the left edge
	/// (basePos.x - width/2), and the slope angle uses +PI/2.
	/// </summary>
	protected virtual bool checkLeftWall(ref Vector3 basePos, float distance, out float result, bool groundCheck = true)
	{
		result = 0.0f;
		Vector3 startPos = basePos;
		float len = width / 2.0f;
		float edgeX = startPos.x - len;
		len += Mathf.Abs(distance);

		Vector3 endPos, box;
		box.x = 0.1f;
		box.z = 1.0f;
		box.y = height * 0.5f;

		if( groundCheck == true )
		{
			if( height >= 15.0f )
			{
				startPos.y += 14.0f;
				box.y -= 7.0f;
			}
			else
			{
				startPos.y += height * 0.5f - 0.5f;
				box.y = 1.0f;
			}
		}
		else
		{
			if( vSpeed > 0.0f && locMode == LocationMode.JUMP )
			{
				box.y -= vSpeed;
			}
			else if( height > 4.0f )
			{
				startPos.y += 1.0f;
				box.y -= 0.5f;
			}
			else
			{
				startPos.y += 0.5f;
				box.y -= 0.25f;
			}
			if( box.y < 0.5f )
			{
				box.y = 0.5f;
			}
		}

		startPos.x -= distance;
		endPos.x = startPos.x - len - 1.0f;
		endPos.y = startPos.y;
		endPos.z = startPos.z;
		startPos.x += 0.5f;

		if( L2Math.MyBoxCast(ref startPos, ref endPos, ref box, out lastRayHit, true, 8192) == true )
		{
			result = lastRayHit.point.x - edgeX;
			if( groundCheck == false )
			{
				Vector3 normal = lastRayHit.normal;
				if( normal.y > 0.01f )
				{
					float angle = Mathf.Atan2(normal.y, normal.x) + Mathf.PI * 0.5f;
					result += height * 0.5f / Mathf.Tan(angle);
				}
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// sys.isWater also writes envSurface and envset, which callers can read afterwards. Result 1
	/// maps the environment type to its SURFACE mode, and 2 to its submerged mode.
	/// </summary>
	protected EnvironmentalMode getEnvMode(ref Vector3 pos, float topY)
	{
		uint result = 0;
		EnvironmentalMode mode = EnvironmentalMode.AIR;

		result = sys.isWater(ref pos, topY, out envSurface, out envset);

		// Any other result, or an environment type not listed, leaves the mode as AIR.
		switch (result)
		{
		case 0:
			break;
		case 1:	//水面
			switch (envset.environmentType)
			{
			case EnvironmentSetter.EnvironmentEffectType.WATER:
			case EnvironmentSetter.EnvironmentEffectType.P_WATER:
				mode = EnvironmentalMode.WATER_SURFACE;
				break;
			case EnvironmentSetter.EnvironmentEffectType.MAGMA:
			case EnvironmentSetter.EnvironmentEffectType.P_MAGMA:
				mode = EnvironmentalMode.MAGMA_SURFACE;
				break;
			case EnvironmentSetter.EnvironmentEffectType.SNOW:
				mode = EnvironmentalMode.SNOW_SURFACE;
				break;
			case EnvironmentSetter.EnvironmentEffectType.CURRY:
				mode = EnvironmentalMode.CURRY_SURFACE;
				break;
			case EnvironmentSetter.EnvironmentEffectType.DEATH_BEAM:
				mode = EnvironmentalMode.DEATH_BEAM_SURFACE;
				break;
			case EnvironmentSetter.EnvironmentEffectType.GUS:
				mode = EnvironmentalMode.GUS_SURFACE;
				break;
			default:
				break;
			}
			break;
		case 2:	//液体の中
			switch (envset.environmentType)
			{
			case EnvironmentSetter.EnvironmentEffectType.WATER:
			case EnvironmentSetter.EnvironmentEffectType.P_WATER:
				mode = EnvironmentalMode.WATER;
				break;
			case EnvironmentSetter.EnvironmentEffectType.MAGMA:
			case EnvironmentSetter.EnvironmentEffectType.P_MAGMA:
				mode = EnvironmentalMode.MAGMA;
				break;
			case EnvironmentSetter.EnvironmentEffectType.SNOW:
				mode = EnvironmentalMode.SNOW;
				break;
			case EnvironmentSetter.EnvironmentEffectType.CURRY:
				mode = EnvironmentalMode.CURRY;
				break;
			case EnvironmentSetter.EnvironmentEffectType.DEATH_BEAM:
				mode = EnvironmentalMode.DEATH_BEAM;
				break;
			case EnvironmentSetter.EnvironmentEffectType.GUS:
				mode = EnvironmentalMode.GUS;
				break;
			default:
				break;
			}
			break;
		default:
			break;
		}
		return mode;
	}

	public Vector3 getActionPosition()
	{
		return actionPosition;
	}

	public void setActionPosition(ref Vector3 pos)
	{
		actionPosition = pos;
	}

	/// <summary>
	/// A value below 1 ends any hit stop at once. Otherwise the count is set to the value.
	/// Animations are paused only on entry, and only when no system stop is active, because in that
	/// case Farst has already saved and paused them.
	/// </summary>
	protected virtual void setHitStop(int hitVal)
	{
		hitstopValue = hitVal;
		hitstopCount = hitstopValue;

		if( hitVal < 1 )
		{
			removeHitStop();
		}
		else
		{
			// Saving each container's pause state first lets removeHitStop put back animations
			// that were already paused.
			if( hitstopFlg == false && flgStopMode == false )
			{
				hitstopFlg = true;

				for (int i = 0; i < numAnimes; i++)
				{
					SSContPauseFlg[i] = SSContainers[i].isAnimePause();
					//一旦ストップだけで再開は行わない
					SSContainers[i].pauseAnime(true);
				}
			}
		}
	}

	/// <summary>
	/// Restores the saved pause states only if this hit stop paused them, then clears the saved
	/// flags.
	/// </summary>
	protected virtual void removeHitStop()
	{
		if (hitstopFlg == true)
		{
			for (int i = 0; i < numAnimes; i++)
			{
				SSContainers[i].pauseAnime(SSContPauseFlg[i]);
				SSContPauseFlg[i] = false;
			}
		}
		hitstopFlg = false;
		hitstopCount = 0;
	}

	/// <summary>
	/// Counts down one frame per call and returns true while frames remain. hAdd alternates sign
	/// with a shrinking size: for value 4 the sequence is 1.5, -1.0, 0.5, then 0 as the stop ends.
	/// </summary>
	protected virtual bool hitStopAction()
	{
		if( hitstopFlg )
		{
			hitstopCount--;
			if (hitstopCount < 1)
			{
				removeHitStop();
				hAdd = 0.0f;
			}
			else
			{
				hAdd = 1.0f * 2.0f * hitstopCount / hitstopValue;
				if((hitstopCount%2) == 0)
				{
					hAdd *= -1.0f;
				}
			}
			return(hitstopCount > 0);
		}
		return false;
	}

	protected L2Base.L2System getL2System()
	{
		return sys;
	}

	protected L2SystemCore getL2Core()
	{
		return sysMain;
	}

	/// <summary>
	/// Returns the centre of the overlap of the two rectangles. For a = (0,0,10,10) and b =
	/// (5,5,10,10), the overlap spans 5..10 on both axes, giving (7.5, 7.5). If they do not
	/// overlap, the point lies between their facing edges.
	/// </summary>
	protected void getHitPosition(ref Rect a, ref Rect b, out Vector2 hit_pos)
	{
		float max_y;
		float min_y;
		float max_x;
		float min_x;

		if(a.yMax < b.yMax)
		{
			max_y = a.yMax;
		}
		else
		{
			max_y = b.yMax;
		}

		if(a.yMin > b.yMin)
		{
			min_y = a.yMin;
		}
		else
		{
			min_y = b.yMin;
		}

		if(a.xMax < b.xMax)
		{
			max_x = a.xMax;
		}
		else
		{
			max_x = b.xMax;
		}

		if(a.xMin > b.xMin)
		{
			min_x = a.xMin;
		}
		else
		{
			min_x = b.xMin;
		}

		hit_pos.x = (min_x + max_x)*0.5f;
		hit_pos.y = (min_y + max_y)*0.5f;
	}

	/// <summary>
	/// Lets the first phase run for a dead or paused character that the recovery object allows
	/// back, as long as it is not waiting. This is how Farst reaches the recovery handling.
	/// </summary>
	public override void skipFirst()
	{
		base.skipFirst();

		if( ( (eventActiveFlg & ( EVENT_FLG_DEAD | EVENT_FLG_PAUSE ) ) != 0 ) &&
			( recoveryObj.recoveryAction() == true ) && 
			( (eventActiveFlg & EVENT_FLG_WAIT)==0))
		{
			farstSkip = false;
		}
	}

	/* false : stop, true : continue*/
	public virtual bool MoveCharacterHitCallBack(ref L2Hit.HITRET data)
	{
		// A false return refuses the hit once the 16-entry buffer is full. Hits on this
		// character's own GameObject are refused too.
		if (hitElmList.Length <= hitResCount)
		{
			return false;
		}

		if (data.go == this.gameObject)
		{
			return false;
		}

		// Attacker hits against a defense element count as shield. Defender and shielding hits add
		// data.dmg to the damage or guard totals, while hit and shield totals count entries. Other
		// tactics are still stored, but with no response type written for that slot.
		switch (data.tac)
		{
		case L2Hit.L2HITTACTICS.ATTAKER:
			if ((data.element & L2Hit.HITELEMENT.DEFNSE) != 0)
			{
				totalShield++;
				hitElmList[hitResCount] = HitResponseType.SHIELD;
			}
			else
			{
				totalHit++;
				hitElmList[hitResCount] = HitResponseType.HIT;
			}
			break;
		case L2Hit.L2HITTACTICS.DEFENDER:
			totalDmg += data.dmg;
			hitElmList[hitResCount] = HitResponseType.DAMAGE;
			break;
		case L2Hit.L2HITTACTICS.SHIELDING:
			hitElmList[hitResCount] = HitResponseType.GUARD;
			totalGuard += data.dmg;
			break;
		default:
			break;
		}

		hitresList[hitResCount] = data;
		hitResCount++;
		somethingHit = true;

		return true;
	}

	/// <summary>
	/// Fills the shared hitbox from a packed flag byte. Bits 0x70 pick the side, 0x08 picks main or
	/// sub, 0x80 picks attack or defense/hit, and 0x07 picks the element. For example, 0x19 is an
	/// enemy sub-weapon attack with fire element and damage taken from the weapon power.
	/// </summary>
	public virtual void setHitContainerToTaskSystem(Rect hitRect , byte hit_flg, SpriteStudioContainer ss = null)
	{
		hitbox.hit = hitRect;
		hitbox.go = this.gameObject;
		if (ss != null)
		{
			hitbox.weapon_id = ss.AttackSerialId;
		}
		else
		{
			hitbox.weapon_id = hitWeaponId;
		}
		hitbox.dmg = 1;

		int body = bodyAttackPower;
		int weapon = weaponAttackPower;

		// A container that overrides power replaces each value only if its own value is zero or
		// more. Negative values keep the character's power.
		if( ss != null && ss.isPowerOverRide() == true )
		{
			body = (ss.bodyAttackPower<0)? bodyAttackPower : ss.bodyAttackPower;
			weapon = (ss.weaponAttackPower<0)? weaponAttackPower : ss.weaponAttackPower;
		}

		// Side values other than 0x00, 0x10 and 0x20 leave the flag empty.
		switch (hit_flg & 0x70)
		{
		case 0x00: //プレイヤー
			hitbox.flag = L2Hit.HITELEMENT.PLAYER;
			break;
		case 0x10: //エネミー
			hitbox.flag = L2Hit.HITELEMENT.ENEMY;
			break;
		case 0x20: //トラップ
			hitbox.flag = L2Hit.HITELEMENT.ENEMY | L2Hit.HITELEMENT.TRAP_DAMAGE;
			break;
		default:
			hitbox.flag = 0;
			break;
		}

		// Main attacks and weaponBodyMode sub attacks are tagged as the main weapon with
		// sys.getWeaponID(), replacing the container's serial id. The 0x80 variants carry no
		// damage beyond the default 1.
		switch (hit_flg & 0x08)
		{
		case 0x00: //メイン（メイン武具か攻撃判定か）
			switch (hit_flg & 0x80)
			{
			case 0x00://本体
				hitbox.flag |= L2Hit.HITELEMENT.ATTACK | L2Hit.HITELEMENT.MAIN_WEAPON;
				hitbox.dmg = body;
				hitbox.weapon_id = sys.getWeaponID();
				break;
			case 0x80:
				hitbox.flag |= L2Hit.HITELEMENT.HIT;
				break;
			default:
				break;
			}
			break;
		case 0x08:
			switch (hit_flg & 0x80)
			{
			case 0x00: //サブ（サブ武具か攻撃判定（シールド不可））
				if(weaponBodyMode == true)
				{
					hitbox.flag |= L2Hit.HITELEMENT.ATTACK | L2Hit.HITELEMENT.MAIN_WEAPON;
					hitbox.weapon_id = sys.getWeaponID();
				}
				else
				{
					hitbox.flag |= L2Hit.HITELEMENT.ATTACK | L2Hit.HITELEMENT.SUB_WEAPON;
				}
				hitbox.dmg = weapon ;
				break;
			case 0x80:
				hitbox.flag |= L2Hit.HITELEMENT.DEFNSE | L2Hit.HITELEMENT.SUB_WEAPON;
				break;
			default:
				break;
			}
			break;
		default:
			break;
		}

		// Only the exact values 1, 2 and 4 select an element. Combinations or 0 fall back to
		// normal.
		switch (hit_flg & 0x07)
		{
		case 0x01:
			hitbox.element = L2Hit.HITELEMENT.ATK_FIRE;
			break;
		case 0x02:
			hitbox.element = L2Hit.HITELEMENT.ATK_NORMAL;
			break;
		case 0x04:
			hitbox.element = L2Hit.HITELEMENT.ATK_THUNDER;
			break;
		default:
			hitbox.element = L2Hit.HITELEMENT.ATK_NORMAL;
			break;
		}
	}

	/// <summary>
	/// Skipped entirely while waiting, dead or out. The totals and buffer count are reset first, so
	/// a skipped frame reports no hits.
	/// </summary>
	public override void Hit()
	{
		totalDmg = 0;
		totalHit = 0;
		totalGuard = 0;
		totalShield = 0;
		hitResCount = 0;

		if( (eventActiveFlg & (EVENT_FLG_WAIT | EVENT_FLG_DEAD | EVENT_FLG_OUT) ) != 0 )
		{
			return;
		}

		int i;
        int hitAreaNum;
		int animeNum = numAnimes;
		Vector3 hScale;

		Vector3 pos;
		Vector2 size;
		
		int b = bodyAttackPower;
		int w = weaponAttackPower;
		bool hs;

		// Under a system stop, the hit areas are still registered but with zero body and weapon
		// power, unless a container overrides the power. The real values are restored after the
		// loop.
		if( sys.checkSysFlag((L2Base.SYSTEMFLAG)systemStopFlg) != 0 )
		{
			hs = true;

			bodyAttackPower = 0;
			weaponAttackPower = 0;
		}
		else
		{
			hs = false;
		}

		for (i = 0; i < animeNum; i++)
		{
			hScale = SSContainers[i].MyObject.transform.localScale;
			var hitDatas = SSContainers[i].getHitList();
			for (hitAreaNum = 0; hitAreaNum < SSContainers[i].NumHits; hitAreaNum++)
			{
				// Areas flagged 0xFF are skipped.
				if(hitDatas[hitAreaNum].hitflag != 0xFF)
				{
					SSContainers[i].getHitPartsParameterInFrame(hitAreaNum, out pos, out size);

					size.x *= hScale.x;
					size.y *= hScale.y;
					
					// The rect is centred on the part position with its size scaled by the
					// container's local scale. Position (10,20), size (4,6) and scale (2,1) give
					// the rect x 6, y 17, width 8, height 6.
					chHitRect.x = pos.x - size.x * 0.5f;
					chHitRect.y = pos.y - size.y * 0.5f;
					chHitRect.width = size.x;
					chHitRect.height = size.y;
				
					hitbox.vec.x = hitDatas[hitAreaNum].moveVec.x;
					hitbox.vec.y = hitDatas[hitAreaNum].moveVec.y;
					setHitContainerToTaskSystem(chHitRect, hitDatas[hitAreaNum].hitflag, SSContainers[i]);
					sys.setHitData(ref hitbox);
				}
			}
		}

		if( hs == true )
		{
			bodyAttackPower = b;
			weaponAttackPower = w;
		}

		// The hit-stop shake is applied straight to the transform, then cleared so it does not
		// build up across frames.
		if (hitstopFlg == true)
		{
			Vector3 wp = this.gameObject.transform.position;
			wp.x += hAdd;
			wp.y += vAdd;
			this.gameObject.transform.position = wp;
		}
		hAdd = 0.0f;
		vAdd = 0.0f;
	}

	/// <summary>
	/// actionPosition is snapped to pixel positions before the z sort offset is added, so the
	/// logical position itself is left unsnapped.
	/// </summary>
	protected virtual void setActionPositionToTransformPosition()
	{
		Vector3 pos = BGAbstractScrollController.fixVector3ToPixelPosition(ref actionPosition);

		pos.z += zDrawOffset;
		this.transform.position = pos;
	}

	/// <summary>
	/// Positive when the character is behind the scroll system's front z.
	/// </summary>
	public float getFrontZOffset()
	{
		return getL2Core().ScrollSystem.FrontZ - actionPosition.z;
	}

	public float _zOffSetValue
	{
		get
		{
			return zDrawOffset;
		}
	}

    /// <summary>
    /// Per-frame first phase. It returns true (keep the task) without acting until the scroller is
    /// ready, while waiting and alive, and during a system stop. It also handles recovery of dead
    /// or paused characters before calling ActionCharacterFarst.
    /// </summary>
    public override bool Farst()
    {
		totalDmg = 0;
		totalHit = 0;
		totalGuard = 0;
		totalShield = 0;
		hitResCount = 0;

		// Returning true here keeps the task alive without running any character logic until the
		// background scroller has been initialized.
		if( sysMain.isBGScrollerInited() == false )
		{
			return true;
		}

		if( numAnimes > 0 )
		{
			checkSpriteStudioRenderArea();
		}

		//events wait
		if( ( (eventActiveFlg & EVENT_FLG_WAIT )!=0 ) &&
			( (eventActiveFlg & EVENT_FLG_DEAD )==0 ) )
		{
			// Waiting characters return here unless they are dead, in which case they continue on
			// to the recovery check.
			return true;
		}

		bool flg = (!getL2Core().ScrollSystem.EventCameraModeFlag);

		// A system stop is ignored while the event camera mode is on.
		if (flg && (sys.checkSysFlag((L2Base.SYSTEMFLAG)systemStopFlg) != 0))
		{
			// States are saved only on the first stopped frame. Animation pause states are not
			// taken if a hit stop already saved them.
			if (flgStopMode == false)
			{
				flgStopMode = true;
				if( (eventActiveFlg & EVENT_FLG_WAIT ) == 0 )
				{
					if (hitstopFlg == false)
					{
						for (int i = 0; i < numAnimes; i++)
						{
							SSContPauseFlg[i] = SSContainers[i].isAnimePause();
						}
					}
					if( ptclControll == true )
					{
						for (int i = 0; i < ptclCnt; i++)
						{
							particlesPlayFlg[i] = mcParticles[i].isPlaying;
							particlesSpdList[i] = mcParticles[i].main.simulationSpeed;
							particlesActiveFlg[i].backUpActiveFlag();
						}
					}
				}
			}

			// Particles that were playing are frozen and animations paused on every stopped frame,
			// so anything restarted elsewhere is frozen again.
			if( ptclControll == true )
			{
				for (int i = 0; i < ptclCnt; i++)
				{
					if( particlesPlayFlg[i] == true )
					{
						ParticleSystem.MainModule m = mcParticles[i].main;
						m.simulationSpeed = 0.0f;
					}
				}
				exParticleStopper(true);
			}
			for (int i = 0; i < numAnimes; i++)
			{
				SSContainers[i].pauseAnime(true);
			}
			return true;
		}
		else
		{
			// On the first frame after a stop ends, the saved states come back, but only if the
			// character is not waiting. Particles that were not playing are stopped and cleared.
			if (flgStopMode == true)
			{
				flgStopMode = false;
			
				if( (eventActiveFlg & EVENT_FLG_WAIT ) == 0 )
				{
					if (hitstopFlg == false )
					{
						for (int i = 0; i < numAnimes; i++)
						{
							SSContainers[i].pauseAnime(SSContPauseFlg[i]);
						}
					}
					if( ptclControll == true )
					{
						for (int i = 0; i < ptclCnt; i++)
						{
							if( particlesPlayFlg[i] == true )
							{
								ParticleSystem.MainModule m = mcParticles[i].main;
								m.simulationSpeed = particlesSpdList[i];
							}
							else
							{
								mcParticles[i].Stop(true);
								mcParticles[i].Clear(true);
							}
						}
						exParticleStopper(false);
					}
				}
			}
		}

		// currentView is refreshed every frame, and the recovery and room checks below depend on
		// it.
		currentView = sysMain.ScrollSystem.getCurrentView();
		somethingHit = false;

		//復活エリアから外れた時の処理
		if( ( (eventActiveFlg & (EVENT_FLG_DEAD | EVENT_FLG_PAUSE ) ) != 0 ) )
		{
			// When recovery is allowed: in a scrolling room, the character is fully reset if the
			// current room is its own, and otherwise only DEAD is cleared. In a non-scrolling room
			// only DEAD is cleared. farstSkip follows the WAIT bit whenever DEAD is cleared.
			if( recoveryObj.recoveryAction()==true )
			{
				//Viewの水平方向Scrollの場合はRoomEqualsで判定しない
				if(currentView.Room.Scrolling)
				{
					if( currentView.Room.Equals(myView.Room) == false )
					{
						eventActiveFlg &= unchecked((byte)(~EVENT_FLG_DEAD));

						if( (eventActiveFlg & EVENT_FLG_WAIT ) != 0 )
						{
							farstSkip = true;
						}
						else
						{
							farstSkip = false;
						}
					}
					else
					{
						farstSkip = false;
						resetMoveCharacter(true);
					}
				}
				else
				{
					eventActiveFlg &= unchecked((byte)(~EVENT_FLG_DEAD));
					if( (eventActiveFlg & EVENT_FLG_WAIT ) != 0 )
					{
						farstSkip = true;
					}
					else
					{
						farstSkip = false;
					}
				}
			}
		}

		// Actions do not run while waiting or out, or when a view-bound character's room is not
		// current, unless the event camera is active.
		if( ( (eventActiveFlg & ( EVENT_FLG_WAIT | EVENT_FLG_OUT )) != 0 ) ||
			( (viewTaskFlag == true) && (flg == true) && 
			 ( (currentView == null) || ( currentView.Room.Equals(myView.Room) == false ) ) ) )
		{
			return true;
		}

		// Scene-positioned characters keep their own transform, so actionPosition is not written
		// back for them.
		if( ActionCharacterFarst() == true )
		{
			if( baseOnScenePosition == true )
			{
				return true;
			}

			setActionPositionToTransformPosition();
			return true;
		}

        return false;
    }

    /// <summary>
    /// Out characters return true without acting. The hit totals are cleared after
    /// ActionCharacterBack, so they cover a single frame.
    /// </summary>
    public override bool Back()
    {
		if( ( eventActiveFlg & EVENT_FLG_OUT ) != 0 )
		{
			return true;
		}

		bool ec = ActionCharacterBack();

		totalDmg = 0;
		totalHit = 0;
		totalGuard = 0;
		totalShield = 0;

		return ec;
	}

	/// <summary>
	/// Releases containers and references and unregisters the character using the same
	/// startAreaMode that chose its registration. Only the water and magma particle objects are
	/// destroyed; the landing, jump and turn references are only nulled.
	/// </summary>
	public override void Final()
	{
		int i;
		int beforeAnimeNum = numAnimes;

		for(i = 0; i < beforeAnimeNum; i++)
		{
			AnimeData[i] = null;
		}

		for(i = 0; i < beforeAnimeNum; i++)
		{
			SSContainers[i].destroySSData();
			SSContainers[i] = null;
		}

		hitresList = null;
		recoveryObj = null;

		switch (startAreaMode)
		{
		case ActionstartAreaMode.VIEW:
			myView.removeEventFromView(this);
			break;
		case ActionstartAreaMode.ANYWHERE:
		default:
			sysMain.ScrollSystem.roomSetter.deleteFieldEvent(this);
			break;
		}

		sys = null;
		sysMain = null;
		myView = null;
		currentView = null;

		jumpParticle = null;
		turnParticle = null;
		landingParticle = null;
		// The water and magma particle objects are destroyed outright, not just dereferenced.
		if( waterParticle != null )
		{
			Destroy(waterParticle.gameObject);
			waterParticle = null;
		}
		if( magmaParticle != null )
		{
			Destroy(magmaParticle.gameObject);
			magmaParticle = null;
		}
	}

	/// <summary>
	/// One shared buffer serves every static particle helper. Each call overwrites it, and at most
	/// 1024 particles per system are read or written.
	/// </summary>
	private static ParticleSystem.Particle[] subParticleBuffer = new ParticleSystem.Particle[1024];

	/// <summary>
	/// Offsets every live particle by addPos in x and y and returns how many were moved. Nothing is
	/// written when the system has none.
	/// </summary>
	public static int addParticlePos(ref ParticleSystem psys, ref Vector2 addPos)
	{
		Vector3 wrkVc;
		int psNum = psys.GetParticles(subParticleBuffer);
		if( psNum > 0 )
		{
			for(int i = 0; i < psNum; i++ )
			{
				wrkVc = subParticleBuffer[i].position;
				wrkVc.x += addPos.x;
				wrkVc.y += addPos.y;
				subParticleBuffer[i].position = wrkVc;
			}
			psys.SetParticles(subParticleBuffer, psNum);
		}
		return psNum;
	}

	/// <summary>
	/// Rotates each particle's position by rad about the origin of the particle coordinates and
	/// adds the same angle, in degrees, to its own rotation. The system's transform is then turned
	/// by that angle about Vector3.back. For rad = PI/2, a particle at (1,0) moves to about (0,1)
	/// and gains 90 degrees.
	/// </summary>
	public static int rotateParticle(ref ParticleSystem psys, float rad)
	{
		Vector3 wrkVc;
		float rot;
		float wrkx,wrky;

		int psNum = psys.GetParticles(subParticleBuffer);
		if( psNum > 0 )
		{
			for(int i = 0; i < psNum; i++ )
			{
				wrkVc = subParticleBuffer[i].position;

				// wrky holds the particle's distance from the origin, which the rotation keeps
				// unchanged.
				wrky = Mathf.Sqrt(wrkVc.x * wrkVc.x + wrkVc.y * wrkVc.y);
				rot = Mathf.Atan2(wrkVc.y, wrkVc.x) + rad;
				wrkVc.x =  wrky * Mathf.Cos(rot);
				wrkVc.y =  wrky * Mathf.Sin(rot);

				subParticleBuffer[i].position = wrkVc;

				wrkx = subParticleBuffer[i].rotation;
				wrkx += rad * 180 / Mathf.PI;	//Rad to Deg
				subParticleBuffer[i].rotation = wrkx;
			}
			psys.SetParticles(subParticleBuffer, psNum);
			// The transform is rotated only when at least one particle exists.
			wrkx = rad * 180 / Mathf.PI;
			psys.transform.localRotation *= Quaternion.AngleAxis(wrkx,Vector3.back);
		}
		return psNum;
	}

	/// <summary>
	/// Finds the live particle furthest in one direction: 0 for the highest y, 1 for the largest x,
	/// and any unlisted value for the smallest x. Its position is written to ptclPos.
	/// </summary>
	public static void getLimitParticlePosition(ref ParticleSystem psys, byte dir, out Vector3 ptclPos)
	{
		int index;
		float limit;

		int bufNum = 0;
		int psNum = psys.GetParticles(subParticleBuffer);
		switch(dir)
		{
		case 0:	//top
			limit = subParticleBuffer[0].position.y;
			for(index = 1;index < psNum;index++)
			{
				if( subParticleBuffer[index].position.y > limit )
				{
					bufNum = index;
					limit = subParticleBuffer[index].position.y;
				}
			}
			break;
		case 1:	//right
			limit = subParticleBuffer[0].position.x;
			for(index = 1;index < psNum;index++)
			{
				if( subParticleBuffer[index].position.x > limit )
				{
					bufNum = index;
					limit = subParticleBuffer[index].position.x;
				}
			}
			break;
		case 2:	//right-top
			limit = subParticleBuffer[0].position.y;
			for(index = 1;index < psNum;index++)
			{
				if( subParticleBuffer[index].position.x > limit )
				{
					bufNum = index;
					limit = subParticleBuffer[index].position.x;
				}
			}
			break;
		default:	//left
			limit = subParticleBuffer[0].position.x;
			for(index = 1;index < psNum;index++)
			{
				if( subParticleBuffer[index].position.x < limit )
				{
					bufNum = index;
					limit = subParticleBuffer[index].position.x;
				}
			}
			break;
		}

		// bufNum stays 0 when there are fewer than two particles, so the result then comes from
		// the buffer's first slot.
		ptclPos.x = subParticleBuffer[bufNum].position.x;
		ptclPos.y = subParticleBuffer[bufNum].position.y;
		ptclPos.z = subParticleBuffer[bufNum].position.z;
	}

	/// <summary>
	/// Returns the z of the start position, not the current actionPosition.
	/// </summary>
	public float getObjectZValue()
	{
		return startPosition.z;
	}

	/// <summary>
	/// Shared by all characters. initCharacterRandomSeed resets it and getRandom advances it.
	/// </summary>
	protected static int rndSeed;

	protected void playSE(int seNo, float vol = 1.0f, float pitch = 1.0f)
	{
		playSE(gameObject, seNo, vol, pitch);
	}

	protected void playSE(GameObject baseObj, int seNo, float vol = 1.0f, float pitch = 1.0f)
	{
		// The returned channel is handed straight to releaseGameObjectFromPlayer, and the channel
		// number is not kept.
		int ch = sysMain.seManager.playSE(baseObj, seNo, vol, pitch);
		sysMain.seManager.releaseGameObjectFromPlayer(ch);
	}

	/// <summary>
	/// The same fade value is used for both axes.
	/// </summary>
	protected void setScreenShakeOrder(float xShake = 0.0f, float yShake = 0.0f, float fadeVal = 0.7f)
	{
		Vector2 mpow;
		mpow.x = xShake;
		mpow.y = yShake;

		Vector2 fval;
		fval.x = fval.y = fadeVal;

		sysMain.screenController.setScreenShake(ref mpow, ref fval);
	}

	protected void setXShakeOrder(float xShake, float fadeVal = 0.7f)
	{
		setScreenShakeOrder(xShake, 0.0f, fadeVal);
	}

	protected void setYShakeOrder(float yShake, float fadeVal = 0.7f)
	{
		setScreenShakeOrder(0.0f, yShake, fadeVal);
	}

}	//MoveCharacterBase

}	//namespace L2MobTask
