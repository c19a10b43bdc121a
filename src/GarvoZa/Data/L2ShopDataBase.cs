// Data half of L2ShopDataBase (sheets, rows and texts), written for this project.
namespace GarvoZa {
	public partial class L2ShopDataBase : GarvoZaBaseClass {
		private const string C = "<color=#ffffffff>";
		private const string E = "</color>";
		public L2ShopDataBase() {
			seetName = new string[] { "shop00" };
			seetNum = seetName.Length;
			cellData = new string[][][][] {
				new string[][][] {
					new[] { new[] { "ID" }, new[] { "Script" }, new[] { "", "jpn", "" }, new[] { "", "eng", "" }, new[] { "", "chi", "" } },
					new[] { new[] { "shopname" }, new[] { "" }, new[] { C, "Shop", E }, new[] { C, "Shop", E }, new[] { C, "Shop", E } },
					new[] { new[] { "s-welcome" }, new[] { "" }, new[] { C, "Welcome.", E }, new[] { C, "Welcome.", E }, new[] { C, "Welcome.", E } },
					new[] { new[] { "p-yes" }, new[] { "" }, new[] { C, "Buy", E }, new[] { C, "Buy", E }, new[] { C, "Buy", E } },
					new[] { new[] { "p-no" }, new[] { "" }, new[] { C, "Cancel", E }, new[] { C, "Cancel", E }, new[] { C, "Cancel", E } },
					new[] { new[] { "item1" }, new[] { "" }, new[] { C, "item 1", E }, new[] { C, "item 1", E }, new[] { C, "item 1", E } },
					new[] { new[] { "item2" }, new[] { "" }, new[] { C, "item 2", E }, new[] { C, "item 2", E }, new[] { C, "item 2", E } },
					new[] { new[] { "item3" }, new[] { "" }, new[] { C, "item 3", E }, new[] { C, "item 3", E }, new[] { C, "item 3", E } },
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
