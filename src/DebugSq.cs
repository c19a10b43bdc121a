/*
 * Draws the current hit boxes as one debug mesh. Start registers the object as a task with the
 * L2System on the GameSystem object. drawHitBox then pulls seven groups of hit rectangles from
 * that system, turns each rectangle into a textured quad, and swaps the result into the
 * MeshFilter. drawHitBox uses the mesh and the MeshFilter set up in Init, so Init has to run
 * first. The object survives scene loads.
 */
using UnityEngine;

public class DebugSq : L2Task.L2TaskSystemBase {
    protected MeshFilter mf;
    protected MeshRenderer mr;
    protected Mesh ms;

    void Awake() {
        DontDestroyOnLoad(gameObject);
    }

    void Start() {
        sys = GameObject.Find("GameSystem").GetComponent<L2Base.L2System>();
        sys.setTask(this, -1, true);
    }

    /// <summary>
    /// @brief 初期化
    /// </summary>
    public override void Init() {
        ms = new Mesh();
        mf = gameObject.GetComponent<MeshFilter>();
        mr = gameObject.GetComponent<MeshRenderer>();
    }

    public override bool Farst() {
        return true;
    }

    public void drawHitBox() {
        // Group order matters: index j sets each group's depth and, for the first six groups, its
        // atlas tile. Groups 0-2 are player hit, attack and defense, 3-5 the same for enemies, and
        // 6 is event areas.
        L2Hit.HITBUFFER[] hbox = new L2Hit.HITBUFFER[7];
        hbox[0] = sys.getHitDatas(L2Hit.HITELEMENT.PLAYER|L2Hit.HITELEMENT.HIT);
        hbox[1] = sys.getHitDatas(L2Hit.HITELEMENT.PLAYER | L2Hit.HITELEMENT.ATTACK);
        hbox[2] = sys.getHitDatas(L2Hit.HITELEMENT.PLAYER | L2Hit.HITELEMENT.DEFNSE);
        hbox[3] = sys.getHitDatas(L2Hit.HITELEMENT.ENEMY | L2Hit.HITELEMENT.HIT);
        hbox[4] = sys.getHitDatas(L2Hit.HITELEMENT.ENEMY | L2Hit.HITELEMENT.ATTACK);
        hbox[5] = sys.getHitDatas(L2Hit.HITELEMENT.ENEMY | L2Hit.HITELEMENT.DEFNSE);
        hbox[6] = sys.getHitDatas(L2Hit.HITELEMENT.EVENT | L2Hit.HITELEMENT.AREA);

        // Every rectangle gets 4 vertices, 4 UVs and 6 triangle indices, so this total sizes all
        // three arrays; with zero boxes the mesh ends up empty.
        int allCount = 0;
        for (int j = 0; j < 7;j++ ) {
            allCount += hbox[j].count;
        }

        Vector3[] point = new Vector3[allCount * 4];
        int k = 0;
        for (int j = 0; j < 7; j++) {
            for (int i = 0; i < hbox[j].count; i++) {
                // Each group lies on its own plane: j 0 gives z 0, j 3 gives -0.3 and j 6 gives
                // -0.6.
                float z = j / -10.0f;
                // Corners go top-right, bottom-left, top-left, bottom-right; a box at x 2, y 1
                // with width 3 and height 2 gives (5,3), (2,1), (2,3), (5,1).
                point[k] = new Vector3(x:hbox[j].data[i].hit.x + hbox[j].data[i].hit.width,
                                                y:hbox[j].data[i].hit.y + hbox[j].data[i].hit.height,
                                                z: z);
                k++;
                point[k] = new Vector3(x: hbox[j].data[i].hit.x,
                                                y: hbox[j].data[i].hit.y,
                                                z: z);
                k++;
                point[k] = new Vector3(x: hbox[j].data[i].hit.x,
                                                y: hbox[j].data[i].hit.y + hbox[j].data[i].hit.height,
                                                z: z);
                k++;
                point[k] = new Vector3(x: hbox[j].data[i].hit.x + hbox[j].data[i].hit.width,
                                                y: hbox[j].data[i].hit.y,
                                                z: z);
                k++;
            }
        }

        Vector2[] texPoint = new Vector2[allCount * 4];
        // The texture is treated as an 8 by 8 grid of tiles, each 1/8 wide and high.
        float texScale = 1.0f/8.0f;
        float texX,texY;

        // Tile numbers are row*8+column: 6*8+0 is tile 48, giving texX 0 and texY 6/8 = 0.75.
        // Player and enemy groups share the same three tiles in the same order.
        int[] texNum = new int[] {3*8+0, 6*8+0, 5*8+0, 3*8+0, 6*8+0, 5*8+0};

        k = 0;
        for (int j = 0; j < 7; j++) {
            // The event group has no entry in texNum, so it picks a tile for each box from that
            // box's dmg value instead.
            if (j < 6) {
                texX = texNum[j]%8;
                texY = texNum[j]/8;
                texX *= texScale;
                texY *= texScale;
                for (int i = 0; i < hbox[j].count; i++) {
                    // UV corners follow the same order as the vertices, so each tile lands upright
                    // on its quad.
                    texPoint[k] = new Vector2(x: texX + texScale,
                                                y: texY + texScale);
                    k++;
                    texPoint[k] = new Vector2(x: texX,
                                                y: texY);
                    k++;
                    texPoint[k] = new Vector2(x: texX,
                                                y: texY + texScale);
                    k++;
                    texPoint[k] = new Vector2(x: texX + texScale,
                                                y: texY);
                    k++;
                }
            } else {
                for (int i = 0; i < hbox[j].count; i++) {
                    texX = hbox[j].data[i].dmg % 8;
                    texY = hbox[j].data[i].dmg / 8;
                    texX *= texScale;
                    texY *= texScale;
                    texPoint[k] = new Vector2(x: texX + texScale,
                                                y: texY + texScale);
                    k++;
                    texPoint[k] = new Vector2(x: texX,
                                                y: texY);
                    k++;
                    texPoint[k] = new Vector2(x: texX,
                                                y: texY + texScale);
                    k++;
                    texPoint[k] = new Vector2(x: texX + texScale,
                                                y: texY);
                    k++;
                }
            }
        }

        int[] index = new int[allCount * 6];

        k = 0;
        int count = 0;
        for (int j = 0; j < 7; j++) {
            for (int i = 0; i < hbox[j].count; i++) {
                // Two triangles per quad share the diagonal between corners 0 and 1, as (0,1,2)
                // and (3,1,0), offset by four vertices per box.
                index[k] = count * 4 +0;
                k++;
                index[k] = count * 4 + 1;
                k++;
                index[k] = count * 4 + 2;
                k++;
                index[k] = count * 4 + 3;
                k++;
                index[k] = count * 4 + 1;
                k++;
                index[k] = count * 4 + 0;
                k++;
                count++;
            }
        }

        // Clearing first drops the old triangle list, which could point past the end of a shorter
        // new vertex array.
        ms.Clear();
        ms.vertices = point;
        ms.triangles = index;
        ms.uv = texPoint;
        ms.RecalculateNormals();
        mf.sharedMesh = ms;
        ms.RecalculateBounds();
    }

    /// <summary>
    /// @brief ヒット時処理 これ消すと暴走する
    /// </summary>
    public override void Hit() {
    }

    /// <summary>
    /// @brief もどる時処理
    /// </summary>
    public override bool Back() {
        return true;
    }

    /// <summary>
    /// @brief 終了時処理
    /// </summary>
    public override void Final() {
    }


    public override void pause(int level) {
    }
}
