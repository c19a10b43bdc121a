/*
 * Finds a sheet's index by scanning the first seetNum entries of seetName for an exact name match.
 */
using System.Xml.XPath;
using UnityEngine;

namespace GarvoZa {
    public partial class L2FlagsData : GarvoZaBaseClass {
        /// <summary>
        /// 指定した名前のシート番号を取得
        /// </summary>
        /// <param name="Name">取得したいシート名</param>
        /// <returns>シート番号（見つからない場合は -1）</returns>
        public int getSheetNo(string Name) {
            // The first ordinal, case-sensitive match wins, so duplicate names return the lowest
            // index.
            for (int i = 0; i < this.seetNum; i++) {
                if (this.seetName[i] == Name) {
                    return i;
                }
            }

            // Also reached when seetNum is zero.
            return -1;

        }


    }

}
