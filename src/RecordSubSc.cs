using UnityEngine;
using TMPro;

/// <summary>
/// 書き込みメニューのHelpRecordの中にある、反転する項目を操作するスクリプト
/// </summary>
public class RecordSubSc : MonoBehaviour
{
	public GameObject HilightL;
	public GameObject HilightR;

	public TextMeshProUGUI OpenText;
	public TextMeshProUGUI DeleteText;

	// Use this for initialization
	void Start ()
	{
		
	}
	
	/// <summary>
	/// 特に無し
	/// </summary>
	// Update is called once per frame
	void Update ()
	{
	}
	
	/// <summary>
	/// 決定ボタンのテキストを設定
	/// </summary>
	/// <param name="st">設定するテキスト</param>
	public void SetOpenText(string st)
	{
		OpenText.text = st;
	}
	/// <summary>
	/// 削除ボタンのテキストを設定
	/// </summary>
	/// <param name="st">設定するテキスト</param>
	public void SetDeleteText(string st)
	{
		DeleteText.text = st;
	}

	/// <summary>
	/// 0 highlights the left (write) item and 1 the right (delete) item; any other value leaves
	/// both highlights unchanged.
	/// </summary>
	public void HiLightSet(int s)
	{
		switch(s)
		{
			case 0:
				HilightL.SetActive(true);
				HilightR.SetActive(false);
				break;

			case 1:
				HilightL.SetActive(false);
				HilightR.SetActive(true);
				break;
		}
	}
}
