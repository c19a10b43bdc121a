/*
 * Base class for objects that, while awakeFlags hold, call the subclass's dialogueAction on each
 * front-phase tick. showDialogue plays an SE, queues three dialog options, opens the item dialog,
 * and then applies dialogueEffectFlags.
 */
using UnityEngine;
using L2Flag;
using L2MobTask;


public abstract class SimpleDialogueScript : MoveCharacterBase
{

	[Tooltip("簡易シャドウフラグです。このフラグがfalseだとオブジェクトは動作を途中であろうが止めます。ただし、シャドウと違って本体のGameObjectは止めません。" )]
	public	L2FlagBoxParent[]	awakeFlags;			// オブジェクト稼働フラグ

	[Tooltip("ダイアログの表示後に反映するフラグです。")]
	public	L2FlagBoxEnd[]		dialogueEffectFlags;	// ダイアログの反映フラグ

	[Tooltip("ダイアログのシート名です。")]
	public	string	sheetName;
	[Tooltip("ダイアログのセル名です。")]
	public	string	cellName;

	protected abstract void dialogueAction();


	

	public override bool ActionCharacterFarst()
	{
		// 常駐タスクとして、起動待ち
		if( sys.checkStartFlag( awakeFlags ) )
		{
			// Runs on every tick that the flags hold, so the subclass has to prevent repeats
			// itself.
			dialogueAction();
		}

		return( true );
	}
	

	protected void showDialogue()
	{
		// SE
		int releaseCode = sys.getL2SystemCore().seManager.playSE( null, 39 );
		getL2Core().seManager.releaseGameObjectFromPlayer( releaseCode );

		// Options are queued in this order, "Message", then sheet, then cell, before the dialog
		// opens.
		sys.setItemDialogOption("Message");
		sys.setItemDialogOption(sheetName);
		sys.setItemDialogOption(cellName);
		sys.openItemDialog();
		
		// Effect flags are set as the dialog opens, not when it closes.
		sys.setEffectFlag( dialogueEffectFlags );


	}
	
	public	override void Hit()
	{
		// なにもしない
	}

}
