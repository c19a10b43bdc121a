using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Inspector-wired references only; there is no per-frame logic here.
/// </summary>
public class ItemDialogController : MonoBehaviour {
	public GameObject DialogBase;
	public Image Icon;
	public TextMeshProUGUI DialogText;
	public BookIDConvData BookIDConv_Data;
	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {

	}
}
