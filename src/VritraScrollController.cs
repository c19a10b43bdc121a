/*
 * Keeps a scroll offset that wraps at 448 and turns it into whole-pixel steps that the player and
 * other scene objects follow. scrollAdd feeds movement in, Farst applies the step to the player
 * and starts or stops the water UV scrollers, and Back clears the step. Scrolling therefore counts
 * as on only while scrollAdd keeps being called.
 */
using UnityEngine;

public class VritraScrollController : L2Task.L2TaskSystemBase {

	public float left_limit = -510.0f;
	public GameObject waterLayer;

	private L2SystemCore sysCore;
	private Vritra vritra;
	private float scrollPos;		// スクロール座標
	private float prePos;			// 前回スクロール座標
	private int addPos;				// 移動分座標
	private NewPlayer player;
	private bool scrollingOn;
	private bool preScrFlg;
	private UVScroller[] uvWaters;
	private float[] waterSpd;
	private int waterLayers;

	public void initVritraScrollController(L2Base.L2System l2sys ,
										   Vritra vr)
	{
		setL2System(l2sys);
		sysCore = sys.getL2SystemCore();
		vritra = vr;
		prePos = scrollPos = 0;
		sys.setSceneTask(this, 30, true);
	}

	/// <summary>
	/// prePos trails scrollPos by the fraction not yet handed out: adding 0.4 three times gives
	/// steps 0, 0, 1, leaving prePos at 1 with 0.2 carried over.
	/// </summary>
	public void scrollAdd(float add)
	{
		float pre_scroll = scrollPos;
		scrollPos += add;
		scrollingOn = true;

		// Both positions shift by 448 together so the pending difference survives the wrap.
		if(scrollPos > 448){
			scrollPos -= 448;
			pre_scroll -= 448;
			prePos -= 448;
		}
		addPos = (int)(scrollPos - prePos);
		if(addPos >= 1){
			prePos += addPos;
		}
	}

	public float _ScrollPosition {
		get{return scrollPos;}
	}

	public int _frameAddPos {
		get{return addPos;}
	}

	public override bool Back()
	{
		addPos = 0;
		scrollingOn = false;
		return true;
	}
	public override bool Farst()
	{
		if(addPos != 0){
			Vector2 add_vec;
			add_vec.x = addPos;
			add_vec.y = 0;
			switch(player.getPlayerSta()){
			case NewPlayer.PLAYER_MST.WALK:
			case NewPlayer.PLAYER_MST.DROPDOWN:
				break;
			default:
				player.movePlayer(add_vec);
				break;
			}
			player.movePlayerParticle(ref add_vec);
			player.scrollSubWeapon(addPos , 0);
		}
		if(scrollingOn != preScrFlg){
			if(scrollingOn){   //Start
				for(int no = 0 ; no < waterLayers ; no++)
					uvWaters[ no ].XSpeed = waterSpd[ no ];									
			}
			else{    //Stop
				for(int no = 0 ; no < waterLayers ; no++)
					uvWaters[ no ].XSpeed = 0;		
			}
		}
		preScrFlg = scrollingOn;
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
		player = sys.getPlayer();
		uvWaters = waterLayer.GetComponentsInChildren<UVScroller>();
		waterLayers = uvWaters.Length;
		waterSpd = new float[waterLayers];
		for(int no = 0 ; no < waterLayers ; no++)
			waterSpd[ no ] = uvWaters[ no ].XSpeed;

		scrollingOn = false;
		// Starting preScrFlg at true makes the first Farst see a change and zero every water
		// speed.
		preScrFlg = true;
	}

	public override void pause(int level){
			
	}
}
