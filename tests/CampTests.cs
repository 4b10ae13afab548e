/*
 * Drives the Camping scene through Play's typed commands and checks the pause menu, the typed
 * tutorial dialogue, the shop and gamepad focus, plus card focus after a level-up in SampleScene.
 * Each fact begins with Play.Start, which resets the engine and deletes the prefs file before
 * loading the scene and running its first frame. Results are read straight from scene objects,
 * Time.timeScale, PlayerPrefs and the saved prefs file.
 */
using Host;
using UnityEngine;
using Xunit;
using static Play;

public class CampTests
{
    [Fact]
    public void MenuInputPausesTheCampAndResumeClosesIt()
    {
        Start("Camping");
        Do("menu");
        Assert.True(Named("PauseMenu").activeSelf);
        Assert.Equal(0, Time.timeScale);
        Do("press Resume");
        // Resume removes the menu object, so the count is zero, rather than only hiding it; the
        // time scale is checked after a short wait because it is restored a frame or more later.
        Assert.Equal(0, Count("PauseMenu"));
        Do("wait 0.1");
        Assert.Equal(1, Time.timeScale);
        // Two menu inputs in a row open and close the menu again, so neither the menu nor a frozen
        // time scale is left behind.
        Do("menu", "menu", "wait 0.1");
        Assert.Equal(0, Count("PauseMenu"));
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void TutorialTypesInTheSavedLanguageAndEndsWithItsEvents()
    {
        Start("Camping", ("language", "pt"));
        // The player is held still while the tutorial runs and gets its speed of 10 back once the
        // dialogue ends.
        Assert.Equal(0, Player.GetSpeed());
        Do("wait 0.3");
        // After 0.3 s the Portuguese line is only partly typed, and the Next button is not shown
        // until the line is complete; the action input completes the line at once.
        Assert.StartsWith("Bem", Text("DialogueText"));
        Assert.NotEqual("Bem-vindo ao acampamento!", Text("DialogueText"));
        Assert.Equal(0, Count("Next"));
        Do("action");
        Assert.Equal("Bem-vindo ao acampamento!", Text("DialogueText"));
        Do("press Next", "wait 0.2", "click", "press Next", "wait 0.1");
        Assert.Equal(1, PlayerPrefs.GetInt("Tutorial"));
        Assert.Equal(10, Player.GetSpeed());
        Assert.Equal(0, Count("DialogueBox"));
    }

    [Fact]
    public void AutoAdvanceRunsTheLinesOneSecondApartToTheEnd()
    {
        Start("Camping");
        // With is set on the private autoAdvance field before StartDialogue, so the lines advance
        // on their own without any input.
        var dialogue = One<DialogueManager>().With(("autoAdvance", true));
        dialogue.StartDialogue();
        Do("wait 1.5");
        Assert.Equal("Welcome to the camp!", Text("DialogueText"));
        Assert.Equal(0, PlayerPrefs.GetInt("Tutorial"));
        // Each line waits one second after it is complete before the next starts; the tutorial
        // flag is only written once the last line has gone.
        Do("wait 1");
        Assert.StartsWith("Buy", Text("DialogueText"));
        Do("wait 4");
        Assert.Equal(1, PlayerPrefs.GetInt("Tutorial"));
    }

    [Fact]
    public void ShopSellsWhatTheCoinsCoverAndGreysTheBoughtItem()
    {
        Start("Camping", ("TotalCoins", 260));
        Do("wait 0.1");
        // 260 coins cannot cover the $300 item, so its cost turns red while the affordable item
        // stays white.
        Assert.Equal("$300", Text("DragonZeppelinCost"));
        Assert.Equal(Color.red, Named("DragonZeppelinCost").GetComponent<TMPro.TextMeshProUGUI>().color);
        Assert.Equal(Color.white, Named("ShadowWhisperCost").GetComponent<TMPro.TextMeshProUGUI>().color);
        Do("press BuyShadowWhisper", "wait 0.1");
        // The purchase costs 200, leaving 60, and the coin label uses a space after the sign,
        // unlike the cost labels.
        Assert.Equal(60, CurrencyManager.Instance.GetTotalCoins());
        Assert.Equal("$ 60", Text("Coins"));
        Assert.Equal(1, PlayerPrefs.GetInt("Stand_ShadowWhisper"));
        Assert.False(Named("BuyShadowWhisper").GetComponent<UnityEngine.UI.Button>().interactable);
        Assert.Equal(Color.gray, Named("ShadowWhisperName").GetComponent<TMPro.TextMeshProUGUI>().color);
        // Neither an upgrade the remaining 60 coins cannot cover nor a second press on the item
        // already bought changes the coins or the saved flags.
        Do("press BuyHealthUpgrade", "wait 0.1");
        Assert.Equal(60, CurrencyManager.Instance.GetTotalCoins());
        Assert.Equal(0, PlayerPrefs.GetInt("Upgrade_HealthUpgrade"));
        Do("press BuyShadowWhisper");
        Assert.Equal(60, CurrencyManager.Instance.GetTotalCoins());
        // The prefs file at Engine.PrefsPath must already hold the new values as JSON, so
        // purchases are written out at once.
        string saved = System.IO.File.ReadAllText(StandIn.Engine.PrefsPath);
        Assert.Contains("\"Stand_ShadowWhisper\":1", saved);
        Assert.Contains("\"TotalCoins\":60", saved);
    }

    [Fact]
    public void GamepadInputFocusesTheNextButtonAndTheCardsAndTheMouseTakesFocusAway()
    {
        Start("Camping");
        Do("wait 1.5");
        Assert.Null(Selected);
        // A stick offset of 0.05 is too small to take focus, while 0.5 moves it to the Next
        // button, and letting go keeps it there.
        Do("move 0.05 0", "wait 0.1");
        Assert.Null(Selected);
        Do("move 0.5 0", "wait 0.1");
        Assert.Equal("Next", Selected);
        Do("move 0 0", "wait 0.1");
        Assert.Equal("Next", Selected);
        // Moving the mouse clears the selection again.
        Do("mouse 10 10");
        Assert.Null(Selected);
        Start("SampleScene");
        Player.GetComponent<ManagerLevel>().GainXP(10);
        Do("wait 1");
        Assert.Null(Selected);
        // In SampleScene the level-up panel takes no focus by itself; aiming moves it onto one of
        // the spawned cards.
        Do("aim 0.5 0", "wait 0.6");
        Assert.Equal("Card(Clone)", Selected);
    }
}
