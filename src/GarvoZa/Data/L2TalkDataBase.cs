// Data half of L2TalkDataBase (sheets, rows and texts), written for this project.
namespace GarvoZa {
	public partial class L2TalkDataBase : GarvoZaBaseClass {
		/// <summary>
		/// Opening rich-text colour tag. It is the first of the three pieces in every language cell
		/// of the data rows below, while the header row uses an empty string in that place.
		/// </summary>
		private const string C = "<color=#ffffffff>";
		private const string E = "</color>";
		/// <summary>
		/// Builds all sheets in full when the object is constructed, so each instance holds its own
		/// arrays.
		/// </summary>
		public L2TalkDataBase() {
			// seetName[i] names cellData[i]. seetNum is taken from this array, so adding a sheet
			// to cellData without a name here leaves that sheet uncounted.
			seetName = new string[] { "talk00" };
			seetNum = seetName.Length;
			// Indexed as [sheet][row][column][piece]. The Script strings of firstTalk and t02
			// contain the sheet name talk00 and the IDs of other rows (again, t02, ask1, ask2,
			// yes, no), so renaming a row or the sheet leaves those strings pointing at an ID that
			// no longer exists.
			cellData = new string[][][][] {
				new string[][][] {
					new[] { new[] { "ID" }, new[] { "Script" }, new[] { "", "jpn", "" }, new[] { "", "eng", "" }, new[] { "", "chi", "" } },
					new[] { new[] { "talkName" }, new[] { "" }, new[] { C, "Storyteller", E }, new[] { C, "Storyteller", E }, new[] { C, "Storyteller", E } },
					new[] { new[] { "firstTalk" }, new[] { "[@iff,3,10,=,1,talk00,again][@p,t02]" }, new[] { C, "A story, page 1.", E }, new[] { C, "A story, page 1.", E }, new[] { C, "A story, page 1.", E } },
					new[] { new[] { "t02" }, new[] { "[@branch2,talk00,ask1,ask2,yes,no]" }, new[] { C, "A story, page 2. Shall I go on?", E }, new[] { C, "A story, page 2. Shall I go on?", E }, new[] { C, "A story, page 2. Shall I go on?", E } },
					new[] { new[] { "ask1" }, new[] { "" }, new[] { C, "Yes", E }, new[] { C, "Yes", E }, new[] { C, "Yes", E } },
					new[] { new[] { "ask2" }, new[] { "" }, new[] { C, "No", E }, new[] { C, "No", E }, new[] { C, "No", E } },
					new[] { new[] { "yes" }, new[] { "[@setf,3,10,=,1][@take,H Scanner,itemText,1]" }, new[] { C, "Then take this with you.", E }, new[] { C, "Then take this with you.", E }, new[] { C, "Then take this with you.", E } },
					new[] { new[] { "no" }, new[] { "" }, new[] { C, "Another time, then.", E }, new[] { C, "Another time, then.", E }, new[] { C, "Another time, then.", E } },
					new[] { new[] { "again" }, new[] { "" }, new[] { C, "I have told you all I know.", E }, new[] { C, "I have told you all I know.", E }, new[] { C, "I have told you all I know.", E } },
				},
			};
			// One entry per sheet. Here rawNum[0] is 9, the header plus eight data rows.
			rawNum = new int[seetNum];
			columNum = new int[seetNum];
			for (int i = 0; i < seetNum; i++) {
				rawNum[i] = cellData[i].Length;
				// Only the header row is measured, which gives 5 (ID, Script, jpn, eng, chi). Text
				// pieces inside a column are not counted.
				columNum[i] = cellData[i][0].Length;
			}
		}
	}
}
