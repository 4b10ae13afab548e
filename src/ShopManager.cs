using UnityEngine;

/// <summary>
/// Camp singleton that buys shop items with the saved coins.
/// </summary>
public class ShopManager : MonoBehaviour
{
    private static ShopManager instance;

    public static ShopManager Instance { get { return instance; } }

    private void Awake()
    {
        if (instance != null && instance != this)
        {
            Destroy(this.gameObject);
            return;
        }
        instance = this;
    }

    /// <summary>
    /// Spends through CurrencyManager and, only when that succeeds, saves
    /// "&lt;itemType&gt;_&lt;itemName&gt;" = 1, the key that ShopItem, Card, Weapon and EnemyBehaviour
    /// read.
    /// </summary>
    public void BuyItem(string itemName, int cost, ItemType itemType)
    {
        if (CurrencyManager.Instance.SpendCoins(cost))
        {
            PlayerPrefs.SetInt(itemType + "_" + itemName, 1);
            PlayerPrefs.Save();
        }
    }
}
