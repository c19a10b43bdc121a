/**
 * @file   SrutrBG.cs
 * @brief  Srutraのステージ管理クラス
 * @date   2019/08/20
 */
using UnityEngine;

public class SrutrBG : L2MobTask.MoveCharacterBase
{
    // 石の雪崩効果用 ============
    public GameObject[] rockPrefab;
    // ===========================

    // 石のパラメータ ============
    private int rockPow;
    private int rockTypes;
    // ===========================

    private NewPlayer pl;

    // BPGPartsの配列
    private SurtrBGPart[]   bgParts;
    private int bgCount;

    /// <summary>
    /// Count of tracked rocks. It starts at the rocks already placed under this object, rises by
    /// one for each rock spawned in fallRock and falls by one through rockOutCallBack when a rock
    /// is crushed.
    /// </summary>
    private int     nowStageRocks;

    private float halfSize;         // 画面半分
    private float fullSize;
    private float checkSize;        // 画面左右を30に区切った１列(それぞれ出現位置から研ぎ分けられる)
    

    public SrutrBG()
    {
    }    


    // 現在ステージがわんぱくのみっくかどうか
    public bool isWanpakuAct()
    {
        // True while fewer than 20 rocks are tracked; it turns false once nowStageRocks reaches
        // 20.
        return (nowStageRocks < 20 );
    }

    //
    // 石の強さをセット
    //
    public  void setRockParameter( int pow )
    {
        this.rockPow = pow;
    }


    // 火山弾を降らす
    public  void fallRock( byte area, int rockCount)
    {
        SrutrRock call_object;
        int i;
        Vector3 local_get_vector;


        // Only x is chosen per rock. y starts 20 above the view top and is raised after each rock,
        // so one call stacks its rocks in a column above the screen.
        local_get_vector.y = myView.LimitTop + 20.0f;
        local_get_vector.z = startPosition.z;

        for (i = 0; i <rockCount; i++)
        {
            // Each rock gets a prefab picked by getRandom(rockTypes) and is registered with this
            // controller, so its crush reports back here.
            call_object = GameObject.Instantiate(
                rockPrefab[getRandom(rockTypes)],
                startPosition,
                Quaternion.identity).GetComponent<SrutrRock>();

            call_object.initTask();
            call_object.setController(this);
            this.nowStageRocks++;

            

            switch (area)
            {
                case 0:
                    // Area 0 offsets from the left edge by getRandom(15) columns, area 1 by
                    // getRandom(30), and any other area from the right edge inward by
                    // getRandom(15). With a view 300 wide a column is 10, so a draw of 7 puts area
                    // 0 at LimitLeft + 70.
                    local_get_vector.x = myView.LimitLeft + checkSize* getRandom(15);
                    break;

                case 1:
                    local_get_vector.x = myView.LimitLeft + checkSize* getRandom(30);
                    break;

                default:
                    local_get_vector.x = myView.LimitRight - checkSize* getRandom(15);
                    break;
            }


            call_object.setRockParameter(rockPow, ref local_get_vector);

            // The next rock starts 10 above this one's top: start y 100 with half height 8 gives
            // center 108, getNextHeight gives 117, and the next start y is 127.
            local_get_vector.y = call_object.getNextHeight() + 10.0f ; 
        }
    }


    //
    // ボス戦用の演出制御
    //
    public void setStageMode( int mode)
    {
        switch( mode )
        {
            case 0:
                break;

            case 1:
                break;

            default:
                // fz 2 sends ActionCharacterFarst to its default branch, which stops the fall-out
                // player check; modes 0 and 1 leave the state alone.
                this.fz = 2;
                break;
        }


    }

    public override bool ActionCharacterBack()
    {
        return true;
    }

    public void crushBG( ref Rect attackRect)
    {
        // BGパーツ
        for( int i = 0; i < bgCount; i++ )
        {
            bgParts[i].checkBgHit( ref attackRect );
        }
    }


    public void playerCheck( )
    {
        if (( pl.gameObject.transform.position.y < myView.LimitBottom - 50.0f) &&
            ( sys.getPlayerHP() > 0 ))
        {
            // The HP check keeps this from firing again once the player's HP is already zero or
            // below.
            sys.setPLayerHP(-999);
        }
    }


    public override bool ActionCharacterFarst()
    {
        switch (fz)
        {
            case 0:         // 初回
                this.playerCheck();
                fz = 1;
                break;

            case 1:         // ゆるゆると実行
                this.playerCheck();
                break;

            default:
                break;
        }

        return true;
    }

    public override void Init()
    {
        pl = sys.getPlayer();
        fz = 0;

        // BG制御用のパーツを拾う
        this.bgParts = this.GetComponentsInChildren<SurtrBGPart>();
        this.bgCount = this.bgParts.Length;

        SrutrRock[] rocks = this.GetComponentsInChildren<SrutrRock>();
        this.nowStageRocks = rocks.Length;

        rockTypes = rockPrefab.Length;

        for( int i = 0; i < this.nowStageRocks; i++)
        {
            rocks[i].setController(this);
        }

        fullSize = myView.LimitRight - myView.LimitLeft;
        halfSize = (fullSize) * 0.5f;
        checkSize = fullSize / 30.0f;

        systemStopFlg = 65536 | 1024 | 16 | 8;   // ポーズ時に一切更新させない。とりあえず

    }

    //
    // 石の片付けイベント
    //
    public void rockOutCallBack()
    {
        this.nowStageRocks--;
    }

    public override void resetActionCharacter(bool total_reset)
    {
    }
}
