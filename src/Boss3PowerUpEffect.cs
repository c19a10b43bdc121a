/*
 * An Animator and particle effect freezes while the system flag in myStopFlg is set and resumes
 * when the flag clears. Speeds change only on the transition that nowStop tracks.
 * setLastBossObject starts the "guardianCall" clip, tells the boss, and sets fz to 1. After that,
 * ActionCharacterFarst returns false once the clip has played through.
 */
using UnityEngine;
using L2MobTask;
using L2Base;

public class Boss3PowerUpEffect : MoveCharacterBase {

	private Animator		myAnimator;
	private LastBoss3		lastboss;
	private uint			myStopFlg;
	private bool			nowStop;

	public override bool	ActionCharacterFarst()
	{
		if ( sys.checkSysFlag((SYSTEMFLAG)myStopFlg) == 0 )
		{
			if ( nowStop )
			{
				myAnimator.speed = 1.0f;
				for( int i=0; i<ptclCnt; i++ )
				{
					ParticleSystem.MainModule	m = mcParticles[i].main;
					m.simulationSpeed = 1.0f;
				}
				nowStop = false;
			}
		}
		else if ( !nowStop )
		{
			myAnimator.speed = 0;
			for( int i=0; i<ptclCnt; i++ )
			{
				ParticleSystem.MainModule	m = mcParticles[i].main;
				m.simulationSpeed = 0.0f;
			}
			nowStop = true;
		}
		
		switch( fz )
		{
		case 0:
			break;
		case 1:
			// normalizedTime reaches 1.0 at the end of one pass of the layer-0 state.
			AnimatorStateInfo	ast = myAnimator.GetCurrentAnimatorStateInfo(0);
			if ( ast.normalizedTime >= 1.0f )
			{
				return false;
			}
			break;
		}

		return true;
	}
	 
	public override void Init()
	{
		myStopFlg = 0x10418;
		systemStopFlg = 0;
		myAnimator = this.gameObject.GetComponent<Animator>();
		fz = 0;
		if ( sys.getTaskRuningMode() == false )
		{
			resetActionCharacter(false);
		}
		renderCheckSkip = true;
		nowStop = false;
	}

	public void	setLastBossObject(LastBoss3 lb3)
	{
		lastboss = lb3;
		myAnimator.Play("guardianCall");
		lastboss.setBoss3PowerUp();
		fz = 1;
	}
	
	public override void	resetActionCharacter( bool total_reset )
	{
	}
	
	/// <summary>
	/// This override is empty, so the rectangle and flag are discarded.
	/// </summary>
	public override void	setHitContainerToTaskSystem( Rect hitRect, byte hit_flg, SpriteStudioContainer ss = null )
	{
	}
	
	public override bool ActionCharacterBack()
	{
		return true;
	}
	
	public override void Final()
	{
		myAnimator = null;

		base.Final();
	}
	
	
	/// <summary>
	/// These handlers have empty bodies, so any call to them, including from animation events, does
	/// nothing.
	/// </summary>
	public void setSeVol( AnimationEvent anmEv )
	{
	}
	
	public void playSE( string seName )
	{
	}

	public void stopSE( string seName )
	{
	}

	public void fadeinSe( AnimationEvent anmEv )
	{
	}

	public void fadeoutSe( AnimationEvent anmEv )
	{
	}

	public void stopAllSe()
	{
	}

}
