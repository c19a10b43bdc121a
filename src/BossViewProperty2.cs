/*
 * Resizes a boss view while keeping the chosen edge in place, by shifting the camera centre before
 * reapplying the position.
 */
using UnityEngine;

public class BossViewProperty2 : BossViewProperty {
	public enum BossViewFixType {
		TOP,
		RIGHT,
		BOTTOM,
		LEFT,
		CENTER
	}

	public void changeViewSize(float width, float height, BossViewFixType fixType) {
		float x = CamX;
		float y = CamY;
		float vw = ViewWidth;
		float vh = ViewHeight;
		ViewWidth = width;
		ViewHeight = height;
		//x or y changed
		switch (fixType) {
		case BossViewFixType.TOP:
			// Example: height 224 to 288 moves y down 32, so the top edge y+112 stays put; CENTER
			// keeps the centre.
			y -= (ViewHeight - vh) * 0.5f;
			break;
		case BossViewFixType.RIGHT:
			x -= (ViewWidth - vw) * 0.5f;
			break;
		case BossViewFixType.BOTTOM:
			y += (ViewHeight - vh) * 0.5f;
			break;
		case BossViewFixType.LEFT:
			x += (ViewWidth - vw) * 0.5f;
			break;
		default:
			break;
		}
		setCameraPosition (VX, VY, x, y, 416.0f, 224.0f);
	}
}
