/*
 * End-to-end tests drive the game scenes through the static Play helpers: Start loads a scene
 * (optionally with saved purchases or prefs), Do feeds scripted input and advances time, and Until
 * polls a condition up to a time limit. Each test then asserts on live components, private fields
 * read by name with Get<T>, UI text, PlayerPrefs and the Engine log and sound lists. Tests share
 * no state among themselves beyond what the game's singletons and prefabs carry, so each one
 * begins with Start. Engine.Seed is called after Start wherever spawn or drop counts must repeat.
 */
using System.Collections.Generic;
using System.Linq;
using Host;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Play;

public class StageTests
{
    /// <summary>
    /// Reads the XP orb prefab from the first enemy prefab's private dropXp field, so the orb test
    /// spawns the same object a killed enemy would drop.
    /// </summary>
    static GameObject XpPrefab => Prefab(0).GetComponent<EnemyBehaviour>().Get<GameObject>("dropXp");
    /// <summary>
    /// Looks up an integer field on the score singleton by name, e.g. "points", "kills" or "coins".
    /// </summary>
    static int Score(string field) => ScoreManager.Instance.Get<int>(field);

    [Fact]
    public void BoughtItemsReachTheStage()
    {
        // Each tuple is a saved purchase with count 1; the asserts below check that every one of
        // them is applied once the stage loads.
        Start("SampleScene", ("Stand_ShadowWhisper", 1), ("Upgrade_HealthUpgrade", 1), ("Upgrade_DoubleXpUpgrade", 1), ("Upgrade_ReloadSpeedUpgrade", 1));
        Assert.Equal(200, Player.GetHealth());
        Assert.Equal(200, Player.GetCurrentHealth());
        // 0.2 is the reload timer with the speed upgrade; without it the timer reads 0.3, as the
        // upgrade-controller test shows.
        Assert.Equal(0.2f, Player.GetComponentInChildren<Weapon>().TimerGun, 3);
        var pool = Cards[0].CardSO.Select(c => c.name).ToList();
        Assert.Contains("Shadow Whisper", pool);
        Assert.Contains("Queen Clock", pool);
        Assert.DoesNotContain("Dragon Zeppelin", pool);
        Assert.DoesNotContain("Fire Bullet", pool);
        var enemy = Spawn(Prefab(0), new Vector2(3, 3));
        // The short wait lets the spawned enemy initialise before its xpExtra field is read.
        Do("wait 0.1");
        Assert.Equal(2, enemy.GetComponent<EnemyBehaviour>().Get<int>("xpExtra"));
    }

    [Fact]
    public void MoveInputMovesThePlayerAtATenthOfItsSpeed()
    {
        Start("SampleScene");
        Do("move 1 0", "wait 1");
        // One second of full input moves the player about one unit.
        Assert.InRange(Player.transform.position.x, 0.97f, 1.0f);
        var animator = Player.GetComponent<Animator>();
        Assert.True(animator.GetBool("isMove"));
        Assert.Equal(1, animator.GetLayerWeight(2));
        Assert.False(Player.GetComponent<SpriteRenderer>().flipX);
        Do("move -1 0", "wait 0.1");
        Assert.True(Player.GetComponent<SpriteRenderer>().flipX);
        Do("move 0 1", "wait 0.1");
        Assert.Equal((1f, 0f), (animator.GetLayerWeight(1), animator.GetLayerWeight(2)));
        Vector3 from = Player.transform.position;
        Do("move 1 1", "wait 1");
        // A diagonal input still covers about one unit per second; an unscaled (1,1) input would
        // give about 1.41 and fall outside this range.
        Assert.InRange((Player.transform.position - from).magnitude, 0.97f, 1.01f);
    }

    [Fact]
    public void FireShootsAtMostOncePerTimerAlongTheAim()
    {
        Start("SampleScene");
        // The second fire in the same frame must not shoot, because the gun timer has not run out
        // yet.
        Do("aim 1 0", "wait 0.5", "fire", "fire");
        var bullet = Assert.Single(Object.FindObjectsOfType<Bullet>());
        Do("wait 0.5");
        // Aiming along +x keeps the bullet on y = 0, and after 0.5 s it lies between 5.5 and 6.2.
        Assert.InRange(bullet.transform.position.x, 5.5f, 6.2f);
        Assert.Equal(0, bullet.transform.position.y, 3);
        Do("fire");
        Assert.Equal(2, Object.FindObjectsOfType<Bullet>().Length);
        Do("wait 1.6");
        // 2.1 s after the first shot, both bullets are gone, so they expire or leave within that
        // time.
        Assert.Empty(Object.FindObjectsOfType<Bullet>());
        // With the stick at rest, aiming falls back to the mouse; a cursor at the screen's left
        // edge flips the gun sprite vertically.
        Do("aim 0 0", "mouse 0 540", "wait 0.1");
        Assert.True(Named("Gun(Clone)").GetComponent<SpriteRenderer>().flipY);
    }

    [Fact]
    public void KilledEnemyScoresAndItsOrbFliesToThePlayer()
    {
        Start("SampleScene");
        var enemy = Spawn(Prefab(0), new Vector2(1.3f, 0)).GetComponent<EnemyBehaviour>();
        Do("wait 0.1", "aim 1 0");
        int level = enemy.Get<int>("level");
        // The loop stops early once Unity's overloaded == reports the destroyed enemy as null, and
        // gives up after ten shots.
        for (int shot = 0; shot < 10 && enemy != null; shot++) Do("fire", "wait 0.4");
        Assert.True(enemy == null);
        Assert.Equal((100, 1), (Score("points"), Score("kills")));
        var orb = One<Xp>();
        // The orb's XP is eight per enemy level, so a level-1 enemy drops 8.
        Assert.Equal(level * 8, orb.XpGain);
        Assert.True(Until(() => orb == null, 6));
        // This equality only holds while level * 8 stays under the level-1 threshold of 10;
        // otherwise a level-up would carry just the remainder, as in the orb test.
        Assert.Equal(level * 8, Player.GetCurrentXp());
    }

    [Fact]
    public void TheSpawnersWitchPoisonsThePlayerAndDropsItsExtraXp()
    {
        Start("SampleScene");
        // Stripping every non-Witch entry from the special spawner's list makes sure the next
        // special zombie is a witch.
        Prefab(1).GetComponent<EnemySpecialBehaviour>().Get<List<EnemySO>>("enemySO").RemoveAll(k => k.enemyType != EnemyType.Witch);
        Assert.True(Until(() => Count("SpecialZombie(Clone)") > 0, 25));
        var witch = One<EnemySpecialBehaviour>();
        // The player's sprite turning green marks the poison as active.
        Assert.True(Until(() => Player.GetComponent<SpriteRenderer>().color.Equals(Color.green), 8));
        float health = Player.GetCurrentHealth();
        Do("wait 2");
        Assert.True(Player.GetCurrentHealth() < health);
        int level = witch.Get<int>("level");
        witch.SetDamege(1000);
        Do("wait 0.3");
        Assert.Equal(Color.white, Player.GetComponent<SpriteRenderer>().color);
        // A witch's orb holds six XP per level plus four extra, so a level-1 witch drops 10.
        Assert.Equal(level * 6 + 4, One<Xp>().XpGain);
    }

    [Fact]
    public void IronMaidenScalesShowsItselfDashesIsStunnedAndWinsTheStageWhenKilled()
    {
        Start("SampleScene");
        // The boss is expected on stage within 2.5 s of the start.
        Do("wait 2.5");
        var boss = One<EnemyBossBehaviour>();
        Assert.Equal("Iron Maiden", Text("BossName"));
        Assert.Equal("210 / 210", Text("BossLife"));
        Assert.Equal((24f, 4f), (boss.Get<float>("attack"), boss.Get<float>("defense")));
        Assert.Equal("music_boss", ManagerSound.Instance.audioSourceMusic.clip.name);
        // A negative x velocity shows the boss already dashing toward the player from the right.
        Assert.True(boss.GetComponent<Rigidbody2D>().velocity.x < 0);
        boss.transform.position = new Vector3(0.9f, 0, 0);
        Do("wait 0.1");
        // Contact at x = 0.9 takes the player from 100 health down to 78.
        Assert.Equal(78, Player.GetCurrentHealth());
        Assert.True(boss.Get<bool>("isBossParalyzed"));
        Do("aim 1 0");
        // Up to forty shots are allowed; the loop ends as soon as the boss is destroyed.
        for (int shot = 0; shot < 40 && boss != null; shot++) Do("fire", "wait 0.4");
        Assert.True(boss == null);
        Assert.False(GameManager.Instance.IsLose);
        Assert.True(Named("TitleWin").activeSelf);
        // The stage coin is paid out at the moment of the win, before the summary.
        Assert.Equal(1, PlayerPrefs.GetInt("TotalCoins"));
        Assert.True(Until(() => Object.FindObjectsOfType<Xp>().All(orb => Vector2.Distance(orb.transform.position, Player.transform.position) < 0.01f), 10));
        Do("wait 8");
        Assert.False(GameManager.Instance.IsLevelUp);
        // After the summary, the total is still 1, so the payout is not made twice; Retry is only
        // offered after a loss.
        Assert.Equal(("Camp", 1, 0), (Selected, PlayerPrefs.GetInt("TotalCoins"), Count("Retry")));
        Assert.Equal(("100", "1"), (Text("Points"), Text("Kills")));
    }

    [Fact]
    public void WavesSpawnWithThePlayerInRangeAndFollowOnceCleared()
    {
        Start("SampleScene");
        // The fixed seed keeps wave timing and positions repeatable across runs.
        Engine.Seed(4);
        var spawner = One<SpawnerController>();
        // This is the spawner's own list, so its Count tracks spawns and kills live.
        var current = spawner.Get<List<GameObject>>("currentEnemies");
        Do("wait 4.5");
        Assert.Empty(current);
        Assert.True(Until(() => current.Count > 0, 5));
        Do("wait 3");
        // Iterating a copy keeps the loop valid if a kill removes the enemy from the live list.
        foreach (var enemy in current.ToArray()) enemy.GetComponent<EnemyBehaviour>().SetDamege(1000);
        Assert.True(Until(() => current.Count == 0, 1));
        // The cleared stage stays empty for at least nine seconds before the next wave, which must
        // come within 21 more.
        Do("wait 9");
        Assert.Empty(current);
        Assert.True(Until(() => current.Count > 0, 21));
    }

    [Fact]
    public void OrbScattersThenFliesInAndLevelsThePlayerUp()
    {
        Start("SampleScene");
        var orb = Spawn(XpPrefab, new Vector2(0.8f, 0)).GetComponent<Xp>();
        orb.XpGain = 12;
        Do("wait 0.5");
        // Starting at x = 0.8, the orb first moves away from the player before homing in.
        Assert.True(orb.transform.position.x > 0.9f);
        Assert.True(Until(() => orb == null, 6));
        // 12 XP against a threshold of 10 reaches level 2 with 2 carried over, and the next
        // threshold is 100.
        Assert.Equal((2, 2f, 100f), (Player.GetLevel(), Player.GetCurrentXp(), Player.GetXp()));
        // The level-up adds 20 maximum health and refills it to 120.
        Assert.Equal((120f, 120f), (Player.GetHealth(), Player.GetCurrentHealth()));
        Assert.True(GameManager.Instance.IsLevelUp && GameManager.Instance.IsPause);
        Do("wait 0.1");
        Assert.True(Named("LevelUp").activeSelf);
        Assert.Contains("level_up", Engine.Sounds);
    }

    [Fact]
    public void LevelUpCardsRevealThenThePickAppliesAndUnlocksItsNextTier()
    {
        Start("SampleScene");
        // Exactly 10 XP is enough for the level-1 threshold, so the card choice opens.
        Player.GetComponent<ManagerLevel>().GainXP(10);
        Do("wait 1.2");
        Assert.Equal(2, Count("Card(Clone)"));
        Do("wait 1.5");
        // Cards are revealed over time: two after 1.2 s, all four after 2.7 s.
        Assert.Equal(4, Count("Card(Clone)"));
        Assert.Equal(4, Cards.Select(c => c.RandomCard).Distinct().Count());
        var picked = Cards[0].RandomCard;
        Do("press Card(Clone) 1", "wait 0.1");
        Assert.False(GameManager.Instance.IsLevelUp || GameManager.Instance.IsPause);
        Assert.Contains(picked, ManagerUpgrade.Instance.Cards);
        Assert.Single(Named("UpgradesRow" + picked.type).transform.Cast<Transform>());
        // Once tier 1 is picked, every card's pool offers tier 2 of the same name instead.
        Assert.All(Cards, c => Assert.Contains(c.CardSO, s => s.name == picked.name && s.tier == 2));
        Assert.All(Cards, c => Assert.DoesNotContain(picked, c.CardSO));
    }

    [Fact]
    public void PickedUpgradeCardsDriveTheUpgradeController()
    {
        Start("SampleScene");
        foreach (var name in new[] { "regeneration", "reloadspeed", "fragmentation", "rebound", "Fire Bullet", "vampirsm" })
            ManagerUpgrade.Instance.SetCard(Card(name));
        // Health starts at 100, so this leaves 70; regeneration brings it to 71 within 2.2 s.
        Player.SetCurrentHealth(-30);
        Do("wait 2.2");
        Assert.Equal(71, Player.GetCurrentHealth());
        var upgrades = Player.GetComponent<UpgradeController>();
        Assert.Equal(0.3f, Player.GetComponentInChildren<Weapon>().TimerGun, 3);
        Assert.Equal((2, 1, 1), (upgrades.GetFragmentationBullet(), upgrades.GetReboundBullet(), upgrades.GetFireBullet()));
        // Vampirism on a hit of 20 heals 2, taking health from 71 to 73.
        upgrades.GetVampirsmBullet(20);
        Assert.Equal(73, Player.GetCurrentHealth());
    }

    [Fact]
    public void StandCardSpawnsACompanionThatFollowsMirrorsFiresAndGainsItsTier()
    {
        Start("SampleScene");
        // Picking the stand card spawns the companion; StandCont counts stands in play.
        Pick(Card("Queen Clock"));
        Do("wait 0.1");
        var stand = One<StandBehaviour>();
        Assert.Equal(StandBehaviour.StandType.QueenClock, stand.standType);
        Assert.Equal(1, ManagerCards.Instance.StandCont);
        Do("move -1 0", "wait 2");
        Assert.True(stand.GetComponent<SpriteRenderer>().flipX);
        Assert.True(stand.transform.position.x < -0.5f);
        Assert.True(Count("ClockSword(Clone)") > 0);
        // Raising the tier to 2 unlocks the time pause, which shows within 12.5 s.
        stand.CardTier = 2;
        Do("move 0 0", "wait 12.5");
        Assert.True(Player.GetComponent<UpgradeController>().IsTimePaused);
        Assert.True(Named("TimePausedVolume").activeSelf);
    }

    [Fact]
    public void BulletsBreakABoxIntoCoinsThatTheStageCounts()
    {
        Start("SampleScene");
        // Seed 0 keeps the box's coin drop in the 5 to 9 range checked below.
        Engine.Seed(0);
        Do("aim 3 -2", "wait 0.5");
        for (int shot = 0; shot < 3; shot++) Do("fire", "wait 0.45");
        Assert.Equal(1, Count("WoodenBox"));
        int coins = Count("Coin(Clone)");
        Assert.InRange(coins, 5, 9);
        Do("wait 0.8");
        var spread = Object.FindObjectsOfType<Coin>();
        // After 0.8 s, each coin sits exactly one unit from (3, -2), the point the shots were
        // aimed at.
        Assert.All(spread, coin => Assert.Equal(1, Vector2.Distance(coin.transform.position, new Vector2(3, -2)), 3));
        // Placing the player on each coin in turn collects them one at a time.
        foreach (var coin in spread) { Player.transform.position = coin.transform.position; Do("wait 0.05"); }
        Assert.Equal(coins, Score("coins"));
        Assert.Contains("coin", Engine.Sounds);
        Assert.Contains(Object.FindObjectsOfType<TMPro.TextMeshProUGUI>(), t => t.text == "+1");
    }

    [Fact]
    public void MenuInputPausesTheStageAndItsButtonsResumeOrRestart()
    {
        Start("SampleScene");
        Do("wait 1", "menu");
        // Opening the menu stops time, and the game timer stays frozen while it is open.
        Assert.Equal(0, Time.timeScale);
        Assert.True(Named("PauseMenu").activeSelf);
        Assert.Equal("Resume", Selected);
        float timer = GameManager.Instance.GameTimer;
        Do("wait 1");
        Assert.Equal(timer, GameManager.Instance.GameTimer);
        Do("menu");
        Assert.Equal(1, Time.timeScale);
        // Closing the menu with the same input restores time scale 1 and clears the UI selection.
        Assert.Null(Selected);
        Do("menu", "press Resume", "wait 0.1");
        Assert.Equal(0, Count("PauseMenu"));
        Assert.Equal(1, Time.timeScale);
        Do("menu", "press Restart", "wait 0.1");
        Assert.Equal("SampleScene", Scene);
        // Restart reloads the same scene with the timer back near zero.
        Assert.True(GameManager.Instance.GameTimer < 0.2f);
    }

    [Fact]
    public void PlayerDeathLosesAndTheSummaryPaysTheStageCoins()
    {
        // The saved total starts at 50 coins, so the payout can be checked against it.
        Start("SampleScene", ("TotalCoins", 50));
        foreach (var at in new[] { new Vector2(5, 5), new Vector2(-5, 5) })
        {
            var enemy = Spawn(Prefab(0), at).GetComponent<EnemyBehaviour>();
            Do("wait 0.1");
            enemy.SetDamege(1000);
        }
        Spawn(One<WoodenBox>().Get<GameObject>("coinPrefab"), Vector2.zero);
        Do("wait 0.1");
        Player.SetCurrentHealth(-1000);
        Do("wait 0.1");
        Assert.True(GameManager.Instance.IsLose);
        Assert.True(Named("TitleLose").activeSelf);
        // At death the stage's 3 coins are added to the saved 50, giving 53.
        Assert.Equal(53, PlayerPrefs.GetInt("TotalCoins"));
        Do("wait 8");
        // Two kills at 100 points each give 200.
        Assert.Equal(("200", "2", "3", "53"), (Text("Points"), Text("Kills"), Text("Coins"), Text("TotalCoins")));
        Assert.Equal("0:00", Text("Time"));
        Assert.Equal(("Camp", 1), (Selected, Count("Retry")));
    }

    [Fact]
    public void HudShowsTimerLifeXpAndLevel()
    {
        Start("SampleScene");
        GameManager.Instance.GameTimer = 64.5f;
        Do("wait 0.6");
        // 64.5 s plus 0.6 s is 65.1 s, shown as minutes and whole seconds: "1:05".
        Assert.Equal("1:05", Text("TimerText"));
        Player.SetCurrentHealth(-30);
        Player.GetComponent<ManagerLevel>().GainXP(5);
        Do("wait 0.1");
        Assert.Equal(("70 / 100", "5 / 10", "1"), (Text("LifeText"), Text("XpText"), Text("LevelText")));
        // The bar fills are ratios of the texts: 70/100 = 0.7 and 5/10 = 0.5.
        Assert.Equal((0.7f, 0.5f), (Named("LifeBar").GetComponent<Image>().fillAmount, Named("XpBar").GetComponent<Image>().fillAmount));
    }

    [Fact]
    public void KillsAndAchievementsReachSteamOnlyWhileItIsUp()
    {
        Start("SampleScene");
        var enemy = Spawn(Prefab(0), new Vector2(5, 5)).GetComponent<EnemyBehaviour>();
        Do("wait 0.1");
        enemy.SetDamege(1000);
        Do("wait 0.1");
        Assert.Contains("Steam stored: enemies_defeat_one = 1", Engine.Log);
        Achievement.Instance.UnlockAchievement("FIRST_BLOOD");
        // Unlocking an achievement stores it together with the current stat value in a single log
        // entry.
        Assert.Equal("Steam stored: achievement FIRST_BLOOD, enemies_defeat_one = 1", Engine.Log.Last());
        // With the Steam manager gone, neither achievements nor stats add log entries.
        Object.Destroy(One<Steamworks.SteamManager>());
        Do("wait 0.1");
        int logged = Engine.Log.Count;
        Achievement.Instance.UnlockAchievement("SECOND");
        Achievement.Instance.SetStat("enemies_defeat_one", 9);
        Assert.Equal(logged, Engine.Log.Count);
    }

    [Fact]
    public void MenuBackgroundScrollsAndWrapsAndTheCursorFollowsStickThenMouse()
    {
        Start("MainMenu");
        var camera = Camera.main.transform;
        var layer = Named("Background0").transform;
        Do("wait 1");
        Assert.InRange(camera.position.x, 0.95f, 1.05f);
        // The background layer moves at 0.3 times the camera's x, about one unit per second.
        Assert.Equal(camera.position.x * 0.3f, layer.position.x, 1);
        Do("wait 40");
        // After 41 s, the layer has jumped 20 units ahead of its parallax position, which is the
        // wrap.
        Assert.Equal(20 + camera.position.x * 0.3f, layer.position.x, 1);
        var cursor = (RectTransform)Named("Cursor").transform;
        Do("aim 1 0", "wait 0.5");
        Assert.InRange(cursor.anchoredPosition.x, -510, -410);
        Do("aim 0 0", "click", "mouse 100 200");
        // A mouse at screen (100, 200) gives anchored (-860, -340), an offset of -960 and -540.
        Assert.Equal(new Vector2(-860, -340), cursor.anchoredPosition);
        Do("aim 0 1", "wait 0.1");
        Assert.Equal(-860, cursor.anchoredPosition.x);
        // 0.1 s of upward stick moves the cursor about 100 units up, with x unchanged.
        Assert.InRange(cursor.anchoredPosition.y, -250, -230);
    }
}
