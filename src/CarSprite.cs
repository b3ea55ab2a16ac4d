/*
 * Shows the car chosen in the shop: Start loads the sprite for the saved pick (or
 * Constant.DEFAULT_CAR), and while enabled each new shop pick swaps the sprite and calls
 * UpdateShadow.
 */
using UnityEngine;

public class CarSprite : MonoBehaviour
{
	[SerializeField] private ShadowParallax shadow;
	private SpriteRenderer spriteRend;
	// Use this for initialization
    void Start()
    {
		spriteRend = gameObject.GetComponent<SpriteRenderer> ();
		spriteRend.sprite = CarSkinHolder.Instance.GetCardSkinOf (PlayerPrefs.GetString (ShopHandler.shopItemToUsePlayerPrefString, Constant.DEFAULT_CAR));
		shadow.UpdateShadow ();
    }

	void OnEnable()
	{
		// Subscribing here and unsubscribing in OnDisable means only enabled cars follow shop
		// changes.
		ShopHandler.OnChangePickedItem += OnChangeItem;
	}

	void OnDisable()
	{
		ShopHandler.OnChangePickedItem -= OnChangeItem;
	}

    void OnChangeItem(ShopItem item)
    {
		spriteRend.sprite = item.sprite.sprite;
        shadow.UpdateShadow();
    }
}
