/*
 * Shows a number as digit sprites on the child SpriteRenderers, with the most significant digit
 * first. setMaxCount decides how many renderers are shown, and setCount fills them. A value of 0
 * to 9 selects the sprite at that index.
 */
using UnityEngine;
using TMPro;

public class SpriteNumberCounter : MonoBehaviour
{
	public Sprite[] degitSprites;
	public int maxCount;

	protected SpriteRenderer[] myDegits;
	protected int maxDegits;
	protected int nowDegits;

	void Awake () 
	{
		this.myDegits = GetComponentsInChildren<SpriteRenderer>();
		this.maxDegits = myDegits.Length;
		setMaxCount(maxCount);
	}
	
	/// <summary>
	/// When num fits, the digit count is taken from the highest nonzero place. For example, with 3
	/// renderers and 45, index 2 is disabled, nowDegits becomes 2, and indices 0 and 1 are enabled.
	/// Below 10, nowDegits stays 0. A value that does not fit changes nothing. The method always
	/// returns false.
	/// </summary>
	public virtual bool setMaxCount(int num)
	{
		if(num < Mathf.Pow(10,maxDegits))
		{
			int n;
			int count = num;
			nowDegits=0;
			maxCount = num;
			for(int i=maxDegits;i>1;i--)
			{
				n = (int)Mathf.Pow(10,i-1);
				if(count / n > 0)
				{
					nowDegits = i;
					for(int j=nowDegits;j>0;j--)
					{
						this.myDegits[j-1].enabled = true;
					}
					break;
				}
				else
				{
					this.myDegits[i-1].enabled = false;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// For 45 with nowDegits 2, index 0 gets sprite 4 and index 1 gets sprite 5.
	/// </summary>
	public virtual void setCount(int num)
	{
		int b,n,degit;
		int j=0;
		if(num > maxCount){
			num = maxCount;
		}
		n = num;
		for(int i=nowDegits;i>1;i--)
		{
			b = i - 1;
			degit = (int)Mathf.Pow(10,b);
			num = n / degit;
			this.myDegits[j].sprite = this.degitSprites[num];
			j++;
			n -= num * (degit);
		}
		this.myDegits[j].sprite = this.degitSprites[n];
	}

	/// <summary>
	/// Needs at least 3 renderers and 11 sprites, with sprite 10 placed between the two digits.
	/// </summary>
	public void setCount(int num1,int num2)
	{
		this.myDegits[0].sprite = this.degitSprites[num1];
		this.myDegits[1].sprite = this.degitSprites[10];
		this.myDegits[2].sprite = this.degitSprites[num2];
	}

}
