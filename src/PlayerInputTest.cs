/*
 * Moves the object each frame from the HORIZONTAL and VERTICAL axes in steps of the pixel size
 * given by BGScrollSystem. BGScrollSystem then corrects the new position before it is written back
 * to localPosition. Start must find a BGScrollSystem before Update can run.
 */
using UnityEngine;

public class PlayerInputTest : MonoBehaviour
{
    private	BGScrollSystem	bgSys;

    private float pxfloat;
    private float pre_x;
    private float pre_y;

	// Use this for initialization
	void Start ()
    {
        BGScrollSystem[] scobj = GameObject.FindObjectsOfType<BGScrollSystem>() as BGScrollSystem[];
        if (scobj.Length > 0)
        {
            bgSys = scobj[0];
        }

        bgSys.setPlayerPosition(transform.localPosition, false);
    }

    // Update is called once per frame
	void Update () {

        float px = Input.GetAxis("HORIZONTAL");
        float py = Input.GetAxis("VERTICAL");
        Vector3 psc = transform.localPosition;
        float px_s = transform.localPosition.x;
        float py_s = transform.localPosition.y;

        // 固定小数点キャラクタ座標演算
        pxfloat = bgSys.getPixelFloat();

        // The object moves one pxfloat step only while the axis is non-zero and its size is not
        // shrinking compared with the last frame. With px 0.6 after 0.4 it moves right, and with
        // px 0.3 after 0.6 it does not. A positive py lowers y, since the step is subtracted.
        if (px > 0f &&  px >= pre_x)
        {
            px_s += pxfloat;
        }
        else
            if (px < 0f && px <= pre_x)
            {
                px_s -= pxfloat;
            }

        pre_x = px;

        if (py > 0f &&  py >= pre_y )
        {
            py_s -= pxfloat;
        }
        else
            if (py < 0f &&  py <= pre_y )
            {
                py_s += pxfloat;
            }

        pre_y = py;

        psc.x=px_s;
        psc.y=py_s;
        // 位置補正ルーチン
        bgSys.fixCharacterPosition(ref psc);
        transform.localPosition=psc;

	}

}
