/*
 * Menu icon base that keeps the system reference, toggles an optional no-use overlay (skipped when
 * none is assigned) and shows or hides its own object through virtual methods that derived icons
 * may override.
 */
using UnityEngine;

using L2Base;

public class ItemMenuIcon : MonoBehaviour
{
    L2System sys;
    public GameObject NoUse;

    public void setL2System(L2System l2sys)
    {
        sys = l2sys;
    }

    public void SetNouse(bool flg)
    {
        if(NoUse != null){
            NoUse.SetActive(flg);
        }
    }

    public virtual void initIcon()
    {
    }

    public virtual void invisible_icon()
    {
        this.gameObject.SetActive(false);
    }

    public virtual void visible_icon()
    {
        this.gameObject.SetActive(true);
    }

    // Start is called before the first frame update
    void Start()
    {
        
    }
}
