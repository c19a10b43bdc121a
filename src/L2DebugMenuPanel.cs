/*
 * Slides the debug menu in and out with an Animator and keeps at most one sub-menu open. Every
 * open also opens the debug item menu, while the visualizer menu opens only on the first open.
 * Sub-menu buttons toggle, so clicking the open menu's button closes it.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.EventSystems;

public class L2DebugMenuPanel : MonoBehaviour {

	public List<GameObject> menuButtons;
	public List<AbstractL2DebugSubMenuBase> subMenus;
	public AbstractL2DebugSubMenuBase visualizerMenus;
	public AbstractL2DebugSubMenuBase debugItemMenu;

	private Animator plAnimator;
	private CanvasGroup masterGroup;

	
	private AbstractL2DebugSubMenuBase currentMenu;

	private int menuId;
	private int currentId;
	private bool vmenuInit;

	// Use this for initialization
	void Start () {
		plAnimator = GetComponent <Animator> ();
		currentMenu = null;
		masterGroup = GetComponent<CanvasGroup>();
		masterGroup.interactable = false;
		vmenuInit = true;
	}
	

	public void closeAll(){
		closeCurrentMenu ();
		Cursor.visible = false;
		masterGroup.interactable = false;
		plAnimator.Play ("DebugMenuDeactiveMove");
	}

	public void openMenu(){
		if (vmenuInit) {
			vmenuInit = false;
			visualizerMenus.openMenu();
		}
		debugItemMenu.openMenu ();
		Cursor.visible = true;
		menuId = 0;
		// -1 means no sub-menu is open, so the first click on any button opens it.
		currentId = -1;
		EventSystem.current.SetSelectedGameObject (menuButtons [0]);
		masterGroup.interactable = true;
		plAnimator.Play ("DebugMenuMoveAnime");
	}

	public void clickSubMenuButton(int id){
		if (currentMenu != null) {
			closeCurrentMenu();
		}
		menuId = id;

		// When the id matches the open menu, that menu was just closed, and currentId is reset so
		// the next click reopens it.
		if (menuId != currentId) {
			openSubMenu();
		}else{
			currentId = -1;
		}
	}

	public void openSubMenu(){

		currentId = menuId;
		currentMenu = subMenus [menuId];
		currentMenu.openMenu ();
	}

	public void closeCurrentMenu(){
		if (currentMenu != null) {
			currentMenu.closeMenu ();
			currentMenu = null;
		}
	}


}
