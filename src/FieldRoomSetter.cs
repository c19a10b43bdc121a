/*
 * Builds a row-by-column grid of views from ViewLines and places each view's camera centre
 * relative to this object's position. It collects the distinct rooms the views use and then lets
 * each view compute its limits. The grid, room list and field event list are all created by
 * makeViewLocation, so it must run before the lookup, flip and event methods.
 */
using System.Collections.Generic;
using UnityEngine;
using L2MobTask;

/// <summary>
/// Lifecycle hooks an event holder implements: init, reset, flip reset, stop, start, delete and
/// hiding its SpriteStudio sprites.
/// </summary>
public abstract class EventController : MonoBehaviour {
	public abstract void initEvents ();
	public abstract void resetEvents ();
	public abstract void flipReset ();
	public abstract void resetAndStopEvents ();
	public abstract void deleteEvents ();
	public abstract void stopEvents ();
	public abstract void startEvents ();
	public abstract void hideSpriteStudio (); 
}

public class FieldRoomSetter : MonoBehaviour {
	[Tooltip("RoomSetterの座標をどのビューの中点として扱うか、のX値。Left Topが0,0です。")]
	public int ViewX;
	[Tooltip("RoomSetterの座標をどのビューの中点として扱うか、のY値。Left Topが0,0です。")]
	public int ViewY;

	[Tooltip("ViewはViewLineに1行ずつ格納しますが、それが何行あるのかの設定も兼ねます。０が最上段。")]
	public List<FieldViewLine> ViewLines;

	[Tooltip("フィールド名ID番号です。これを元にmapname txtのfieldシートを参照しフィールド名を表示します。")]
	public int fieldId;

	[Tooltip("ビュー名データシートの名前です。mapname txt内のシート名になります。")]
	public string viewNameSheet;

	[Tooltip("ポーズ画面マップの表示位置です。")]
	public Vector2 mapDrawPosition;

	/// <summary>
	/// Indexed [row, column], which is [y, x], with row 0 at the top; empty grid cells stay null.
	/// </summary>
	private ViewProperty[,] viewMatrix;
	private List<RoomProperty> RoomList;
	private List<MoveCharacterBase> fieldEvents;
	private float x_0, y_0, x_max, y_max;
	private int x_limit, y_limit;
	private bool flipMode;
	public Vector3 getBasePosition() {
		return transform.position;
	}

	/// <summary>
	/// Scans row by row and returns the first non-null view whose isInView accepts the point, or
	/// null when none does.
	/// </summary>
	public ViewProperty getCurrentView(float cam_x, float cam_y) {
		for (int i = 0; i < y_limit; i++) {
			for (int j = 0; j < x_limit; j++) {
				if (viewMatrix [i, j] != null && viewMatrix [i, j].isInView(cam_x, cam_y)) {
					return viewMatrix [i, j];
				}
			}
		}
		return null;
	}

	public ViewProperty getCurrentView(int vX, int vY) {
		if (vX < 0 || vY < 0 || 
			vX >= x_limit || vY >= y_limit) {
			return null;
		}
		// Arguments are x then y, but the matrix is indexed row first.
		return viewMatrix [vY, vX];
	}

	/// <summary>
	/// Acts only when the flip state changes. Every view gets the new mode, every room is
	/// flip-reset, rooms other than nowView's are also stopped and hidden, and registered field
	/// events move to their start positions for the new mode. nowView must not be null.
	/// </summary>
	public void fieldVerticalFlig(bool flp, ref ViewProperty nowView) {
		if (flipMode != flp) {
			flipMode = flp;
			for (int i = 0; i < y_limit; i++) {
				for (int j = 0; j < x_limit; j++) {
					if (viewMatrix [i, j] != null) {
						viewMatrix [i, j].setFlipMode (flipMode);
					}
				}
			}
			RoomProperty rmtmp;
			int cnt = RoomList.Count;
			for (int i = 0; i < cnt; i++) {
				rmtmp = RoomList [i];
				rmtmp.flipReset ();
				if (nowView.Room != rmtmp) {
					rmtmp.resetAndStopEvents ();
					rmtmp.hideSpriteStudio ();
				}
			}
			cnt = fieldEvents.Count;
			MoveCharacterBase evtmp;
			for (int i = 0; i < cnt; i++) {
				evtmp = fieldEvents [i];
				evtmp.resetStartPosition(flipMode);
			}
		}
	}

	public bool VFlip {
		get {
			return flipMode;
		}
	}

	// Use this for initialization
	public void makeViewLocation(float hValue, float vValue) {
		flipMode = false;
		x_0 = transform.position.x - (hValue * this.ViewX);
		y_0 = transform.position.y + (vValue * this.ViewY);
		RoomList = new List<RoomProperty> ();
		fieldEvents = new List<MoveCharacterBase> ();
		if (viewMatrix != null) {
			viewMatrix.Initialize ();
			viewMatrix = null;
		}

		//誰が一番横に長いか探索
		int y_size = ViewLines.Count;
		// The column count is the longest line; the fill loop reads every non-null line up to that
		// count, so each line holds one entry per column, null for gaps.
		int x_size = 0;
		for (int i = 0; i < y_size; i++) {
			if (ViewLines [i] != null && x_size < ViewLines [i].ViewProperties.Count) {
				x_size = ViewLines [i].ViewProperties.Count;
			}
		}
		viewMatrix = new ViewProperty[y_size, x_size];

		for (int i = 0; i < y_size; i++) {
			FieldViewLine vline = ViewLines [i];
			if (vline != null) {
				for (int j = 0; j < x_size; j++) {
					ViewProperty vp = vline.ViewProperties [j];
					if (vp != null) {
						//ポジションをこの段階で決める
						vp.setCameraPosition (j, i, x_0 + (hValue * j), y_0 - (vValue * i), hValue, vValue);
						RoomProperty rmtmp = vp.Room;
						// Rooms shared by several views are added once, in order of first
						// appearance; getRoomNo returns this order.
						if (!RoomList.Contains (rmtmp)) {
							RoomList.Add (rmtmp);
						}
					}
					viewMatrix [i, j] = vp;
				}
			}
		}

		x_limit = x_size;
		y_limit = y_size;
		//カメラの左上から見て右下にあるビューの外端が出る限界値
		//つまり、この２値からあまり離れすぎているとビューデータ呼び出しを止める
		x_max = x_0 + hValue * (x_size + 0.5f);
		y_max = y_0 - vValue * (y_size + 0.5f);

		//一番左上のカメラの左上角をビュー化する
		x_0 -= hValue * 0.5f;
		// Example: x_0 360 with hValue 320 becomes 200, the left edge of column 0.
		y_0 += vValue * 0.5f;

		//次にビューが表示される限界値の計算に移る
		for (int i = 0; i < y_size; i++) {
			for (int j = 0; j < x_size; j++) {
				ViewProperty vp = viewMatrix[i, j];
				if (vp != null) {
					// Neighbours off the grid or in gaps are passed as null. This pass finishes
					// for every view before any makeViewLimit call below.
					ViewProperty up, down, left, right;
					if (i < 1) {
						up = null;
					} else {
						up = viewMatrix [i - 1, j];
					}
					if (i >= y_size - 1) {
						down = null;
					} else {
						down = viewMatrix [i + 1, j];
					}
					if (j < 1) {
						left = null;
					} else {
						left = viewMatrix [i, j - 1];
					}
					if (j >= x_size - 1) {
						right = null;
					} else {
						right = viewMatrix [i, j + 1];
					}
					vp.makeCameraLimit (up, right, down, left);
				}
			}
		}

		//次にビューのリミットを作る
		for (int i = 0; i < y_size; i++) {
			FieldViewLine vline = ViewLines [i];
			if (vline != null) {
				for (int j = 0; j < x_size; j++) {
					if (viewMatrix [i, j] != null) {
						viewMatrix [i, j].makeViewLimit ();
					}
				}
			}
		}
	}

	/// <summary>
	/// Registered events are the ones fieldVerticalFlig moves to their start positions.
	/// </summary>
	public void setFieldEvent(MoveCharacterBase ev) {
		fieldEvents.Add (ev);
	}

	public void deleteFieldEvent(MoveCharacterBase ev) {
		fieldEvents.Remove (ev);
	}

	/// <summary>
	/// Resets every room, stops and hides all but the current one, then initializes the current
	/// room. A non-scrolling room has its room-wide events stopped and only the view's events
	/// started; a scrolling room starts all its events.
	/// </summary>
	public void firstEventInitialize(ViewProperty currentView) {
		RoomProperty currentRoom = currentView.Room;
		int roomCount = RoomList.Count;
		for (int i = 0; i < roomCount; i++) {
			RoomProperty rp = RoomList [i];
			rp.resetEvents ();
			if (currentRoom != rp) {
				rp.stopEvents ();
				rp.hideSpriteStudio ();
			}
		}
		currentRoom.initEvents ();
		if (!currentRoom.Scrolling) {
			currentRoom.stopEvents ();
			currentView.startEvents ();
		} else {
			currentRoom.startEvents ();
		}
	}

	/// <summary>
	/// Resets and starts every room, with nothing stopped or hidden.
	/// </summary>
	public void activeAllEvents() {
		int roomCount = RoomList.Count;
		for (int i = 0; i < roomCount; i++) {
			RoomProperty rp = RoomList [i];
			rp.resetEvents ();
			rp.startEvents ();
		}
	}

	public int getRoomNo(RoomProperty roomPr) {
		// Returns -1 when the room is not in the list.
		return RoomList.IndexOf (roomPr);
	}

	public float V0_X {
		get {
			return x_0;
		}
	}

	public float V0_Y {
		get {
			return y_0;
		}
	}

	public int XLimit {
		get {
			return x_limit;
		}
	}

	public int YLimit {
		get {
			return y_limit;
		}
	}
}
