/*
 * Holds the inspector-assigned parts of a tabbed menu (cursor, tab arrows, memory bar, per-tab
 * icon grids) and hands one shared L2System to every icon.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using L2Base;

public class SoftWearMenuController : MonoBehaviour
{
	public RectTransform cursol;
	public RectTransform cursol_trail;
	public RectTransform[] TabArrow;
	public RectTransform membar;
	public RectTransform[] Msx;
	public TMPro.TextMeshProUGUI[] menu_text;
	public RectTransform[] TabMenu;
	public SoftWearMenuIconField[] iconField;
	public Sprite[] MemBarIcon;
	public Sprite[] MemBar;
	L2System sys;

	/// <summary>
	/// One tab's set of icons, serializable so the inspector can fill it.
	/// </summary>
	[System.Serializable]
	public class SoftWearMenuIconField
	{
		public SoftWearMenuIcon[] icons;
	}

	public void setL2System(L2System l2sys)
	{
		sys = l2sys;

		// Walks each tab's icons in turn so that every icon holds the same system reference.
		for (int tabCnt = 0; tabCnt < iconField.Length; ++tabCnt)
		{
			for (int menuCnt = 0; menuCnt < iconField[tabCnt].icons.Length; ++menuCnt)
			{
				iconField[tabCnt].icons[menuCnt].setL2System(sys);
			}
		}
	}

	// Use this for initialization
	void Start()
	{

	}

	// Update is called once per frame
	void Update()
	{

	}
}
