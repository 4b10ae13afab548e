/*
 * Displays one shop entry built from a ShopItemSO. Start copies the image, cost and type from the
 * asset, prints the cost, and greys the entry out if PlayerPrefs already has a nonzero value under
 * "<itemType>_<itemName>". Each frame, Update colours the cost red when CurrencyManager's total is
 * below it, white otherwise and gray once disabled. It also refreshes the name in the current
 * language. A purchase goes through ShopManager, and then the same PlayerPrefs check runs again.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ShopItem : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI costText;
    [SerializeField] private TextMeshProUGUI nameText;
    [SerializeField] private Button buyButton;
    [SerializeField] private ShopItemSO itemSO;
    private string itemName;
    [SerializeField] private Image itemImage;
    private int cost;
    private ItemType itemType;
    private bool isDisabled=false;
    private Material grayscaleMaterial;

    private void Start()
    {
        AplaySO();
        costText.text = "$" + cost.ToString();
        DisableButton("" + itemName, cost, itemType);

    }
    private void Update()
    {
        if (isDisabled != true)
        {
            if (CurrencyManager.Instance.GetTotalCoins() < cost)
            {
                costText.color = Color.red;
            }
            else costText.color = Color.white;
        }
        else
        {
            nameText.color = Color.gray;
            costText.color = Color.gray;
        }
        string language = LocalizationManager.Instance.GetCurrentLanguage();
        nameText.text = itemSO.GetLocalizedName(language);
    }
    private void AplaySO()
    {
        // This uses the asset object's name, not its itemName field, so the purchase key follows
        // the asset's name.
        itemName = itemSO.name;
        itemImage.sprite = itemSO.itemImage;
        cost = itemSO.cost;
        itemType = itemSO.itemType;
    }

    public void Initialize(string itemName, int cost, ItemType itemType)
    {
        this.itemName = itemName;
        this.cost = cost;
        this.itemType = itemType;
        // The listener captures the parameter values, so later changes to the fields do not change
        // what this button buys.
        buyButton.onClick.AddListener(() => ShopManager.Instance.BuyItem(itemName, cost, itemType));
       

    }

    public void OnBuyButtonClicked()
    {

        ShopManager.Instance.BuyItem(itemName, cost, itemType);
        // The check runs after BuyItem, so if the purchase was written to PlayerPrefs, the button
        // locks straight away.
        DisableButton("" + itemName, cost, itemType);
    }
    private void DisableButton(string itemName, int cost, ItemType itemType)

    {

        // PlayerPrefs.GetInt returns 0 for a missing key, so an item that was never recorded keeps
        // its button active.
        if (PlayerPrefs.GetInt(itemType + "_" + itemName) > 0)
        {
            isDisabled = true;
            costText.color = Color.white;
            itemImage.color = Color.gray;
            buyButton.interactable = false;
        }
    }
}
