/*
 * Collects an item through `sys.setClothBox`. `groundBack` repeats the overlap test of
 * `AbstractItemBase.groundBack` without the HP, player-state or notice checks. It passes
 * `itemValue` to `sys.setClothBox` rather than `sys.setItem`, and it has no drop or
 * completion-check handling. `itemGetAction` plays a sound, orders the player into the getitem
 * action, and hands the player the label and its `ItemData`.
 */
using UnityEngine;

/// <summary>
/// アイテムの自動制御スクリプト。
/// エディタ上で、グラフィックと共につけ、諸々の設定を行ってやってください。
/// </summary>
public class CostumeSetScript : EventItemScript
{
	protected override void itemGetAction()
	{
		int ch=getL2Core().seManager.playSE( gameObject, 39 );
		getL2Core().seManager.releaseGameObjectFromPlayer( ch );
		pl.setActionOder( L2Base.PLAYERACTIONODER.getitem );
		pl.setGetItem( ref itemLabel );
		pl.setGetItemIcon( L2SystemCore.getItemData( itemLabel ) );
	}

	public override bool groundBack()
	{
		if ( finished ) {
			return true;
		}
		Vector3 plPos = pl.getPlayerPositon();
		Vector3 myPos = actionPosition;
		plPos.y += 15;
		playerRect.center = plPos;
		myPos.y += hitHeight * 0.5f;
		myRect.center = myPos;
		if ( playerRect.Overlaps( myRect ) ) {
			// アイテムを取った。
			if ( scanItem && sys.getPlayer().getUsingItem() != L2Hit.USEITEM.USE_SCANA ) {
				return true;
			}
			itemGet = true;
			itemGetAction();
			sys.setClothBox( itemValue );
			if ( HitEffect != null ) {
				GameObject go = Instantiate( HitEffect, actionPosition, Quaternion.identity ) as GameObject;
				AbstractEffectBase ef = go.GetComponent<AbstractEffectBase>();
				if ( ef != null ) {
					ef.setEffectParameter( ObjectDirection.LEFT, true, 0, 0 );
					ef.initTask(5);
				}
			}
			sys.setEffectFlag( itemGetFlags );
			// Once collected, the item stays finished and hidden; nothing here revives it.
			finished = true;
			hideItemSymbol();
		}
		return true;
	}
}
