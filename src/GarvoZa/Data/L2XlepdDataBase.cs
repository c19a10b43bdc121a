// Data half of L2XlepdDataBase (sheets, rows and texts), written for this project.
namespace GarvoZa {
	public partial class L2XlepdDataBase : GarvoZaBaseClass {
		/// <summary>
		/// Opening colour tag. It is piece 0 of each language cell in the data rows, while the
		/// header row puts an empty string there.
		/// </summary>
		private const string C = "<color=#ffffffff>";
		private const string E = "</color>";
		public L2XlepdDataBase() {
			// Names match cellData by index. The Script of row "a" in news01 contains "Guide",
			// which is a row ID in the index sheet, so renaming that row leaves the script naming
			// an ID that no longer exists.
			seetName = new string[] { "index", "6thchild", "news01" };
			seetNum = seetName.Length;
			cellData = new string[][][][] {
				new string[][][] {
					new[] { new[] { "ID" }, new[] { "Script" }, new[] { "", "jpn", "" }, new[] { "", "eng", "" }, new[] { "", "chi", "" } },
					new[] { new[] { "None" }, new[] { "" }, new[] { C, "No one", E }, new[] { C, "No one", E }, new[] { C, "No one", E } },
					new[] { new[] { "Guide" }, new[] { "" }, new[] { C, "A guide", E }, new[] { C, "A guide", E }, new[] { C, "A guide", E } },
				},
				new string[][][] {
					new[] { new[] { "ID" }, new[] { "Script" }, new[] { "", "jpn", "" }, new[] { "", "eng", "" }, new[] { "", "chi", "" } },
					new[] { new[] { "m01" }, new[] { "" }, new[] { C, "A message.", E }, new[] { C, "A message.", E }, new[] { C, "A message.", E } },
				},
				new string[][][] {
					new[] { new[] { "ID" }, new[] { "Script" }, new[] { "", "jpn", "" }, new[] { "", "eng", "" }, new[] { "", "chi", "" } },
					new[] { new[] { "a" }, new[] { "[@meta,talk,Guide]" }, new[] { C, "A ladder stands in the east room.", E }, new[] { C, "A ladder stands in the east room.", E }, new[] { C, "A ladder stands in the east room.", E } },
				},
			};
			// Rows including the header give {3, 2, 2}. Columns, counted from header row 0 only,
			// give 5 for each sheet.
			rawNum = new int[seetNum];
			columNum = new int[seetNum];
			for (int i = 0; i < seetNum; i++) {
				rawNum[i] = cellData[i].Length;
				columNum[i] = cellData[i][0].Length;
			}
		}
	}
}
