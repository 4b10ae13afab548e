/*
 * Keeps one coin total that persists between sessions. Awake keeps the first instance and destroys
 * the game object of any later one. Start loads the total from the PlayerPrefs key "TotalCoins".
 * Adding or spending coins writes the new total back to that key, and Update redraws coinText
 * every frame.
 */
using TMPro;
using UnityEngine;

public class CurrencyManager : MonoBehaviour
{
    [Header("References")]
    [SerializeField] private TextMeshProUGUI coinText;
    private int totalCoins = 0;
    [SerializeField] private int incrementCoins;
    private static CurrencyManager instance;
    public static CurrencyManager Instance { get => instance; }
    private void Awake()
    {
        if (instance != null && instance != this)
        {
            Destroy(this.gameObject);
        }
        else
        {
            instance = this;
        }

    }
    void Start()
    {   totalCoins = PlayerPrefs.GetInt("TotalCoins", 0);
    }
    public int GetTotalCoins()
    {
        return totalCoins;
    }

    public void AddCoins(int amount)
    {
        totalCoins += amount;
        PlayerPrefs.SetInt("TotalCoins", totalCoins);
    }
    public bool SpendCoins(int amount)
    {
        // A spend larger than the total returns false and changes nothing. For example, with 50
        // coins, spending 60 fails, while spending 50 succeeds and leaves 0.
        if (totalCoins >= amount)
        {
            totalCoins -= amount;
            PlayerPrefs.SetInt("TotalCoins", totalCoins);

            return true;
        }
        else return false;
    }

    // Update is called once per frame
    void Update()
    {
        UpdateCoin();
    }
    private void UpdateCoin()
    {
        coinText.text = "$" + " " + totalCoins.ToString();
    }
}
