/*
 * Ties software into combinations. initSoftwareDB finds every SoftwareData below this object,
 * gives each the L2SystemCore on the SystemMain object, then registers each inspector combination
 * with every software it lists. That way each software knows its combinations, and getSoftData
 * finds a software by item name.
 */
using UnityEngine;

public class SoftwareDatabaseSystem : MonoBehaviour {

    [System.Serializable]
    public class SoftCombinationSetting
    {
        [Tooltip("コンビネーションに使うソフトのリストです。Prefab内の物をそのままリンクして下さい。")]
        public SoftwareData[] softs;
        [Tooltip("コンビネーションのID番号です。これを元にソフト効果を切り替える予定です。")]
        public int combinationId;
        [Tooltip("コンビネーション名です。Editor表示用で処理には使わないので自由に使って下さい。")]
        public string combinationName;

        // コンビネーションのアクティブチェック。現状で設定している条件内のソフトウェアを装備しているかどうか
        public bool isCombinationActive() {
            // A combination is active only if it lists at least one software and all of them are
            // equipped. An empty list gives false, and the first unequipped software ends the
            // check.
            bool b = true;
            int num = softs.Length;
            if (num < 1) {
                b = false;
            } else {
                for (int i = 0; i < num; i++) {
                    if (!softs[i].isEquiped()) {
                        b =false;
                        break;
                    }
                }
            }

            return b;
        }
    }

    [Tooltip("ソフトウェアコンビネーション設定です。まずcombinationsを増やして、各コンビネーション設定をそれぞれの中身で行って下さい。")]
    public SoftCombinationSetting[] combinations;

    private SoftwareData[] softwares;
    private L2SystemCore sysMain;

    /// <summary>
    /// @brief MainStartから呼ばれるので見ての通り全フィールド初期化系関数
    /// </summary>
    public void initSoftwareDB () {
        softwares = base.gameObject.GetComponentsInChildren<SoftwareData>();
        sysMain = GameObject.Find("SystemMain").GetComponent<L2SystemCore>();

        int num = softwares.Length;

        for (int i = 0; i < num; i++) {
            softwares[i].setSystemCore(sysMain);
        }

        // This loop must follow the setSystemCore loop, which creates the lists that
        // setCombination adds to. It relies on each listed software being among the children found
        // above.
        num = combinations.Length;

        for (int i = 0; i < num; i++) {
            int num2 = combinations[i].softs.Length; 
            for (int j = 0; j < num2; j++) {
                combinations[i].softs[j].setCombination(combinations[i]);
            }
        }
    }

    public SoftwareData getSoftData(ItemDatabaseSystem.ItemNames itemName) {
        int num = softwares.Length;

        for (int i = 0; i < num; i++) {
            if (softwares [i].itemDbName == itemName) {
                return softwares [i];
            }
        }

        // The first match wins, and null comes back when no software has that item name.
        return null;
    }
}
