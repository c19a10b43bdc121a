/*
 * Finds a sheet's index by exact, case-sensitive name match, scanning seetName up to seetNum and
 * returning the first hit.
 */
using UnityEngine;

namespace GarvoZa
{
    /// <summary>
    /// 试卷数据
    /// </summary>
public partial class GarvoZaDataBase : GarvoZaBaseClass
    {
        /// <summary>
        /// 根据表名获表序号
        /// </summary>
        /// <param name="Name">表名</param>
        /// <returns></returns>
        public int getSheetNo(string Name)
        {
            for (int i = 0; i < seetNum; i++)
            {
                if (seetName[i] == Name)
                    return i;
            }
            // -1 means no name matched, including when seetNum is zero.
            return -1;
        }
    }
}
