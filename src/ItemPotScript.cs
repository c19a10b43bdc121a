/*
 * A breakable pot that rests on the floor, takes hits, and when destroyed plays a break particle
 * and gives either a one-time item or its normal drop. groundInit drops the pot onto the floor
 * with a ray cast, records its start state and finds the break particle. groundBack moves fz to
 * DeadSTANo once nowHp falls below 1, and the next groundFirst then runs taskDead. Hit registers a
 * hit box only while brekable is true, and groundFirst recomputes brekable every frame. A per-pot
 * flag on the "21itempot" sheet records that the one-time item was given, so later breaks use the
 * normal drop.
 */
using System;
using UnityEngine;
using L2Base;
using L2Hit;
using L2Flag;

using L2MobTask;

public class ItemPotScript : GroundCharacter {
	[Tooltip("初回のみ出現出来るアイテムのPrefabです。")]public GameObject exItemPrefab;
	[Tooltip("このフラグがONだとツボの当たり判定が出ません。")]public L2FlagBoxParent[] unbrekableFlag;
	//オブジェクト
	private MeshRenderer myMesh;
	private BoxCollider myCollider;
	private ParticleSystem myParticle;

	// 記録用
	private LocationMode startLocMode;
	private int seetNo;

	private bool brekable;
	public int potFlagNo=-1;
	/// <summary>
	/// キャラクターのベースアクション
	/// </summary>
	public override bool ActionCharacterFarst()
	{
		// The collider stays off during the base action and comes back only while HP remains, so a
		// destroyed pot ends the frame without a collider.
		myCollider.enabled=false;
		bool f=base.ActionCharacterFarst ();
		if (nowHp > 0) {
			myCollider.enabled=true;
		}
		return f;
	}
	/// <summary>
	/// 地上キャラクターの初期アクション
	/// </summary>
	public override bool groundFirst()
	{
		// 撃破処理
		if( fz == DeadSTANo ){
			// Death step: fz is pushed past DeadSTANo, so the step runs only once; the mesh and
			// collider are hidden and the break particle plays.
			taskDead();
			myMesh.enabled=false;
			myCollider.enabled=false;
			myParticle.gameObject.SetActive(true);
			myParticle.Play();
			fz++;
			return true;
		}
		switch( locMode ){
		case LocationMode.GROUND:
			// Plays a landing sound and clears vertical speed only on the frame the pot changes
			// from a non-ground mode to GROUND.
			switch( preLocMode ){
			case LocationMode.GROUND:
				break;
			default:
				playSE (17, 0.950f, 1.080f);
				vSpeed=0;
				break;
			}
			break;
		}

		// An empty unbrekableFlag array means the pot is always breakable; otherwise it is
		// breakable only while the flag check fails.
		if (unbrekableFlag.Length>0) {
			if (sys.checkStartFlag (unbrekableFlag)) {
				brekable = false;
			} else {
				brekable = true;
			}
		}else{
			brekable=true;
		}

		return true;
	}
	//あたり判定用
	public override void Hit(){
		//いずれかのフラグが立っていると処理しない
		if ((eventActiveFlg & (8 | 4 | 2))!=0) return;
		// Hit totals are cleared every frame before any hit box is registered.
		totalDmg=0;
		totalHit=0;
		totalGuard=0;
		totalShield=0;
		hitResCount=0;
		if (brekable) {
			// The box is width by height around the collider centre, widened by 1 unit on the left
			// only. For example, centre x 10 and width 4 give xMin 7 and xMax 12.
			Rect myShape = new Rect ();
			myShape.xMin = myCollider.transform.position.x - width * 0.5f-1f;
			myShape.yMin = myCollider.transform.position.y - height * 0.5f;
			myShape.xMax = myShape.xMin + width+1f;
			myShape.yMax = myShape.yMin + height;
			hitbox.dmg = 1;
			setHitContainerToTaskSystem (myShape, 144);
			sys.setHitData (ref hitbox);
		}
	}

	// 撃破処理
	public override void taskDead()
	{
		// ツボの退場フラグ立てとアイテム生成
		eventActiveFlg |= 8;
		recoveryObj.startRecovery ();

		//コライダーを消去する
		if (myCollider != null) {
			myCollider.enabled = false;
		}
		// The default potFlagNo of -1, or a failed flag read, skips the one-time item and goes
		// straight to the normal drop.
		if (potFlagNo > -1) {
			short fFlg=0;
			if (sys.getFlag (seetNo, potFlagNo, ref fFlg)) {
				if (fFlg == 0) {
					//アイテムを生成してみます。
					if (exItemPrefab != null) {
						bool fgld=false;
						GameObject item;
						//アイテムのスクリプトを見て判定
						AbstractItemBase itemknd=exItemPrefab.GetComponent<AbstractItemBase>();
						bool flg=true;
						// Gold is given as coins from the drop generator instead of the prefab;
						// fgld then stops the normal drop.
						if(itemknd.itemLabel == "Gold"){
							if(sys.checkStartFlag(itemknd.itemActiveFlag)){
								flg = false;
								fgld=true;
								Vector3 pos = actionPosition;
								pos.y+=itemknd.hitHeight+0.5f;
								sys.setFlagData (seetNo, potFlagNo, 1);
								getL2Core().dropItemGenerator.dropCoins(ref pos,itemknd.itemValue );
							}
						}else if(itemknd.itemLabel == "Shuriken"){
							if (!sys.isSubWeapon (SUBWEAPON.SUB_SYURIKEN)) {
								flg=false;
							}
						}else if(itemknd.itemLabel == "R-Shuriken"){
							if (!sys.isSubWeapon (SUBWEAPON.SUB_KURUMA)) {
								flg=false;
							}
						}else if(itemknd.itemLabel == "Pistol"){
							if (!sys.isSubWeapon (SUBWEAPON.SUB_GUN)) {
								flg=false;
							}
						}else if(itemknd.itemLabel == "Flare Gun"){
							if (!sys.isSubWeapon (SUBWEAPON.SUB_HATUDAN)) {
								flg=false;
							}
						}else if(itemknd.itemLabel == "E-Spear"){
							if (!sys.isSubWeapon (SUBWEAPON.SUB_DAICHI)) {
								flg=false;
							}
						}else if(itemknd.itemLabel == "Chakram"){
							if (!sys.isSubWeapon (SUBWEAPON.SUB_CHAKURA)) {
								flg=false;
							}
						}else if(itemknd.itemLabel == "Caltrops"){
							if (!sys.isSubWeapon (SUBWEAPON.SUB_MAKIBI)) {
								flg=false;
							}
						}else if(itemknd.itemLabel == "Bomb"){
							if (!sys.isSubWeapon (SUBWEAPON.SUB_BOM)) {
								flg=false;
							}
						}
						if(flg &&sys.checkStartFlag(itemknd.itemActiveFlag)){
							Vector3 pos=actionPosition;
							// Spawn height example with hitHeight 4: a centerBase item goes 2.5
							// above the pot and any other item goes 4.5 above it.
							if(itemknd.centerBase){
								pos.y+=(itemknd.hitHeight*0.5f+0.5f);
							}else{
								pos.y+=itemknd.hitHeight+0.5f;
							}
							item=GameObject.Instantiate(exItemPrefab, pos, Quaternion.identity);
							itemknd=item.GetComponent<AbstractItemBase>();
							itemknd.initTask();
							// Setting the flag to 1 makes later breaks of this pot skip the
							// one-time item.
							sys.setFlagData(seetNo,potFlagNo,1);
						}else{
							if(!fgld && dropitem!=null){
								dropitem.popDropItem();
							}
						}
					}else{
						if (dropitem!=null) {
							dropitem.popDropItem ();
						}
					}
				}else{
					if(dropitem!=null){
						dropitem.popDropItem();
					}
				}
			}else{
				if(dropitem!=null){
					dropitem.popDropItem();
				}
			}
		}else{
			if (dropitem!=null) {
				dropitem.popDropItem ();
			}
		}
		// シャドウ処理
		if (shdowtask!=null) {
			getShadowObject ().pause (5);
		}

	}
	/// <summary>
	/// Groundキャラクターの終端処理
	/// </summary>
	public override bool groundBack()
	{
		// The check on fz sets DeadSTANo only once; the fz++ in groundFirst then keeps it from
		// firing again.
		if (fz < DeadSTANo && nowHp<1) {
			fz=DeadSTANo;
		}
		return true;
	}
	/// <summary>
	/// キャラクター状態リセット処理
	/// </summary>
	/// <param name="total_reset">If set to <c>true</c> total reset.</param>
	public override void resetActionCharacter(bool total_reset)
	{
		if (total_reset) {
			// A total reset revives the pot with nowHp 1, not the 3 set by groundInit.
			nowHp = 1;
		}
		if (nowHp > 0) {
			resetParameter ();
			hSpeed = 0;
			vSpeed = 0;
			// brekable stays false until the next groundFirst recomputes it from the flags.
			brekable = false;
			preLocMode=locMode = startLocMode;
			transform.position = startPosition;
			actionPosition = startPosition;
			myParticle.Stop(true);
			myParticle.Clear(true);
			myParticle.gameObject.SetActive(false);
			myMesh.enabled = true;
			myCollider.enabled = true;
			fz = 0;
		}else{
			taskOut();
			myParticle.Stop(true);
			myParticle.Clear(true);
			myParticle.gameObject.SetActive(false);
		}
	}
	public override void hideSpriteStudio(){
		base.hideSpriteStudio ();
		myMesh.enabled=false;
	}
	/// <summary>
	/// キャラクター事前初期化
	/// </summary>
	public override void groundInit()
	{
		ObjectVFlip = false;
		// 自身のスプライトを取得して、必要に応じて自身の設置位置をリサイズする
		myMesh=GetComponentInChildren<MeshRenderer>();
		myCollider=GetComponentInChildren<BoxCollider>();
		width=myCollider.size.x;
		height=myCollider.size.y;
		gravity =0.250f;
		BaseHp=3;
		RaycastHit hit;
		Vector3 myPos = transform.position;
		myPos.y=myPos.y+2;
		// The collider is off while the ray cast runs from 2 units above the pot; a hit moves the
		// pot to the hit point's height and marks it GROUND, otherwise it starts in AIR.
		myCollider.enabled=false;
		if(L2Math.MyRayCast(ref myPos, 2, out hit, 5.000f,true)){
			myPos.y=hit.point.y;
			transform.position=myPos;
			preLocMode=locMode=LocationMode.GROUND;
		}else{
			preLocMode=locMode = LocationMode.AIR;
		}
		myCollider.enabled=true;
		// 初期ポジション格納
		startLocMode = locMode;
		backUpStartPositon = startPosition = myPos;
		actionPosition = myPos;
		seetNo = sys.SeetNametoNo ("21itempot");
		// The break particle is found by name and hidden until the pot dies.
		for (int i=0; i<mcParticles.Length; i++) {
			if (mcParticles [i].name.Equals ("Particle PotBreak")) {
				myParticle = mcParticles [i];
				myParticle.gameObject.SetActive (false);
				break;
			}
		}
		nowHp = 3;
	}
	public override bool ActionCharacterBack(){
		// Any positive damage becomes 1, or 255 while Bracelet is equipped.
		if (totalDmg>0) {
			if (sys.isEquipItem ("Bracelet")) {
				totalDmg = 255;
			} else {
				totalDmg = 1;
			}
		}
		//Player直接圧死は死なない
		if (pressDeath) {
			pressDeath = false;
		}
		return base.ActionCharacterBack ();
	}
	protected override void enemyDownColorChange ()
	{
		// The pot waits until no particle is playing or has live particles, then removes itself,
		// so the break effect can finish first.
		for (int i = 0; i < mcParticles.Length; i++) {
			if (mcParticles[i].isPlaying || mcParticles[i].particleCount > 0) {
				return;
			}
		}
		taskOut ();
	}

	// ダメージを受けた際の色変更
	protected override void changeEnemyDamageColor(){
	}

	// 色戻し
	protected override void recoverEnemyDamageColor(){
	}

	// 終了処理
	public override void Final(){
		myParticle = null;
		myMesh = null;
		myCollider = null;
		base.Final ();
	}
}
