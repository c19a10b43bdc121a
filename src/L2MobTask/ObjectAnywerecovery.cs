/*
 * Four recovery strategies implement the same AbstractObjectRecovery calls. In the counting ones,
 * startRecovery loads a countdown of recSec times 60, each recoveryAction call may decrement it,
 * and recovered is true once it reaches zero. forceReset zeroes it, and counts start at zero, so
 * recovered is true before any startRecovery. The field strategy never recovers.
 */
using UnityEngine;

namespace L2MobTask
{
	/// <summary>
	/// 記録位置がカメラ外になり、指定した秒数が経過したら回収可能とするコンポーネント
	/// </summary>
	public class ObjectAnywhereRecovery : AbstractObjectRecovery
	{
		private BGScrollSystem bgSystem;
		private Rect myRect;
		private int startFrame;
		private int count;

		public ObjectAnywhereRecovery(BGScrollSystem bgSys,Vector3 startVector,int recSec)
		{
			this.bgSystem = bgSys;
			// The rect is 120 square, centred horizontally on the start x.
			this.myRect = new Rect(startVector.x - 60f,startVector.y,120f,120f);
			this.count = 0;
			// For example, recSec 3 needs 180 recoveryAction calls.
			this.startFrame = recSec * 60;
		}

		public override void startRecovery(){
			count = startFrame;
		}
		public override bool recoveryAction(){
			if(count > 0){
				count--;
			}
			// The count drops even while the rect is on camera, but true needs both an off-camera
			// rect and a spent count.
			return (bgSystem.checkRectOutFromCamera(myRect) && recovered());
		}
		public override void forceReset(){
			count = 0;
		}
		public override bool recovered(){
			return (count < 1);
		}
	}

	public class ObjectFieldRecovery : AbstractObjectRecovery
	{
		public ObjectFieldRecovery ()
		{

		}

		public override void startRecovery(){
			
		}
		public override bool recoveryAction(){
			return false;
		}
		public override bool recovered(){
			return false;
		}
		public override void forceReset(){
			
		}
	}

	public class ObjectRoomRecovery : AbstractObjectRecovery{
		private BGScrollSystem bgSys;
		private RoomProperty myRoom;
		private int startFrame;
		private int count;

		public ObjectRoomRecovery(BGScrollSystem nowBg,ViewProperty view,int recSec)
		{
			this.bgSys = nowBg;
			this.myRoom = view.Room;
			this.startFrame = recSec * 60;
			count = 0;
		}

		public override void startRecovery ()
		{
			count = startFrame;
		}

		public override bool recoveryAction ()
		{
			// Counting pauses while the current view is in the stored room; this always returns
			// false, so callers must poll recovered.
			if(bgSys.getCurrentView().Room != myRoom){
				if(count > 0){
					count--;
				}
			}
			return false;
		}

		public override void forceReset ()
		{
			count = 0;
		}

		public override bool recovered ()
		{
			return (count < 1);
		}
	}

	public class ObjectViewRecovery : AbstractObjectRecovery{
		private BGScrollSystem bgSys;
		private ViewProperty myView;
		private int startFrame;
		private int count;

		public ObjectViewRecovery(BGScrollSystem nowBg,ViewProperty view,int recSec){
			this.bgSys = nowBg;
			this.myView = view;
			this.count = 0;
			this.startFrame = recSec * 60;
		}

		public override void startRecovery ()
		{
			count = startFrame;
		}

		public override bool recoveryAction ()
		{
			// Any other view, even one in the same room, lets the count drop.
			if(bgSys.getCurrentView() != myView){
				if(count > 0){
					count--;
				}
			}
			return false;
		}

		public override void forceReset ()
		{
			count = 0;
		}

		public override bool recovered ()
		{
			return (count < 1);
		}
	}
}
