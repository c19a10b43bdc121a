/*
 * Looks up a name's index among the first seetNum entries of seetName by linear search.
 */
using UnityEngine;
using System.Xml.Serialization;

namespace GarvoZa
{
    public partial class L2TalkMapname : GarvoZaBaseClass
    {
        public int getSheetNo(string Name)
        {
            int size = seetNum;

            for (int a = 0; a < size; a++)
            {
                // Exact, case-sensitive comparison; the first match wins on duplicates.
                if (this.seetName[a] == Name)
                {
                    return a;
                }
            }

            // -1 means no match, including when seetNum is zero.
            return -1;
        }
    }
}
