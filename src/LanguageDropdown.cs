using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Dropdown for the three supported languages; option order must match the codes used in both
/// switches below (0 en, 1 pt, 2 es).
/// </summary>
public class LanguageDropdown : MonoBehaviour
{
    private TMP_Dropdown tmpDropdown;

    void Start()
    {
        // Pega o componente TMP_Dropdown
        tmpDropdown = GetComponent<TMP_Dropdown>();

        // Without a TMP_Dropdown nothing is wired up, so the component stays inert.
        if (tmpDropdown == null)
        {
            Debug.LogError("TMP_Dropdown component not found!");
            return;
        }

        // Adiciona o listener para mudança de valor
        tmpDropdown.onValueChanged.AddListener(delegate { DropdownValueChanged(tmpDropdown); });
        
        // Inicializa o valor do dropdown com base no idioma atual
        InitializeDropdown();

        // Aplica a cor do texto aos itens do dropdown
        ApplyCustomColorsToDropdownItems();
    }

    /// <summary>
    /// Assigning value here fires onValueChanged because the listener is already added; SetLanguage
    /// then ignores it when the code equals the current one.
    /// </summary>
    private void InitializeDropdown()
    {
        // Pega o idioma atual a partir do LocalizationManager
        string currentLanguage = LocalizationManager.Instance.GetCurrentLanguage();

        // Define a opção do dropdown com base no idioma atual
        switch (currentLanguage)
        {
            case "en":
                tmpDropdown.value = 0; // Inglês
                break;
            case "pt":
                tmpDropdown.value = 1; // Português
                break;
            case "es":
                tmpDropdown.value = 2; // Espanhol
                break;
            // Any code outside en/pt/es, including null, shows English without changing the stored
            // language.
            default:
                tmpDropdown.value = 0; // Default para inglês
                break;
        }
    }

    // Chamado quando o valor do dropdown muda
    private void DropdownValueChanged(TMP_Dropdown change)
    {
        // Indexes outside 0..2 are ignored, so adding an option needs a matching case here and in
        // InitializeDropdown.
        switch (change.value)
        {
            case 0:
                LocalizationManager.Instance.SetLanguage("en");
                break;
            case 1:
                LocalizationManager.Instance.SetLanguage("pt");
                break;
            case 2:
                LocalizationManager.Instance.SetLanguage("es");
                break;
            default:
                break;
        }
    }

    // Método para aplicar as cores aos itens do dropdown
    private void ApplyCustomColorsToDropdownItems()
    {
        // Define a cor amarela
        Color selectedColor = new Color(1f, 0.7843f, 0f); // Amarelo

        // Only items already under the template's Viewport/Content are recoloured; Find returning
        // null there throws.
        foreach (Transform child in tmpDropdown.template.Find("Viewport/Content"))
        {
            var item = child.GetComponent<Toggle>(); // Verifica se é um item toggled

            if (item != null)
            {
                // Acessa o ColorBlock para modificar a cor dos itens
                ColorBlock colors = item.colors;

                // Define a cor para o estado selecionado
                colors.selectedColor = selectedColor;
                colors.highlightedColor = selectedColor; // Destaque também com a cor amarela

                // Aplica a cor atualizada no ColorBlock
                item.colors = colors;
            }
        }
    }
}
