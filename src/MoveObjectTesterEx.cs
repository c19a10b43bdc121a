/*
 * Adds setMovePositionValue so callers can write the moveVect that getMoveVect returns; Start here
 * is declared empty.
 */
using UnityEngine;
//どんなオブジェクトでも速度を数値として返します。
//1フレーム前との比較の為、実の座標と同期しているわけではないので、1フレーム分遅れるのは注意して下さい。
public class MoveObjectTesterEx : MoveObjectTester
{
    public MoveObjectTesterEx() : base()
    {
    }

    // Use this for initialization
    void Start()
    {
    }

    public void setMovePositionValue(float x, float y, float z = 0.0f)
    {
        moveVect.x = x;
        moveVect.y = y;
        moveVect.z = z;
    }
}
