/*
 * Runs the shared side of a shop conversation driven by the system object `sys`. setCallBacks
 * registers this object's handlers with `sys` and resets the per-talk state, and resetCallBacks
 * unregisters them all. getAnimator creates the main, sub and optional character animation
 * objects, and delAnimeObject removes them again. Script events then reach animeCallBack,
 * animePlayerCallBack and animeFlagCallBack, which play clips and record follow-up settings.
 * onTalkMess turns key input into the text step shown in maintext.
 */
using UnityEngine;
using TMPro;

using L2Base;
using L2Task;
using GarvoZa;
using L2Menu;

public abstract class ShopTask : L2TaskSystemBase
{
    public GameObject[] playerPrefab;
    protected GameObject[] playerObject;
	protected bool getPlayerPrefab_flag;

	protected string talkbuff;
	protected TextMeshProUGUI maintext;
	protected int talknum;
	protected bool dontkey;

	protected int sta;
	protected int sta_bk;

	protected string sheet_name;

	protected GameObject ani_Main;
	protected GameObject ani_Sub;
	protected GameObject ani_Char;

	protected Animator anim;	

	protected Animator main_anim;		
	protected Animator sub_anim;
	protected Animator charanim;
	protected bool animbase_flag;
	protected bool anim_flag;
	protected bool animchar_flag;

	protected string anim_name;
	protected int anim_count;
	protected string anim_next;

	protected Transform mainp;
	protected Transform subp;

	protected string animp_name;
	protected int animp_count;
	protected string animp_next;

	protected string fminanim;
	protected string fsubanim;
	protected string fcanim;
	protected int[] analyzebuff = new int[50];
	protected Vector3 allone = new Vector3(1.0f,1.0f,1.0f);

	protected bool master_flag;
	protected bool endFlag;

	protected bool panime_wait_flag;
	protected bool banime_wait_flag;

	protected string panime_next_name;
	protected string banime_next_name;

	protected BUNSYOEMON bunsyoubuff = new BUNSYOEMON(10);
	protected int bunsyoubuff_count;
	protected bool isinfobar;
	public abstract void initShop(int bgmNo=-1);
	public abstract void endTalk();
	public abstract void setOption(string sheetname,GameObject anime_main,GameObject anime_sub,GameObject anime_char);
	
	/// <summary>
	/// Creates one hidden copy of each player prefab under the system's transform, so getAnimator
	/// can later pick one by clothes number. This must run before getAnimator takes its
	/// null-character path.
	/// </summary>
	protected void getPlayerPrefab(L2System l2sys)
	{
		playerObject = new GameObject[this.playerPrefab.Length];
		for (int i = 0; i < this.playerPrefab.Length; i++){
			playerObject[i] = Instantiate(this.playerPrefab[i]) as GameObject;
			playerObject[i].transform.SetParent(l2sys.transform);
			playerObject[i].SetActive(false);
		}
		this.getPlayerPrefab_flag = false;
	}
	
	/// <summary>
	/// Every handler set here is cleared by resetCallBacks. The reset flags and names below start
	/// each talk with no pending wait or next animation.
	/// </summary>
	protected void setCallBacks()
	{
		sys.setMojiPageCallBack(this.pageCallBack);
		sys.setMojiAnimeCallBack(this.animeCallBack);
		sys.setMojiAnimePlayerCallBack(this.animePlayerCallBack);
		sys.setMojiExitCallBack(this.exitCallBack);
		sys.setOutCallBack(this.outCallBack);
		sys.setDontBunsyou(this.outCallBack);
		sys.setBranch2CallBack(this.branch2);
		sys.setBranch3CallBack(this.branch3);
		sys.setNoCharCallBack(this.setNoCharCallBack);
		sys.setTakeCallBack(this.takeCallBack);
		sys.setMojiItemCallBack(this.itemCallBack);
		sys.setRandCallBack(this.randCallBack);
		sys.setAnimeFlagCallBack(this.animeFlagCallBack);
		endFlag=false;
		banime_wait_flag=false;
		banime_next_name=null;
		panime_wait_flag=false;
		panime_next_name=null;
		bunsyoubuff_count=0;

		isinfobar=false;
		sys.clearBunsyouBuff(ref bunsyoubuff);
	}
	
	protected void resetCallBacks()
	{
		sys.setMojiPageCallBack(null);
		sys.setMojiAnimeCallBack(null);
		sys.setMojiAnimePlayerCallBack(null);
		sys.setMojiExitCallBack(null);
		sys.setOutCallBack(null);
		sys.setDontBunsyou(null);
		sys.setBranch2CallBack(null);
		sys.setBranch3CallBack(null);
		sys.setNoCharCallBack(null);
		sys.setTakeCallBack(null);
		sys.setMojiItemCallBack(null);
		sys.setRandCallBack(null);		
		sys.setAnimeFlagCallBack(null);
	}

	/// <summary>
	/// A character taken from the pooled player objects is only cleared, not destroyed, so the pool
	/// can be reused.
	/// </summary>
	protected void delAnimeObject()
	{
		if(ani_Main != null)
		{
			Destroy(ani_Main);
			ani_Main = null;
		}
		if(ani_Sub != null)
		{
			Destroy(ani_Sub);
			ani_Sub = null;
		}
		if(ani_Char != null)
		{
			if(getPlayerPrefab_flag == true)
			{
				setPlayerObjectisActive(false);
				ani_Char = null;
			}
			else
			{
				Destroy(ani_Char);
				ani_Char = null;
			}
			getPlayerPrefab_flag = false;
		}
	}

	void setPlayerObjectisActive(bool flag)
	{
		for (int i = 0; i < this.playerPrefab.Length; i++)
			playerObject[i].SetActive(false);
	}

	/// <summary>
	/// dontkey starts false, so an OK key still held from an earlier screen cannot skip text.
	/// dontkey becomes true once OK is released or cancel is pressed. After that, a fresh OK or
	/// cancel press sends -1 to getNumMoji. The num that getNumMoji writes back is returned.
	/// </summary>
	protected int onTalkMess(int num)
	{
		if(dontkey){
			if( sys.getL2Keys(L2KEYS.ok,KEYSTATE.DOWN) ||
					sys.getL2Keys(L2KEYS.cancel,KEYSTATE.DOWN))
			{
				num = -1;
			}
		}
		else
		{
			if(sys.getL2Keys(L2KEYS.ok,KEYSTATE.NORMAL) == false ||
					sys.getL2Keys(L2KEYS.cancel,KEYSTATE.DOWN))
			{
				dontkey = true;
			}
		}

		maintext.text = sys.getNumMoji(this.talkbuff,ref analyzebuff, ref num);
		return num;
	}

	/// <summary>
	/// The main and sub objects are always created. A character is added only when SHOPINGATE is
	/// nonzero.
	/// </summary>
	protected void getAnimator(GameObject anime_main, GameObject anime_sub, GameObject anime_char)
	{
		ani_Main = Instantiate(anime_main) as GameObject;
		main_anim = ani_Main.GetComponent<Animator>();
		ani_Sub = Instantiate(anime_sub) as GameObject;
		sub_anim = ani_Sub.GetComponent<Animator>();
		
		if(sys.getSysFlag(SYSTEMFLAG.SHOPINGATE) != 0)
		{
			if(anime_char != null)
			{
				ani_Char = Instantiate(anime_char) as GameObject;			
				charanim = ani_Char.GetComponent<Animator>();
				getPlayerPrefab_flag = false;
			}
			else
			{
				// With no character prefab given, the pooled player object for the current clothes
				// number is used. getPlayerPrefab_flag records this so delAnimeObject hides it
				// instead of destroying it.
				int clothesno = sys.getNowClothesNo();
				playerObject[clothesno].SetActive(true);
				ani_Char = playerObject[clothesno];
				charanim = ani_Char.GetComponent<Animator>();
				getPlayerPrefab_flag = true;
			}

		}
	}


	/// <summary>
	/// A null or empty id plays nothing and leaves animbase_flag unchanged.
	/// </summary>
	protected void setAnimeBase(string id)
	{
		if(id!=null&& id!=string.Empty)
		{
			animbase_flag=true;
			anim.Play(id,0,0);
		}
	}

	/// <summary>
	/// anim_name is stored even when id is empty. Play on layer 0 at normalized time 0 restarts the
	/// clip, and the main and sub animators use the same state name. Because the wait flag and next
	/// name are cleared here, animeFlagCallBack settings for the main animation only last if they
	/// arrive after this call.
	/// </summary>
	protected void setAnime(string id)
	{
		anim_name = id;
		if(id!=null && id!=string.Empty)
		{
			anim_flag=true;
			main_anim.Play(id,0,0);
			sub_anim.Play(id,0,0);
		}
		banime_wait_flag = false;
		banime_next_name=null;

	}

	/// <summary>
	/// When SHOPINGATE is zero, nothing plays and animp_name is not updated, but the player wait
	/// settings are still cleared.
	/// </summary>
	protected void setAnimePlayer(string id)
	{
		if(sys.getSysFlag(SYSTEMFLAG.SHOPINGATE) != 0)
		{
			animp_name = id;
			if(id!=null && id!=string.Empty && charanim != null)
			{
				animchar_flag=true;
				charanim.Play(id,0,0);
			}
		}
		panime_wait_flag=false;
		panime_next_name=null;
	}
	
	
	public virtual bool setMess(string mess)
	{
		return false;
	}
	
	public virtual bool pageCallBack(string id)
	{
		return true;
	}

	/// <summary>
	/// Stores the loop count and next name before playing, so setAnime sees the new values. The
	/// method always returns true.
	/// </summary>
	public bool animeCallBack(string name,int loop,string next)
	{
		anim_count = loop;
		anim_next = next;
		setAnime(name);
		return true;
	}
	
	public bool animePlayerCallBack(string name,int loop,string next)
	{
		animp_count = loop;
		animp_next = next;
		setAnimePlayer(name);
		return true;
	}
	
	public virtual bool exitCallBack()
	{
		return true;
	}

	public virtual bool outCallBack()
	{
		return true;
	}
	
	public virtual bool nobuCallBack()
	{
		return true;
	}

	public virtual bool branch2(string sheet,string mess1,string mess2,string jump1,string jump2)
	{
		return true;
	}

	public virtual bool branch3(string sheet,string mess1,string mess2,string mess3,string jump1,string jump2,string jump3)
	{
		return true;
	}

	public virtual bool setNoCharCallBack()
	{

		return true;
	}

	public virtual bool takeCallBack(string itemid,string sheet)
	{
		return true;
	}

	public virtual bool itemCallBack(string tab,string name,int vale,int num)
	{
		return true;
	}

	public virtual bool randCallBack(string sheet,string stid,string endid)
	{
		return true;
	}

	/// <summary>
	/// The first argument selects a setting and meta holds its value. For "player" and "main", only
	/// a meta of "nowait" sets a wait flag. "mfanim" sets both the main and sub names, while
	/// "sfanim" sets only the sub name. Unmatched keys are ignored.
	/// </summary>
	public bool animeFlagCallBack(string nowait,string meta)
	{
		switch(nowait)
		{
			case "player":
				switch(meta)
				{
					case "nowait":
						panime_wait_flag=true;
						break;
				}
				break;
			case "pnext":
				panime_next_name = meta;
				break;
			case "main":
				switch(meta)
				{
					case "nowait":
						banime_wait_flag = true;
						break;					
				}
				break;
			case "mnext":
				banime_next_name = meta;
			break;
			case "mfanim":
				fminanim = meta;
				fsubanim = meta;
			break;
			case "sfanim":
				fsubanim = meta;
			break;			
			case "cfanim":
				fcanim = meta;
			break;			
		}
		return true;
	}
};
