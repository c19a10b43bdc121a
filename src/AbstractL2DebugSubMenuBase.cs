/*
 * Shows or hides a debug sub-menu through its CanvasGroup, switching alpha, interactivity and
 * raycast blocking together; Start caches the group and starts the menu closed.
 */
using UnityEngine;

public class AbstractL2DebugSubMenuBase : MonoBehaviour {

	protected CanvasGroup cGroup;

	void Start () {
		cGroup = GetComponent<CanvasGroup> ();
		closeMenu ();
	}


	public virtual void openMenu(){
		cGroup.alpha = 1;
		cGroup.interactable = true;
		cGroup.blocksRaycasts = true;
	}

	public virtual void closeMenu(){
		cGroup.alpha = 0;
		cGroup.interactable = false;
		cGroup.blocksRaycasts = false;
	}


}
