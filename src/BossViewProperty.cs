/*
 * Gives a boss view its own fixed size, then lets the camera range from the view centre by half of
 * any excess over the normal view size given.
 */
using UnityEngine;

public class BossViewProperty : ViewProperty {
	public float ViewWidth = 416.0f, ViewHeight = 224.0f;
	public override void setCameraPosition(int bx, int by, float c_x, float c_y, float v_width, float v_height) {
		base.setCameraPosition (bx, by, c_x, c_y, ViewWidth, ViewHeight);
		if (ViewWidth > v_width) {
			// Example: ViewWidth 416 and v_width 320 give shrink_width 48, so the camera spans
			// CamX-48 to CamX+48.
			float shrink_width = (ViewWidth - v_width) * 0.5f;
			RoomCamLeft = CamLeft = CamX - shrink_width;
			RoomCamRight = CamRight = CamX + shrink_width;
		}
		if (ViewHeight > v_height) {
			float shrink_height = (ViewHeight - v_height) * 0.5f;
			RoomCamTop = CamTop = CamY + shrink_height;
			RoomCamBottom = CamBottom = CamY - shrink_height;
		}
	}
}
