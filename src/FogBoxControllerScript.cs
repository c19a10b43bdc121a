/*
 * Runs a fog overlay drawn by a child camera and keeps its masks lined up with points seen by the
 * game camera. Init registers with the scroll system, stores each mask's local depth and parks
 * every mask at local z -50; Back parks them again while fog is on. setFogPosition places one mask
 * over a world point and restores its stored depth. While fog is on and the player mask is in use,
 * Farst keeps that mask over the player, and it pauses or resumes fogParticle as the system stop
 * flag changes.
 */
using UnityEngine;
using L2Flag;

public class FogBoxControllerScript : L2Task.L2TaskSystemBase {
    public int layerNo;
    public GameObject playerFogMask;
    public GameObject[] fogMasks;
    public ParticleSystem fogParticle;
    public bool fogActiveFlg;

    private L2SystemCore sysCore;
    private uint systemStopFlg = 88u;
    private CameraColorChangeEffect fog;
    private bool stopFlg;
    private GameObject plObj;
    private Camera gameCamera;
    private Camera fogCamera;
    private float maskZ;
    private float[] fogZList;
    private int maskCount;
    private bool plMaskMode;

    public void setFogCameraActive(bool flg) {
        fogCamera.enabled = flg;
    }

    public override bool Back()
    {
        // Every mask is parked again here, so only masks placed by setFogPosition after this call
        // return to their stored depth.
        if (fogActiveFlg) {
            if (maskCount > 0) {
                Vector3 pos;
                for (int i = 0; i < maskCount; i++) {
                    pos = fogMasks[i].transform.localPosition;
                    pos.z = -50f;
                    fogMasks[i].transform.localPosition = pos;
                }
            }
        }
        return true;
    }

    public void setFogPosition(int fogId,ref Vector3 pos) {
        // A fogId at or above maskCount is ignored.
        if (fogId < maskCount) {

            // World to screen on the game camera, then screen to world on the fog camera, so the
            // mask overlays the same screen point; z is then replaced by the mask's stored local depth.
            Vector3 mPos = gameCamera.WorldToScreenPoint(pos);
            Vector3 fogPos = fogCamera.ScreenToWorldPoint(mPos);
            fogMasks[fogId].transform.position = fogPos;
            Vector3 localPos = fogMasks[fogId].transform.localPosition;
            localPos.z = fogZList[fogId];
            fogMasks[fogId].transform.localPosition = localPos;
        }
    }

    public void setPlayerMaskMode(bool active) {
        if (playerFogMask != null) {
            playerFogMask.SetActive(active);
            plMaskMode = active;
        }
    }

    public override bool Farst()
    {
        // stopFlg holds the last seen flag state, so Play and Pause run only when the flag
        // changes; Pause(true) also pauses child particle systems.
        if (stopFlg) {
            if (sys.checkSysFlag((L2Base.SYSTEMFLAG)systemStopFlg) == 0) {
                stopFlg = false;
                if (fogParticle != null) {
                    fogParticle.Play();
                }
            }
        }
        else if (sys.checkSysFlag((L2Base.SYSTEMFLAG)systemStopFlg) != 0) {
            stopFlg = true;
            if (fogParticle != null) {
                fogParticle.Pause(true);
            }
        }
        if (fogActiveFlg && plMaskMode) {
            updateMaskPosition();
        }
        return true;
    }

    public void forceUpdateMaskPosition() {
        updateMaskPosition();
    }

    private void updateMaskPosition() {
        if (playerFogMask != null)
        {

            // The tracked point is 10 units above the player, and the mask keeps the player mask's
            // starting world z.
            Vector3 mPos = plObj.transform.position;
            mPos.y += 10;
            Vector3 pos = gameCamera.WorldToScreenPoint(mPos);
            Vector3 fogPos = fogCamera.ScreenToWorldPoint(pos);
            fogPos.z = maskZ;
            playerFogMask.transform.position = fogPos;
        }
    }

    public override void Final()
    {
        plObj = null;
        gameCamera = null;
        fogCamera = null;
    }

    public override void Hit()
    {
    }

    public override void Init()
    {
        // Uses sysCore, which Start sets. The colour effect and the fog camera are the first such
        // components found on this object or its children.
        sysCore.ScrollSystem.setFogBox(this);
        fog = GetComponentInChildren<CameraColorChangeEffect>();
        fogCamera = GetComponentInChildren<Camera>();
        plObj = sys.getPlayer().gameObject;
        gameCamera = sysCore.ScrollSystem.bgCamera.BaseCamera;
        maskCount = fogMasks.Length;
        if (playerFogMask != null)
        {
            maskZ = playerFogMask.transform.position.z;
            plMaskMode = true;
            updateMaskPosition();
        }
        else {
            maskZ = transform.position.z;
            plMaskMode = false;
        }
        if (maskCount > 0) {
            fogZList = new float[maskCount];
            Vector3 pos;
            // fogZList keeps each mask's starting local z for setFogPosition to restore.
            for (int i = 0; i < maskCount; i++) {
                pos = fogMasks[i].transform.localPosition;
                fogZList[i] = pos.z;
                pos.z = -50f;
                fogMasks[i].transform.localPosition = pos;
            }
        }
        stopFlg = false;
        if (fogActiveFlg)
        {
            fogCamera.enabled = true;
        }
        else {
            fogCamera.enabled = false;
        }
    }
    public void setFogActive(bool flg) {
        // The fog camera changes only when the state actually changes.
        if(flg != fogActiveFlg) {
            fogActiveFlg = flg;
            if (flg)
            {
                fogCamera.enabled = true;
            }
            else {
                fogCamera.enabled = false;
            }
        }
    }

    public bool isFogActive() {
        return fogActiveFlg;
    }

    public CameraColorChangeEffect FogColorController {
        get {
            return fog;
        }
    }

    public override void pause(int level)
    {
    }

    // Use this for initialization
    void Start () {
        sysCore = GameObject.Find("SystemMain").GetComponent<L2SystemCore>();
        sys = sysCore.L2Sys;
        sys.setSceneTask(this, layerNo, true);
    }
	
	// Update is called once per frame
	void Update () {
		
	}
}
