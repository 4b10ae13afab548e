using System;
using System.IO;
using System.Linq;
using Host;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts a scene the way host/ builds it and drives it with the typed commands.</summary>
static class Play
{
    static readonly string prefs = Path.Combine(Path.GetTempPath(), $"game-tests-{Environment.ProcessId}.json");

    /// <summary>A fresh engine, the saved values given (ints or strings), the scene and its first frame.</summary>
    public static void Start(string scene, params (string key, object value)[] saved)
    {
        Engine.Reset();
        Engine.Print = null;
        Engine.PrefsPath = prefs;
        File.Delete(prefs);
        foreach (var (key, value) in saved)
            if (value is string text) PlayerPrefs.SetString(key, text);
            else PlayerPrefs.SetInt(key, (int)value);
        Scenes.Setup();
        Engine.Seed(3);
        Engine.Load(scene);
        Engine.Frame();
    }

    public static void Do(params string[] commands)
    {
        foreach (var command in commands) Commands.Run(command);
        Assert.Empty(Engine.Exceptions);
    }

    public static T One<T>() where T : Object => Object.FindObjectsOfType<T>().First();
    public static GameObject Named(string name) => Object.FindObjectsOfType<Transform>().First(t => t.name == name).gameObject;
    public static int Count(string name) => Object.FindObjectsOfType<Transform>().Count(t => t.name == name);
    public static string Text(string name) => Named(name).GetComponent<TextMeshProUGUI>().text;
    public static string Selected => EventSystem.current.currentSelectedGameObject?.name;
    public static PlayerBehaviour Player => PlayerBehaviour.Instance;
    public static string Scene => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;

    /// <summary>The four cards of the level-up panel, and a CardSO by name and tier from the Card prefab's pools.</summary>
    public static System.Collections.Generic.List<Card> Cards => One<ManagerCards>().Get<System.Collections.Generic.List<GameObject>>("instantiateCards").Select(c => c.GetComponent<Card>()).ToList();
    static Card CardPrefab => One<ManagerCards>().Get<System.Collections.Generic.List<Card>>("cards")[0];
    public static CardSO Card(string name, int tier = 1) => CardPrefab.CardSO.Concat(CardPrefab.CardSOTierPlus).First(c => c.name == name && c.tier == tier);

    /// <summary>Levels the player up, waits for the reveal and clicks the first card showing the one given.</summary>
    public static void Pick(CardSO card)
    {
        Player.GetComponent<ManagerLevel>().GainXP(10);
        Do("wait 3");
        Cards[0].RandomCard = card;
        Do("wait 0.1", "press Card(Clone) 1");
    }

    public static GameObject Spawn(GameObject prefab, Vector2 at) => Object.Instantiate(prefab, at, Quaternion.identity);
    public static GameObject Prefab(int enemy) => One<SpawnerController>().Get<System.Collections.Generic.List<GameObject>>("enemies")[enemy];

    /// <summary>Runs frames until the condition holds, for at most the seconds given.</summary>
    public static bool Until(Func<bool> condition, float seconds)
    {
        for (int i = 0; i < seconds * 60; i++)
        {
            if (condition()) return true;
            Engine.Frame();
        }
        return condition();
    }
}
