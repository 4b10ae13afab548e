/*
 * Fills the resolution, screen-mode and VSync dropdowns from the current display state at Start.
 * ApplyScreenSettings later reads the three dropdown values and applies them. Resolutions are
 * narrowed to 16:9 sizes, and the dropdown value indexes that filtered list, so SetResolution
 * depends on InitializeResolutionDropdown having filled it. The dropdown, SetFullscreenMode and
 * GetFullscreenModeIndex must all keep the same order of screen modes.
 */
using UnityEngine;
using TMPro; 
using UnityEngine.UI;
using System.Collections.Generic;
using System.Collections;

public class ScreenSettingsManager : MonoBehaviour
{
    [Header("DropDown References")]
    [SerializeField] private TMP_Dropdown resolutionDropdown;
    [SerializeField] private TMP_Dropdown fullscreenModeDropdown;
    [SerializeField] private TMP_Dropdown vsyncDropdown;

    private Resolution[] resolutions;
    private List<Resolution> filteredResolutions;
    private float currentRefreshRate;
    private int currentResolutionIndex = 0;

    void Start()
    {
        resolutions = Screen.resolutions;
        filteredResolutions = new List<Resolution>();

        InitializeResolutionDropdown();
        InitializeFullscreenModeDropdown();
        InitializeVSyncDropdown();

    }

    void InitializeResolutionDropdown()
    {
        resolutionDropdown.ClearOptions();

        filteredResolutions.Clear();

        currentRefreshRate = Screen.currentResolution.refreshRate;

        for (int i = 0; i < resolutions.Length; i++)
        {
            // 1920x1080 gives 1.777..., which matches 16/9, while 1280x1024 is dropped.
            // Approximately tolerates only float rounding, so near-16:9 sizes such as 1366x768 are
            // excluded too.
            if (Mathf.Approximately((float)resolutions[i].width / resolutions[i].height, 16f / 9f))
            {
                filteredResolutions.Add(resolutions[i]);
            }
        }

        List<string> options = new List<string>();
        for (int i = 0; i < filteredResolutions.Count; i++)
        {
            // Each refresh rate becomes its own option, so one size can appear several times.
            string resolutionOption = filteredResolutions[i].width + "x" + filteredResolutions[i].height + " " + filteredResolutions[i].refreshRate + "Hz";
            options.Add(resolutionOption);
            // Matches on size only, so the last entry with the current size wins. With no match
            // the index keeps its earlier value, which is 0 at first.
            if (filteredResolutions[i].width == Screen.width && filteredResolutions[i].height == Screen.height)
                currentResolutionIndex = i;
        }

        resolutionDropdown.AddOptions(options);
        resolutionDropdown.value = currentResolutionIndex;
        resolutionDropdown.RefreshShownValue();
        ApplyCustomColorsToDropdownItems();
    }

    private void ApplyCustomColorsToDropdownItems()
    {
        Color customSelectedColor = new Color(1f, 0.7843f, 0f); 

        // Styles the template's items, which the dropdown copies when it opens.
        foreach (Transform item in resolutionDropdown.template.Find("Viewport/Content"))
        {
            Toggle toggle = item.GetComponent<Toggle>();
            if (toggle != null)
            {
                // ColorBlock is a struct, so it is copied, edited and assigned back for the change
                // to take effect.
                ColorBlock colors = toggle.colors;
                colors.selectedColor = customSelectedColor;
                colors.highlightedColor = customSelectedColor;
                toggle.colors = colors;
            }
        }
    }

    void InitializeFullscreenModeDropdown()
    {
        fullscreenModeDropdown.ClearOptions();
        // Labels are looked up only once here, so they show the language active at Start.
        var fullScreenModeOption = UpdateText("options_full_screen_mode");
        var windowModeOption = UpdateText("options_windowed_mode");
        var borderlessModeOption = UpdateText("options_borderless_windowed_mode");
        List<string> options = new List<string>
        {
            fullScreenModeOption,
            windowModeOption,
            borderlessModeOption
        };
        fullscreenModeDropdown.AddOptions(options);
        fullscreenModeDropdown.value = GetFullscreenModeIndex();
        fullscreenModeDropdown.RefreshShownValue();
    }

    string UpdateText(string key)
    {
        // Without a LocalizationManager, the key itself is shown.
        if (LocalizationManager.Instance != null)
        {
            return LocalizationManager.Instance.GetLocalizedValue(key);
        }
        else
        {
            return key;
        }
    }

    void InitializeVSyncDropdown()
    {
        vsyncDropdown.ClearOptions();
        List<string> options = new List<string> { "Off", "On" };
        vsyncDropdown.AddOptions(options);
        // Any vSyncCount above 0 shows as On.
        vsyncDropdown.value = QualitySettings.vSyncCount > 0 ? 1 : 0;
        vsyncDropdown.RefreshShownValue();
    }

    /// <summary>
    /// resolutionIndex indexes filteredResolutions, not Screen.resolutions. The current fullscreen
    /// mode is kept, and the option's refresh rate is asked for.
    /// </summary>
    public void SetResolution(int resolutionIndex)
    {
        Resolution resolution = filteredResolutions[resolutionIndex];
        // Passes the mode in effect now; in ApplyScreenSettings the mode change comes after this
        // call.
        Screen.SetResolution(resolution.width, resolution.height, Screen.fullScreenMode, resolution.refreshRate);
    }

    public void SetFullscreenMode(int modeIndex)
    {
        // Indices outside 0 to 2 fall back to exclusive fullscreen.
        FullScreenMode mode = FullScreenMode.ExclusiveFullScreen;
        switch (modeIndex)
        {
            case 0:
                mode = FullScreenMode.ExclusiveFullScreen;
                break;
            case 1:
                mode = FullScreenMode.Windowed;
                break;
            case 2:
                mode = FullScreenMode.FullScreenWindow;
                break;
        }
        Screen.fullScreenMode = mode;
        Screen.fullScreen = (mode != FullScreenMode.Windowed);
    }

    public void SetVSync(int vsyncIndex)
    {
        // The index is used as the count, so On means one vertical blank per frame.
        QualitySettings.vSyncCount = vsyncIndex;
    }

    int GetFullscreenModeIndex()
    {
        switch (Screen.fullScreenMode)
        {
            case FullScreenMode.ExclusiveFullScreen:
                return 0;
            case FullScreenMode.Windowed:
                return 1;
            case FullScreenMode.FullScreenWindow:
                return 2;
            default:
                // Other modes, such as a maximized window, show as exclusive fullscreen.
                return 0;
        }
    }

    private IEnumerator ApplyScreenSettingsWithDelay()
    {
        yield return new WaitForEndOfFrame();
    }
    public void ApplyScreenSettings()
    {
        Debug.Log("Aplicando configurações de tela...");
        // Resolution is applied first under the old mode, then the mode and VSync are applied from
        // their dropdowns.
        SetResolution(resolutionDropdown.value);
        SetFullscreenMode(fullscreenModeDropdown.value);
        SetVSync(vsyncDropdown.value);
        Debug.Log("Configurações de tela aplicadas: Resolução, Modo de Tela, VSync");
    }

}
