/*
 * A background layer that gathers its KujyataBGScript parts, scales itself by depth, and passes
 * each part a whole-number scroll amount scaled by its own ratio.
 */
using System;
using UnityEngine;

public class KujyataBGLayer : MonoBehaviour
{
    public float scrollRatio = 1;

    public float leftLimit = -224;
    public float rightLimit = 224;

    public Boolean zLoop;

    KujyataBGScript[] bgParts;

    int scrlAdd = 0;
    int length = 0;


    void Start()
    {
        bgParts = GetComponentsInChildren<KujyataBGScript>();
        length = bgParts.Length;

        for (int i = 0; i < length; i++)
        {
            bgParts[i].setBGLayer(this);
        }

        // moveZ(0) applies the depth scale but cannot toggle activity, because z does not change,
        // so a layer that starts beyond 200 is switched off here.
        moveZ(0);

        if (transform.position.z > 200)
        {
            gameObject.SetActive(false);
        }
    }

    public void moveZ(float zAdd)
    {
        float scaleRatio = 1;

        float preZ;

        var scale = transform.localScale;
        var pos = transform.position;
        preZ = pos.z;
        pos.z += zAdd;

        // Scale falls linearly with depth: z 0 gives 1, z 100 gives 0.5, and z 200 gives 0.
        scaleRatio = 1 - pos.z * 0.005f;

        // Past 200 the layer is deactivated and its scale is no longer written.
        if (pos.z > 200f)
        {
            // Activity toggles only when z crosses 200, so repeated moves on one side leave it
            // alone.
            if (preZ < 200f)
            {
                gameObject.SetActive(false);
            }
            transform.position = pos;
        }
        else
        {
            if (preZ >= 200f)
            {
                gameObject.SetActive(true);
            }
            transform.position = pos;
            scale.x = scale.y = scaleRatio;
            transform.localScale = scale;
        }
    }

    public void setScrollAdd(float add)
    {
        // Example: an add of 4 with scrollRatio 0.3 gives 1.2, which rounds to 1, so parts always
        // move in whole units.
        scrlAdd = Mathf.RoundToInt(add * scrollRatio);
        for (int i = 0; i < length; i++)
        {
            bgParts[i].setScrollPos(scrlAdd);
        }
    }

    public int getScrollAdd()
    {
        return scrlAdd;
    }
}
