/*
 * Scrolls a mesh's UVs by XSpeed and YSpeed each task frame, unless a system flag chosen by the
 * Stop toggles is set. Init copies the starting UVs, starts each moving axis at a random offset in
 * [0,1), and builds the stop mask. setUV adds the current offset to every starting UV and writes
 * the result back to the mesh.
 */
using UnityEngine;

public class UVScroller : L2Task.L2TaskSystemBase {
  public float XSpeed;
  public float YSpeed;
  public bool ViewOutStop;
  public bool RoomOutStop;

  [Space]
  public bool ScrollStop = true; // チェックが入っている時、スクロール中は止まる
  public bool TimeStop = true;   // チェックが入っている時、時間停止時は止まる
  public bool EventStop = true;  // チェックが入っている時、イベント中は止まる
  public bool PauseStop = true;  // チェックが入っている時、ポーズ中は止まる
  public bool MenuStop = true;   // チェックが入っている時、メニューオープン中は止まる
  public bool ShopStop = true;   // チェックが入っている時、ショップオープン中は止まる

  L2SystemCore sysCore;
  MeshFilter myMeshFilter;
  Mesh myMesh;
  float x;
  float y;
  Vector2[] currentUV;
  Vector2[] startUV;
  int uvLength;
  L2Base.SYSTEMFLAG stopMask;

  void Start () {
    sysCore = GameObject.Find("SystemMain").GetComponent<L2SystemCore>();
    sys = sysCore.L2Sys;
    myMeshFilter = gameObject.GetComponent<MeshFilter>();
    // MeshFilter.mesh returns this object's own mesh instance, so the UV edits do not reach the
    // shared mesh asset.
    myMesh = myMeshFilter.mesh;
    sys.setSceneTask(this, 99, true);
  }

  void setUV () {
    // An offset past ±1 is pulled back by one unit, so 1.2 becomes 0.2 and -1.5 becomes -0.5.
    x = (x < -1f) ? x + 1f : (x > 1f) ? x - 1f : x;
    y = (y < -1f) ? y + 1f : (y > 1f) ? y - 1f : y;
    for (int p = 0; p < uvLength; p++ ) {
      currentUV[p].x = startUV[p].x + x;
      currentUV[p].y = startUV[p].y + y;
    }
    myMesh.uv = currentUV;
  }

  public override void Init () {
    System.Random rnd = new System.Random();
    if (XSpeed == 0.0f) {
      x = 0.0f;
    } else {
      x = (float)rnd.NextDouble();
    }
    if (YSpeed == 0.0f) {
      y = 0.0f;
    } else {
      y = (float)rnd.NextDouble();
    }

    // A toggle that is off leaves its flag out of the mask, so that system state never stops the
    // scroll.
    stopMask = 0;
    if (ScrollStop) stopMask |= L2Base.SYSTEMFLAG.ONSCROLL;
    if (TimeStop) stopMask |= L2Base.SYSTEMFLAG.TIMESTOP;
    if (EventStop) stopMask |= L2Base.SYSTEMFLAG.DRAMATEJI;
    if (PauseStop) stopMask |= L2Base.SYSTEMFLAG.ONPOUSE;
    if (MenuStop) stopMask |= L2Base.SYSTEMFLAG.MENUOPEN;
    if (ShopStop) stopMask |= L2Base.SYSTEMFLAG.SHOPING;

    currentUV = myMesh.uv;
    uvLength = currentUV.Length;
    startUV = new Vector2[uvLength];
    for (int p = 0; p < uvLength; p++ ) {
      startUV[p].x = currentUV[p].x;
      startUV[p].y = currentUV[p].y;
    }
    setUV();
  }

  public override void pause (int level) {
  }

  public override bool Farst () {
    if (sys.getSysFlag(stopMask) == 0) {
      x += XSpeed;
      y += YSpeed;
      setUV();
    }
    return true;
  }

  public override void Hit () {
  }

  public override bool Back () {
    return true;
  }

  public override void Final () {
  }
}
