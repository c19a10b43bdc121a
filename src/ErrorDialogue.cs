/*
 * Shows a modal system dialog as a menu object: either a yes/no choice or a one-line message.
 * Callers queue ints and strings through setMess before StartSwitch, which reads them to pick the
 * mode, place the panel, fill the texts and play the open animation, then clears the queues. Farst
 * is then called repeatedly as a state machine: wait for the open animation, take input, play the
 * close animation, wait again, and finally report YesNoAns to sys.endOfTitleMenus. Init must run
 * first, since it creates the canvas and the controller that every other method uses.
 */
using UnityEngine;

public class ErrorDialogue : L2Menu.MenuObjBase {
	ErrorDialogueController con;
	private string[] MessString = new string[10];
	private int[] MessInt = new int[10];
	private L2SystemCore L2Core;
	private int StringCount;
	private int IntCount;
	private float move_count;
	private int ErrStatus;
	private string MessSheet;
	private string MessId;
	private Vector3 BasePos;
	private int YesNoAns;
	private int dialog_status;
	public override void StartSwitch() {
		if(!first) {
			ErrStatus = MessInt[0];
			// MessString[2] of "P" or "p" moves the base along z by MessInt[1] times ten, so 3
			// gives z = 30; any other value keeps the current position.
			if(MessString[2] == "P" || MessString[2] == "p"){
				BasePos = new Vector3(0, 0, MessInt[1] * 10.0f);
				con.ErrBase.transform.localPosition = BasePos;
			}
			// MessInt[0] picks the mode: 0 is the yes/no choice, which starts at state 1, and 1 is
			// the one-line message, which starts at state 11. MessString[0] and [1] are the two
			// keys passed to getMojiText.
			switch(ErrStatus) {
				case 0:
				YesNoAns = 0;
				con.OneLine.gameObject.SetActive(false);
				con.Choice.gameObject.SetActive(true);
				con.ChoiceYesText.text = sys.getMojiText(true, "system", "diaYes", GarvoZa.mojiScriptType.system);
				con.ChoiceNoText.text = sys.getMojiText(true, "system", "diaNo", GarvoZa.mojiScriptType.system);
				con.cursol.gameObject.SetActive(true);		//2020.12.11
				con.ChoiceMes.text = sys.getMojiText(true, MessString[0], MessString[1], GarvoZa.mojiScriptType.system);
				sta = 1;
				break;
				case 1:
				con.OneLine.gameObject.SetActive(true);
				con.Choice.gameObject.SetActive(false);
				con.OneLineMes.text = sys.getMojiText(true, MessString[0], MessString[1], GarvoZa.mojiScriptType.system);
				sta = 11;
				break;
			}
			// The queues are cleared here, after the parameters are read, so each dialog needs a
			// fresh set of setMess calls.
			MessStringClear();
			m_obj.SetActive(true);
			con.ani.Play("sysdialogueOpen");
		}
	}

	public override void EndSwitch() {
		m_obj.SetActive(false);
		// Setting state 100 means the next Farst call still runs the final step, which clears the
		// queues and reports YesNoAns.
		sta = 100;
	}

	//タイトルの画面での左右入力はスルーしたいので、常に項目位置を返す仕様に変更してある。
	public override L2Menu.MENUOBJECT leftSlide() {
		return L2Menu.MENUOBJECT.item;
	}

	//タイトルの画面での左右入力はスルーしたいので、常に項目位置を返す仕様に変更してある。
	public override L2Menu.MENUOBJECT rightSlide() {
		return L2Menu.MENUOBJECT.item;
	}

	public override void Init() {
		if(first) {
			m_obj = (GameObject)Instantiate(Resources.Load("Draderia/errordialogueCanvas"), Vector3.zero, Quaternion.identity);
			m_obj.transform.SetParent(transform, false);
			m_obj.SetActive(false);
			// A sorting order of 50 draws this canvas above canvases with lower orders.
			m_obj.GetComponent<Canvas>().sortingOrder = 50;
			sys.setMenuObjectNF(this, 8);
			transform.SetParent(sys_obj.transform, false);
			L2Core = sys.getL2SystemCore();
			con = m_obj.GetComponent<ErrorDialogueController>();
			first = false;
		}
	}
	
	public override bool Farst() {
		switch(sta) {
			case 0:
			break;
			case 1:
			if(con.ani.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0f) {
				sta = 2;
			}
			break;
			case 2:
			// Left selects 0 and right selects 1, and sound 18 plays only when the choice actually
			// changes.
			if(sys.getL2Keys(L2Base.L2KEYS.left, L2Base.KEYSTATE.DOWN)) {
				if(YesNoAns != 0) {
					L2Core.seManager.playSE(null, 18);
					YesNoAns = 0;
				}
			}
			else if(sys.getL2Keys(L2Base.L2KEYS.right, L2Base.KEYSTATE.DOWN)) {
				if(YesNoAns != 1) {
					L2Core.seManager.playSE(null, 18);
					YesNoAns = 1;
				}
			}
			if(sys.getL2Keys(L2Base.L2KEYS.ok, L2Base.KEYSTATE.DOWN)) {
				con.ani.Play("sysdialogueClose");
				sta = 3;
			}
			// Cancel closes the dialog just like OK and leaves YesNoAns untouched, so it does not
			// force the second choice.
			if(sys.getL2Keys(L2Base.L2KEYS.cancel, L2Base.KEYSTATE.DOWN)) {
				con.ani.Play("sysdialogueClose");
				sta = 3;
			}
			//2020.12.11修正、カーソル移動時に使用する座標2件
			if(YesNoAns == 0) {
				con.cursol.transform.localPosition = new Vector3(-64, -14, 0);
			}
			else {
				con.cursol.transform.localPosition = new Vector3(64, -14, 0);
			}
			break;
			case 3:
			if(con.ani.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0f) {
				sta = 100;
			}
			break;
			case 11:
			if(con.ani.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0f) {
				sta = 12;
			}
			break;
			case 12:
			if(sys.getL2Keys(L2Base.L2KEYS.ok, L2Base.KEYSTATE.DOWN)) {
				con.ani.Play("sysdialogueClose");
				sta = 3;
			}
			if(sys.getL2Keys(L2Base.L2KEYS.cancel, L2Base.KEYSTATE.DOWN)) {
				con.ani.Play("sysdialogueClose");
				sta = 3;
			}
			break;
			case 100:
			MessStringClear();
			sys.endOfTitleMenus(YesNoAns);
			m_obj.SetActive(false);
			sta = 0;
			break;
			default:
			print("エラーだってよ");
			break;
		}
		// This always returns true, whatever the state.
		return true;
	}

	public override bool Back() {
		return true;
	}

	private void MessStringClear() {
		for(int i = 0; i < 10; i++) {
			MessString[i] = null;
		}
		StringCount = 0;
		for(int i = 0; i < 10; i++) {
			MessInt[i] = 0;
		}
		IntCount = 0; 
	}

	//タイトルで当たるときの処理だよ
	public override void Hit() {
	}

	//セクション50
	public override void Final() {

	}
	//セクション19
	public override void pause(int level) {

	}

	//セクション28
	public override void setMess(int mess) {
		// The queues hold ten ints and ten strings; each call fills the next slot until
		// MessStringClear resets the counts.
		MessInt[IntCount] = mess;
		IntCount++;
	}

	public override void setMess(string mess) {
		MessString[StringCount] = mess;
		StringCount++;
	}

}
