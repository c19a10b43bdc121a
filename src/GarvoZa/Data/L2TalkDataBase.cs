// Data half of L2TalkDataBase (sheets, rows and texts), written for this project.
namespace GarvoZa {
	public partial class L2TalkDataBase : GarvoZaBaseClass {
		private const string C = "<color=#ffffffff>";
		private const string E = "</color>";
		public L2TalkDataBase() {
			seetName = new string[] { "talk00" };
			seetNum = seetName.Length;
			cellData = new string[][][][] {
				new string[][][] {
					new[] { new[] { "ID" }, new[] { "Script" }, new[] { "", "jpn", "" }, new[] { "", "eng", "" }, new[] { "", "chi", "" } },
					new[] { new[] { "talkName" }, new[] { "" }, new[] { C, "Storyteller", E }, new[] { C, "Storyteller", E }, new[] { C, "Storyteller", E } },
					new[] { new[] { "t01" }, new[] { "" }, new[] { C, "A story, part 01.", E }, new[] { C, "A story, part 01.", E }, new[] { C, "A story, part 01.", E } },
					new[] { new[] { "t02" }, new[] { "" }, new[] { C, "A story, part 02.", E }, new[] { C, "A story, part 02.", E }, new[] { C, "A story, part 02.", E } },
				},
			};
			rawNum = new int[seetNum];
			columNum = new int[seetNum];
			for (int i = 0; i < seetNum; i++) {
				rawNum[i] = cellData[i].Length;
				columNum[i] = cellData[i][0].Length;
			}
		}
	}
}
