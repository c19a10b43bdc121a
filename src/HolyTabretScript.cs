/*
 * Save point behaviour. setL2System must be called first, because the other methods use the cached
 * system and core. memorySave saves only when at least one Holy Grail is held and the sheet flag
 * reads above zero. It then plays sound 143 and restarts the save particle from a cleared state.
 * openSaveMenu opens the save canvas with this object's position and warp point.
 */
using L2Base;
using UnityEngine;


public class HolyTabretScript : MonoBehaviour
{
  public int warpPointNo;
  public ParticleSystem memsaveParticle;

  [Header("Memory Save Flag")]
  public int sheetNo;

  public int flagNo;

  private L2SystemCore sysCore;
  private L2System sys;


  public void setL2System( L2System l2sys )
  {
    this.sys = l2sys;
    this.sysCore = this.sys.getL2SystemCore();
  }

  /// <summary>
  /// セーブします。
  /// </summary>
  public bool memorySave()
  {
    if ( this.sys.getItemNum( "Holy Grail" ) > 0 )
    {
      short flg = 0;
      // A failed flag read also refuses the save.
      if ( this.sys.getFlag( sheetNo, flagNo, ref flg ) == true )
      {
        if (flg < 1)
        {
          return false;
        }
      }
      else
      {
        return false;
      }

      sysCore.seManager.playSE( this.gameObject, 143 );
      this.sys.memSave( this.gameObject.transform.position.x, this.gameObject.transform.position.y, warpPointNo );
      // Clearing first removes particles left from an earlier save before the effect plays again.
      clearSaveParticle();
      memsaveParticle.Play();
      return true;
    }
    return false;
  }

  /// <summary>
  /// セーブのパーティクルを削除してキレイにします。
  /// </summary>
  public void clearSaveParticle()
  {
    memsaveParticle.Stop( true );
    memsaveParticle.Clear( true );
  }

  /// <summary>
  /// セーブ・ロードメニューを開きます。
  /// </summary>
  public void openSaveMenu()
  {
    // セーブメニューを開きます
    this.sys.openSaveAndLoadCanvas( L2Menu.SAVELOAD.save, null, string.Empty, this.transform.position.x, this.transform.position.y, this.warpPointNo );
  }
}
