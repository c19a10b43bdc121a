/*
 * BUNSYOEMON holds one text record. It ties ids and sheet/id string pairs to a kataribe_text
 * array, and next and parent hold indices of linked records. Its constructor marks every field as
 * unset, with -1, "NULL" or 0.
 */
using UnityEngine;
using L2IO;
using L2Base;
using TMPro;

namespace L2Menu
{
	public struct BUNSYOEMON
	{
		public int id;

		public int field_no;

		public int view_id;

		public string view_sheet_name;

		public string name_sheet;

		public string name_id;

		public string race_name;

		public string place_name;

		public string bg_name;

		public string main_sheet;

		public string main_id;

		public string[] kataribe_text;

		public int next;

		public int parent;

		public uint sireal_no;

		/// <summary>
		/// num sets the length of kataribe_text. A num of 0 gives an empty array, and a negative
		/// num throws.
		/// </summary>
		public BUNSYOEMON(int num)
		{
			id = -1;
			field_no = -1;
			view_id = -1;
			view_sheet_name = "NULL";
			name_sheet = "NULL";
			name_id = "NULL";
			race_name = "NULL";
			place_name = "NULL";
			bg_name = "NULL";

			main_sheet = "NULL";
			main_id = "NULL";
			kataribe_text = new string[num];
			for (int i = 0; i < num; i++)
			{
				kataribe_text[i] = "NULL";
			}

			next = -1;
			parent = -1;
			sireal_no = 0;
		}
	}
}
