/*
 * Picks one gold amount when the tile starts and gives it to its three child sacks, CoinSack0 to
 * CoinSack2. Themes numbered below 3 draw 10, 30 or 50, and the rest draw 100, 200 or 300, each
 * about a third of the time.
 */
using UnityEngine;

public class BagOfGoldTileController : MonoBehaviour
{
	void Start () 
	{
		int backgroundTheme = (int)BackgroundManager.GetSharedInstance().GetBackgroundTheme();

		int goldValue = 0;
		if(backgroundTheme < 3)
		{
			float rand = Random.value;
			if(rand < 0.3333f)
			{
				goldValue = 10;
			}
			else if(rand < 0.6666f)
			{
				goldValue = 30;
			}
			else
			{
				goldValue = 50;
			}
		}
		else
		{
			float rand = Random.value;
			if(rand < 0.3333f)
			{
				goldValue = 100;
			}
			else if(rand < 0.6666f)
			{
				goldValue = 200;
			}
			else
			{
				goldValue = 300;
			}
		}
		
		for(int i=0; i<3; i++)
		{
			transform.Find("CoinSack"+i).GetComponent<ObjectController>().SetCoinSackAmount(goldValue);
		}
	}

}
