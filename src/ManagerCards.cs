/*
 * Deals and maintains the level-up hand. Start shuffles the card prefabs and instantiates four
 * under m_Target. During a level-up, Update reveals them one at a time, rerolls duplicate draws
 * and sets each tier frame. Outside a level-up, it prunes and refills every card's pool, commits
 * the clicked card to ManagerUpgrade and redraws. The hand's Card components share state with this
 * class through IsClick, RandomCard and their CardSO pools, and Awake keeps a single instance.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class ManagerCards : MonoBehaviour
{
    [Header("References")]
    [SerializeField] private Transform m_Target;
    [SerializeField] private List<Card> cards;
    [SerializeField] private List<GameObject> instantiateCards = new List<GameObject>();
    [SerializeField] private List<Sprite> coverTier = new List<Sprite>();    
    [SerializeField] private CardSO cardRepeat;
    [Header("Settings")]
    private float delayCards = 0.5f;
    /// <summary>
    /// Number of cards revealed this level-up, which is also the index of the next card to reveal.
    /// </summary>
    private int activeCards;
    private CardSO currentCard;
    /// <summary>
    /// Stays true after a clean pass, so CompareCards rerolls only until the hand is distinct; it
    /// is reset when the level-up ends.
    /// </summary>
    private bool allcardsDifferent;
    /// <summary>
    /// Set to true by picking a tier-1 stand card and set back to false once StandCounter has
    /// counted it.
    /// </summary>
    private bool canStandCont = true;
    /// <summary>
    /// Next prefab index; it wraps with modulo, so three prefabs give 0, 1, 2, 0 for the four
    /// cards.
    /// </summary>
    private int indexCard;
    private float currDelay;
    private Dictionary<int, int> cardTypeCount = new Dictionary<int, int>();
    private int _standCont;
    private static ManagerCards instance;

    public CardSO CurrentCard
    {
        get
        {
            return currentCard;
        }

        set
        {
            currentCard = value;
        }
    }

    public int StandCont
    {
        get
        {
            return _standCont;
        }

        set
        {
            _standCont = value;
        }
    }

    public static ManagerCards Instance
    {
        get
        {
            return instance;
        }
    }

    private void Awake()
    {
        // A duplicate destroys itself, and the early return leaves instance pointing at the first
        // manager.
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
    }


    private void Start()
    {
        ShuffleCards();

        for (int i = 0; i < 4; i++)
        {
            InstantiateCard();
        }
    }

    public void InstantiateCard()
    {
        // Parented to m_Target; the copy runs Card.Start and, outside a level-up, deactivates
        // itself on its first Update.
        GameObject instance = Instantiate(cards[indexCard].gameObject, m_Target.position, Quaternion.identity, m_Target);
        instantiateCards.Add(instance);
        indexCard = (indexCard + 1) % cards.Count;
    }

    private void ShuffleCards()
    {
        // Embaralha a lista de cartas
        int n = cards.Count;
        while (n > 1)
        {
            n--;
            int k = Random.Range(0, n + 1);
            Card temp = cards[k];
            cards[k] = cards[n];
            cards[n] = temp;
        }
    }

    private void Update()
    {
        if (GameManager.Instance.IsLevelUp)
        {
            // At most one reveal per frame, and only once currDelay passes delayCards.
            if (activeCards < 4)
            {
                currDelay += Time.deltaTime;
                ShowCards();
            }
            
            CompareCards();
            CheckTier();
        }
        else
        {
            // Order matters: pools are pruned and topped up before RemoveElement commits the
            // clicked card, and the redraw below runs after it so RemoveElement still sees the
            // RandomCard the player clicked.
            RemoveTierLow();
            RemoveTypeCards();
            RepeatCard();
            RemoveElement();

            activeCards = 0;

            for (int i = 0; i < instantiateCards.Count; i++)
            {
                // Redrawn every frame outside a level-up, so the next hand comes from the pools as
                // they stand when it starts.
                instantiateCards[i].gameObject.GetComponent<Card>().RandomCard = instantiateCards[i].gameObject.GetComponent<Card>().GetRandomCardSO();
            }

            allcardsDifferent = false;
        }
    }

    private void ShowCards()
    {
        // Needs four entries in instantiateCards, since activeCards runs up to 3 and indexes the
        // list directly.
        if (instantiateCards[activeCards] != null && currDelay > delayCards)
        {
            instantiateCards[activeCards].SetActive(true);
            activeCards++;
            currDelay = 0;
            // Each reveal hands gamepad focus to the first card.
            OnCardSelectedGamepad();
        }
    }
    
    public void OnCardSelectedGamepad()
    {
        if (MenuManager.Instance != null)
        {
            MenuManager.Instance.OnCardSelect(instantiateCards[0]);
        }
    }

    private void CompareCards()
    {
        while (!allcardsDifferent)
        {
            allcardsDifferent = true;

            for (int i = 0; i < instantiateCards.Count; i++)
            {
                // Only cards whose pool holds more than 4 entries are rerolled; card i redraws
                // until it differs from every later card j.
                if (instantiateCards[i].GetComponent<Card>().CardSO.Count > 4)
                {
                    for (int j = i + 1; j < instantiateCards.Count; j++)
                    {
                        // Example: if cards 0 and 2 both drew the same CardSO asset, card 0
                        // redraws until it differs, and the false flag forces another full pass
                        // because the new draw may match card 1.
                        while (instantiateCards[i].gameObject.GetComponent<Card>().RandomCard.Equals(instantiateCards[j].gameObject.GetComponent<Card>().RandomCard))
                        {
                            instantiateCards[i].gameObject.GetComponent<Card>().RandomCard = instantiateCards[i].gameObject.GetComponent<Card>().GetRandomCardSO();
                            allcardsDifferent = false;
                        }
                    }
                }
            }
        }
    }

    public void RemoveElement()
    {
        foreach (GameObject instantiateCard in instantiateCards)
        {
            if (instantiateCard.GetComponent<Card>().IsClick)
            {
                CurrentCard = instantiateCard.GetComponent<Card>().RandomCard;

                // Only tier-1 picks change canStandCont; a tier-1 card that is not a stand disarms
                // it.
                if (CurrentCard.tier < 2)
                {
                    canStandCont = currentCard.isStand;
                }                

                foreach (GameObject card in instantiateCards)
                {
                    // List.Remove drops the first matching entry from each pool, so the chosen
                    // card is offered again only if a pool held it twice.
                    card.GetComponent<Card>().CardSO.Remove(instantiateCard.GetComponent<Card>().RandomCard);
                }

                UpgradeTier();

                ManagerUpgrade.Instance.SetCard(currentCard);

                if (currentCard.tier < 2)
                {
                    if (currentCard.type == 0)
                    {
                        ManagerUpgrade.Instance.SetCardIconTypeZero(currentCard.icon);
                    }
                    else if (currentCard.type == 1)
                    {
                        ManagerUpgrade.Instance.SetCardIconTypeOne(currentCard.icon);
                    }
                }
                

                instantiateCard.GetComponent<Card>().IsClick = false;
            }                                                                                                                
        }

        // Called even when nothing was clicked; StandCounter changes state only when canStandCont
        // is set.
        StandCounter();
    }

    private void UpgradeTier()
    {
        foreach (GameObject card in instantiateCards)
        {
            for (int i = 0; i < card.GetComponent<Card>().CardSOTierPlus.Count; i++)
            {
                // Example: picking tier 1 "X" moves each pool's tier-2 "X" from CardSOTierPlus
                // into CardSO.
                if (card.GetComponent<Card>().CardSOTierPlus[i].name == currentCard.name
                && card.GetComponent<Card>().CardSOTierPlus[i].tier == currentCard.tier + 1)
                {
                    card.GetComponent<Card>().CardSO.Add(card.GetComponent<Card>().CardSOTierPlus[i]);
                    card.GetComponent<Card>().CardSOTierPlus.RemoveAt(i);
                }
            }
        }
    }

    public void RepeatCard()
    {
        for (int i = 0; i < instantiateCards.Count; i++)
        {
            // Each call adds one cardRepeat to a pool below 4 entries; since this runs every frame
            // outside a level-up, a pool of 2 reaches 4 after two frames.
            if (instantiateCards[i].GetComponent<Card>().CardSO.Count < 4)
            {
                instantiateCards[i].GetComponent<Card>().CardSO.Add(cardRepeat);
            }
        }
    }

    void CheckTier()
    {
        for (int i = 0; i < instantiateCards.Count; i++)
        {
            // Tiers 1–4 select coverTier sprites 0–3; any other tier leaves the frame unchanged.
            // This runs every level-up frame.
            if (instantiateCards[i].GetComponent<Card>().RandomCard.tier == 1)
            {
                instantiateCards[i].GetComponent<Card>().CoverTier.sprite = coverTier[0];
            }

            if (instantiateCards[i].GetComponent<Card>().RandomCard.tier == 2)
            {
                instantiateCards[i].GetComponent<Card>().CoverTier.sprite = coverTier[1];
            }

            if (instantiateCards[i].GetComponent<Card>().RandomCard.tier == 3)
            {
                instantiateCards[i].GetComponent<Card>().CoverTier.sprite = coverTier[2];
            }

            if (instantiateCards[i].GetComponent<Card>().RandomCard.tier == 4)
            {
                instantiateCards[i].GetComponent<Card>().CoverTier.sprite = coverTier[3];
            }
        }
    }

    private void RemoveTypeCards()
    {
        // Once ManagerUpgrade counts more than 3 type-0 cards, every tier-1 type-0 entry leaves
        // all pools; entries of higher tiers stay.
        if (ManagerUpgrade.Instance.GetTypeCard(0) > 3)
        {
            foreach (GameObject instantiateCard in instantiateCards)
            {
                Card cardComponent = instantiateCard.GetComponent<Card>();  // Cache the Card component
                
                if (cardComponent != null)
                {
                    for (int i = cardComponent.CardSO.Count - 1; i >= 0; i--)  // Loop in reverse so removals don't skip items
                    {
                        if (cardComponent.CardSO[i].type == 0
                        && cardComponent.CardSO[i].tier == 1)
                        {
                            cardComponent.CardSO.RemoveAt(i);  // Remove the item directly
                        }
                    }
                }
            }
        }

        if (ManagerUpgrade.Instance.GetTypeCard(1) > 3)
        {
            foreach (GameObject instantiateCard in instantiateCards)
            {
                Card cardComponent = instantiateCard.GetComponent<Card>();  // Cache the Card component
                
                if (cardComponent != null)
                {
                    for (int i = cardComponent.CardSO.Count - 1; i >= 0; i--)  // Loop in reverse so removals don't skip items
                    {
                        if (cardComponent.CardSO[i].type == 1
                        && cardComponent.CardSO[i].tier == 1)
                        {
                            cardComponent.CardSO.RemoveAt(i);  // Remove the item directly
                        }
                    }
                }
            }
        }
    }

    private void RemoveTierLow()
    {
        // Keeps only the highest tier per name. Example: [A tier 1, A tier 2] — at i = 1, j = 0
        // holds a lower tier of A and is removed, leaving [A tier 2].
        if (ManagerUpgrade.Instance.Cards.Count > 0)
        {
            for (int i = 0; i < ManagerUpgrade.Instance.Cards.Count; i++)
            {
                for (int j = 0; j < ManagerUpgrade.Instance.Cards.Count; j++)
                {
                    if (ManagerUpgrade.Instance.Cards[i].name == ManagerUpgrade.Instance.Cards[j].name
                    && ManagerUpgrade.Instance.Cards[i].tier > ManagerUpgrade.Instance.Cards[j].tier) 
                    {
                        // Removes at most one entry per i; later indexes shift down by one.
                        ManagerUpgrade.Instance.Cards.RemoveAt(j);
                        break;
                    }
                }
            }
        }
    }

    private void StandCounter()
    {
        // Example: picking a tier-1 stand raises StandCont from 0 to 1, then sets canStandCont to
        // false so later calls add nothing.
        if (currentCard != null && canStandCont)
        {
            StandCont++;
            canStandCont = false;
        }
    }

    // Método para destruir todas as cartas instanciadas
    public void DestroyAllCards()
    {
        // Afterwards, instantiateCards must be refilled through InstantiateCard before the next
        // level-up, because ShowCards indexes it.
        foreach (var card in instantiateCards)
        {
            Destroy(card);
        }
        
        // Limpa a lista de cartas instanciadas
        instantiateCards.Clear();
        
        // Reseta o contador de cartas ativas
        activeCards = 0;
    }
}
