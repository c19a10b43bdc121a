/*
 * Shows item pop-ups: one ItemPopUpScript is built per PopUpType, each with its own icon, and
 * visible ones are stacked in up to five rows tracked by popSlot. setPopUp sends a value to the
 * pop-up of that type, keeping its row if it is already showing or claiming the first free row
 * otherwise. Back frees rows whose pop-up has gone back to waiting, and the pop-ups fetch digit
 * sprites through getNumber. Init uses sys, which initPopUp assigns.
 */
using UnityEngine;
using L2Task;
using L2Base;

public class ItemPopUpController : L2Task.L2TaskSystemBase {

    public enum PopUpType
    {
        Bomb,
        Caltrops,
        Chakram,
        Coin,
        ESpear,
        FlareGun,
        Pistol,
        RShuriken,
        Shuriken,
        Soul,
        Weight        
    }
    
    public GameObject popupPrefab;

    /// <summary>
    /// Sprites loaded from the "drops" resource folder and read by index: getNumber hands out 0–9
    /// as digits, and icons start at 10, one per PopUpType in enum order.
    /// </summary>
    Sprite[] dropSymbols;

    ItemPopUpScript[] popUps;

    L2SystemCore sysCore;

    /// <summary>
    /// Five display rows. Each row holds the PopUpType index shown there, or -1 when it is free.
    /// </summary>
    int[] popSlot;


    public override bool Back()
    {
        for(int i = 0; i < popSlot.Length; i++)
        {
            if (popSlot[i] < 0)
            {
                continue;
            }
            // A row is released once its pop-up has timed out and reports waiting again.
            if (popUps[popSlot[i]].isWaiting())
            {
                popSlot[i] = -1;
            }
        }
        return true;
    }

    public override bool Farst()
    {

        return true;
    }

    public override void Final()
    {
        for (int i = 0; i < popUps.Length; i++)
        {
            sys.delTask(popUps[i]);
        }
    }

    public override void Hit()
    {
    }

    public override void Init()
    {
        dropSymbols = Resources.LoadAll<Sprite>("drops");

        // There is one pop-up per PopUpType member (11), so popUps is indexed by (int)PopUpType.
        popUps = new ItemPopUpScript[11];

        for(int i = 0; i < popUps.Length; i++)
        {
            GameObject go = Instantiate(popupPrefab, transform.position, Quaternion.identity) as GameObject;
            ItemPopUpScript ips = go.GetComponent<ItemPopUpScript>();

            ips.transform.SetParent(this.gameObject.transform);
            ips.transform.localPosition = Vector3.zero;

            sys.setTask(ips, 16, true);
            // The icon index is offset past the ten digit sprites, so type i uses dropSymbols[10 +
            // i].
            ips.setIcon(ref sys, ref dropSymbols[10 + i], this);

            popUps[i] = ips;
        }
        popSlot = new int[5];
        for(int i = 0; i < popSlot.Length; i++)
        {
            popSlot[i] = -1;
        }

    }
    public void setPopUp(PopUpType popType,int value)
    {
        int tmpint = 0;

        // A pop-up that is already on screen keeps its row, so repeated pickups add to the same
        // number. tmpint stays 0 if no row lists it.
        if (!popUps[(int)popType].isWaiting())
        {
            for (int i = 0; i < popSlot.Length; i++)
            {
                if (popSlot[i] == (int)popType)
                {
                    tmpint = i;
                    break;
                }
            }
        }
        else
        {
            // A waiting pop-up takes the first free row. If all five rows are taken, nothing is
            // recorded and row 0's height is used.
            for (int i = 0; i < popSlot.Length; i++)
            {
                if (popSlot[i] < 0)
                {
                    tmpint = i;
                    popSlot[i] = (int)popType;
                    break;
                }
            }
        }

        // A value below 1 is ignored and the pop-up stays waiting, so a row claimed above is freed
        // again on the next Back.
        popUps[(int)popType].setPopUpValue(value,tmpint);
    }

    public override void pause(int level)
    {
    }

    public void initPopUp()
    {
        sysCore = GameObject.Find("SystemMain").GetComponent<L2SystemCore>();
        sys = sysCore.L2Sys;
        sys.setTask(this, 15, true);
    }

    public Sprite getNumber(int num)
    {
        // Only single figures have sprites; anything above 9 gives null.
        if(num > 9)
        {
            return null;
        }

        return dropSymbols[num];
    }
}
