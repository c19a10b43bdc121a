// Data half of GarvoZaDataBase (sheets, rows and texts), written for this project.
namespace GarvoZa {
	public partial class GarvoZaDataBase : GarvoZaBaseClass {
		/// <summary>
		/// Each text cell is a three-part array: this opening tag, the text, then E. The header
		/// row's language cells keep that same shape, with the language name in the middle.
		/// </summary>
		private const string C = "<color=#ffffffff>";
		private const string E = "</color>";
		public GarvoZaDataBase() {
			seetName = new string[] { "tablet00" };
			seetNum = seetName.Length;
			// Indexed [sheet][row][column][part]. Row 0 is the header, column 0 holds the row's ID
			// (t01, t02, snap01), column 1 its script, and columns 2 to 4 hold the jpn, eng and
			// chi texts.
			cellData = new string[][][][] {
				new string[][][] {
					new[] { new[] { "ID" }, new[] { "Script" }, new[] { "", "jpn", "" }, new[] { "", "eng", "" }, new[] { "", "chi", "" } },
					new[] { new[] { "t01" }, new[] { "" }, new[] { C, "Words carved in stone (t01).", E }, new[] { C, "Words carved in stone (t01).", E }, new[] { C, "Words carved in stone (t01).", E } },
					new[] { new[] { "t02" }, new[] { "" }, new[] { C, "Words carved in stone (t02).", E }, new[] { C, "Words carved in stone (t02).", E }, new[] { C, "Words carved in stone (t02).", E } },
					new[] { new[] { "snap01" }, new[] { "" }, new[] { C, "Words seen in a snapshot (snap01).", E }, new[] { C, "Words seen in a snapshot (snap01).", E }, new[] { C, "Words seen in a snapshot (snap01).", E } },
				},
			};
			rawNum = new int[seetNum];
			columNum = new int[seetNum];
			// Here rawNum[0] is 4, since the header row counts, and columNum[0] is 5, read from
			// the header row alone.
			for (int i = 0; i < seetNum; i++) {
				rawNum[i] = cellData[i].Length;
				columNum[i] = cellData[i][0].Length;
			}
		}
	}
}
