/*
 * Menu icon that can be shown or hidden and looks up its item data.
 */
using UnityEngine;
using L2Base;

public class SoftWearMenuIcon : MonoBehaviour
{
	
	L2System sys;
	public ItemData item;

	public void setL2System(L2System l2sys)
	{
		sys = l2sys;
	}
	
	public virtual void invisible_icon()
	{
		this.gameObject.SetActive(false);
	}

	public virtual void visible_icon()
	{
		this.gameObject.SetActive(true);
	}

	public ItemData ThisItemData()
	{
		// The lookup key is this object's name; the item field is not used.
		return L2SystemCore.getItemData(this.name);
	}
}
