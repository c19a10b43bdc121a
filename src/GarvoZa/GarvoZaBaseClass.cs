/*
 * Plain field holder for a sheet count, sheet names, two int arrays and nested string cells.
 */
namespace GarvoZa {
	public class GarvoZaBaseClass {
		public int seetNum;

		public int[] rawNum;
		public int[] columNum;

		public string[] seetName;
		public string[][][][] cellData;
	}
}
