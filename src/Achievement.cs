/*
 * Keeps one persistent instance that holds a kill count and passes achievement unlocks and stat
 * values to Steam, storing each change at once; calls do nothing while Steam is not initialized.
 */
using Steamworks;
using UnityEngine;

public class Achievement : MonoBehaviour
{
    public static Achievement Instance;

    [SerializeField] private int _kills;
    public int kills
    {
        get { return _kills; }
        set { _kills = value; }
    }

    private void Awake()
    {
        // The first instance survives scene loads and any later copy destroys itself.
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else if (Instance != this)
        {
            Destroy(gameObject);
        }
    }

    public void UnlockAchievement(string id)
    {
        if (!SteamManager.Initialized) { return; }
        SteamUserStats.SetAchievement(id);
        SteamUserStats.StoreStats();
    }

    public void SetStat(string id, float value)
    {
        if (!SteamManager.Initialized) { return; }

        SteamUserStats.SetStat(id, value);
        SteamUserStats.StoreStats();
    }
}
