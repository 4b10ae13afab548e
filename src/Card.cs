/*
 * Runs one level-up choice card. It builds a pool of CardSO assets, drops entries whose
 * PlayerPrefs unlock value is below 1, and draws one at random into RandomCard. While GameManager
 * reports a level-up, Update copies the drawn card's data and localized text onto the UI each
 * frame and times a reveal; every pointer, select and click handler waits for that reveal to
 * finish. Clicking after the reveal applies a stat bonus or spawns or upgrades a stand, sets
 * IsClick, and ends the level-up and pause. ManagerCards reads IsClick and RandomCard and edits
 * both pool lists through the public properties.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Card : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, ISelectHandler, IDeselectHandler
{
    [Header("References")]
    [SerializeField] private List<CardSO> cardSO = new List<CardSO>();
    /// <summary>
    /// Higher-tier cards held back until ManagerCards moves a matching entry into the main pool
    /// after the tier below is picked.
    /// </summary>
    [SerializeField] private List<CardSO> cardSOTierPlus = new List<CardSO>();
    /// <summary>
    /// Tier frame whose sprite ManagerCards sets from the drawn card's tier.
    /// </summary>
    [SerializeField] private Image coverTier;
    [SerializeField] private Button button;
    [Header("Card Stettings")]
    [SerializeField] private Image icon;
    [SerializeField] private Sprite iconSprite;
    [SerializeField] private string name;
    [SerializeField] private float value;
    [SerializeField] private int type;
    [SerializeField] private int tier;
    [SerializeField] private string description;
    [SerializeField] private bool isStand;
    [SerializeField] private GameObject stand;
    [SerializeField] private int randomIndex;
    [SerializeField] private TextMeshProUGUI descriptionText;
    [SerializeField] private TextMeshProUGUI nameText;
    [SerializeField] private Image imageBg;
    [SerializeField] private RectTransform _card;
    [SerializeField] private int id;
    [SerializeField] private CardSO randomCard;
    /// <summary>
    /// Seconds since the current level-up began, reset to zero when it ends; every handler compares
    /// it against steamTime.
    /// </summary>
    [SerializeField] private float currSteam;
    [SerializeField] private GameObject front;
    /// <summary>
    /// Set by a click or pointer press and cleared on pointer exit or deselect; ManagerCards treats
    /// a true value as the player's choice.
    /// </summary>
    [SerializeField] private bool isClick = false;
    [Header("Animation Settings")]
    [SerializeField] private float steamTime = 0.55f;

    #region GETTERS AND SETTERS
    public CardSO RandomCard { get => randomCard; set => randomCard = value; }
    public bool IsClick { get => isClick; set => isClick = value; }
    public List<CardSO> CardSO { get => cardSO; set => cardSO = value; }
    public List<CardSO> CardSOTierPlus { get => cardSOTierPlus; set => cardSOTierPlus = value; }
    public Image CoverTier { get => coverTier; set => coverTier = value; }
    #endregion

    #region BASIC METHODS
    void Start()
    {
        // The loop bound is <=, so a 5-card pool is shuffled 6 times.
        for (int i = 0; i <= CardSO.Count; i++)
        {
            Shuffle(CardSO);
        }

        CardsShop();

        // Drawn after CardsShop filters the pool, so the first draw is never a card not yet
        // unlocked.
        RandomCard = GetRandomCardSO();

        // OnClick ignores presses until the reveal has finished.
        button.onClick.AddListener(OnClick);
    }

    public CardSO GetRandomCardSO()
    {
        // Returns null on an empty pool; Update then skips the copy step, so the card keeps its
        // previous display.
        if (CardSO == null || CardSO.Count == 0)
        {
            return null;
        }

        // Gera um índice aleatorio dentro da lista CardSO
        randomIndex = Random.Range(0, CardSO.Count);

        // Retorna o ScriptableObject CardSO correspondente ao indice
        return CardSO[randomIndex];
    }

    /// <summary>
    /// In-place Fisher–Yates shuffle: n walks down from the last index and each slot swaps with a
    /// random index in 0..n. Random.Range excludes its int maximum, hence n + 1. For three items, n
    /// = 2 picks k from 0–2, then n = 1 picks k from 0–1.
    /// </summary>
    private void Shuffle<T>(List<T> list)
    {
        int n = list.Count;

        while (n > 1)
        {
            n--;
            int k = Random.Range(0, n + 1);

            T value = list[k];
            list[k] = list[n];
            list[n] = value;
        }
    }
    
    private void CardsShop()
    {
        // Maps a card name to the PlayerPrefs key holding its unlock; a missing key reads as 0, so
        // that card is removed.
        Dictionary<string, string> cardPreferences = new Dictionary<string, string>
        {
            { "Dragon Zeppelin", "Stand_DragonZeppelin" },
            { "Thunder Rose", "Stand_ThunderRose" },
            { "Pheonix Riffs", "Stand_PheonixRiffs" },
            { "Shadow Whisper", "Stand_ShadowWhisper" },
            { "Fire Bullet", "Card_FireBullet"}
        };

        foreach (var cardPreference in cardPreferences)
        {
            if (PlayerPrefs.GetInt(cardPreference.Value) < 1)
            {
                // Matches the CardSO's own name field, so every entry with that name, at any tier,
                // leaves this pool; CardSOTierPlus is not filtered.
                CardSO.RemoveAll(card => card.name == cardPreference.Key);
            }
        }
    }

    private void Update()
    {
        if (GameManager.Instance.IsLevelUp)
        {
            if (RandomCard != null)
            {
                // Copied every frame, so a RandomCard that ManagerCards replaces during the
                // level-up shows at once.
                description = RandomCard.description;
                iconSprite = RandomCard.icon;
                name = RandomCard.name;
                value = RandomCard.value;
                tier = RandomCard.tier;
                type = RandomCard.type;
                DisplayCardText(RandomCard);

                isStand = RandomCard.isStand;

                icon.sprite = iconSprite;
            }

            currSteam += Time.deltaTime;

            // Before steamTime the card is 92×133 with its front hidden; afterwards it is 55×89
            // with the front shown.
            if (currSteam < steamTime)
            {
                gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(92f, 133f);
                front.SetActive(false);
            }
            else
            {
                gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(55f, 89f);
                front.SetActive(true);
            }
        }
        else
        {
            // Resetting here restarts the reveal for the next level-up; after SetActive(false),
            // Update stops until ManagerCards activates the object again.
            currSteam = 0;
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// CardSO falls back to the "en" entry and then to its first entry when the current language
    /// has no text.
    /// </summary>
    private void DisplayCardText(CardSO cardSO)
    {
        // Obtém o idioma atual
        string currentLanguage = LocalizationManager.Instance.GetCurrentLanguage();

        // Busca o texto para o idioma atual
        nameText.text = cardSO.GetLocalizedName(currentLanguage);
        descriptionText.text = cardSO.GetLocalizedDescription(currentLanguage);
    }

    public void OnClick()
    {
        // The comparison is strictly greater, so a click during the reveal does nothing.
        if (currSteam > steamTime)
        {
            IsClick = true;

            // Matches the name copied from the drawn card; any other name changes no stat, and a
            // stand card still goes on to SetStand.
            switch (name)
            {
                case "attack":
                    SetAttack(value);
                break;
                case "health":
                    SetHealth(value);
                break;
                case "speed":
                    SetSpeed(value);
                break;
                case "defense":
                    SetDefense(value);
                break;
            }
            
            if (isStand)
            {
                SetStand();
            }

            // Clearing IsLevelUp makes this card hide on its next Update and lets ManagerCards
            // commit the choice by reading IsClick.
            GameManager.Instance.IsLevelUp = false;
            GameManager.Instance.IsPause = false;
        }
    }

    /// <summary>
    /// Hover enlarges and tints the card, the same way OnSelect does for gamepad focus.
    /// </summary>
    public void OnPointerEnter(PointerEventData eventData)
    {
        if (currSteam > steamTime)
        {
            _card.localScale = new Vector3(5.5f, 5.5f, 5.5f);
            imageBg.color = Color.yellow;
        }
    }
    
    /// <summary>
    /// Also clears IsClick, so a press that leaves the card no longer counts as a choice.
    /// </summary>
    public void OnPointerExit(PointerEventData eventData)
    {
        if (currSteam > steamTime)
        {
            _card.localScale = new Vector3(5f, 5f, 5f);
            imageBg.color = Color.white;
            IsClick = false;
        }
    }
    /// <summary>
    /// Marks the choice on press, before the button's click fires.
    /// </summary>
    public void OnPointerDown(PointerEventData eventData)
    {
        if (currSteam > steamTime)
        {
            IsClick = true;
        }
    }

    public void OnSelect(BaseEventData eventData)
    {
        if (currSteam > steamTime)
        {
            _card.localScale = new Vector3(5.5f, 5.5f, 5.5f);
            imageBg.color = Color.yellow;
        }
    }

    public void OnDeselect(BaseEventData eventData)
    {
        if (currSteam > steamTime)
        {
            _card.localScale = new Vector3(5f, 5f, 5f);
            imageBg.color = Color.white;
            IsClick = false;
        }
    }
    #endregion

    #region STATS METHODS
    private void SetAttack(float value)
    {
        PlayerBehaviour.Instance.SetNewAttack(PlayerBehaviour.Instance.GetAttack() + value);
    }
    
    private void SetHealth(float value)
    {
        PlayerBehaviour.Instance.SetHealth(PlayerBehaviour.Instance.GetHealth() + value);
    }

    private void SetSpeed(float value)
    {
        // Speed grows by a fraction of itself; for example, speed 4 with value 0.1 becomes 4.4.
        // The other stats add value directly.
        PlayerBehaviour.Instance.SetSpeed(PlayerBehaviour.Instance.GetSpeed() + (PlayerBehaviour.Instance.GetSpeed() * value));
    }

    private void SetDefense(float value)
    {
        PlayerBehaviour.Instance.SetDefense(PlayerBehaviour.Instance.GetDefense() + value);
    }

    /// <summary>
    /// A tier-1 stand card spawns its stand prefab; a higher tier raises CardTier on stands already
    /// in the scene.
    /// </summary>
    private void SetStand()
    {
        if (randomCard.tier == 1)
        {
            stand = RandomCard.stand;

            // Assigns the card's StandSO to the referenced prefab's StandBehaviour before it is
            // instantiated below.
            stand.GetComponent<StandBehaviour>().StandSO = randomCard.standSO;
            Debug.Log(stand.GetComponent<StandBehaviour>().StandSO);
        }

        if (randomCard.tier > 1)
        {
            List<GameObject> existingStand = new List<GameObject>();
            // Scans the whole scene and upgrades every StandBehaviour whose standType matches the
            // card's StandSO.
            StandBehaviour[] stands = FindObjectsOfType<StandBehaviour>();

            foreach (StandBehaviour stand in stands)
            {
                existingStand.Add(stand.gameObject);
            }

            for (int i = 0; i < existingStand.Count; i++)
            {
                if (existingStand[i].GetComponent<StandBehaviour>().standType == randomCard.standSO.standType)
                {
                    existingStand[i].GetComponent<StandBehaviour>().CardTier = randomCard.tier;
                }
            }
        }
        // Only a tier-1 card with a prefab spawns, at the player's first stand point; the new
        // object is not stored.
        if (stand != null && randomCard.tier == 1)
        {
            GameObject newStand = Instantiate(stand, PlayerBehaviour.Instance.standPoint[0].position, Quaternion.identity);
        }
    }
    #endregion
}
