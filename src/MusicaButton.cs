/*
 * Blinks a button Image once. After SetStatus(1), each frame applies the next table alpha, dipping
 * from 0.8 to 0 and back to 0.8 over nine frames. On the tenth frame the -99.9 end marker is read,
 * alpha is set to 1 and the button goes idle.
 */
using UnityEngine;
using UnityEngine.UI;

public class MusicaButton : MonoBehaviour
{
    private Image Img;

    int status;

    private int alpha_count;
    private float[] AlphaData = {
        0.8f, 0.6f, 0.4f, 0.2f, 0f,
        0.2f, 0.4f, 0.6f, 0.8f, -99.9f
    };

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

            case 1: //　だんだん点滅。１回だけ
                float alp = AlphaData[alpha_count];
                // The exact comparison works because the end marker is stored from the same float
                // literal.
                if(alp == -99.9f){
                    status = 0;
                    alp = 1f;
                }
                Color col = Img.color;
                col.a = alp;
                Img.color = col;
                alpha_count++;
                break;

            default:
                break;
        }
    }

    // ステータスを操作する
    public void SetStatus(int s)
    {
        // Case 1 restarts the blink from the first entry, even mid-blink. Case 0 stops it and
        // leaves the current alpha.
        switch(s){
            case 0:
                status = 0;
                alpha_count = 0;
                break;
            case 1:
                status = 1;
                alpha_count = 0;
                break;
            default:
                break;
        }
    }
}
