using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Data for one card; name plus tier identify an upgrade step.
/// </summary>
[CreateAssetMenu(fileName = "card", menuName = "ScriptableObjects/New card", order = 3)]
public class CardSO : ScriptableObject
{
    [Header("References")]
    public Sprite icon;
    public string name;
    public float value;
    public string description;
    public int type;
    public int tier;

    [Header("Stand References")]
    public StandSO standSO;
    public GameObject stand;
    public bool isStand;

    [Header("Display Text")]
    public List<LocalizedText> localizedNames;
    public List<LocalizedText> localizedDescriptions;

    // Retorna o texto para o idioma solicitado
    public string GetLocalizedName(string languageCode)
    {
        LocalizedText localizedName = localizedNames.Find(n => n.languageCode == languageCode);
        if (localizedName != null)
        {
            return localizedName.text;
        }

        // Caso o idioma não seja encontrado, tenta um fallback para o idioma padrão (inglês) ou o primeiro disponível
        localizedName = localizedNames.Find(n => n.languageCode == "en") ?? localizedNames[0];
        return localizedName.text;
    }

    public string GetLocalizedDescription(string languageCode)
    {
        LocalizedText localizedDescription = localizedDescriptions.Find(d => d.languageCode == languageCode);
        if (localizedDescription != null)
        {
            return localizedDescription.text;
        }

        // Caso o idioma não seja encontrado, tenta um fallback para o idioma padrão (inglês) ou o primeiro disponível
        localizedDescription = localizedDescriptions.Find(d => d.languageCode == "en") ?? localizedDescriptions[0];
        return localizedDescription.text;
    }
}

[System.Serializable]
public class LocalizedText
{
    /// <summary>
    /// Codes are matched exactly, so "pt-BR" does not match "pt".
    /// </summary>
    public string languageCode; // Ex: "en", "pt-BR", "es"
    public string text;
}
