/*
 * Shows a boss name banner on a canvas loaded from resources and hides it once its opening
 * animation has played through. Start registers the object with the system as a task, and Init
 * builds the canvas, ties it to the main camera and leaves it hidden. startDrawBossName fills in
 * the name and restarts the animation, and Farst then polls each frame until the animation ends.
 * While the system's menu flag is set, Farst freezes the animator and pushes the panel far back on
 * z, then restores both when the menu closes.
 */
using L2Base;
using L2Task;
using GarvoZa;

using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BossNameObject : L2TaskSystemBase
{
	/// <summary>
	/// 0 means the banner is idle or hidden; 1 means it is showing and Farst is waiting for the
	/// animation to end.
	/// </summary>
	private int sta;

	private BookIDConvData bookobj;
	private GameObject bossnameobj;
	private GameObject moveobject;
	private TextMeshProUGUI name_text;

	private Animator name_anime;

	//メニュー開いてる場合は表示しない
	private bool menuopen;
	private Vector3 buffposition;

	public BossNameObject()
    {
    }

	void Start()
    {
		this.getAndSetL2System();
		sys.setTask(this,-1,true);
    }
    public override void Init()
    {
		this.sta=0;
		this.bossnameobj = Instantiate(Resources.Load("Draderia/bossnameCanvas"),Vector3.zero,Quaternion.identity) as GameObject;
		this.bossnameobj.transform.SetParent(sys.transform);
		this.bookobj = this.gameObject.GetComponent<BookIDConvData>();
		// BookIDConvData is fetched from this same GameObject, so this moves this task's own
		// object under the system object.
		this.bookobj.transform.SetParent(sys.transform);
		this.moveobject = this.bossnameobj.transform.Find("moveobj").gameObject;
		this.name_anime = this.moveobject.transform.Find("bossName").GetComponent<Animator>();
		this.name_text = this.moveobject.transform.Find("bossName").transform.Find("bossName").GetComponent<TextMeshProUGUI>();
		Vector3 localpos=this.moveobject.GetComponent<RectTransform>().localPosition;
		// 1500 is the resting depth of the panel, and Farst writes the same value back when the
		// menu closes.
		localpos.z=1500.0f;
		this.moveobject.GetComponent<RectTransform>().localPosition=localpos;
		this.bossnameobj.GetComponent<Canvas>().worldCamera = this.sys.getL2SystemCore().mainCamera;
		this.bossnameobj.GetComponent<Canvas>().renderMode = RenderMode.ScreenSpaceCamera;
		this.bossnameobj.GetComponent<Canvas>().planeDistance=0.0f;

		this.menuopen=false;

		this.bossnameobj.SetActive(false);
	}

	//gameStop時用
	public void stopBossNameCanvas()
	{
		if(this.sta != 0)
		{
			this.bossnameobj.SetActive(false);
			this.sta=0;
		}
	}

	public void startDrawBossName(int monsID)
    {
		// The monster ID picks both the sheet name and the ID name that sys.getMojiText uses to
		// look up the displayed text.
		this.name_text.text = sys.getMojiText(false,this.bookobj.GetSheetName(monsID),this.bookobj.GetIdName(monsID),mojiScriptType.moblib);
		this.bossnameobj.SetActive(true);
		name_anime.Play("bossNameOpen",0,0.0f);
		sta=1;
	}

	public override bool Farst()
    {
		if(menuopen == true)
		{
			if(sys.getSysFlag(SYSTEMFLAG.MENUOPEN) == 0)
			{
				menuopen=false;

				name_anime.speed=1.0f;

				this.buffposition.z=1500.0f;
				this.moveobject.transform.localPosition=buffposition;
			}
		}else
		{
			if(sys.getSysFlag(SYSTEMFLAG.MENUOPEN) != 0)
			{
				menuopen = true;

				// With speed 0, normalizedTime stays below 1, so the banner is not hidden while
				// the menu stays open.
				this.name_anime.speed=0.0f;

				this.buffposition=this.moveobject.transform.localPosition;
				this.buffposition.z=-10000.0f;
				this.moveobject.transform.localPosition=buffposition;
			}
		}

		switch(sta)
		{
		case 0:
			break;
		case 1:
			// normalizedTime reaches 1 after one full play of the current state on layer 0.
			if(name_anime.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0f)
			{
				this.bossnameobj.SetActive(false);
				this.sta=0;
			}
			break;
		}
		return true;
    }
    public override bool Back()
    {
		return true;
    }
    public override void Hit()
    {

    }
    public override void Final()
    {

    }
    public override void pause(int level)
    {

    }
}
