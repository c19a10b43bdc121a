/*
 * Finds a sheet's position by scanning the first seetNum entries of seetName in order, returning
 * -1 when no name matches.
 */
using UnityEngine;


namespace GarvoZa
{
    public partial class L2XlepdDataBase : GarvoZaBaseClass
    {
		public   int getSheetNo( string Name )
		{
			int	ret ;
			
			ret = 0;
			while(ret < seetNum)
			{
				// String == is ordinal and case-sensitive, so among duplicate names the lowest
				// index is returned.
				if (seetName[ret] == Name)
				{
					return ret ;
				}
				ret++;
			}
			return -1;
		}
    }
}
