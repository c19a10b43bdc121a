// Data half of L2TalkMapname (sheets, rows and texts), written for this project.
namespace GarvoZa {
	public partial class L2TalkMapname : GarvoZaBaseClass {
		/// <summary>
		/// Opening rich-text colour tag. In every data row it is piece 0 of each of the three
		/// language cells, and the header row holds an empty string in the same place. Changing
		/// this value changes the colour of every text in all three sheets at once.
		/// </summary>
		private const string C = "<color=#ffffffff>";
		/// <summary>
		/// Matching closing tag. It is piece 2 of each data language cell, after the text in piece
		/// 1, so every text is wrapped by one C and one E.
		/// </summary>
		private const string E = "</color>";
		/// <summary>
		/// Fills the sheet names, the cell table and the per-sheet row and column counts in one
		/// pass when the object is constructed. Nothing is loaded later, and each instance builds
		/// its own arrays.
		/// </summary>
		public L2TalkMapname() {
			// The order here must match the order of the sheets in cellData, because index i names
			// cellData[i]. "field" and "fieldname" hold identical rows, and "field01" holds the
			// two room rows rName0 and rName1.
			seetName = new string[] { "field", "fieldname", "field01" };
			// Three here. This count drives the loop below, so seetName and cellData must have the
			// same length. A name with no matching sheet makes cellData[i] throw, and a sheet with
			// no name is skipped.
			seetNum = seetName.Length;
			// Indexed as [sheet][row][column][piece]. Row 0 of each sheet is a header. Columns 0
			// and 1 hold one piece each (the ID and the Script, which is empty in every row here).
			// Columns 2 to 4 hold three pieces each: prefix, text and suffix. Example:
			// cellData[2][1][3][1] is sheet field01, row rName0, column eng, piece 1, which is
			// "West room". All three language columns carry the same text in every row. The row
			// IDs are distinct within each sheet.
			cellData = new string[][][][] {
				new string[][][] {
					new[] { new[] { "ID" }, new[] { "Script" }, new[] { "", "jpn", "" }, new[] { "", "eng", "" }, new[] { "", "chi", "" } },
					new[] { new[] { "DebugSystem" }, new[] { "" }, new[] { C, "Area DebugSystem", E }, new[] { C, "Area DebugSystem", E }, new[] { C, "Area DebugSystem", E } },
					new[] { new[] { "field00" }, new[] { "" }, new[] { C, "Area field00", E }, new[] { C, "Area field00", E }, new[] { C, "Area field00", E } },
					new[] { new[] { "field01" }, new[] { "" }, new[] { C, "Area field01", E }, new[] { C, "Area field01", E }, new[] { C, "Area field01", E } },
					new[] { new[] { "field02" }, new[] { "" }, new[] { C, "Area field02", E }, new[] { C, "Area field02", E }, new[] { C, "Area field02", E } },
					new[] { new[] { "field03" }, new[] { "" }, new[] { C, "Area field03", E }, new[] { C, "Area field03", E }, new[] { C, "Area field03", E } },
					new[] { new[] { "field04" }, new[] { "" }, new[] { C, "Area field04", E }, new[] { C, "Area field04", E }, new[] { C, "Area field04", E } },
					new[] { new[] { "field05" }, new[] { "" }, new[] { C, "Area field05", E }, new[] { C, "Area field05", E }, new[] { C, "Area field05", E } },
					new[] { new[] { "field06" }, new[] { "" }, new[] { C, "Area field06", E }, new[] { C, "Area field06", E }, new[] { C, "Area field06", E } },
					new[] { new[] { "field07" }, new[] { "" }, new[] { C, "Area field07", E }, new[] { C, "Area field07", E }, new[] { C, "Area field07", E } },
					new[] { new[] { "field08" }, new[] { "" }, new[] { C, "Area field08", E }, new[] { C, "Area field08", E }, new[] { C, "Area field08", E } },
					new[] { new[] { "field09" }, new[] { "" }, new[] { C, "Area field09", E }, new[] { C, "Area field09", E }, new[] { C, "Area field09", E } },
					new[] { new[] { "field10" }, new[] { "" }, new[] { C, "Area field10", E }, new[] { C, "Area field10", E }, new[] { C, "Area field10", E } },
					new[] { new[] { "field11" }, new[] { "" }, new[] { C, "Area field11", E }, new[] { C, "Area field11", E }, new[] { C, "Area field11", E } },
					new[] { new[] { "field12" }, new[] { "" }, new[] { C, "Area field12", E }, new[] { C, "Area field12", E }, new[] { C, "Area field12", E } },
					new[] { new[] { "field13" }, new[] { "" }, new[] { C, "Area field13", E }, new[] { C, "Area field13", E }, new[] { C, "Area field13", E } },
					new[] { new[] { "field14" }, new[] { "" }, new[] { C, "Area field14", E }, new[] { C, "Area field14", E }, new[] { C, "Area field14", E } },
					new[] { new[] { "field15" }, new[] { "" }, new[] { C, "Area field15", E }, new[] { C, "Area field15", E }, new[] { C, "Area field15", E } },
					new[] { new[] { "fieldL00" }, new[] { "" }, new[] { C, "Area fieldL00", E }, new[] { C, "Area fieldL00", E }, new[] { C, "Area fieldL00", E } },
					new[] { new[] { "fieldL02" }, new[] { "" }, new[] { C, "Area fieldL02", E }, new[] { C, "Area fieldL02", E }, new[] { C, "Area fieldL02", E } },
					new[] { new[] { "fieldL04" }, new[] { "" }, new[] { C, "Area fieldL04", E }, new[] { C, "Area fieldL04", E }, new[] { C, "Area fieldL04", E } },
					new[] { new[] { "fieldL05" }, new[] { "" }, new[] { C, "Area fieldL05", E }, new[] { C, "Area fieldL05", E }, new[] { C, "Area fieldL05", E } },
					new[] { new[] { "fieldL08" }, new[] { "" }, new[] { C, "Area fieldL08", E }, new[] { C, "Area fieldL08", E }, new[] { C, "Area fieldL08", E } },
					new[] { new[] { "fieldL11" }, new[] { "" }, new[] { C, "Area fieldL11", E }, new[] { C, "Area fieldL11", E }, new[] { C, "Area fieldL11", E } },
					new[] { new[] { "fieldP00" }, new[] { "" }, new[] { C, "Area fieldP00", E }, new[] { C, "Area fieldP00", E }, new[] { C, "Area fieldP00", E } },
					new[] { new[] { "fieldP01" }, new[] { "" }, new[] { C, "Area fieldP01", E }, new[] { C, "Area fieldP01", E }, new[] { C, "Area fieldP01", E } },
					new[] { new[] { "fieldP02" }, new[] { "" }, new[] { C, "Area fieldP02", E }, new[] { C, "Area fieldP02", E }, new[] { C, "Area fieldP02", E } },
					new[] { new[] { "fieldBlood" }, new[] { "" }, new[] { C, "Area fieldBlood", E }, new[] { C, "Area fieldBlood", E }, new[] { C, "Area fieldBlood", E } },
					new[] { new[] { "fieldSpace" }, new[] { "" }, new[] { C, "Area fieldSpace", E }, new[] { C, "Area fieldSpace", E }, new[] { C, "Area fieldSpace", E } },
					new[] { new[] { "fieldLast" }, new[] { "" }, new[] { C, "Area fieldLast", E }, new[] { C, "Area fieldLast", E }, new[] { C, "Area fieldLast", E } },
					new[] { new[] { "fieldEden" }, new[] { "" }, new[] { C, "Area fieldEden", E }, new[] { C, "Area fieldEden", E }, new[] { C, "Area fieldEden", E } },
					new[] { new[] { "fieldEx1" }, new[] { "" }, new[] { C, "Area fieldEx1", E }, new[] { C, "Area fieldEx1", E }, new[] { C, "Area fieldEx1", E } },
					new[] { new[] { "fieldEx2" }, new[] { "" }, new[] { C, "Area fieldEx2", E }, new[] { C, "Area fieldEx2", E }, new[] { C, "Area fieldEx2", E } },
					new[] { new[] { "fieldBoss" }, new[] { "" }, new[] { C, "Area fieldBoss", E }, new[] { C, "Area fieldBoss", E }, new[] { C, "Area fieldBoss", E } },
					new[] { new[] { "fieldBossL" }, new[] { "" }, new[] { C, "Area fieldBossL", E }, new[] { C, "Area fieldBossL", E }, new[] { C, "Area fieldBossL", E } },
					new[] { new[] { "Title" }, new[] { "" }, new[] { C, "Area Title", E }, new[] { C, "Area Title", E }, new[] { C, "Area Title", E } },
				},
				new string[][][] {
					new[] { new[] { "ID" }, new[] { "Script" }, new[] { "", "jpn", "" }, new[] { "", "eng", "" }, new[] { "", "chi", "" } },
					new[] { new[] { "DebugSystem" }, new[] { "" }, new[] { C, "Area DebugSystem", E }, new[] { C, "Area DebugSystem", E }, new[] { C, "Area DebugSystem", E } },
					new[] { new[] { "field00" }, new[] { "" }, new[] { C, "Area field00", E }, new[] { C, "Area field00", E }, new[] { C, "Area field00", E } },
					new[] { new[] { "field01" }, new[] { "" }, new[] { C, "Area field01", E }, new[] { C, "Area field01", E }, new[] { C, "Area field01", E } },
					new[] { new[] { "field02" }, new[] { "" }, new[] { C, "Area field02", E }, new[] { C, "Area field02", E }, new[] { C, "Area field02", E } },
					new[] { new[] { "field03" }, new[] { "" }, new[] { C, "Area field03", E }, new[] { C, "Area field03", E }, new[] { C, "Area field03", E } },
					new[] { new[] { "field04" }, new[] { "" }, new[] { C, "Area field04", E }, new[] { C, "Area field04", E }, new[] { C, "Area field04", E } },
					new[] { new[] { "field05" }, new[] { "" }, new[] { C, "Area field05", E }, new[] { C, "Area field05", E }, new[] { C, "Area field05", E } },
					new[] { new[] { "field06" }, new[] { "" }, new[] { C, "Area field06", E }, new[] { C, "Area field06", E }, new[] { C, "Area field06", E } },
					new[] { new[] { "field07" }, new[] { "" }, new[] { C, "Area field07", E }, new[] { C, "Area field07", E }, new[] { C, "Area field07", E } },
					new[] { new[] { "field08" }, new[] { "" }, new[] { C, "Area field08", E }, new[] { C, "Area field08", E }, new[] { C, "Area field08", E } },
					new[] { new[] { "field09" }, new[] { "" }, new[] { C, "Area field09", E }, new[] { C, "Area field09", E }, new[] { C, "Area field09", E } },
					new[] { new[] { "field10" }, new[] { "" }, new[] { C, "Area field10", E }, new[] { C, "Area field10", E }, new[] { C, "Area field10", E } },
					new[] { new[] { "field11" }, new[] { "" }, new[] { C, "Area field11", E }, new[] { C, "Area field11", E }, new[] { C, "Area field11", E } },
					new[] { new[] { "field12" }, new[] { "" }, new[] { C, "Area field12", E }, new[] { C, "Area field12", E }, new[] { C, "Area field12", E } },
					new[] { new[] { "field13" }, new[] { "" }, new[] { C, "Area field13", E }, new[] { C, "Area field13", E }, new[] { C, "Area field13", E } },
					new[] { new[] { "field14" }, new[] { "" }, new[] { C, "Area field14", E }, new[] { C, "Area field14", E }, new[] { C, "Area field14", E } },
					new[] { new[] { "field15" }, new[] { "" }, new[] { C, "Area field15", E }, new[] { C, "Area field15", E }, new[] { C, "Area field15", E } },
					new[] { new[] { "fieldL00" }, new[] { "" }, new[] { C, "Area fieldL00", E }, new[] { C, "Area fieldL00", E }, new[] { C, "Area fieldL00", E } },
					new[] { new[] { "fieldL02" }, new[] { "" }, new[] { C, "Area fieldL02", E }, new[] { C, "Area fieldL02", E }, new[] { C, "Area fieldL02", E } },
					new[] { new[] { "fieldL04" }, new[] { "" }, new[] { C, "Area fieldL04", E }, new[] { C, "Area fieldL04", E }, new[] { C, "Area fieldL04", E } },
					new[] { new[] { "fieldL05" }, new[] { "" }, new[] { C, "Area fieldL05", E }, new[] { C, "Area fieldL05", E }, new[] { C, "Area fieldL05", E } },
					new[] { new[] { "fieldL08" }, new[] { "" }, new[] { C, "Area fieldL08", E }, new[] { C, "Area fieldL08", E }, new[] { C, "Area fieldL08", E } },
					new[] { new[] { "fieldL11" }, new[] { "" }, new[] { C, "Area fieldL11", E }, new[] { C, "Area fieldL11", E }, new[] { C, "Area fieldL11", E } },
					new[] { new[] { "fieldP00" }, new[] { "" }, new[] { C, "Area fieldP00", E }, new[] { C, "Area fieldP00", E }, new[] { C, "Area fieldP00", E } },
					new[] { new[] { "fieldP01" }, new[] { "" }, new[] { C, "Area fieldP01", E }, new[] { C, "Area fieldP01", E }, new[] { C, "Area fieldP01", E } },
					new[] { new[] { "fieldP02" }, new[] { "" }, new[] { C, "Area fieldP02", E }, new[] { C, "Area fieldP02", E }, new[] { C, "Area fieldP02", E } },
					new[] { new[] { "fieldBlood" }, new[] { "" }, new[] { C, "Area fieldBlood", E }, new[] { C, "Area fieldBlood", E }, new[] { C, "Area fieldBlood", E } },
					new[] { new[] { "fieldSpace" }, new[] { "" }, new[] { C, "Area fieldSpace", E }, new[] { C, "Area fieldSpace", E }, new[] { C, "Area fieldSpace", E } },
					new[] { new[] { "fieldLast" }, new[] { "" }, new[] { C, "Area fieldLast", E }, new[] { C, "Area fieldLast", E }, new[] { C, "Area fieldLast", E } },
					new[] { new[] { "fieldEden" }, new[] { "" }, new[] { C, "Area fieldEden", E }, new[] { C, "Area fieldEden", E }, new[] { C, "Area fieldEden", E } },
					new[] { new[] { "fieldEx1" }, new[] { "" }, new[] { C, "Area fieldEx1", E }, new[] { C, "Area fieldEx1", E }, new[] { C, "Area fieldEx1", E } },
					new[] { new[] { "fieldEx2" }, new[] { "" }, new[] { C, "Area fieldEx2", E }, new[] { C, "Area fieldEx2", E }, new[] { C, "Area fieldEx2", E } },
					new[] { new[] { "fieldBoss" }, new[] { "" }, new[] { C, "Area fieldBoss", E }, new[] { C, "Area fieldBoss", E }, new[] { C, "Area fieldBoss", E } },
					new[] { new[] { "fieldBossL" }, new[] { "" }, new[] { C, "Area fieldBossL", E }, new[] { C, "Area fieldBossL", E }, new[] { C, "Area fieldBossL", E } },
					new[] { new[] { "Title" }, new[] { "" }, new[] { C, "Area Title", E }, new[] { C, "Area Title", E }, new[] { C, "Area Title", E } },
				},
				new string[][][] {
					new[] { new[] { "ID" }, new[] { "Script" }, new[] { "", "jpn", "" }, new[] { "", "eng", "" }, new[] { "", "chi", "" } },
					new[] { new[] { "rName0" }, new[] { "" }, new[] { C, "West room", E }, new[] { C, "West room", E }, new[] { C, "West room", E } },
					new[] { new[] { "rName1" }, new[] { "" }, new[] { C, "East room", E }, new[] { C, "East room", E }, new[] { C, "East room", E } },
				},
			};
			// Row counts include the header row. For "field" and "fieldname" that is 1 header,
			// DebugSystem, field00 to field15, six L rows, three P rows and nine named rows,
			// giving 36 each. For "field01" it is 1 header plus 2 rooms, giving 3, so rawNum is
			// {36, 36, 3}.
			rawNum = new int[seetNum];
			// Filled in the same loop as rawNum, one entry per sheet.
			columNum = new int[seetNum];
			// Must run after cellData is assigned. It reads cellData[i] for i from 0 to seetNum
			// minus 1, which is 0 to 2 here.
			for (int i = 0; i < seetNum; i++) {
				// Length of the sheet's row array, so the number of data rows is this value minus
				// 1.
				rawNum[i] = cellData[i].Length;
				// Only the header row is counted, and only by its columns, not by its text pieces.
				// That gives 5 (ID, Script, jpn, eng, chi) for each of the three sheets, so
				// columNum is {5, 5, 5}. A data row with a different number of cells would not
				// change this value.
				columNum[i] = cellData[i][0].Length;
			}
		}
	}
}
