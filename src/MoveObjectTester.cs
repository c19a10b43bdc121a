using UnityEngine;
//どんなオブジェクトでも速度を数値として返します。
//1フレーム前との比較の為、実の座標と同期しているわけではないので、1フレーム分遅れるのは注意して下さい。
public class MoveObjectTester : MonoBehaviour
{
    [Tooltip ("これがONだとここからのジャンプで画面上部を越えた場合はスクロールします。")]
    public bool jumpScrollOn;

    private Vector3 prePos;
    private Vector3 preRot;
    //移動値のみキープする
    protected Vector3 moveVect;
    //回転移動値のみキープする
    protected Vector3 rotVect;
    // Use this for initialization
    void Start()
    {
        // moveVect and rotVect lag one frame behind the real transform because they are
        // differences from the previous Update.
        prePos = transform.position;

        moveVect.x = 0.0f;
        moveVect.y = 0.0f;
        moveVect.z = 0.0f;

        // preRot is zeroed after being read, so the first Update reports the full current rotation
        // as rotVect.
        preRot = transform.rotation.eulerAngles;
        preRot.x = 0.0f;
        preRot.y = 0.0f;
        preRot.z = 0.0f;
    }
    
    // Update is called once per frame
    void Update()
    {
        Vector3 cPos = transform.position;
        Vector3 cRot = transform.rotation.eulerAngles;

        moveVect.x = cPos.x - prePos.x;
        moveVect.y = cPos.y - prePos.y;
        moveVect.z = cPos.z - prePos.z;

        // Euler angles wrap at 360, so the shortest signed difference is used to keep crossing 0 a small step.
        rotVect.x = Mathf.DeltaAngle(preRot.x, cRot.x);
        rotVect.y = Mathf.DeltaAngle(preRot.y, cRot.y);
        rotVect.z = Mathf.DeltaAngle(preRot.z, cRot.z);

        prePos = cPos;
        preRot = cRot;
    }
    /// <summary>
    /// 1フレーム前からの移動量を返します。
    /// </summary>
    /// <returns>The touch object move vect.</returns>
    public Vector3 getMoveVect()
    {
        return moveVect;
    }
    /// <summary>
    /// 回転方向を取得する
    /// </summary>
    /// <returns>The rotate vect.</returns>
    public Vector3 getRotateVect()
    {
        return rotVect;
    }

}
