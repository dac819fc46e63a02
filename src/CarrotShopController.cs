/*
 * Shop page for carrot packs: it shows a sprite and a "$" price, and Buy passes the selected pack
 * amount to Purchaser and saves.
 */
using UnityEngine;
using System.Collections.Generic;

public class CarrotShopController : ShopController {

    private const string TEXT = "{0}$";

    /// <summary>
    /// Indexed by currentIndex alongside prices, so an index past 3 throws.
    /// </summary>
    private List<int> carrotProducts = new List<int>() { 1000, 2000, 3000, 6000 };

	protected override void UpdateDisplay ()
	{
        image.sprite = sprites[currentIndex];
        price.ChangeText(string.Format(TEXT, prices[currentIndex]));
	}

	public override void Buy()
	{
        Purchaser.Instance.Carrots(carrotProducts[currentIndex]);
        MPlugin.Instance.Save();
    }
}
