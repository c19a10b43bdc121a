namespace L2Menu
{
	public class ResolutionData
	{
		public bool[] fullflag;
		public int[] x;
		public int[] y;
		
		public ResolutionData()
		{
			// The three arrays are parallel: index i pairs fullflag[i] with x[i] and y[i], so all
			// must keep the same length.
			fullflag = new bool[3]{true, false,false};
			// On a display narrower than 1920, the second preset drops to 960 wide and 540
			// high.
			if(UnityEngine.Screen.currentResolution.width < 1920)
			{
				x = new int[3]{960,  960, 960};
				y = new int[3]{540,  540, 540};
			}
			else
			{
				x = new int[3]{960, 1920, 960};
				y = new int[3]{540, 1080, 540};
			}
		}
	}
}
