/*
 * Animates a menu arrow Image's alpha once per frame according to FlashState. State 0 is idle, 1
 * flashes once and then goes idle, 2 resets alpha to 0.4 and goes idle, 3 pulses in a loop, and 4
 * flashes once and then enters the loop. Both tables end with -1, which is only checked as an end
 * marker and never applied as an alpha. ArrowSetAction picks the state and resets the counters.
 */
using UnityEngine;
using UnityEngine.UI;

using L2Base;

public class MenuSelectArrow : MonoBehaviour
{
    private int FlashCount = 0;
    private int FlashCountSelect = 0;
    private int FlashState = 0;
    private Image img;

    // ArrowSetAction の状態番号
    public static class MenuSelectAction
    {
        public const int open = 1;          // 一度瞬く
        public const int close_wait = 2;    // 初期値に戻して待機
    }

    // 初期値
    private float[] ArrowAlphaData = {
        1f, 1f, 1f, 1f, 0.9f, 0.8f, 0.7f, 0.6f, 0.5f, 0.4f, -1
    };

    /// <summary>
    /// Each alpha is held for two frames, rising from 0.5 to 1 and falling back to 0.5, over 24
    /// frames per cycle.
    /// </summary>
    private float[] ArrowSelectedData = {
        0.5f, 0.5f,
        0.6f, 0.6f,
        0.7f, 0.7f,
        0.8f, 0.8f,
        0.9f, 0.9f,
        1f, 1f, 1f, 1f, 
        0.9f, 0.9f,
        0.8f, 0.8f,
        0.7f, 0.7f,
        0.6f, 0.6f,
        0.5f, 0.5f,
        -1
    };

    // Start is called before the first frame update
    void Start()
    {
        FlashState  = 0;
        img = this.gameObject.GetComponent<Image>();
        // Starts at 0.4, the last value of the flash table and the value state 2 restores.
        img.color = new Color(1f, 1f, 1f, 0.4f);
    }

    // Update is called once per frame
    void Update()
    {
        switch(FlashState){
            // 何もしない
            case 0:	
                break;
            // 選択が切り替わった時の瞬き処理１度きり
            case 1:
                // The next entry is checked right after the increment, so the last applied value
                // is 0.4 and the flash lasts ten frames.
                img.color = new Color(1f, 1f, 1f, ArrowAlphaData[FlashCount]);
                FlashCount++;
                if(ArrowAlphaData[FlashCount] == -1){
                    FlashState = 0;
                }
                break;
            // 選択が切り替わった時の瞬き処理２度きり
            case 2:
                img.color = new Color(1f, 1f, 1f, 0.4f);
                FlashState = 0;
                break;
            // 選択状態（ループ）
            case 3:
                img.color = new Color(1f, 1f, 1f, ArrowSelectedData[FlashCountSelect]);
                FlashCountSelect++;
                if(ArrowSelectedData[FlashCountSelect] == -1){
                    FlashCountSelect = 0;
                }
                break;
            // 選択が切り替わった時の瞬き処理２度きり
            case 4:
                img.color = new Color(1f, 1f, 1f, ArrowAlphaData[FlashCount]);
                FlashCount++;
                if(ArrowAlphaData[FlashCount] == -1){
                    // After its one flash, state 4 goes into the pulse loop from the start of the
                    // loop table.
                    FlashState = 3;
                    FlashCountSelect = 0;
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// State 1 always restarts its flash, even when it is already running. Any other state resets
    /// the counters only when it differs from the current one, so calling 3 again does not restart
    /// the pulse. An unknown value stops the animation without changing the alpha.
    /// </summary>
    public void ArrowSetAction(int status_no)
    {
        // ステート変更時の処理
        if(status_no == 1){
            FlashState = status_no;
            FlashCount = 0;
            FlashCountSelect = 0;
        }else if(status_no != FlashState){
            FlashState = status_no;
            FlashCount = 0;
            FlashCountSelect = 0;
        }
    }
}
