/*
 * Runs a system dialog that shows either a single message or a two-option choice with a cursor.
 * Callers fill and show it with DialogInitialize or DialogInitializeNoSound, pass keys to
 * DialogKeyAction until it returns true, read GetChoice, then call DialogClose or
 * DialogCloseNoSound. Update steps through dialog_status: 1 starts the open animation, 2 waits for
 * it to finish, 3 hides the content and starts the close animation, 4 waits, and 5 deactivates the
 * object. Sound effects play only while the SYSTEMSTART flag is nonzero.
 */
using UnityEngine;
using TMPro;
using L2Base;

public class SystemDialogController : MonoBehaviour
{
	/// <summary>
	/// Needs an object named "GameSystem" with an L2System component and a child "dialogueFrame"
	/// with an Animator; otherwise the Find or GetComponent chain throws here.
	/// </summary>
	private void Awake()
	{
		this.sys_obj = GameObject.Find("GameSystem");
		this.sys = this.sys_obj.GetComponent<L2System>();
		this.L2Core = this.sys.getL2SystemCore();
		this.ani = base.transform.Find("dialogueFrame").GetComponent<Animator>();
		this.dialog_status = 0;
	}

	private void Start()
	{
	}

	private void Update()
	{
		switch (this.dialog_status)
		{
		case 0:
			return;
		case 1:
			this.ani.Play("sysdialogueOpen");
			this.dialog_status = 2;
			return;
		case 2:
			// A normalizedTime of 1 or more on layer 0 means the current clip has played through
			// once; until then the status stays at 2.
			if (this.ani.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1f)
			{
				this.dialog_status = 0;
				return;
			}
			break;
		case 3:
			this.OneLine.gameObject.SetActive(false);
			this.Choice.gameObject.SetActive(false);
			this.ani.Play("sysdialogueClose");
			this.dialog_status = 4;
			return;
		case 4:
			if (this.ani.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1f)
			{
				this.dialog_status = 5;
				return;
			}
			break;
		case 5:
			// Deactivating the object stops Update until DialogInitialize reactivates it.
			base.gameObject.SetActive(false);
			this.dialog_status = 0;
			break;
		default:
			return;
		}
	}

	public void DialogInitialize(DialogMessageState dummy, int Ans, string txt)
	{
		this.dl_state = dummy;
		switch (this.dl_state)
		{
		case DialogMessageState.Dialog_OneLine:
			this.OneLine.gameObject.SetActive(true);
			this.Choice.gameObject.SetActive(false);
			this.OneLineMes.text = txt;
			break;
		case DialogMessageState.Dialog_Choice:
			this.OneLine.gameObject.SetActive(false);
			this.Choice.gameObject.SetActive(true);
			this.ChoiceYesText.text = this.sys.getMojiText(true, "system", "diaYes", GarvoZa.mojiScriptType.system);
			this.ChoiceNoText.text = this.sys.getMojiText(true, "system", "diaNo", GarvoZa.mojiScriptType.system);
			this.cursol.gameObject.SetActive(true);
			this.ChoiceMes.text = txt;
			// Any Ans other than 0 or 1 falls back to the left option: Ans = 5 gives choice_cursol
			// 0 and cursor x = -64.
			if (Ans != 0 && Ans != 1)
			{
				this.choice_cursol = 0;
				this.cursol.transform.localPosition = new Vector3(-64f, -14f, 0f);
			}
			else
			{
				this.choice_cursol = Ans;
				if (this.choice_cursol == 0)
				{
					this.cursol.transform.localPosition = new Vector3(-64f, -14f, 0f);
				}
				else
				{
					this.cursol.transform.localPosition = new Vector3(64f, -14f, 0f);
				}
			}
			break;
		}
		// The object is activated before status 1 so that Update runs and plays the open animation
		// on the next frame.
		base.gameObject.SetActive(true);
		this.dialog_status = 1;
		if (this.sys.getSysFlag(SYSTEMFLAG.SYSTEMSTART) != 0)
		{
			this.L2Core.seManager.playSE(null, 144);
		}
	}

	public void DialogInitializeNoSound(DialogMessageState dummy, int Ans, string txt)
	{
		this.dl_state = dummy;
		if (this.dl_state == DialogMessageState.Dialog_OneLine)
		{
			this.OneLine.gameObject.SetActive(true);
			this.Choice.gameObject.SetActive(false);
			this.OneLineMes.text = txt;
		}
		else if (this.dl_state == DialogMessageState.Dialog_Choice)
		{
			this.OneLine.gameObject.SetActive(false);
			this.Choice.gameObject.SetActive(true);
			this.ChoiceYesText.text = this.sys.getMojiText(true, "system", "diaYes", GarvoZa.mojiScriptType.system);
			this.ChoiceNoText.text = this.sys.getMojiText(true, "system", "diaNo", GarvoZa.mojiScriptType.system);
			this.cursol.gameObject.SetActive(true);
			this.ChoiceMes.text = txt;
			// Same clamping as DialogInitialize: Ans 1 selects the right option, any other value
			// (for example -1) selects the left.
			this.choice_cursol = (Ans == 1) ? 1 : 0;
			float x = (this.choice_cursol == 0) ? -64f : 64f;
			this.cursol.transform.localPosition = new Vector3(x, -14f, 0f);
		}
		base.gameObject.SetActive(true);
		this.dialog_status = 1;
	}

	public void DialogClose()
	{
		// Only the status changes here; the panels are hidden and the close animation plays later
		// in Update.
		this.dialog_status = 3;
		if (this.sys.getSysFlag(SYSTEMFLAG.SYSTEMSTART) != 0)
		{
			this.L2Core.seManager.playSE(null, 145);
		}
		this.OneLineMes.text = string.Empty;
		this.ChoiceYesText.text = string.Empty;
		this.ChoiceNoText.text = string.Empty;
		this.ChoiceMes.text = string.Empty;
	}

	public void DialogCloseNoSound()
	{
		this.dialog_status = 3;
		this.OneLineMes.text = string.Empty;
		this.ChoiceYesText.text = string.Empty;
		this.ChoiceNoText.text = string.Empty;
		this.ChoiceMes.text = string.Empty;
	}

	public bool DialogKeyAction(L2KEYS key)
	{
		// Left and right move the cursor even in one-line mode. The sound plays only when the
		// position actually changes, and false keeps the dialog open.
		if (key == L2KEYS.left)
		{
			if (this.choice_cursol != 0 && this.sys.getSysFlag(SYSTEMFLAG.SYSTEMSTART) != 0)
			{
				this.L2Core.seManager.playSE(null, 18);
			}
			this.choice_cursol = 0;
			this.cursol.transform.localPosition = new Vector3(-64f, -14f, 0f);
			return false;
		}
		if (key == L2KEYS.right)
		{
			if (this.choice_cursol != 1 && this.sys.getSysFlag(SYSTEMFLAG.SYSTEMSTART) != 0)
			{
				this.L2Core.seManager.playSE(null, 18);
			}
			this.choice_cursol = 1;
			this.cursol.transform.localPosition = new Vector3(64f, -14f, 0f);
			return false;
		}
		if (key != L2KEYS.ok)
		{
			return false;
		}
		// OK always returns true. Sound 120 plays for a one-line dialog or the left option, and
		// sound 121 for the right option.
		switch (this.dl_state)
		{
		case DialogMessageState.Dialog_OneLine:
			if (this.sys.getSysFlag(SYSTEMFLAG.SYSTEMSTART) != 0)
			{
				this.L2Core.seManager.playSE(null, 120);
			}
			break;
		case DialogMessageState.Dialog_Choice:
			if (this.choice_cursol == 0)
			{
				if (this.sys.getSysFlag(SYSTEMFLAG.SYSTEMSTART) != 0)
				{
					this.L2Core.seManager.playSE(null, 120);
				}
			}
			else if (this.sys.getSysFlag(SYSTEMFLAG.SYSTEMSTART) != 0)
			{
				this.L2Core.seManager.playSE(null, 121);
			}
			break;
		}
		return true;
	}

	public bool GetChoice()
	{
		// True means the left option, at x = -64, which shows the "diaYes" text.
		return this.choice_cursol == 0;
	}

	public RectTransform cursol;

	public RectTransform Choice;

	public RectTransform OneLine;

	public TextMeshProUGUI ChoiceMes;

	public TextMeshProUGUI OneLineMes;

	public TextMeshProUGUI ChoiceYesText;

	public TextMeshProUGUI ChoiceNoText;

	public DialogMessageState dl_state;

	/// <summary>
	/// 0 is the left option and 1 is the right; DialogKeyAction sets 0 or 1, and both initialize
	/// methods clamp Ans to 0 or 1.
	/// </summary>
	private int choice_cursol;

	private GameObject sys_obj;

	private L2System sys;

	private L2SystemCore L2Core;

	private Animator ani;

	/// <summary>
	/// 0 idle, 1–2 opening, 3–4 closing, 5 deactivate; only Update moves the status past 1 or 3.
	/// </summary>
	private int dialog_status;
}
