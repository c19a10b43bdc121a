/*
 * Holds Inspector-assigned references to the error dialogue's base, cursor, choice and one-line
 * panels, their texts, and its Animator, which ErrorDialogue reads. Start and Update do nothing.
 */
using UnityEngine;
using TMPro;

public class ErrorDialogueController : MonoBehaviour {
	public RectTransform ErrBase;
	public RectTransform cursol;
	public RectTransform Choice;
	public RectTransform OneLine;
	public TextMeshProUGUI ChoiceMes;
	public TextMeshProUGUI OneLineMes;
	public TextMeshProUGUI ChoiceYesText;
	public TextMeshProUGUI ChoiceNoText;
	public DialogMessageState dl_state;
	private int choice_cursol;
	private GameObject sys_obj;
	private L2Base.L2System sys;
	private L2SystemCore L2Core;
	public Animator ani;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
