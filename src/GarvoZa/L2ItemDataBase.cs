/*
 * Finds a sheet's index by exact, case-sensitive name match.
 */
namespace GarvoZa
{
    public partial class L2ItemDataBase : GarvoZaBaseClass
    {
        public int getSheetNo(string Name)
        {
            for (int i = 0; i < seetNum; i++)
            {
                if (seetName[i] == Name)
                {
                    // If names repeat, the lowest index wins.
                    return i;
                }
            }
            // -1 means none of the first seetNum names matched.
            return -1;
        }
    }
}
