/*
 * Describes one piece of software for the item system. setSystemCore has to come first, as it
 * stores the system and creates the combination list. dockItemDatabase records the item id when
 * the item names match, and isEquiped asks the system about that id. Combinations added by
 * SoftwareDatabaseSystem are kept for lookup by index.
 */
using UnityEngine;
using System.Collections.Generic;

public class SoftwareData : MonoBehaviour {
    
    // Unity上でのソフトの種類
    public enum SoftwareType {
        GAME, MENU, PLUS, WEDGET, NONE
    }

    [Tooltip("ItemDatabaseSystem上の名前です。enumなので選択するだけです。")]
    public ItemDatabaseSystem.ItemNames itemDbName;
    [Tooltip("このソフトの種別です。ゲージが変わります。")]
    public SoftwareType softtype;    
    [Tooltip("このソフトに必要な容量です。")]
    public int requireMemory = 20;

    private List<SoftwareDatabaseSystem.SoftCombinationSetting> combinations;
    private L2SystemCore sysCore;
    private L2Base.L2System sys;
    private string itemName;

    public void setSystemCore (L2SystemCore core) {
        sysCore = core;
        sys = sysCore.L2Sys;
        combinations = new List<SoftwareDatabaseSystem.SoftCombinationSetting>();
    }

    //アイテムデータベースから ソフトウェアデータ
    public void dockItemDatabase(ItemData item) {
        // Only a matching item sets itemName; any other item leaves it unchanged.
        if (itemDbName == item.getItemName()) {
            itemName = item.getItemId();
        }
    }

    // 装備してるかどうか
    public bool isEquiped() {
        return sys.isEquipItem(itemName);
    }

    //コンビネーション設定の追加
    public void setCombination(SoftwareDatabaseSystem.SoftCombinationSetting comb) {
        combinations.Add(comb);
    }

    //登録されているコンビネーション数を取得する
    public int getCombinationCount() {
        return combinations.Count;
    }

    //指定したインデックス番目のコンビネーションデータを取得する
    public SoftwareDatabaseSystem.SoftCombinationSetting getCombination(int index) {
        return combinations[index];
    }
}
