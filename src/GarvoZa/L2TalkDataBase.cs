/*
 * Finds a sheet's index by exact string comparison over the first seetNum entries of seetName; the
 * first match wins.
 */
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace GarvoZa {
    public partial class L2TalkDataBase : GarvoZaBaseClass {
        // シート番号取得
        public int getSheetNo(string Name) {
            for (int chr = 0; chr < seetNum; chr++) {
                if(seetName[chr] == Name) {
                    return chr;
                }
            }
            // Returns -1 when nothing matches, including when seetNum is zero.
            return -1;
        }
    } // class L2TalkDataBase
}// End namespace GarvoZa
