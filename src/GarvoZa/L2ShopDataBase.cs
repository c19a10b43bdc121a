/*
 * Looks up a sheet index by exact name among the first seetNum entries of seetName, returning the
 * first match.
 */
using UnityEngine;

namespace GarvoZa
{
    public partial class L2ShopDataBase : GarvoZaBaseClass
    {
        public int getSheetNo(string Name)
        {
            for (int i = 0; i < seetNum; i++)
            {
                if (seetName[i] == Name)
                {
                    return i;
                }
            }

            // -1 means no match, including when seetNum is zero.
            return -1;
        }
    }
}
