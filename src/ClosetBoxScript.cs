/*
 * Treasure box subclass with an empty Unity Start method.
 */
using L2Base;
using L2MobTask;
using TMPro;
using UnityEngine;

public class ClosetBoxScript : TreasureBoxScript
{
  private void Start()
  {
  }
}
