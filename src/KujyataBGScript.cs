/*
 * One background piece that moves sideways by the whole-number steps its layer sends, and either
 * wraps to the other side or switches itself off when it leaves the layer's range.
 */
using System;
using UnityEngine;

public class KujyataBGScript : MonoBehaviour
{
    public float width = 0;

    public Boolean scrollLoop = false;

    public Boolean bgActive = true;

    KujyataBGLayer bgLayer;

    float limitLeft = 0;
    float limitRight = 0;

    public void setBGLayer(KujyataBGLayer bg)
    {
        bgLayer = bg;
        // The layer's limits are widened by the piece's width on both sides; this must run before
        // setScrollPos, which reads these limits.
        limitLeft = bgLayer.leftLimit - width;
        limitRight = bgLayer.rightLimit + width;
    }

    public void setBGActive(Boolean flg)
    {
        // Toggles the GameObject only when the state actually changes.
        if (bgActive != flg)
        {
            bgActive = flg;
            if (bgActive)
            {
                gameObject.SetActive(true);
            }
            else
            {
                gameObject.SetActive(false);
            }
        }
    }


    public void setScrollPos(int x_add)
    {
        // Inactive pieces stop moving; only setBGActive(true) brings one back.
        if (x_add == 0 || !bgActive)
        {
            return;
        }

        var pos = transform.localPosition;
        float toX = pos.x + x_add;
        float overValue = 0;

        if (x_add > 0)
        {
            if (toX > limitRight)
            {
                if (scrollLoop)
                {
                    // The overshoot carries over: with limits of -288 and 288, x 280 plus 16 gives
                    // 296, which is 8 past the right limit, so x becomes -280.
                    overValue = toX - limitRight;
                    toX = limitLeft + overValue;
                }
                else
                {
                    // A non-looping piece switches off but still stores the moved position below.
                    setBGActive(false);
                }
            }
        }
        else
        {
            if (toX < limitLeft)
            {
                if (scrollLoop)
                {
                    overValue = limitLeft - toX;
                    toX = limitRight - overValue;
                }
                else
                {
                    setBGActive(false);
                }
            }
        }
        pos.x = toX;
        transform.localPosition = pos;
    }
}
