using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Scriptable Object holding localized dialogue for a single dialogue event.
/// </summary>
[CreateAssetMenu(fileName = "Dialogue", menuName = "ScriptableObjects/New Dialogue", order = 1)]
public class DialogueSO : ScriptableObject
{
    [Header("Dialogue References")]
    public Sprite sprite;
    public RuntimeAnimatorController anim;

    public List<LocalizedSentences> localizedDialogues;

    [System.Serializable]
    public class LocalizedSentences
    {
        public string languageKey;

        [TextArea(3, 10)]
        public List<string> sentences;
    }

    /// <summary>
    /// Gets the list of sentences for the given language key.
    /// Falls back to English if not found; returns an empty list if both are missing.
    /// </summary>
    public List<string> GetLocalizedSentences(string languageKey)
    {
        // Exact, case-sensitive match on languageKey; the first matching entry wins if duplicates
        // exist.
        var entry = localizedDialogues.Find(d => d.languageKey == languageKey);
        if (entry != null)
            return entry.sentences;

        // Falls back to English; the list returned is the asset's own, not a copy.
        var fallback = localizedDialogues.Find(d => d.languageKey == "en");
        return fallback != null ? fallback.sentences : new List<string>();
    }
}
