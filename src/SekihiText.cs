/*
 * Fills a Text component with one scripted text entry, or a fixed message for negative numbers.
 * Once sys is set, pressing jump, main attack, sub attack or use closes the menu through sys.
 */
using UnityEngine;
using UnityEngine.UI;
using L2Base;
using L2Menu;
using GarvoZa;

public class SekihiText : MonoBehaviour{
	public int Sheet_no;
	public int Line_no;
	public string catgory;
	private L2System sys;

	public void setL2System(L2System s){
		sys = s;
	}
	public void setUpSekihi(L2System s,bool color_f,int sheet_no,int line_no,string langage){
		sys = s;
		if(sheet_no < 0 || line_no < 0){
			this.GetComponent<Text>().text = "\u3000！\u3000不正なデータ指定です\u3000";
		}else{
			this.GetComponent<Text>().text = sys.getMojiText(color_f,sheet_no,line_no,langage,sys.getMojiScript(GarvoZa.mojiScriptType.sekihi));
		}
	}
	private void Update(){
		// Until one of the setters supplies sys, Update does nothing.
		if(sys != null){
			if(sys.getL2Keys(L2KEYS.jump,KEYSTATE.DOWN) || sys.getL2Keys(L2KEYS.mainattack,KEYSTATE.DOWN) || sys.getL2Keys(L2KEYS.subattack,KEYSTATE.DOWN) || sys.getL2Keys(L2KEYS.use,KEYSTATE.DOWN)){
				sys.killSekihiMenu();
			}
		}
	}
}
