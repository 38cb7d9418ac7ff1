/*
 * Each frame, prices this upgrade by button name, then dims and disables the button, reddening the
 * price, when gold is short.
 */
using UnityEngine;

public class CheckBonusUpgrade : MonoBehaviour
{
	public UILabel txt_price;
	int price;
	
	void Update ()
	{
		// Unmatched names keep the last price, initially 0.
		switch(gameObject.name)
		{
		case "btn_AttackUpgrade":
			// Price grows 1000 per level from 3000: level 2 costs 5000.
			price = 3000 + (SoloModeShop.soloShop.BonusAttackLv * 1000);
			break;
		case "btn_DefenceUpgrade":
			price = 3000 + (SoloModeShop.soloShop.BonusDefenceLv * 1000);
			break;
		case "btn_HPUpgrade":
			price = 3000 + (SoloModeShop.soloShop.BonusHealthLv * 1000);
			break;
		}
		
		if(GameEngine.Gold < price)
		{
			GetComponent<UIButton>().enabled = false;
			GetComponent<UISprite>().alpha = 0.5f;
			txt_price.color = new Color(1,0,0);
		}
		else
		{
			GetComponent<UIButton>().enabled = true;
			GetComponent<UISprite>().alpha = 1;
			txt_price.color = new Color(1,1,1);
		}
		txt_price.text = price.ToString();
	}
}
