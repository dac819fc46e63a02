/*
 * Shop page for bunny skins, built on ShopController's shared index, sprites, prices, image and
 * price label. The static Carrots balance is read from save data, and each write broadcasts the
 * new value to listeners. UpdateDisplay shows whether the current skin is equipped, owned or for
 * sale, and Buy equips or purchases it and then saves. While the page is enabled, carrot and
 * language changes refresh its text.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class BunnyShopController : ShopController
{
    private const string TEXT_COST = "{0} {1}";
    private const string TEXT_CARROTS_COUNT = "{0} {1} {2}.";
    private const string CARROTS_KEY = "carrots";
    
    private const string OWNED_KEY = "owned";
    private const string EQUIPPED_KEY = "equiped";
    private const string CURRENT_CARROTS_KEY = "currentCarrots";
    
    private const string REACH_KEY = "reach";

    public Text getFor;
    public Text carrotsNumber;
    
    public static int Carrots
    {
        get { return MPlugin.Instance.SaveData.Carrots; }
        // Every assignment notifies OnCarrotNumberChanged, even when the value is unchanged.
        set 
        {
            MPlugin.Instance.SaveData.Carrots = value;
            if (OnCarrotNumberChanged != null)
                OnCarrotNumberChanged.Invoke(value);
        }
    }

    public static Action<int> OnCarrotNumberChanged;

	public override void Init()
	{
		// Set before base.Init so the equipped skin index is already in place when it runs.
		currentIndex = MPlugin.Instance.SaveData.bunnyIndex;
		base.Init();
    }

    private void OnLanguageChanged ()
    {
        UpdateCarrots (Carrots);
        UpdateDisplay ();
    }
    
	protected override void UpdateDisplay ()
	{
        image.sprite = sprites [currentIndex];
        
        // Skin 0 always counts as owned, whatever skinOwned holds.
        bool owned = (currentIndex == 0 || MPlugin.Instance.SaveData.skinOwned [currentIndex]);

        getFor.text = owned ? string.Empty : LocalizationManager.instance.GetLocalizedValue (REACH_KEY);
        
        string text;
        if (owned)
        {
            text = (MPlugin.Instance.SaveData.bunnyIndex == currentIndex ?
                LocalizationManager.instance.GetLocalizedValue (EQUIPPED_KEY) :
                LocalizationManager.instance.GetLocalizedValue (OWNED_KEY));
        }
        else
        {
            // Price first, then the localized carrots word.
            text = string.Format(TEXT_COST, prices[currentIndex], LocalizationManager.instance.GetLocalizedValue (CARROTS_KEY));
        }

		price.ChangeText (text);
	}

	public override void Buy()
	{
        // Choosing the equipped skin returns before anything is saved.
        if (MPlugin.Instance.SaveData.bunnyIndex == currentIndex)
            return;

        if (currentIndex == 0 || MPlugin.Instance.SaveData.skinOwned[currentIndex])
        {
            MPlugin.Instance.SaveData.bunnyIndex = currentIndex;
			UpdateDisplay();
        }
        else
        {
			// A purchase marks the skin owned and deducts carrots but does not equip it; a second
			// Buy equips it. Example: 1200 carrots at a price of 1000 leaves 200.
			if (Carrots >= prices[currentIndex])
			{
				MPlugin.Instance.SaveData.skinOwned[currentIndex] = true;
				Carrots -= prices [currentIndex];
				UpdateDisplay();
			}
		}

		// Reached after equipping, after buying, and also when carrots were too few.
		MPlugin.Instance.Save();
	}

	private void OnEnable ()
	{
		OnCarrotNumberChanged += UpdateCarrots;
		LocalizationManager.instance.onLanguageChanged += OnLanguageChanged;
	}

	private void OnDisable ()
	{
		OnCarrotNumberChanged -= UpdateCarrots;
		LocalizationManager.instance.onLanguageChanged -= OnLanguageChanged;
	}

    private void UpdateCarrots (int carrots)
    {
		// The localized value is used as a format string, with {0} replaced by the count.
		carrotsNumber.text = string.Format(LocalizationManager.instance.GetLocalizedValue (CURRENT_CARROTS_KEY), carrots);
    }
}
