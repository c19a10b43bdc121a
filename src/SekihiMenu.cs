/*
 * Builds and runs a panel that shows one scripted text entry with optional race and place marks
 * and a background image, driven by a small state machine in Farst. setSekihiMenu is called once
 * to instantiate the canvas, look up its child objects, hide it and hand this task to sys.
 * setUpSekihi then fills the panel, raises the menu-open and slide-block flags and sets sta to 1.
 * Farst waits for the menu draw callback, then reacts to the use key by opening bunsyouemon with
 * bunsyoubuff and parking until bunsyouCB restores the state, or to the cancel key by closing.
 * bunsyoubuff gathers sheet, id, scene, view, place, race and background names along the way.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using L2Base;
using L2Menu;
using GarvoZa;
using L2Task;
using L2Sys;
using L2Sys.L2SCCR;

public class SekihiMenu : L2TaskSystemBase{
	/// <summary>
	/// State for Farst: 0 idle, 1 waiting for the menu draw callback, 10 taking input, 2 clearing
	/// flags after closing, 300 parked while bunsyouemon is open.
	/// </summary>
	private int sta;
	/// <summary>
	/// State that bunsyouCB returns to; it is set only in state 10, so it is 10 there.
	/// </summary>
	private int sta_bk;
	private MenuSystem mss;
	private SpriteRenderer placesp;
	private SpriteRenderer racesp;
	private RawImage rawsp;
	private SpriteRenderer bgsp;
	private TextMeshProUGUI maintext;
	private TextMeshProUGUI raceText;
	private int zettaiwait;
	protected BUNSYOEMON bunsyoubuff = new BUNSYOEMON(10);
	private GameObject sekihiobj;
	private GameObject sekihiobj_base;
	private GameObject helpbar;
	protected int bunsyoubuff_count;
	protected bool isinfobar;
	private bool fontcolor;
	/// <summary>
	/// Set by bunsyouCB so the next Back call sets MSLIDEBLOCK again, once.
	/// </summary>
	private bool slideblock;
	private GameObject helpbar1;
	private GameObject helpbar2;

	public SekihiMenu(){
	}

	/// <summary>
	/// Passed to sys as the dontColorFont callback in setUpSekihi; it clears fontcolor and always
	/// returns true.
	/// </summary>
	public bool isFontColor(){
		fontcolor = false;
		return true;
	}

	public void setSekihiMenu(L2System l2sys,MenuSystem ms){
		sys = l2sys;
		sta = 0;
		mss = ms;
		sekihiobj_base = (GameObject)Instantiate(Resources.Load("Draderia/scanCanvas2"),Vector3.zero,Quaternion.identity);
		Canvas cv = sekihiobj_base.GetComponent<Canvas>();
		cv.worldCamera = mss.getMenuCamera();
		sekihiobj = sekihiobj_base.transform.Find("moveobj").gameObject;
		Vector3 vec = sekihiobj.transform.localPosition;
		// Only the moving child is pushed to z = 600; the canvas root stays at the origin.
		vec.z = 600;
		sekihiobj.transform.localPosition = vec;
		helpbar = sekihiobj.transform.Find("helpBar").gameObject;
		sekihiobj_base.GetComponent<Canvas>().sortingOrder = 0;
		rawsp = sekihiobj.transform.Find("RawImage").GetComponent<RawImage>();
		placesp = sekihiobj.transform.Find("place_mark").GetComponent<SpriteRenderer>();
		racesp = sekihiobj.transform.Find("race_mark").GetComponent<SpriteRenderer>();
		bgsp = sekihiobj.transform.Find("sekihi_bg").GetComponent<SpriteRenderer>();
		maintext = sekihiobj.transform.Find("TextArea").GetComponent<TextMeshProUGUI>();
		raceText = sekihiobj.transform.Find("raceText").GetComponent<TextMeshProUGUI>();
		helpbar1 = sekihiobj.transform.Find("helpBar").transform.Find("HelpText1").gameObject;
		helpbar2 = sekihiobj.transform.Find("helpBar").transform.Find("HelpText2").gameObject;
		// Kept under the system's object and hidden until setUpSekihi shows it.
		sekihiobj_base.transform.SetParent(((MonoBehaviour)sys).transform);
		sekihiobj.SetActive(false);
		sys.setTask(this,5,true);
	}
	/// <summary>
	/// An exception from the script line is printed and turned into false; setUpSekihi ignores the
	/// result, so the text is still loaded.
	/// </summary>
	private bool script_run(int sheet_no,int id_no){
		string buff = "";
		string buff2 = "";
		try{
			sys.runScriptLine(sys.getMojiScriptData(sheet_no,id_no,sys.getMojiScript(GarvoZa.mojiScriptType.sekihi)),sheet_no,id_no,ref buff,ref buff2);
		}catch(System.Exception){
			print("石碑クリプトエラー");
			return false;
		}
		return true;
	}
	public void setUpSekihi(bool color_f,int sheet_no,int line_no,string langage,int raceno,int placeno,Texture BG){
		sys.setDontColorCallBack(new dontColorFont(this.isFontColor));
		// With a negative sheet or line, a fixed message replaces the text and bunsyoubuff is not
		// refreshed, but the panel still opens below.
		if(sheet_no < 0 || line_no < 0){
			maintext.text  = "\u3000！\u3000不正なデータ指定です\u3000";
		}else{
			fontcolor = true;
			isinfobar = false;
			// The buffer is cleared and given the current scene and view before the script runs.
			sys.clearBunsyouBuff(ref bunsyoubuff);
			bunsyoubuff.id = 0;
			bunsyoubuff.field_no = sys.getL2SystemCore().SceaneNo;
			bunsyoubuff.view_sheet_name = sys.getL2SystemCore().ScrollSystem.roomSetter.viewNameSheet;
			bunsyoubuff.view_id = sys.getL2SystemCore().ScrollSystem.getCurrentView().viewNameId;
			script_run(sheet_no,line_no);
			maintext.text = sys.getMojiText(fontcolor,sheet_no,line_no,langage,sys.getMojiScript(GarvoZa.mojiScriptType.sekihi));
			bunsyoubuff.main_sheet = sys.mojiNoToSheetName(sheet_no,sys.getMojiScript(GarvoZa.mojiScriptType.sekihi));
			bunsyoubuff.main_id = sys.mojiIdNoToIdName(sheet_no,line_no,sys.getMojiScript(GarvoZa.mojiScriptType.sekihi));
			setSimbol(raceno);
			setPlace(placeno);
			// With no background the image is hidden and bg_name keeps its cleared value.
			if(BG != null){
				rawsp.texture = BG;
				rawsp.enabled = true;
				bunsyoubuff.bg_name = BG.name;
			}else{
				rawsp.enabled = false;
			}
		}
		sta = 1;
		sekihiobj.SetActive(true);
		sys.setSysFlag(L2Base.SYSTEMFLAG.MENUOPEN);
		slideblock = false;
		sys.setSysFlag(L2Base.SYSTEMFLAG.MSLIDEBLOCK);
		helpbar.SetActive(true);
		sys.getL2SystemCore().setMenuCameraActive(true);
		// The race mark and its text appear only when the racemarkset flag is on, and mousemode
		// picks which help text is shown.
		if(sys.getSoftLive(sys.isNowSoftSet())[(int)SofrLiveFlag.racemarkset]){
			racesp.enabled = true;
			raceText.enabled = true;
		}else{
			racesp.enabled = false;
			raceText.enabled = false;
		}
		if(sys.getSoftLive(sys.isNowSoftSet())[(int)SofrLiveFlag.mousemode]){
			helpbar1.SetActive(false);
			helpbar2.SetActive(true);
		}else{
			helpbar1.SetActive(true);
			helpbar2.SetActive(false);
		}
	}
	private void setPlace(int placeno){
		// A negative number clears the sprite; otherwise, for example, 3 loads the sprite named
		// "place_mark_3", and that name is also stored in bunsyoubuff.
		if(placeno < 0){
			placesp.sprite = null;
		}else{
			placesp.sprite = L2Math.Load("Textures/tablet/place_mark",fieldNoToPlaceName(placeno));
		}
	}
	private void setSimbol(int raceno){
		if(raceno < 0){
			racesp.sprite = null;
			raceText.text = "";
		}else if(sys.getSoftLive(sys.isNowSoftSet())[(int)L2Sys.L2SCCR.SofrLiveFlag.racemarkset]){
			racesp.sprite = L2Math.Load("Textures/tablet/race_mark",fieldNoToRaceName(raceno));
			raceText.text = sys.getMojiText(true,sys.mojiSheetNameToNo("menu",sys.getMojiScript(GarvoZa.mojiScriptType.system)),sys.mojiIdToNo("menu",fieldNoToRaceName(raceno),sys.getMojiScript(GarvoZa.mojiScriptType.system)),sys.getNowLangage(),sys.getMojiScript(GarvoZa.mojiScriptType.system));
		}else{
			racesp.sprite = null;
			raceText.text = "";
		}
	}
	private string fieldNoToPlaceName(int fn){
		string place_name;
		place_name = "place_mark_" + fn;
		bunsyoubuff.place_name = place_name;
		return place_name;
	}
	private string fieldNoToRaceName(int fn){
		string race_name;
		race_name = "race_mark_" + fn;
		bunsyoubuff.race_name = race_name;
		return race_name;
	}

	public override void Init(){
	}
	private void outInfobar(){
		if(isinfobar){
			isinfobar = false;
		}
	}
	public override bool Farst(){
		switch(sta){
			case 0:
				break;
			case 1:
				if(sys.isMenuDrawCallBack())break;
				sta = 10;
				break;
			case 10:
					// The use key is read only once isinfobar is true, and this step sets it only
					// in mouse mode, so use takes effect from the frame after the panel enters
					// state 10.
					if(isinfobar == false){
						if(sys.getSoftLive(sys.isNowSoftSet())[(int)SofrLiveFlag.mousemode])isinfobar = true;
					}else{
					if(sys.getL2Keys(L2KEYS.use,KEYSTATE.DOWN)){
						outInfobar();
						sys.getL2SystemCore().seManager.playSE(null,33);
						sys.setBunsyouData(ref bunsyoubuff);
						sys.bunsyouemonOpen(BUNSYOUTYPE.kataribe);
						helpbar.SetActive(false);
						sys.setBunsyouemonCallBack(new bunsyouEndCallBack(this.bunsyouCB));
						sta_bk = sta;
						sta = 300;
						// Returning here skips the cancel check for this frame.
						return true;
					}
					}
					// Cancel hides the panel and closes the frame at once, while the flags stay
					// set until state 2 on the next call.
					if(sys.getL2Keys(L2KEYS.cancel,KEYSTATE.DOWN)){
						sekihiobj.SetActive(false);
						sta = 2;
						outInfobar();
						mss.closeSekihiMenuFrame();
						sys.getL2SystemCore().setMenuCameraActive(false);
					}
				break;
			case 2:
				sys.delSysFlag(L2Base.SYSTEMFLAG.MENUOPEN);
				sys.delSysFlag(L2Base.SYSTEMFLAG.MSLIDEBLOCK);
				sta = 0;
				break;
			case 300:break;
		}
		return true;
	}
	public void bunsyouCB(){
		sta = sta_bk;
		helpbar.SetActive(true);
		slideblock = true;
	}

	/// <summary>
	/// Restores the slide-block flag once after bunsyouemon has returned.
	/// </summary>
	public override bool Back(){
		if(slideblock){
			slideblock = false;
			sys.setSysFlag(L2Base.SYSTEMFLAG.MSLIDEBLOCK);
		}
		return true;
	}

	public override void Hit(){
	}

	public override void Final(){
	}

	public override void pause(int level){
	}
}
