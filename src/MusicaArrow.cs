/*
 * Fades an arrow Image out. SetStatus(1) sets alpha to 1, and each later frame subtracts 0.05
 * until alpha is 0, about 20 frames, at which point the arrow goes idle. SetStatus(0) stops the
 * fade without repainting the image, and other values are ignored.
 */
using UnityEngine;
using UnityEngine.UI;

public class MusicaArrow : MonoBehaviour
{
    private Image Img;

    int status;

    float alpha_count;

    // Start is called before the first frame update
    void Start()
    {
        Img = this.GetComponent<Image>();
        alpha_count = 0;

        status = 0;
    }

    // Update is called once per frame
    void Update()
    {
        switch(status){

            case 0: //　状態は０ぢゃけん。
                break;

            case 1: //　徐々に消えていく。
                alpha_count -= 0.05f;
                if(alpha_count <= 0f){
                    alpha_count = 0f;
                    status = 0;
                }
                // Only alpha is replaced; the image's RGB stays as it is.
                Color col = Img.color;
                col.a = alpha_count;
                Img.color = col;
                break;

            default:
                break;
        }
    }

    public void SetStatus(int s)
    {
        // Case 0 only resets the counters, so the image keeps whatever alpha it last had.
        switch(s){
            case 0:
                status = 0;
                alpha_count = 0f;
                break;
            case 1:
                status = 1;
                alpha_count = 1f;
                break;
            default:
                break;
        }
    }
}
