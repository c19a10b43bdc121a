/*
 * Spawns a grid of gas clouds over a rectangle and switches them all on or off when its awake
 * flags change. Init builds the grid and links each cloud back to this object.
 * ActionCharacterFarst then toggles every cloud on a flag edge, with fz 0 for off and 1 for on. A
 * cloud that explodes calls callExplode, which sets the effect flags at most once between two
 * ActionCharacterBack calls.
 */
using UnityEngine;
using L2Base;
using L2Hit;
using L2Flag;
using L2Task;
using L2MobTask;

public class ExplodeGusGenerator : MoveCharacterBase
{
#region editorDeclear

    public L2FlagBoxParent[] awakeFlags;
    public L2FlagBoxEnd[] effectFlags;

    public float areaWidth;
    public float areaHeight;

    public GameObject explodeGus;
#endregion editorDeclear

    private ExplodeGusScript[] gusObjects = null;
    private bool explodeCallbackActive = false;
    private int gusLength;

    public float ySpace = 20.0f;
    public float xSpace = 20.0f;

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawWireCube(transform.position, new Vector3(areaWidth, areaHeight, 1.0f));
    }

    /// <summary>
    /// The first explosion reported after ActionCharacterBack sets effectFlags. Later ones are
    /// ignored until ActionCharacterBack re-arms the flag.
    /// </summary>
    public void callExplode()
    {
        if (explodeCallbackActive){
            explodeCallbackActive = false;
            sys.setEffectFlag(effectFlags);
        }
    }

    public override bool ActionCharacterBack()
    {
        explodeCallbackActive = true;
        return true;
    }

    public override bool ActionCharacterFarst()
    {
        switch (fz){
            case 0:
                if (sys.checkStartFlag(awakeFlags)){
                    for (int i = 0; i < gusLength; i++){
                        gusObjects[i].setGusActive(true);
                    }
                    fz = 1;
                }
                break;
            case 1:
                if (!sys.checkStartFlag(awakeFlags)){
                    for (int i = 0; i < gusLength; i++){
                        gusObjects[i].setGusActive(false);
                    }
                    fz = 0;
                }
                break;
        }
        return true;
    }

    public override void Init()
    {
        fz = 0;

        // Grid size is rounded. Example: areaWidth 100 with xSpace 20 gives 5 per row, and
        // areaHeight 40 with ySpace 20 gives 2 rows, 10 clouds in all.
        int gusHighCount = Mathf.RoundToInt(areaWidth / xSpace);
        int gusWideCount = Mathf.RoundToInt(areaHeight / ySpace);

        gusLength = gusHighCount * gusWideCount;
        gusObjects = new ExplodeGusScript[gusLength];

        int i, j, cur = 0;

        float posX, posY, startX, startY, halfX, halfY,rr;
        Vector3 spPos;

        startX = transform.position.x - areaWidth * 0.5f;
        startY = transform.position.y - areaHeight * 0.5f;
        halfX = xSpace * 0.5f;
        halfY = ySpace * 0.5f;

        startX += halfX;
        startY += halfY;

        spPos.z = transform.position.z;

        for (j = 0; j < gusWideCount; j++){

            posY = j * ySpace;
            for (i = 0; i < gusHighCount; i++){
                posX = i * xSpace;

                // Each cloud starts at its cell center and is shifted by rr times half a cell. A
                // random value of 5 gives no shift, and 10 gives a full half cell.
                rr = ((getRandom(11) - 5) * 0.2f);
                spPos.x = startX + posX + halfX * rr;

                rr = ((getRandom(11) - 5) * 0.2f);
                spPos.y = startY + posY + halfY * rr;

                gusObjects[cur] = Instantiate(explodeGus, spPos, Quaternion.identity).GetComponent<ExplodeGusScript>();
                gusObjects[cur].initTask();
                gusObjects[cur].setParent(this);
                cur++;
            }
        }

        resetActionCharacter(true);
    }

    public override void Final()
    {
        for (int i = 0; i < gusLength; i++) {
            gusObjects[i] = null;
        }
        gusObjects = null;
        base.Final();
    }

    /// <summary>
    /// Acts only on a total reset. With the flags set, all clouds activate; otherwise each cloud is
    /// cleared, including its particles.
    /// </summary>
    public override void resetActionCharacter(bool total_reset)
    {
        if (total_reset){
            if (sys.checkStartFlag(awakeFlags)){
                for (int i = 0; i < gusLength; i++){
                    gusObjects[i].setGusActive(true);
                }
                fz = 1;
            }
            else{
                for (int i = 0; i < gusLength; i++){
                    gusObjects[i].clearGus();
                }
                fz = 0;
            }
        }
    }
}
