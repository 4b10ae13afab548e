/*
 * Holds the list of upgrade cards the player has taken and places a card icon under one of two
 * layout targets by card type. GetTypeCard counts taken cards of type 0 or 1, and Instance is
 * claimed by the first object to wake.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ManagerUpgrade : MonoBehaviour
{
    [Header("Upgrades")]
    [SerializeField] private List<CardSO> cards;
    [Header("Layout")]
    [SerializeField] private Transform m_TargetTypeZ;
    [SerializeField] private Transform m_TargetTypeO;
    [SerializeField] private GameObject cardIcon;

    private static ManagerUpgrade instance;

    public static ManagerUpgrade Instance { get { return instance; } }

    public List<CardSO> Cards { get => cards; set => cards = value; }

    private void Awake()
    {
        if (instance != null && instance != this)
        {
            Destroy(this.gameObject);
            return;
        }
        instance = this;
    }

    public void SetCardIconTypeZero(Sprite sprite)
    {
        // The sprite is written on cardIcon itself before cloning, so the new copy shows it and
        // cardIcon keeps the last sprite given.
        cardIcon.gameObject.GetComponent<Image>().sprite = sprite;
        Instantiate(cardIcon, m_TargetTypeZ.position, Quaternion.identity, m_TargetTypeZ);
    }

    public void SetCardIconTypeOne(Sprite sprite)
    {
        cardIcon.gameObject.GetComponent<Image>().sprite = sprite;
        Instantiate(cardIcon, m_TargetTypeO.position, Quaternion.identity, m_TargetTypeO);
    }

    public void SetCard(CardSO card)
    {
        // Appends without checking, so taking the same card twice counts it twice.
        Cards.Add(card);
    }

    public int GetTypeCard(int i)
    {
        int qtd = 0;

        if (cards != null)
        {
            foreach (CardSO card in Cards)
            {
                // Only 0 and 1 are counted; any other i, or a null list, returns 0.
                switch (i)
                {
                    case 0:
                        if (card.type == 0) qtd++;
                        break;
                    case 1:
                        if (card.type == 1) qtd++;
                        break;
                    default:
                        break;
                }
            }
        }

        return qtd;
    }
}
