/*
 * Serializable demo step holding an Animator state name, a start time and a key-input check flag.
 */
using System;
using UnityEngine;

[Serializable]
public class DEMODATA
{
    //デモできるようにtimeline、animeに変更
    [Tooltip("AnimatorのState名")]
    public String ID;
    [Tooltip("開始時間")]
    public int Time;
    [Tooltip("キー入力チェック")]
    public bool keycheck;
}
