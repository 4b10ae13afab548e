/*
 * Builds a dictionary that maps item display names to item keys, each key prefixed by its kind,
 * Stand_ or Card_.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemShopController : MonoBehaviour
{
    void ItemShop()
    {
        // The dictionary is local to the call, and Add throws on a repeated name.
        Dictionary<string, string> itens = new Dictionary<string, string>();

        // Stands
        itens.Add("Dragon Zeppelin", "Stand_DragonZeppelin");
        itens.Add("Thunder Rose", "Stand_ThunderRose");
        itens.Add("Pheonix Riffs", "Stand_PheonixRiffs");
        itens.Add("Shadow Whisper", "Stand_ShadowWhisper");

        // Cartas
        itens.Add("Fire Bullet", "Card_FireBullet");

    }
}
