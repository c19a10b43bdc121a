/*
 * Keeps one alert mode and one last player position shared by the ElBal characters, and mirrors
 * the mode into a flag in the flag system. setElbalEmergencyMode raises the mode to 2 and restarts
 * a countdown. Farst counts that down to mode 1, then counts the avoidance time back down to mode
 * 0, and pauses while any stop flag is set.
 */
using System.Collections;using System.Collections.Generic;
using UnityEngine;
using L2Base;
using L2Flag;
using L2Task;

/// <summary>
/// 幽閉の城　エルバル共通処理
/// </summary>
public class ElBalCQ : L2TaskSystemBase
{
    [Tooltip("回避モード終了時間（秒）")]
    public int evaidSeconds;
    [Tooltip("警戒モード終了時間（秒）")]
    public int emergencySeconds;
    [Tooltip("モードフラグ シート名　0:通常 1:回避 2:危険")]
    public string SheetName;
    [Tooltip("モードフラグ フラグ名　0:通常 1:回避 2:危険")]
    public string flagName;

    private int sheetNo;
    private int flagNo;
    private int elbalMode;
    private int evdCnt;
    private int emgCnt;
    private int count;
    private Vector3 lastPlPos;

    private SYSTEMFLAG stopMask;

    /// <summary>
    /// 初期化
    /// </summary>
    private void Start()
    {
        // Registers this object as a scene task with sys.
        sys = GameObject.Find("GameSystem").GetComponent<L2System>();
        sys.setSceneTask(this, 0, true);
    }
    public override void Init()
    {
        L2FlagSystem flg = sys.getFlagSys();
        elbalMode = 0;
        // Seconds become Farst call counts at 60 per second, so 10 seconds gives 600.
        evdCnt = evaidSeconds * 60;
        emgCnt = emergencySeconds * 60;
        sheetNo = flg.SeetNametoNo(SheetName);

        // If the sheet name is not found, every flag write is skipped and only the in-memory mode
        // is kept.
        if (sheetNo > -1)
        {
            flagNo = flg.getFlagNo(sheetNo, flagName);
            flg.setFlagData(sheetNo, flagNo, 0);
        }
        //停止要因
        stopMask = (SYSTEMFLAG)0;

        stopMask |= SYSTEMFLAG.MENUOPEN;
        stopMask |= SYSTEMFLAG.ONSCROLL;
        stopMask |= SYSTEMFLAG.TIMESTOP;
        stopMask |= SYSTEMFLAG.DRAMATEJI;
        stopMask |= SYSTEMFLAG.ONPOUSE;
        
    }

    public void setElbalEmergencyMode(ref Vector3 plPos)
    {
        // The mode only rises here. The position is always stored and the countdown restarts on
        // every call, so repeated sightings keep mode 2 alive.
        if(elbalMode < 2)
        {
            elbalMode = 2;
            if (sheetNo > -1)
            {
                sys.getFlagSys().setFlagData(sheetNo, flagNo, 2);
            }
        }
        lastPlPos.x = plPos.x;
        lastPlPos.y = plPos.y;
        lastPlPos.z = plPos.z;
        count = emgCnt;
    }

    public Vector3 getLastPlayerPosition()
    {
        return lastPlPos;
    }
    public int getElbalMode()
    {
        return elbalMode;
    }

    public override bool Farst()
    {
        // Countdowns pause while any of the stop flags is raised.
        if(sys.checkSysFlag(stopMask) != 0)
        {
            return true;
        }

        switch (elbalMode)
        {
            case 0:
                break;
            case 1:     //回避
                count--;
                // Avoidance ends once the count drops below 1, and the flag returns to 0.
                if (count < 1)
                {
                    count = 0;
                    elbalMode = 0;
                    if (sheetNo > -1)
                    {
                        sys.getFlagSys().setFlagData(sheetNo, flagNo, 0);
                    }
                 }
                break;
            default:
                count--;
                // Emergency drops to avoidance, and the count is reloaded from evdCnt.
                if (count < 1)
                {
                    count = evdCnt;
                    elbalMode = 1;
                    if (sheetNo > -1)
                    {
                        sys.getFlagSys().setFlagData(sheetNo, flagNo, 1);

                    }
                }
                break;
        }

        return true;
    }

    /// <summary>
    /// 衝突したら主に降りかかる処理（ダイレクトアタックを食らった時）
    /// </summary>
    public override void Hit()
    {

    }

    /// <summary>
    /// 仕事終わりのやり残し
    /// </summary>
    public override bool Back()
    {
        return true;
    }

    public override void Final()
    {
        // Leaves the flag at 0 when the task ends.
        if(sheetNo > -1)
        {
            sys.getFlagSys().setFlagData(sheetNo, flagNo, (0));
        }
        sys = null;
    }
    public override void pause(int level)
    {
    }
}
