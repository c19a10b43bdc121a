/*
 * Drives a full-screen colour overlay and the position, scale and shake of the game screen.
 * startColorIn, startFadeOut and startFadeIn each compute a per-frame colour step and a frame
 * count. Update then adds that step to every vertex colour of the flash mesh until the count runs
 * out, and decides whether to chain a fade back, hide the overlay or leave it showing. Shake
 * offsets from setScreenShake are added to the offset stored by setCenter, and they flip sign and
 * shrink every frame unless the menu flag is set. setL2System must be called before the first
 * Update, since both effects run only while the system's task mode reports true.
 */
using UnityEngine;

using L2Base;

public class GameScreenController : MonoBehaviour {
    public GameObject gameScreen;
    public GameObject flashMask;
    public GameObject warpScreen;

    public RenderTexture warpMenuTextTexture;
    public RenderTexture warpMenuTexture;

    private Camera mainCamera;
    private Vector3 basePosition;

    /// <summary>
    /// Mesh of the overlay; its vertex colours are all kept equal and form the overlay colour.
    /// </summary>
    private Mesh flashMesh;
    private int vertexCount;
    private Color[] screenColors;
    /// <summary>
    /// Per-frame colour step added to the current colour; the sign of its alpha decides which way
    /// updateScreenColor clamps to targetColor.
    /// </summary>
    private Color updateColor;
    private Color targetColor;

    private bool flashActive=false;
    /// <summary>
    /// When a fade ends with autoFade set, Update chains a fade back to transparent over outCount
    /// frames.
    /// </summary>
    private bool autoFade=false;
    /// <summary>
    /// When a fade ends with resetFlag set, the overlay is cleared and hidden; with neither flag
    /// set it stays showing its final colour.
    /// </summary>
    private bool resetFlag=false;
    private int inCount;
    private int outCount;
    /// <summary>
    /// Frames left in the current fade, decremented before each step.
    /// </summary>
    private int count;

    private Vector3 baseLocalPos;

    private L2System sys;

    private bool menuActFlag=false;

    private bool v_shakeFlg=false;
    private bool h_shakeFlg=false;
    /// <summary>
    /// Shake offsets are added to baseScreenPos; the fade factors, kept between 0 and 0.9, shrink
    /// them each frame.
    /// </summary>
    private float v_shake = 0f;
    private float h_shake = 0f;
    private float v_shakeFade = 0f;
    private float h_shakeFade = 0f;

    /// <summary>
    /// Screen offset set by setCenter; the shake oscillates around it.
    /// </summary>
    private Vector2 baseScreenPos=new Vector2();

    protected bool warpAct=false;

    void Awake() {
        flashMesh = flashMask.GetComponent<MeshFilter>().mesh;
        basePosition = transform.position;
        baseLocalPos=transform.localPosition;
        vertexCount = flashMesh.vertexCount;
        screenColors = new Color[vertexCount];
        targetColor = Color.black;
        setMenuActive(false);

        // Forcing warpAct to true makes the next call see a change, so the warp screen really is
        // deactivated at start.
        warpAct = true;
        setWarpMenuActive(false);
        
        resetFlash();
    }

    void Start() {
        for (int i = 0; i < vertexCount; ++i) {
            screenColors[i] = Color.clear;
        }
        flashMesh.colors = screenColors;
    }

    public void setL2System(L2System l2sys) {
        sys=l2sys;
    }

    void Update () {
        // Fades and shakes both pause while task mode is off; a fade's count does not advance
        // then.
        if (sys.getTaskRuningMode()) {
            if (flashActive) {
                count--;
                updateScreenColor();
                flashMesh.colors = screenColors;
                // A fade of N frames takes N steps: with N = 3, steps run at counts 2, 1 and 0,
                // and this end branch runs on the last one.
                if (count < 1) {
                    if (sys.getL2SystemCore().isFadingWithLoadingAnime()) {
                        sys.getL2SystemCore().showLoadingAnime();
                    }
                    if (autoFade) {
                        // This local shadows the field and holds the colour reached, so the return
                        // fade keeps its rgb and heads only to alpha 0.
                        Color targetColor = screenColors[0];
                        startColorIn(targetColor.r, targetColor.g, targetColor.b, 0f, outCount, false, 0);
                        // Set after the call because startColorIn clears resetFlag; the return
                        // fade then ends in resetFlash.
                        resetFlag = true;
                    }else if (resetFlag) {
                        resetFlash();
                    }else{
                        flashActive = false;
                    }
                }
            }
            if (v_shakeFlg || h_shakeFlg) {
                Vector3 pos=gameScreen.transform.localPosition;
                
                pos.x = baseScreenPos.x + h_shake;pos.y = baseScreenPos.y + v_shake;
                gameScreen.transform.localPosition = pos;
                
                // While the menu flag is set the offsets are held, so the screen stays displaced
                // without decaying.
                if (!menuActFlag) {
                    if (h_shake != 0f) {
                        // Multiplying by minus the fade swaps the side and shrinks the swing: 4
                        // with fade 0.5 gives -2, 1, -0.5 and so on, until a value under 0.01
                        // snaps to 0.
                        h_shake *= -1 * h_shakeFade;
                        
                        if (Mathf.Abs(h_shake) < 0.01f) {
                            h_shake = 0;
                        }
                    } else {
                        // The flag clears on the frame after the offset reaches 0, so the screen
                        // is first written back to baseScreenPos.
                        h_shakeFlg = false;
                    }
                    if (v_shake != 0f) {
                        v_shake *= -1 * v_shakeFade;
                        if (Mathf.Abs(v_shake) < 0.01f) {
                            v_shake = 0;
                        }
                    } else {
                        v_shakeFlg = false;
                    }
                }
            }
        }
    }

    public void setMenuActive(bool actFlg) {
        menuActFlag = actFlg;
    }

    public void setWarpMenuActive(bool actFlg) {
        // Only a change of state does anything, so repeated calls do not clear the textures again.
        if (warpAct != actFlg) {
            warpAct = actFlg;

            if (warpAct) {
                // Activating clears both warp render textures, depth and colour, to transparent,
                // then sets rendering back to the screen.
                Graphics.SetRenderTarget(warpMenuTextTexture);
                GL.Clear(true,true, Color.clear);
                Graphics.SetRenderTarget(warpMenuTexture);
                GL.Clear (true, true, Color.clear);
                Graphics.SetRenderTarget((RenderTexture)null);
            }
        
            warpScreen.SetActive(warpAct);
        }
    }

    public void updateScreenColor() {
        // All vertices share one colour, so vertex 0 stands for the current overlay colour.
        Color color = screenColors[0];
        color += updateColor;

        for (int i = 0; i < vertexCount; ++i) {
            screenColors[i] = color;
        }

        // Only alpha is tested: once a negative step brings alpha to or below the target, or a
        // positive step brings it to or above the target, every vertex is set exactly to
        // targetColor.
        if (updateColor.a < 0 && color.a <= targetColor.a) {
            for (int i = 0; i < vertexCount; ++i) {
                screenColors[i] = targetColor;
            }
        } else if (updateColor.a > 0 && color.a >= targetColor.a) {
            for (int i = 0; i < vertexCount; ++i) {
                screenColors[i] = targetColor;
            }
        }
    }
    
    public void resetFlash() {
        for (int i = 0; i < vertexCount; ++i) {
            screenColors[i] = Color.clear;
        }
        flashMesh.colors = screenColors;
        
        flashMask.SetActive(false);
        
        flashActive = false;
        resetFlag = false;
    }

    /// <summary>
    /// Starts a fade to (r, g, b, a) over inflame frames. A running fade is continued from its
    /// current colour; otherwise the overlay is cleared and the step runs from transparent black,
    /// so a = 1 over 20 frames gives an alpha step of 0.05. With autoOut set, it then fades back
    /// out over outFlame frames.
    /// </summary>
    public void startColorIn(float r, float g, float b, float a, int inflame, bool autoOut=true, int outFlame=60) {
        float inflameF = inflame;

        Color color;
        if (flashActive) {
            color = screenColors[0];
            updateColor.r=(r-color.r)/inflameF;
            updateColor.g=(g-color.g)/inflameF;
            updateColor.b=(b-color.b)/inflameF;
            updateColor.a=(a-color.a)/inflameF;
        } else {
            resetFlash();
            updateColor.r=r/inflameF;
            updateColor.g=g/inflameF;
            updateColor.b=b/inflameF;
            updateColor.a=a/inflameF;
            flashMask.SetActive(true);
        }
        targetColor.a = a;
        targetColor.r = r;
        targetColor.g = g;
        targetColor.b = b;
        

        resetFlag = false;
        autoFade = autoOut;
        outCount = outFlame;
        flashActive = true;
        this.count = inflame;
    }

    
    /// <summary>
    /// Fades to opaque black over flame frames, continuing a running fade from its current colour.
    /// autoFade and resetFlag are cleared, so the overlay stays black after the count ends until
    /// startFadeIn or resetFlash.
    /// </summary>
    public void startFadeOut(int flame) {
        if (flashActive) {
            float flameF = flame;
            Color color = screenColors[0];
            updateColor.r = (0-color.r)/flameF;
            updateColor.g = (0-color.g)/flameF;
            updateColor.b = (0-color.b)/flameF;
            updateColor.a = (1-color.a)/flameF;
        } else {
            resetFlash();
            // Color.black has alpha 1, so only the rgb steps are zero; alpha is then replaced by
            // 1/flame, for example 0.1 for 10 frames.
            updateColor = Color.black;
            updateColor.a = 1.0f / flame;
            flashMask.SetActive(true);
        }
        
        targetColor = Color.black;

        resetFlag = false;
        autoFade = false;
        flashActive = true;
        this.count = flame;
    }

    /// <summary>
    /// Fades the overlay to transparent over flame frames; resetFlag makes Update hide it when the
    /// fade is done.
    /// </summary>
    public void startFadeIn(int flame) {
        float flameF = flame;
        if (flashActive) {
            Color color = screenColors[0];
            updateColor.r = (0-color.r)/flameF;
            updateColor.g = (0-color.g)/flameF;
            updateColor.b = (0-color.b)/flameF;
            updateColor.a = (0-color.a)/flameF;
        } else {
            // When idle, the overlay is first filled with the last targetColor (black after
            // startFadeOut or at start), so the fade begins from the colour left showing.
            for (int i = 0; i < vertexCount; ++i) {
                screenColors[i] = targetColor;
            }
            flashMesh.colors = screenColors;
            updateColor.r = (0-targetColor.r)/flameF;
            updateColor.g = (0-targetColor.g)/flameF;
            updateColor.b = (0-targetColor.b)/flameF;
            updateColor.a = (0-targetColor.a)/flameF;
            flashMask.SetActive(true);
        }
        
        targetColor = Color.clear;

        resetFlag = true;
        autoFade = false;
        flashActive = true;
        this.count = flame;
    }

    public void setMainCamera(Camera mainCam) {
        mainCamera=mainCam;
    }

    /// <summary>
    /// Moves this object's pivot to the world point under screenPos and offsets gameScreen by the
    /// opposite amount. With unit scale and no rotation, the screen content stays where it was, so
    /// a later setScale zooms about that point.
    /// </summary>
    public void setCenter(Vector3 screenPos) {
        Vector3 worldPos = mainCamera.ScreenToWorldPoint(screenPos);
        
        worldPos.z = basePosition.z;
        Vector3 pos = basePosition-worldPos;
        
        transform.position = worldPos;
        gameScreen.transform.localPosition = pos;

        // The overlay gets the same offset but keeps its own depth.
        pos.z = flashMask.transform.localPosition.z;
        flashMask.transform.localPosition = pos;

        // Recorded so that shake offsets are applied around the new centre.
        baseScreenPos.x = pos.x;
        baseScreenPos.y = pos.y;
    }
    
    public void setScale(float x,float y) {
        Vector3 localScale=transform.localScale;
        localScale.x=x;
        localScale.y=y;
        localScale.z = 1f;
        transform.localScale=localScale;
    }
    
    public bool isScreenShaking() {
        return h_shakeFlg || v_shakeFlg;
    }
    /// <summary>
    /// Adds a shake on each axis whose input is non-zero. On an axis already shaking, the current
    /// swing's magnitude takes the input's sign and the input is added, so a current -1.5 with
    /// input 2 becomes 3.5. There the fade is only ever raised, with values of 1 or more becoming
    /// 0.9; a new shake clamps it to between 0 and 0.9.
    /// </summary>
    public void setScreenShake(ref Vector2 shakeVect,ref Vector2 fadeVect) {
        if (shakeVect.x != 0) {
            if (h_shakeFlg) {
                h_shake = Mathf.Abs(h_shake);
                if (shakeVect.x < 0) {
                    h_shake *= -1;
                }
                h_shake += shakeVect.x;
                if (h_shakeFade < fadeVect.x) {
                    h_shakeFade = fadeVect.x >= 1 ? 0.9f : fadeVect.x;
                }
            } else {
                h_shake = shakeVect.x;
                h_shakeFade = fadeVect.x;
                if (h_shakeFade < 0) {
                    h_shakeFade = 0f;
                } else if (h_shakeFade >= 1) {
                    h_shakeFade = 0.9f;
                }
            }
            h_shakeFlg = true;
        }
        if (shakeVect.y != 0) {
            if (v_shakeFlg) {
                v_shake = Mathf.Abs(v_shake);
                if (shakeVect.y < 0) {
                    v_shake *= -1;
                }
                v_shake += shakeVect.y;
                if (v_shakeFade < fadeVect.y) {
                    v_shakeFade = fadeVect.y >= 1 ? 0.9f : fadeVect.y;
                }
            } else {
                v_shake = shakeVect.y;
                v_shakeFade = fadeVect.y;
                if (v_shakeFade < 0) {
                    v_shakeFade = 0f;
                } else if (v_shakeFade >= 1) {
                    v_shakeFade = 0.9f;
                }
            }
            v_shakeFlg = true;
        }
        
        if (h_shakeFlg || v_shakeFlg) {
            // Vibration strength follows the sum of the input magnitudes, not the accumulated
            // swing: inputs 2 and 1 sum to 3, giving level 1, and 2 and 2 sum to 4, giving level
            // 2. It is also sent when both inputs are zero but a shake is still running.
            float totalShake = Mathf.Abs(shakeVect.x) + Mathf.Abs(shakeVect.y);
            if (totalShake < 3.3f) {
                sys.setL2KeysVibration(1);
            } else {//それ以外
                sys.setL2KeysVibration(2);
            }
        }
    }
    public void resetShakeParameters() {
        v_shakeFlg=false;h_shakeFlg=false;
        v_shake=0f;h_shake=0f;
        v_shakeFade=0f;h_shakeFade=0f;
        baseScreenPos.x=0f;
        baseScreenPos.y=0f;
    }
    
    /// <summary>
    /// Returns the screen, the overlay and this object to their unmoved layout: offsets are zeroed
    /// (the overlay keeps its depth), the local position from Awake is restored, shaking stops and
    /// the scale goes back to 1.
    /// </summary>
    public void resetScreenParameters() {
        Vector3 pos = gameScreen.transform.localPosition;
        pos.x=0f;
        pos.y=0f;
        pos.z=0f;
        gameScreen.transform.localPosition=pos;
        pos.z = flashMask.transform.localPosition.z;
        flashMask.transform.localPosition = pos;
        transform.localPosition=baseLocalPos;
        resetShakeParameters();
        
        setScale(1f, 1f);
    }
}
