// Stand-in for the SpriteStudio player's library types (namespace Library_SpriteStudio), written for this project's callers.
using UnityEngine;

namespace Library_SpriteStudio
{
    public delegate bool FunctionCallBackPlayEnd(GameObject ObjectControl);

    public delegate void FunctionCallBackUserData(GameObject ObjectControl, GameObject PartsObject, string PartsName,
        AnimationData AnimationDataParts, int AnimationNo, int FrameNoDecode, int FrameNoKeyData,
        KeyFrame.ValueUser.Data Data, bool FlagWayBack);

    public enum KindColorOperation { MIX, ADD, SUB, MUL }

    public static class KeyFrame
    {
        public static class ValueUser
        {
            // The user data a frame of an animation carries; the player raises it only for frames that have it.
            public class Data
            {
                public bool IsNumber;
                public uint Number;
                public bool IsRectangle;
                public Rect Rectangle;
                public bool IsCoordinate;
                public Vector2 Coordinate;
            }
        }
    }

    // One part's decoded key data, one entry per frame of the animation data.
    public class AnimationData
    {
        public Vector3[] AnimationDataPosition = new Vector3[0];
        public Vector2[] AnimationDataScaling = new Vector2[0];
    }

    // Base of the part components under a part root. Nothing is drawn, so the part commands have no state to refresh.
    public class SpriteBase : MonoBehaviour
    {
        private Vector2 prePartsPos;

        public Vector2 getPrePartsPos() { return prePartsPos; }

        public void startCommand() { }

        public void forceUpdateCommand() { }

        public void resetUpdateCancelMode() { }

        private void Awake() { prePartsPos = transform.position; }

        // Keeps the position the part had at the end of the last frame.
        private void LateUpdate() { prePartsPos = transform.position; }
    }
}
