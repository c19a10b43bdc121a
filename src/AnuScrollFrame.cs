/*
 * One scrolling tunnel segment. The controller moves it along Z through setZPosition, which also
 * sets its scale and sprite brightness from the controller's Z curves, and shows or hides it
 * through setShowFlag, which also resets its walls. Its three flags tell the controller which
 * hazards it enables while near z = 0. frameUpdated is raised by setZPosition and cleared in
 * Update, so the controller can tell whether the segment has already been moved in the current
 * frame.
 */
using L2Task;
using UnityEngine;

public class AnuScrollFrame : L2TaskSystemBase
{
    public bool pressActive = true;
    public bool missileActive = true;
    public bool buzSawActive = true;

    AnuScrollController sc;
    SpriteRenderer[] spRen;
    AnuWall[] walls;
    int wallCount;


    int id;
    bool frameUpdated;

    /// <summary>
    /// Registers this frame as a task at priority 49 and hands the controller to every child wall,
    /// so sys must already be set.
    /// </summary>
    public void setController(AnuScrollController scCon, int myId) {
        sc = scCon;
        spRen = GetComponentsInChildren<SpriteRenderer>();
        id = myId;
        walls = GetComponentsInChildren<AnuWall>();
        wallCount = walls.Length;
        for(int i = 0; i < wallCount; i++) {
            walls[i].setScrollSystem(scCon);
        }
        sys.setSceneTask(this, 49, true);
    }

    public int FrameId {
        get {
            return id;
        }
    }

    public void setShowFlag(bool show) {
        // Shown walls get a full reset, while hidden ones are marked with the flag that stops
        // AnuWall.Hit.
        gameObject.SetActive(show);
        for(int i = 0; i < wallCount; i++) {
            walls[i].resetActionCharacter(show);
        }
    }

    public void setZPosition(float newZ) {
        Vector3 position = this.transform.localPosition;
        Color color = Color.white;
        position.z = newZ;

        Vector3 scale = this.transform.localScale;
        float z_scale = 1;

        z_scale = sc.getZScale(newZ);

        float z_color = sc.getZColor(newZ);
        color.r = color.g = color.b = z_color;

        for(int i = 0; i < spRen.Length; i++) {
            spRen[i].color = color;
        }

        scale.x = z_scale;
        scale.y = z_scale;
        // Only X and Y are scaled, since depth comes from the Z position.
        scale.z = 1;

        this.transform.localPosition = position;
        this.transform.localScale = scale;
        frameUpdated = true;
    }

    public bool isZUpdated() {
        return frameUpdated;
    }

    public float getAddZPosition(float addZ) {
        float z = this.transform.localPosition.z + addZ;

        return z;
    }

    public float getZ() {
        return this.transform.localPosition.z;
    }

    public override bool Back()
    {
        return true;
    }

    public override bool Farst()
    {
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
    }

    public override void pause(int level)
    {
    }

    void Start()
    {
        frameUpdated = false;
    }
    
    void Update()
    {
        frameUpdated = false;
    }
}
