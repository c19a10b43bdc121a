using UnityEngine;

/// <summary>
/// Snapshot page stepped by sta: 0 idle, 1 shown, 80 to 83 slide frames, 100 close. Each time it comes
/// in, it takes a snapshot of the screen: the first SnapShotTargetScript inside the camera gives its
/// text (kept as a snapshot record) or its software; none shows NoContents, one taken before SameContents.
/// </summary>
public class SnapMenu:L2Menu.MenuObjBase
{
	private int scroll;
	private float scroll_pos;
	private int scroll_count;
	//表示物
	private RectTransform SnapBase;
	private SnapMenuController con;
	private L2SystemCore L2Core;
	private L2Menu.BUNSYOEMON bunsyoubuff = new L2Menu.BUNSYOEMON(10);

	public override void StartSwitch(){
		if (first==false)
		{
			TakeSnap();

			m_obj.SetActive(true);
			switch (scroll)
			{
			case 0://ポーズ
				SnapBase.transform.localPosition = new Vector3(0, 0, 600);
				sta = 1;
				break;
			case 2://UIは自分の左にある。左に移動しつつ表示。＞出て
				scroll_pos = -800;
				SnapBase.transform.localPosition = new Vector3(scroll_pos, 0, 600);
				sta = 80;
				scroll_count = 10;
				break;
			case 1://UIは自分の右にある。右に移動しつつ表示。＜出て
				scroll_pos = 800;
				SnapBase.transform.localPosition = new Vector3(scroll_pos, 0, 600);
				sta = 81;
				scroll_count = 10;
				break;
			}
		}
	}

	public override void EndSwitch(){//出るときのスイッチ
		sys.delSysFlag(L2Base.SYSTEMFLAG.MSDNTCANCEL);
		sta=100;
	}

	public override L2Menu.MENUOBJECT leftSlide(){
		sys.delSysFlag(L2Base.SYSTEMFLAG.MSDNTCANCEL);
		sta=83;
		scroll_count=10;
		scroll_pos=0;
		return sys.getLeftSideMenu(L2Menu.MENUOBJECT.snap);
	}

	public override L2Menu.MENUOBJECT rightSlide(){
		sys.delSysFlag (L2Base.SYSTEMFLAG.MSDNTCANCEL);
		sta = 82;
		scroll_count = 10;
		scroll_pos = 0;
		return sys.getRightSideMenu (L2Menu.MENUOBJECT.snap);
	}

	public override void Init(){//readyメソッドと切り分けるためにあしまつ
		if (first==true)
		{
			m_obj = (GameObject)Instantiate(Resources.Load("Draderia/snapCanvas"), Vector3.zero,Quaternion.identity);
			m_obj.transform.SetParent(this.transform,false);
			//プレファブは常にアクティブ状態で作られる
			m_obj.SetActive(false);
			m_obj.GetComponent<Canvas>().sortingOrder=0;
			//UIオブジェクトのアドレスを登録
			sys.setMenuObject(this,L2Menu.MENUOBJECT.snap);
			//プレファブ変数に親子付け設定
			this.transform.SetParent(sys_obj.transform,false);
			SnapBase = (RectTransform)m_obj.transform.Find("SnapBase");

			L2Core = sys.getL2SystemCore();

			con = m_obj.GetComponent<SnapMenuController>();

			first = false;
		}
	}

	public override bool Farst(){
		switch (sta)
		{
		case 0://ゲームシステムからの封印
			break;
		case 1://通常処理時
			break;
		case 80:
			scroll_count--;
			if (scroll_count != 0)
			{
				scroll_pos = scroll_pos + 80;
				SnapBase.transform.localPosition = new Vector3(scroll_pos, 0, 600);
			}
			else//繰り返し終了
			{
				SnapBase.transform.localPosition = new Vector3(0, 0, 600);
				sta = 1;
			}
			break;
		case 81:
			scroll_count--;
			if (scroll_count != 0)
			{
				scroll_pos = scroll_pos - 80;
				SnapBase.transform.localPosition = new Vector3(scroll_pos, 0, 600);
			}
			else//繰り返し終了
			{
				SnapBase.transform.localPosition = new Vector3(0, 0, 600);
				sta = 1;
			}
			break;
		case 82:
			scroll_count--;
			if (scroll_count != 0)
			{
				scroll_pos = scroll_pos - 80;
				SnapBase.transform.localPosition = new Vector3(scroll_pos, 0, 600);
			}
			else//繰り返し終了
			{
				m_obj.SetActive(false);
				sta = 0;
				sys.callSlideEnd();
			}
			break;
		case 83:
			scroll_count--;
			if (scroll_count != 0)
			{
				scroll_pos = scroll_pos + 80;
				SnapBase.transform.localPosition = new Vector3(scroll_pos, 0, 600);
			}
			else//繰り返し終了
			{
				m_obj.SetActive(false);
				sta = 0;
				sys.callSlideEnd();
			}
			break;
		case 100:
			m_obj.SetActive(false);
			sys.delSysFlag (L2Base.SYSTEMFLAG.MSDNTCANCEL);
			sta=0;
			break;
		default:
			print("エラーだってよ");
			break;
		}
		return (true);
	}

	public override bool Back(){
		//このクラスで最後のほうで弾かれる
		return(true);
	}

	/// <summary>
	/// Takes the snapshot: the scroll system gives the first target inside the camera and runs its
	/// effect flags. A message target is written to the records as a snapshot record (id 3) unless the
	/// same one is there; a software target gives its software unless it is held.
	/// </summary>
	private void TakeSnap(){
		SnapShotTargetScript target = null;
		if (L2Core.ScrollSystem != null) {
			target = L2Core.ScrollSystem.getSnapShotTarget();
		}
		con.Contents.SetActive(false);
		con.NoContents.SetActive(false);
		con.SameContents.SetActive(false);
		if (target == null) {
			con.NoContents.SetActive(true);
			SetHelpBar(0);
			return;
		}
		con.Contents.SetActive(true);
		SetHelpBar(1);
		if (target.mode == SnapShotTargetScript.SnapShotMode.SOFTWARE) {
			string id = target.getItemData().getItemId();
			con.ContentsText.text = sys.getMojiText(true, "softText", id, GarvoZa.mojiScriptType.item);
			if (sys.isHaveItem(id) > 0) {
				con.SameContents.SetActive(true);
			} else {
				sys.setItem(id, 1);
			}
			return;
		}
		con.ContentsText.text = sys.getMojiText(true, target.sheetName, target.cellName, GarvoZa.mojiScriptType.sekihi);
		if (isRecorded(target.sheetName, target.cellName)) {
			con.SameContents.SetActive(true);
			return;
		}
		sys.clearBunsyouBuff(ref bunsyoubuff);
		bunsyoubuff.id = 3;
		bunsyoubuff.field_no = L2Core.SceaneNo;
		bunsyoubuff.view_sheet_name = L2Core.ScrollSystem.roomSetter.viewNameSheet;
		bunsyoubuff.view_id = L2Core.ScrollSystem.getCurrentView().viewNameId;
		bunsyoubuff.main_sheet = target.sheetName;
		bunsyoubuff.main_id = target.cellName;
		sys.setBunsyouData(ref bunsyoubuff);
		sys.writeBunsyouemon(-1);
	}

	// 同じスナップショットが記録にあるか
	private bool isRecorded(string sheet, string id){
		int no = sys.getStartBunsyouemon();
		L2Menu.BUNSYOEMON bun;
		while (sys.getBunsyouemon(ref no, out bun)) {
			if (bun.id == 3 && bun.main_sheet == sheet && bun.main_id == id) {
				return true;
			}
		}
		return false;
	}

	private void SetHelpBar(int no) {
		for(int i=0;i<con.HelpBar.Length;i++) {
			con.HelpBar[i].gameObject.SetActive(i == no);
		}
	}

	public override void setAdjust(int lr){
		// 0 shows in place, 1 slides in from +800, 2 from -800.
		scroll = lr;
	}

	public override void Hit(){
	}

	public override void Final(){
	}

	public override void pause(int level){
	}

	public override void setMess(int mess){
	}

}
