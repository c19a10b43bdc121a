/*
 * Displays one pop-up: an item icon followed by up to three digit sprites, shown for a fixed
 * number of Farst calls and then hidden. sta runs 255 (hidden and waiting), then 0, 1 and 2, then
 * back to 255. setPopUpValue starts or restarts this cycle, Farst advances it, and isWaiting tells
 * the controller when the row can be reused. Digit sprites come from the controller through
 * getNumber, so setIcon must supply the controller before the first setPopUpValue.
 */
using UnityEngine;
using L2Task;
using L2Base;

public class ItemPopUpScript : L2TaskSystemBase
{
    public SpriteRenderer itemSymbol;
    public SpriteRenderer val100;
    public SpriteRenderer Val10;
    public SpriteRenderer Val1;

    ItemPopUpController cont;

    //状態
    int sta = 255;
    /// <summary>
    /// Running total on display. It is replaced when the pop-up was waiting and added to while it
    /// is still showing.
    /// </summary>
    int nowVal = 0;

    /// <summary>
    /// Counts calls spent in state 2. It is reset with each new value, so the display time
    /// restarts.
    /// </summary>
    int count = 0;
    
    public void setIcon(ref L2System l2sys, ref Sprite icon, ItemPopUpController controller)
    {
        sys = l2sys;

        itemSymbol.sprite = icon;

        cont = controller;
    }

    public void setPopUpValue(int value, int slotNo)
    {
        if (value < 1)     // 0以下の数字だったらスルーしてみる
        {
            return;
        }

        // Example: 3 and then 5 while still visible shows 8; after a timeout, 5 alone shows 5.
        if (sta == 255)
        {
            nowVal = value;
        }
        else
        {
            nowVal += value;
        }
        int tmpval = nowVal;

        sta = 0;

        count = 0;

        int tmpint;

        Vector3 tmpVect = transform.localPosition;

        itemSymbol.enabled = true;
        itemSymbol.color = Color.white;

        float slideA = itemSymbol.transform.localPosition.x;

        // Renderers fill from the left, with val100 always holding the highest figure. Three
        // figures use all three renderers, two use val100 and Val10, and one uses val100 only.
        // Example: 125 shows 1, 2, 5; 47 shows 4, 7.
        if (tmpval > 99)
        {
            tmpint = tmpval / 100;
            tmpval -= 100 * tmpint;

            val100.enabled = true;
            val100.color = Color.white;

            val100.sprite = cont.getNumber(tmpint);

            tmpint = tmpval / 10;
            tmpval -= 10 * tmpint;

            Val10.enabled = true;
            Val10.color = Color.white;

            Val10.sprite = cont.getNumber(tmpint);

            Val1.enabled = true;
            Val1.color = Color.white;

            Val1.sprite = cont.getNumber(tmpval);

            // The x offset is half the gap between the icon and the rightmost shown figure.
            // Example: an icon at x 0 and a last figure at 16 gives -8, so the group spans -8 to
            // 8.
            slideA = (slideA - Val1.transform.localPosition.x) * 0.5f;
        }
        else if (tmpval > 9)
        {
            Val1.enabled = false;

            tmpint = tmpval / 10;
            tmpval -= 10 * tmpint;

            val100.enabled = true;
            val100.color = Color.white;

            val100.sprite = cont.getNumber(tmpint);

            Val10.enabled = true;
            Val10.color = Color.white;

            Val10.sprite = cont.getNumber(tmpval);

            slideA = (slideA - Val10.transform.localPosition.x) * 0.5f;
        }
        else
        {
            val100.enabled = true;
            val100.color = Color.white;

            val100.sprite = cont.getNumber(tmpval);

            Val10.enabled = false;
            Val1.enabled = false;

            slideA = (slideA - val100.transform.localPosition.x) * 0.5f;
        }

        tmpVect.x = slideA;
        // Rows stack 8 units apart starting at 30: slot 0 sits at 30 and slot 4 at 62.
        tmpVect.y = 30 + (slotNo * 8);
        tmpVect.z = -20;
        transform.localPosition = tmpVect;
    }


    public override bool Back()
    {
        return true;
    }

    public bool isWaiting()
    {
        switch (sta)
        {
            case 255:
                return true;
            default:
                return false;
        }
    }

    public override bool Farst()
    {
        switch (sta)
        {
            case 0:
                sta = 1;
                break;
            case 1:
                sta = 2;
                break;
            case 2:
                count++;
                // The pop-up hides once count passes 60, on the 61st call in state 2, which
                // follows the two calls that step through states 0 and 1.
                if (count > 60)
                {
                    itemSymbol.enabled = false;
                    val100.enabled = false;
                    Val10.enabled = false;
                    Val1.enabled = false;

                    sta = 255;
                }

                break;
            default:
                break;
        }

        return true;
    }

    public override void Final()
    {
    }

    public override void Hit()
    {
    }

    public override void Init()
    {
        // Starts hidden and waiting, so the controller treats it as free.
        itemSymbol.enabled = false;
        val100.enabled = false;
        Val10.enabled = false;
        Val1.enabled = false;

        sta = 255;
    }

    public override void pause(int level)
    {
    }
}
