using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One car of the shop: its skin id and the Image that shows the skin.
/// </summary>
public class ShopItem : MonoBehaviour
{
    public string id;
    public Image sprite;

    private void Start()
    {
        sprite.sprite = CarSkinHolder.Instance.GetCardSkinOf(id);
    }

    // The car's button.
    public void OnTouchItem()
    {
        ShopHandler.PickItem(this);
    }
}
