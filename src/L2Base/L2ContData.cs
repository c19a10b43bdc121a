using System;

namespace L2Base
{
	// Token: 0x02000505 RID: 1285
	public class keyElements
	{
		public string joyname1;

		public string keycode1;

		public string joyname2;

		public string keycode2;
	}

	// Token: 0x02000506 RID: 1286
	public class KeyCodeData
	{
		// Token: 0x04002A2F RID: 10799
		public string Lamulana2Key;

		// Token: 0x04002A30 RID: 10800
		public keyElements element = new keyElements();
	}

	// Token: 0x02000507 RID: 1287
	public class L2ContData
	{
		// Token: 0x06002A44 RID: 10820 RVA: 0x00013115 File Offset: 0x00011315
		public L2ContData()
		{
			// One slot per L2KEYS name, so adding a key to that enum grows the table; every slot
			// is filled so no entry is null.
			this.keydata = new KeyCodeData[Enum.GetNames(typeof(L2KEYS)).Length];
			for (int i = 0; i < this.keydata.Length; i++)
			{
				this.keydata[i] = new KeyCodeData();
			}
		}

		// Token: 0x04002A31 RID: 10801
		public int ver;

		// Token: 0x04002A32 RID: 10802
		public KeyCodeData[] keydata;
	}
}
