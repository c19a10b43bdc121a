/*
 * Fires one sound effect through the SoundEffectManager as soon as the component wakes, then
 * optionally destroys its GameObject. If the manager is missing, Update retries every frame. A
 * force2D shot passes no GameObject and 0f where the 3D shot passes 1f. A 3D shot is tied to this
 * object, and the manager's hold on the object is released right after playing.
 */
using UnityEngine;

//SoundEffect再生コンポーネント
public class OneShotSePlayer : MonoBehaviour {

  //=============================================================================
  // public プロパティ
  //=============================================================================
  /// <summary>
  /// SE番号
  /// </summary>
  public int seNum;

  /// <summary>
  /// 優先度(0-255, 大きいほど優先度が下がる)
  /// </summary>
  public int priority = 128;

  /// <summary>
  /// ボリューム(0.0-1.0)
  /// </summary>
  public float volume = 1.0f;

  /// <summary>
  /// 再生速度(0.0-1.0)
  /// </summary>
  public float pitch = 1.0f;
  /// <summary>
  /// 2D時のパン（-1.0で左,+1.0で右） * 3Dの場合は無視されます。
  /// </summary>
  [Space]
  public bool force2D = false;
  public float pan2D = 0.0f;

  /// <summary>
  /// リバーブゾーンの影響度
  /// </summary>
  public float reverbZoneMix = 1.0f;

  /// <summary>
  /// このGameObjectを破棄するかどうか（trueにすると、一度発音後にGameObjectを破棄します。falseのときはコンポーネントだけ破棄してください。）
  /// </summary>
  [Space]
  [Tooltip("チェックが入っていると発音後にGameObject自体をdeleteします。複数のコンポーネントをセットしたGameObjectで効果音側から消されると困る場合はチェックを外してください。")]
  public bool autoDelete = false;

  private bool finished = false;
  void Awake()
  {
    sysCore = GameObject.Find("SystemMain").GetComponent<L2SystemCore>();
    shotSE();
  }

  private L2SystemCore sysCore;
  private SoundEffectManager seMan;

  void shotSE()
  {
      seMan = sysCore.seManager;
      if (seMan == null)
      {
          return;
      }

      if (force2D) {
        seMan.playSE(null, seNum, priority, volume, pitch, pan2D, 0f, reverbZoneMix);
      } else {
        int trackedNo = sysCore.seManager.playSE(this.gameObject, seNum, priority, volume, pitch, pan2D, 1f, reverbZoneMix);
        sysCore.seManager.releaseGameObjectFromPlayer(trackedNo);
      }
      // This is set after either path, which stops the retries in Update. With autoDelete off,
      // only this flag changes and the object stays.
      finished = true;
  }
  void Update()
  {
      if (!finished)
      {
          shotSE();
      }
      if (finished && autoDelete)
      {
          Destroy(this.gameObject);
      }
  }
}
