/*
 * Right-aligns the digits: leading renderers are disabled from index 0, and the last digit always
 * goes in the final renderer.
 */
using UnityEngine;
using TMPro;

public class SpriteNumberCounterHP : SpriteNumberCounter
{
	/// <summary>
	/// For 3 renderers and 45, index 0 is disabled, nowDegits becomes 2, and indices 1 and 2 are
	/// enabled. For a maximum below 10, nowDegits ends at 2 with the tens renderer disabled.
	/// </summary>
	public override bool setMaxCount(int num)
	{
		if(num < Mathf.Pow(10,maxDegits))
		{
			int n;
			int count = num;
			nowDegits=0;
			maxCount = num;
			for(int i=0;i<maxDegits-1;i++)
			{
				nowDegits = maxDegits - i;
				n = (int)Mathf.Pow(10,nowDegits-1);
				if(count / n > 0)
				{
					for(int j=i;j<nowDegits;j++)
					{
						this.myDegits[j].enabled = true;
					}
					break;
				}
				else
				{
					this.myDegits[i].enabled = false;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// For 45 with nowDegits 2, index 1 gets sprite 4 and index 2 gets sprite 5.
	/// </summary>
	public override void setCount(int num)
	{
		int b,n,degit;
		if(num > maxCount){
			num = maxCount;
		}
		n = num;
		for(int i=nowDegits;i>1;i--)
		{
			b = maxDegits -i;
			degit = (int)Mathf.Pow(10,i-1);
			num = n / degit;
			this.myDegits[b].sprite = this.degitSprites[num];
			n -= num * (degit);
		}
		this.myDegits[maxDegits-1].sprite = this.degitSprites[n];
	}
}
