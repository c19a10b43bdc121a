/*
 * Drives one posted-message row: it runs a script sheet to find the speaker and the text, then
 * fills the name, icon, timestamp and body, and lays out up to ten reply panels beneath it.
 * TextSet builds a collapsed row that shows only the first line. TextSetUp builds the expanded
 * view with its replies and leaves the stacked height in ContentsSize. Each call to Updata_main
 * advances the ReDraw animation through ChangeSubMenuR and truncates the first line to a width
 * derived from BascSc. SetSystem must be called before either setup method, since both use sys.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using L2Menu;

public class XelputterMainSC : MonoBehaviour
{
    public GameObject BasePlane;
    public GameObject BaseLine;
    public Image      Icon;
    public GameObject NewMark;
    public GameObject Arrow;

    public TextMeshProUGUI  StampText;
    public TextMeshProUGUI  NameText;
    public TextMeshProUGUI  MainText;

    public GameObject       SubMenu;

    public GameObject       SubOpen;
    public GameObject       SubClose;

    /// <summary>
    /// SubFlg is true while the row is expanded; it decides the returned height and whether
    /// Updata_main truncates the first line.
    /// </summary>
    private bool            SubFlg;

    public XelputterBase    BascSc;

    private XELPTTERDATA    xeldata;

    private L2Base.L2System sys;
    /// <summary>
    /// sp holds MainMessage split on newlines, and sp[0] is the only line the collapsed row shows,
    /// so TextSet must run before Updata_main or ChengeWidth.
    /// </summary>
    private string[]        sp;
    public GameObject[]     RepObj;

    private int             RepActiveNo;

    XelputterRepSC          RepSc;
    
    public float            WidthSize;
    private float           TextWidthSize;
    public string           MainMessage;

    private float          zz3;

    private float           MainSize=0f;
    private float           AllSize=0f;

    /// <summary>
    /// RepFlg marks which of the ten reply slots TextSetUp filled; the three arrays below cache
    /// each used slot's component and rects for ChangeSubMenuR.
    /// </summary>
    private bool[]          RepFlg=new bool[10];

    private float           work=0.3f;
    private float[]         RepSize=new float[10];

    /// <summary>
    /// ReDraw is the animation state: 1 starts opening, 2 grows, 3 starts closing, 4 shrinks, and 0
    /// and 99 are idle.
    /// </summary>
    private int             ReDraw;
    private float           ResizeCount=0.0f;
    /// <summary>
    /// WhoTweet is the speaker id set by metacall_xel while a script runs; it selects the name from
    /// the index sheet and the xel_icon_ sprite.
    /// </summary>
    private string          WhoTweet;

    /// <summary>
    /// Reply i reads script id RepId[i]; the main message uses id a, so replies start at b.
    /// </summary>
    private string[]        RepId={ "b", "c", "d", "e", "f", "g", "h" ,"i","j","k"};
    private int             RepIdCount = 0;

    private float           ContentsSize = 0f;



    XelputterRepSC[]    XelRepSc =new XelputterRepSC[10] ;
    RectTransform[]     RepBaseRect =new RectTransform[10];
    RectTransform[]     RepBasePos=new RectTransform[10];


    

    private void CaracterSet(int CharacterNo)
    {
    }

    /// <summary>
    /// None hides the whole sub menu, while Open and Close both show it and pick which of the two
    /// indicators is visible.
    /// </summary>
    public void SubMenuSet( SubMenuStatus st )
    {
        switch ( st )
        {
            case SubMenuStatus.None:
                SubMenu.SetActive( false );
                SubOpen.SetActive( false );
                SubClose.SetActive( false );
                
            break;

            case SubMenuStatus.Open:
                SubMenu.SetActive( true );
                SubOpen.SetActive( true );
                SubClose.SetActive( false );
            break;

            case SubMenuStatus.Close:
                SubMenu.SetActive( true );
                SubOpen.SetActive( false );
                SubClose.SetActive( true );
            break;
        }
    }

    private void NewMarkSet( bool visibleflg )
    {
        if( visibleflg )
        {
            NewMark.SetActive( true );
        }
        else
        {
            NewMark.SetActive( false );
        }

    }

    private void ArrowSet( bool visibleflg )
    {
        if( visibleflg )
        {
            Arrow.SetActive( true );
        }
        else
        {
            Arrow.SetActive( false );
        }
    }

    public void SetBascSc(GameObject go)
    {
        BascSc = go.GetComponent<XelputterBase>();
    }

    public void SetWidthSize(float d)
    {
        WidthSize=d;
    }

    public void SetSystem(L2Base.L2System s)
    {
        sys=s;
        
    }

    private void StampSet()
    {
        StampText.text = "12:34:56";
    }

    public float TweetOnceSet(Sprite[] IconSp, XELPTTERDATA wxpt)
    {
        return 0.0f;
    }

    /// <summary>
    /// Sets up the collapsed row: an unread item shows NewMark, the body shows only the first line,
    /// and the Close indicator is shown with SubFlg false.
    /// </summary>
    public float TextSet( Sprite[] IconSp , XELPTTERDATA  wxpt , bool SizeFlg = true )
    {
        string  sheet;
        string  id;

        xeldata = wxpt;

        SubFlg = false;

        sheet = xeldata.sheet_name;

        if( xeldata.readflag == true )
        {
            NewMark.gameObject.SetActive( false );
        }
        else
        {
            NewMark.gameObject.SetActive( true );
        }

        // Each part is padded to two digits by conv2character2, so 7, 5 and 9 give 07:05:09.
        string  moji = conv2character2(xeldata.play_time_h)+":";
        moji = moji + conv2character2(xeldata.play_time_m)+":";
        moji = moji + conv2character2(xeldata.play_time_s)   ; 

        StampText.text = moji;
        ReDraw=0;
        id="a";                          
        // The callback must be registered before script_run so that talk meta commands in the
        // script set WhoTweet before the name and icon are looked up.
        sys.setMetaCallBack(new GarvoZa.metaCallBack(metacall_xel));
       
        string  clicksheet = "6thchild";
        string  clicksheet2 = "6thchild"+'\uFEFF';
        int     clicksheetNo=sys.mojiSheetNameToNo("6thchild", sys.getMojiScript(GarvoZa.mojiScriptType.xelputter));
        int     clicksheetNo2=sys.mojiSheetNameToNo(clicksheet, sys.getMojiScript(GarvoZa.mojiScriptType.xelputter));
        int     clicksheetNo3=sys.mojiSheetNameToNo(clicksheet2, sys.getMojiScript(GarvoZa.mojiScriptType.xelputter));
        int     sheetno=sys.mojiSheetNameToNo(sheet.Trim(), sys.getMojiScript(GarvoZa.mojiScriptType.xelputter));

        // script_run may move sheet and id to another entry; the text below is read from wherever
        // the run ended.
        script_run(ref sheet, ref id);

        NameText.text = sys.getMojiText( true , "index" , WhoTweet , GarvoZa.mojiScriptType.xelputter );


        Icon.sprite = System.Array.Find(IconSp, Sprite => Sprite.name.Equals("xel_icon_"+WhoTweet));

        MainMessage = sys.getMojiText( true , sheet.Trim() , id , GarvoZa.mojiScriptType.xelputter );

        sp = MainMessage.Split('\n');

        int n=sp[0].Length;

        MainText.text =sp[0];

        SubMenu.gameObject.SetActive( true );

        SubFlg = false;
        SubOpen.gameObject.SetActive( false );
        SubClose.gameObject.SetActive( true );

        return 0.0f;
    }

    public void ChengeWidth ( float d)
    {
        int n=(int)(700-d)/18; 
        int nn=sp[0].Length;
        MainText.text =sp[0];
    }

    // Start is called before the first frame update
    void Start()
    {
        SubFlg = false;
    }

    public void Updata_main()
    {
        float work;

        work = BascSc.PosSet;    

        int n=sp[0].Length;
        // (int)(700 - work) is divided by 17 with integer division, so work 190 gives 510 / 17 =
        // 30 visible characters.
        int n2=(int)(700-work)/17; 

        switch( ReDraw )
        {
            case    0:
            break;

            case    1:
                ReDraw = 2;
                ResizeCount = 0.0f;
            break;

            case    2:
                // Each call adds 0.2, so opening takes five calls to reach 1, and ChangeSubMenuR
                // lays the replies out at each step.
                ResizeCount += 0.2f;

                if( ResizeCount >= 1.0f )
                {
                    ResizeCount = 1.0f;
                    ReDraw = 99;
                }

                ChangeSubMenuR(ResizeCount);
            break;

            case 3:
                ReDraw = 4;
                ResizeCount = 1.0f;
            break;

            case    4:
                // Closing shrinks in 0.2 steps; when it reaches 0 the used reply objects are
                // hidden instead of being laid out at zero height.
                ResizeCount -= 0.2f;

                if( ResizeCount <= 0.0f )
                {
                    ResizeCount = 0.0f;
                    ReDraw = 99;
                    for( int i = 0 ; i < 10 ; i++ )
                    {
                        if( RepFlg[i] == true)
                        {
                            RepObj[i].SetActive(false);
                        }
                    }
                }
                else
                {
                    ChangeSubMenuR(ResizeCount);
                }
            break;

            case    99:
            break;
        }

        // The else belongs to the inner if: while collapsed, a first line longer than n2 is cut to
        // n2 characters plus an ellipsis and a shorter one is shown whole; while expanded the text
        // is left as it was set.
        if( SubFlg == false )
            if(n > n2)
                MainText.text = sp[0].Substring(0,n2) + "…";
            else
                MainText.text =sp[0];
    }

    public bool
    GetSubMenu()
    {
        return SubFlg;
    }

    private string ContentRead( string sno , string d_id )
    {
        string sheet = sno;
        string id =d_id;

        script_run(ref sheet, ref id);

        return sys.getMojiText( true , sheet , id , GarvoZa.mojiScriptType.xelputter );
    }

    /// <summary>
    /// Resolves sheet and id to numbers, runs that script line, and repeats while runScriptLine
    /// returns true; each pass can rewrite sheet and id through ref to jump to another entry. Any
    /// exception ends the run, prints a message and returns false, and callers ignore the result
    /// and use sheet and id as they were left.
    /// </summary>
    private bool    script_run(ref string sheet, ref string id_name)
    {
        try
        {
            int sheetNo, idNo;
            do
            {
                sheetNo = sys.mojiSheetNameToNo(sheet, sys.getMojiScript(GarvoZa.mojiScriptType.xelputter));
                idNo = sys.mojiIdToNo(sheet, id_name, sys.getMojiScript(GarvoZa.mojiScriptType.xelputter));
            } while (sys.runScriptLine(sys.getMojiScriptData(sheetNo, idNo, sys.getMojiScript(GarvoZa.mojiScriptType.xelputter)), sheetNo, idNo, ref sheet, ref id_name));
        }
        catch( System.Exception)
        {
            print("Xelputterスクリプトエラー");
            return false;
        }
        
        return true;
    }

    /// <summary>
    /// Opening marks the data as read, hides NewMark and returns ContentsSize from the last layout;
    /// closing returns the fixed collapsed height of 64.
    /// </summary>
    public float ChangeSubMenu( bool OpenFlg)
    {
        SubFlg = OpenFlg;

        if( SubFlg == true)
        {
            SubOpen.gameObject.SetActive( true );
            SubClose.gameObject.SetActive( false );

            xeldata.readflag = true;
            NewMark.gameObject.SetActive( false );

            return ContentsSize;
        }
        else
        {
            SubOpen.gameObject.SetActive( false );
            SubClose.gameObject.SetActive( true );

            return 64.0f;
        }

    }

    /// <summary>
    /// The base plane is resized first to the main text height plus 38. rrsize scales each reply's
    /// height from 0 (folded) to 1 (full), and replies stack downward from 10 units below the main
    /// text, each taking its text height plus 38 and a 1-unit gap. Main text 40 high puts the first
    /// reply at y -50; a 20-high reply at rrsize 1 then moves the next one to -109, giving
    /// ContentsSize 109 + 32 = 141.
    /// </summary>
    public float ChangeSubMenuR( float rrsize )
    {
        float   basey;

        float   w = MainText.preferredHeight;
        RectTransform rt = BasePlane.GetComponent<RectTransform>();
        Vector2 size = rt.sizeDelta;
        rt.sizeDelta = new Vector2(size.x, w + 38.0f);

        basey =w+10.0f;
        basey=basey*-1.0f;
        
        for( int i = 0 ; i < 10 ; i++ )
        {
            if(RepFlg[i] == true)
            {
                float   w2 = XelRepSc[i].MainText.preferredHeight;
                RepSize[i] = w2;
                Vector2 size2 = RepBaseRect[i].sizeDelta;
                size2.y=((RepSize[i]+38.0f)*rrsize);
                RepBaseRect[i].sizeDelta = size2;

                Vector3 pos = RepBasePos[i].localPosition;
                pos.y = basey;
                RepBasePos[i].localPosition = pos;

                basey -=((RepSize[i]+38.0f)*rrsize) + 1.0f;

            }
        ContentsSize = basey*-1.0f;
        ContentsSize = ContentsSize + 32.0f ; //常に下から一定以下にはならない
        }
        return ContentsSize;
    }

    /// <summary>
    /// Builds the expanded view: the whole message is shown, NewMark, BaseLine and SubMenu are
    /// hidden, the data is marked read, and replies are filled into slots from the bit flags. It
    /// returns 0 and leaves the stacked height in ContentsSize.
    /// </summary>
    public float TextSetUp( Sprite[] IconSp , XELPTTERDATA  wxpt )
    {
        string  sheet;
        string  id;

        xeldata = wxpt;

        SubFlg = false;

        xeldata.readflag = true;
        sheet = xeldata.sheet_name;

        NewMark.gameObject.SetActive( false );
        BaseLine.gameObject.SetActive( false );
        SubMenu.gameObject.SetActive( false );

        string  moji = conv2character2(xeldata.play_time_h)+":";
        moji = moji + conv2character2(xeldata.play_time_m)+":";
        moji = moji + conv2character2(xeldata.play_time_s)   ; 

        StampText.text = moji;
        ReDraw=0;
        id="a";                          
        sys.setMetaCallBack(new GarvoZa.metaCallBack(metacall_xel));
       
        script_run(ref sheet, ref id);

        NameText.text = sys.getMojiText( true , "index" , WhoTweet , GarvoZa.mojiScriptType.xelputter );


        Icon.sprite = System.Array.Find(IconSp, Sprite => Sprite.name.Equals("xel_icon_"+WhoTweet));

        MainMessage = sys.getMojiText( true , sheet , id , GarvoZa.mojiScriptType.xelputter );
        MainText.text = MainMessage;

        Vector2 rect=MainText.GetPreferredValues(MainText.text);

        RectTransform rt = BasePlane.GetComponent<RectTransform>();
        Vector2 size = rt.sizeDelta;
        rt.sizeDelta = new Vector2(size.x, rect.y + 38.0f);

        
        float   basey=64.0f;

        for( int i = 0 ; i < 10 ; i++ )
        {
            // All ten slots are hidden and cleared first so that replies from an earlier message
            // do not remain; RepObj must hold at least ten objects.
            RepObj[i].SetActive( false );
            RepFlg[i]=false;
        }

        RepActiveNo=0;
        RepIdCount=0;

        uint    wrepcount;
        uint    wrepid;

        // The upper 16 bits hold the entry count and the lower 16 bits a mask in which bit 0 is
        // the main entry a and bit k is RepId[k-1]. For 0x00030005 the count is 3 and the mask is
        // 101; after the shift the loop runs twice, and only i=1 is set, so reply c fills slot 0.
        wrepcount=xeldata.bit_flag >> 16;
        wrepid=xeldata.bit_flag & 0xffff;

        if( wrepcount == 1 )
        {
        }


        wrepid = wrepid >> 1;       //出力しているのがA確定なので 
                                    //必ずBは存在する。

        wrepcount=(uint)(wrepcount-1);
    
        for (int i = 0; i < wrepcount; i++)
        {
            if( (wrepid & 1) == 1 )
            {
                id = RepId[i];
                string  idtemp=id;
                // WhoTweet is reset so that a reply whose script has no talk command shows the
                // None name and icon rather than the previous speaker.
                WhoTweet = "None";
                script_run(ref sheet, ref id);
                 // If the script jumped to another id, the reply text is still read from the
                 // original id, but sheet keeps any change the script made, including for later
                 // replies.
                 if( idtemp != id )
                    id=idtemp;

                // RepActiveNo counts only the replies that are present, so replies with mask bits
                // for c and e land in slots 0 and 1.
                RepSc   = RepObj[RepActiveNo].GetComponent(typeof(XelputterRepSC)) as XelputterRepSC;

                RepSc.NameText.text = sys.getMojiText( true , "index" , WhoTweet , GarvoZa.mojiScriptType.xelputter );

                RepSc.Icon.sprite = System.Array.Find(IconSp, Sprite => Sprite.name.Equals("xel_icon_"+WhoTweet));
                RepSc.MainText.text = sys.getMojiText( true , sheet , id , GarvoZa.mojiScriptType.xelputter );
                RepSc.transform.localPosition = new Vector3(-46.0f,0.0f,0.0f);
                float   replyHeight = RepSc.MainText.preferredHeight; 


                RectTransform rt2 = RepSc.BasePlane.GetComponent<RectTransform>();
                Vector2 size2 = rt2.sizeDelta;
                rt2.sizeDelta = new Vector2(size2.x, replyHeight + 38.0f);

                RepSize[RepActiveNo] = replyHeight;

                
                RepFlg[RepActiveNo]=true;

                XelRepSc[RepActiveNo] = RepObj[RepActiveNo].GetComponent(typeof(XelputterRepSC)) as XelputterRepSC;
                RepBaseRect[RepActiveNo] = XelRepSc[RepActiveNo].BasePlane.GetComponent<RectTransform>();
                RepBasePos[RepActiveNo] = RepObj[RepActiveNo].GetComponent<RectTransform>();

                RepObj[RepActiveNo].SetActive( true );

                RepActiveNo = RepActiveNo + 1;
            }
            else
            {
            }
                wrepid = wrepid >> 1;
        }

        // The second pass lays out every filled slot at full height, stacked the same way as
        // ChangeSubMenuR with rrsize 1 but without the 1-unit gap between replies.
        basey = (rect.y + 10.0f) * -1.0f;

        for( int i = 0 ; i < 10 ; i++ )
        {
            if(RepFlg[i] == true)
            {
                float   w2 = XelRepSc[i].MainText.preferredHeight;
                RepSize[i] = w2;
                Vector2 size2 = RepBaseRect[i].sizeDelta;
                size2.y=RepSize[i]+38.0f;
                RepBaseRect[i].sizeDelta = size2;

                Vector3 pos = RepBasePos[i].localPosition;
                pos.y = basey;
                RepBasePos[i].localPosition = pos;

                basey -=RepSize[i]+38.0f;
            }
        ContentsSize = basey*-1.0f;
        ContentsSize = ContentsSize + 32.0f ; //常に下から一定以下にはならない
        }
        return 0.0f;
    }

    public float GetContentsSize()
    {
        if( SubFlg == true )
        {
            return ContentsSize;
        }

        return 64.0f;
    }

    /// <summary>
    /// This is the script's meta callback: only the talk command is handled, storing its argument
    /// as the current speaker, and every command returns true.
    /// </summary>
    public bool metacall_xel( string st1 , string st2 )
    {
        switch( st1 )
        {
            case    "talk":
                WhoTweet = st2;
                break;
        }
        return true;
    }
    /// <summary>
    /// Pads to two digits by prefixing 0 and keeping the last two characters, so 5 gives 05, 12
    /// gives 12 and 123 gives 23.
    /// </summary>
    private string conv2character2(short n )
    {
        string v = "0" + n.ToString();
        int len = v.Length;
        return v.Substring(len - 2, 2);
    }

}
