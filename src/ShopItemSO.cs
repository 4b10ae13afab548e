/*
 * Holds the asset data for one shop item, including its names per language. GetLocalizedName
 * returns the entry that matches the language exactly, otherwise the "en" entry, otherwise the
 * first entry.
 */
using UnityEngine;
using System.Collections.Generic;

[CreateAssetMenu(fileName = "Item Shop", menuName = "ScriptableObjects/New Item Shop", order = 4)]
public class ShopItemSO : ScriptableObject
{
    public Sprite itemImage;
    public string itemName;
    public int cost;
    public ItemType itemType;

    public List<LocalizedText> localizedNames;

    public string GetLocalizedName(string languageCode)
    {
        var localizedName = localizedNames.Find(n => n.languageCode == languageCode);
        if (localizedName != null)
        {
            return localizedName.text;
        }
         // A request for a language with no entry, say "fr" when only "de" and "en" exist, returns
         // the "en" text. An empty list makes localizedNames[0] throw.
         localizedName = localizedNames.Find(n => n.languageCode == "en") ?? localizedNames[0];
        return localizedName.text;
    }
}
