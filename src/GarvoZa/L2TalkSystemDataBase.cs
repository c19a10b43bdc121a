/*
 * Finds a sheet's index by exact, case-sensitive name, returning -1 when no match is found.
 */
using GarvoZa;

namespace GarvoZa {
	public partial class L2TalkSystemDataBase : GarvoZaBaseClass {
		
		public int getSheetNo(string Name) {
			// Only the first seetNum names are searched, and the first match wins among
			// duplicates.
			for (int i = 0; i < this.seetNum; i++) {
				if (this.seetName [i] == Name) {
					return i;
				}
			}
			return -1;
		}
	}
}
