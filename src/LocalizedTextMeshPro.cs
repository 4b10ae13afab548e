using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Sets this object's TextMeshProUGUI from a localization key and refreshes it on language change.
/// </summary>
public class LocalizedTextMeshPro : MonoBehaviour
{
    public string key;

    void Start()
    {
        // Registra o método de atualização no evento
        if (LocalizationManager.Instance != null)
        {
            // Atualiza o texto inicialmente
            UpdateText();

            // Inscreve-se no evento OnLanguageChanged
            LocalizationManager.Instance.OnLanguageChanged += UpdateText;
        }
        else
        {
            // With no manager the raw key is shown and no subscription is made, so it never
            // updates.
            var textComponent = GetComponent<TextMeshProUGUI>();
            if (textComponent != null)
            {
                textComponent.text = key;
            }
        }
    }

    /// <summary>
    /// Unsubscribes so the persistent manager does not call into a destroyed object.
    /// </summary>
    private void OnDestroy()
    {
        // Desinscreve do evento ao destruir para evitar chamadas após a destruição
        if (LocalizationManager.Instance != null)
        {
            LocalizationManager.Instance.OnLanguageChanged -= UpdateText;
        }
    }

    private void UpdateText()
    {
        var textComponent = GetComponent<TextMeshProUGUI>();
        if (textComponent != null)
        {
            // Atualiza o texto com o idioma atual
            textComponent.text = LocalizationManager.Instance.GetLocalizedValue(key);
        }
    }
}
