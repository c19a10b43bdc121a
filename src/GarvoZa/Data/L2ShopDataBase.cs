// Data half of L2ShopDataBase (sheets, rows and texts), written for this project.
namespace GarvoZa {
	public partial class L2ShopDataBase : GarvoZaBaseClass {
		/// <summary>
		/// Same cell shape as the tablet database: each language cell is this tag, the text, then
		/// E, so these two constants frame every shown text.
		/// </summary>
		private const string C = "<color=#ffffffff>";
		private const string E = "</color>";
		public L2ShopDataBase() {
			// There is one name per sheet of cellData, in the same order. seetNum follows their
			// count and the loop below indexes cellData by it, so a name without a matching sheet
			// would run past the end of cellData.
			seetName = new string[] { "shop00" };
			seetNum = seetName.Length;
			// One sheet of 21 rows: the header, shopname, system, s-welcome, the p-yes and p-no
			// answer labels, then five rows per item (s-item, thank, nomoney, cansel, soldout) for
			// items 1 to 3. Only the system row fills the Script column, with three [@sitm,...]
			// entries; every other row leaves it empty and gives the same text in jpn, eng and
			// chi.
			cellData = new string[][][][] {
				new string[][][] {
					new[] { new[] { "ID" }, new[] { "Script" }, new[] { "", "jpn", "" }, new[] { "", "eng", "" }, new[] { "", "chi", "" } },
					new[] { new[] { "shopname" }, new[] { "" }, new[] { C, "Shop", E }, new[] { C, "Shop", E }, new[] { C, "Shop", E } },
					new[] { new[] { "system" }, new[] { "[@sitm,itemText,Lamp,10,1][@sitm,itemText,Vessel,30,1][@sitm,itemText,Egg,500,1]" }, new[] { C, "", E }, new[] { C, "", E }, new[] { C, "", E } },
					new[] { new[] { "s-welcome" }, new[] { "" }, new[] { C, "Welcome. Have a look.", E }, new[] { C, "Welcome. Have a look.", E }, new[] { C, "Welcome. Have a look.", E } },
					new[] { new[] { "p-yes" }, new[] { "" }, new[] { C, "Buy", E }, new[] { C, "Buy", E }, new[] { C, "Buy", E } },
					new[] { new[] { "p-no" }, new[] { "" }, new[] { C, "Cancel", E }, new[] { C, "Cancel", E }, new[] { C, "Cancel", E } },
					new[] { new[] { "s-item1" }, new[] { "" }, new[] { C, "Item 1. Buy it?", E }, new[] { C, "Item 1. Buy it?", E }, new[] { C, "Item 1. Buy it?", E } },
					new[] { new[] { "thank1" }, new[] { "" }, new[] { C, "Thank you (item 1).", E }, new[] { C, "Thank you (item 1).", E }, new[] { C, "Thank you (item 1).", E } },
					new[] { new[] { "nomoney1" }, new[] { "" }, new[] { C, "Not enough coins for item 1.", E }, new[] { C, "Not enough coins for item 1.", E }, new[] { C, "Not enough coins for item 1.", E } },
					new[] { new[] { "cansel1" }, new[] { "" }, new[] { C, "Maybe later (item 1).", E }, new[] { C, "Maybe later (item 1).", E }, new[] { C, "Maybe later (item 1).", E } },
					new[] { new[] { "soldout1" }, new[] { "" }, new[] { C, "Item 1 is sold out.", E }, new[] { C, "Item 1 is sold out.", E }, new[] { C, "Item 1 is sold out.", E } },
					new[] { new[] { "s-item2" }, new[] { "" }, new[] { C, "Item 2. Buy it?", E }, new[] { C, "Item 2. Buy it?", E }, new[] { C, "Item 2. Buy it?", E } },
					new[] { new[] { "thank2" }, new[] { "" }, new[] { C, "Thank you (item 2).", E }, new[] { C, "Thank you (item 2).", E }, new[] { C, "Thank you (item 2).", E } },
					new[] { new[] { "nomoney2" }, new[] { "" }, new[] { C, "Not enough coins for item 2.", E }, new[] { C, "Not enough coins for item 2.", E }, new[] { C, "Not enough coins for item 2.", E } },
					new[] { new[] { "cansel2" }, new[] { "" }, new[] { C, "Maybe later (item 2).", E }, new[] { C, "Maybe later (item 2).", E }, new[] { C, "Maybe later (item 2).", E } },
					new[] { new[] { "soldout2" }, new[] { "" }, new[] { C, "Item 2 is sold out.", E }, new[] { C, "Item 2 is sold out.", E }, new[] { C, "Item 2 is sold out.", E } },
					new[] { new[] { "s-item3" }, new[] { "" }, new[] { C, "Item 3. Buy it?", E }, new[] { C, "Item 3. Buy it?", E }, new[] { C, "Item 3. Buy it?", E } },
					new[] { new[] { "thank3" }, new[] { "" }, new[] { C, "Thank you (item 3).", E }, new[] { C, "Thank you (item 3).", E }, new[] { C, "Thank you (item 3).", E } },
					new[] { new[] { "nomoney3" }, new[] { "" }, new[] { C, "Not enough coins for item 3.", E }, new[] { C, "Not enough coins for item 3.", E }, new[] { C, "Not enough coins for item 3.", E } },
					new[] { new[] { "cansel3" }, new[] { "" }, new[] { C, "Maybe later (item 3).", E }, new[] { C, "Maybe later (item 3).", E }, new[] { C, "Maybe later (item 3).", E } },
					new[] { new[] { "soldout3" }, new[] { "" }, new[] { C, "Item 3 is sold out.", E }, new[] { C, "Item 3 is sold out.", E }, new[] { C, "Item 3 is sold out.", E } },
				},
			};
			// The row and column counts of each sheet are read from cellData rather than written
			// by hand, so they follow any edit to the table above.
			rawNum = new int[seetNum];
			columNum = new int[seetNum];
			// columNum comes from the header row only, so each row should keep the header's five
			// columns. Here rawNum[0] is 21, header included, and columNum[0] is 5.
			for (int i = 0; i < seetNum; i++) {
				rawNum[i] = cellData[i].Length;
				columNum[i] = cellData[i][0].Length;
			}
		}
	}
}
