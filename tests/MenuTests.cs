/*
 * Drives the MainMenu scene and checks how opening and closing its panels moves the UI selection,
 * how the language and screen settings are chosen and applied, the dropdown sample, and the route
 * from the menu through LoadingScene to Camping and on to SampleScene with the music of each
 * scene.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;
using static Play;

public class MenuTests
{
    [Fact]
    public void OpeningAndClosingPanelsMovesTheSelection()
    {
        Start("MainMenu");
        Assert.Equal("Play", Selected);
        Do("press Credits");
        // Opening a panel selects its first control, and closing it gives the selection back to
        // the button that opened it.
        Assert.Equal("CreditsBack", Selected);
        Do("press CreditsBack");
        Assert.Equal("Credits", Selected);
        Do("press Options");
        Assert.Equal("Apply", Selected);
        Do("press OptionsBack");
        Assert.Equal("Options", Selected);
    }

    [Fact]
    public void PickingALanguageSavesItAndRelabelsTheMenu()
    {
        Start("MainMenu");
        // Language index 2 gives "es", and the menu labels are relabelled from the new language
        // without reloading the scene.
        Do("press Options", "wait 0.1", "choose Language 2", "wait 0.1");
        Assert.Equal("es", PlayerPrefs.GetString("language"));
        Assert.Equal("Jugar", Text("PlayLabel"));
        Assert.Equal("Aplicar", Text("ApplyLabel"));
    }

    [Fact]
    public void ScreenSettingsListWideModesAndApplyTogether()
    {
        Start("MainMenu");
        Do("press Options", "wait 0.1");
        var resolutions = Named("Resolution").GetComponent<TMP_Dropdown>();
        // Only the listed resolutions appear in the dropdown; its value, 2, is the entry for the
        // current 1920x1080 screen.
        Assert.Equal(new[] { "1280x720 60Hz", "1600x900 60Hz", "1920x1080 60Hz", "2560x1440 60Hz" }, resolutions.options.Select(o => o.text));
        Assert.Equal(2, resolutions.value);
        Assert.Equal(new[] { "Full Screen", "Windowed", "Borderless Window" }, Named("ScreenMode").GetComponent<TMP_Dropdown>().options.Select(o => o.text));
        Do("choose Resolution 0", "choose ScreenMode 1", "choose VSync 1");
        // Choosing in the dropdowns changes nothing until Apply is pressed, which then sets
        // resolution, window mode and vSync together.
        Assert.Equal(1920, Screen.width);
        Do("press Apply");
        Assert.Equal((1280, 720), (Screen.width, Screen.height));
        Assert.Equal(FullScreenMode.Windowed, Screen.fullScreenMode);
        Assert.False(Screen.fullScreen);
        Assert.Equal(1, QualitySettings.vSyncCount);
    }

    [Fact]
    public void DropdownSampleWritesBothValuesOnceOneIsChosen()
    {
        Start("MainMenu");
        Do("press ShowValues");
        // Asking for the values before a choice is made gives the error text rather than the
        // numbers.
        Assert.Equal("Error: Please make a selection", Text("SampleText"));
        Do("choose DropdownWithPlaceholder 2", "choose DropdownWithoutPlaceholder 1", "press ShowValues");
        // Choices of 2 and 1 above give the text "1 - 2".
        Assert.Equal("Selected values:\n1 - 2", Text("SampleText"));
    }

    [Fact]
    public void ScenesChangeThroughTheLoadingSceneWithTheirMusic()
    {
        Start("MainMenu");
        // The 1.5 s wait lets the menu settle before Play is pressed; scene changes pass through
        // LoadingScene, which hands over to the target after about three seconds.
        Do("wait 1.5", "press Play");
        Assert.Equal("LoadingScene", Scene);
        Do("wait 3");
        Assert.Equal("Camping", Scene);
        Assert.Equal("music_camping", ManagerSound.Instance.audioSourceMusic.clip.name);
        Assert.Equal("ambience_camping", ManagerSound.Instance.audioSourceEnviorment.clip.name);
        Do("press Stage", "wait 3");
        Assert.Equal("SampleScene", Scene);
        // Only one ManagerSound remains after the second scene change, and it swaps both its music
        // and its ambience clip for the new scene.
        Assert.Single(Object.FindObjectsOfType<ManagerSound>());
        Assert.Equal("music_boss", ManagerSound.Instance.audioSourceMusic.clip.name);
        Assert.Equal("ambience_boss", ManagerSound.Instance.audioSourceEnviorment.clip.name);
    }
}
