using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;

/// <summary>
/// Singleton that loads flat key/value JSON per language from Resources and notifies listeners when
/// the language changes.
/// </summary>
public class LocalizationManager : MonoBehaviour
{
    public static LocalizationManager Instance;

    private Dictionary<string, string> localizedTexts;
    /// <summary>
    /// Parsed dictionaries are kept per language code, so switching back does not reload or reparse
    /// the file.
    /// </summary>
    private Dictionary<string, Dictionary<string, string>> languageCache = new Dictionary<string, Dictionary<string, string>>();
    private string currentLanguage;
    private string fallbackLanguage = "en"; // Idioma padrão quando não for detectado

    // Evento para notificar quando o idioma mudar
    public event Action OnLanguageChanged;

    /// <summary>
    /// Only the first instance survives and persists across scenes; later copies destroy
    /// themselves.
    /// </summary>
    void Awake()
    {
        // Verifica se a instância existe
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);

            // Carrega o idioma salvo nas PlayerPrefs
            currentLanguage = PlayerPrefs.GetString("language", currentLanguage); // Chave salva, ou padrão
                              
            // Se não há idioma salvo, detecta o idioma do sistema
            if (string.IsNullOrEmpty(currentLanguage))
            {
                DetectSystemLanguage();
            }

            LoadLocalizationFile(currentLanguage); // Carrega o arquivo do idioma usado
            // Runs inside Awake, before other components' Start subscribes, so normally nobody
            // receives this call.
            OnLanguageChanged?.Invoke();
        }
        else
        {
            Destroy(gameObject); // Destrói duplicatas
        }
    }

    /// <summary>
    /// Reloads the saved language; with no saved key it keeps the detected one, and the cache makes
    /// this cheap.
    /// </summary>
    void Start()
    {
        // Carrega o idioma salvo nas PlayerPrefs
        currentLanguage = PlayerPrefs.GetString("language", currentLanguage);
        LoadLocalizationFile(currentLanguage);
    }

    private void DetectSystemLanguage()
    {
        // Detecta o idioma do sistema
        string systemLanguage = System.Globalization.CultureInfo.CurrentCulture.Name;
        Debug.Log($"Sistema detectado: {systemLanguage}");

        // Busca a locale correspondente usando o Localization Settings
        var locale = LocalizationSettings.AvailableLocales.GetLocale(systemLanguage);

        if (locale != null)
        {
            currentLanguage = locale.Identifier.Code;
            Debug.Log($"Idioma definido para: {locale.LocaleName}");
        }
        else
        {
            Debug.LogWarning($"Locale não encontrada para: {systemLanguage}. Usando idioma padrão: {fallbackLanguage}");
            currentLanguage = fallbackLanguage; // Idioma padrão
        }
    }

    // Método para carregar o arquivo JSON de localização
    private void LoadLocalizationFile(string language)
    {
        // Verifica se o arquivo do idioma atual já foi carregado
        if (languageCache.ContainsKey(language))
        {
            localizedTexts = languageCache[language];
            return;
        }
        
        // Expects Resources/Localization/strings_<code>.json, e.g. strings_es.
        TextAsset jsonFile = Resources.Load<TextAsset>($"Localization/strings_{language}");

        if (jsonFile != null)
        {
            localizedTexts = JsonConvert.DeserializeObject<Dictionary<string, string>>(jsonFile.text);
            languageCache[language] = localizedTexts; // Armazena no cache
        }
        else
        {
            Debug.LogWarning($"Localization file for {language} not found! Falling back to {fallbackLanguage}.");
            // Recurses once to English; localizedTexts stays at English while currentLanguage
            // keeps the requested code.
            if (language != fallbackLanguage)
                LoadLocalizationFile(fallbackLanguage);
            else
                Debug.LogError("Fallback localization file not found!");
        }
    }

    // Método para pegar a tradução da chave, com suporte para formatação
    public string GetLocalizedValue(string key, params object[] args)
    {
        // Missing keys return the key itself so untranslated text stays visible; args fill {0},
        // {1} placeholders.
        if (localizedTexts != null && localizedTexts.ContainsKey(key))
        {
            return string.Format(localizedTexts[key], args);
        }
        else
        {
            // Se a chave ou idioma não forem encontrados, retorna a própria chave
            return key;
        }
    }

    // Método para mudar dinamicamente o idioma
    public void SetLanguage(string language)
    {
        // Same code does nothing: no save, no reload, no event.
        if (language != currentLanguage)
        {
            currentLanguage = language;

            // Salva o idioma nas PlayerPrefs
            PlayerPrefs.SetString("language", language);

            LoadLocalizationFile(currentLanguage);
            
            // Notifica os observadores (como os textos que precisam ser atualizados)
            OnLanguageChanged?.Invoke();
        }
    }

    public string GetCurrentLanguage()
    {
        return currentLanguage;
    }
}
