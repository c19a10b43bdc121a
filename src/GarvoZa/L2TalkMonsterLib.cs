/*
 * Finds the first index among the first seetNum entries of seetName whose value equals Name.
 */
using UnityEngine;

namespace GarvoZa
{
    public partial class L2TalkMonsterLib : GarvoZaBaseClass
    {
        public int getSheetNo(string Name)
        {
            for(int i = 0; i < seetNum; i++)
            {
                if(seetName[i] == Name)
                {
                    return i;
                }
            }
            // No match, or seetNum of zero or less, gives -1.
            return -1;
        }
    }
}
