/*
 * Checks the combat and progression rules of SampleScene and the scenery of Camping by spawning
 * prefabs, setting private fields with With, reading them with Get and running frames through
 * Play's commands. The helpers at the top spawn an enemy or a chosen special and give it a frame
 * to start, fire the player's bullet prefab at a spot, and place a stand at the player's first
 * stand point. Special and Stand edit lists or fields on prefab assets, and Special puts its list
 * back after spawning; the facts then compare health, speed, counts of clones, sprites, logs and
 * sounds against values worked out from the fields they read.
 */
using System.Collections.Generic;
using System.Linq;
using Host;
using StandIn;
using TMPro;
using UnityEngine;
using Xunit;
using static Play;

/// <summary>
/// Damage, status effects, enemy traits, waves, level-ups, card pools, upgrades, languages, stands
/// and scenery, each driven in the scene that holds it.
/// </summary>
public class RuleTests
{
    /// <summary>
    /// The private bullet prefab of the player's Weapon; spawning it on top of an enemy is how the
    /// facts land a hit.
    /// </summary>
    static GameObject Bullet => Player.GetComponentInChildren<Weapon>().Get<GameObject>("bullet");
    static UpgradeController Upgrades => Player.GetComponent<UpgradeController>();

    /// <summary>
    /// The 0.05 s wait gives the new enemy its first frames, so its stats are set before the caller
    /// reads them.
    /// </summary>
    static EnemyBehaviour Enemy(Vector2 at, int prefab = 0)
    {
        var enemy = Spawn(Prefab(prefab), at).GetComponent<EnemyBehaviour>();
        Do("wait 0.05");
        return enemy;
    }

    /// <summary>
    /// The prefab's own enemySO list is cut down to the one type so the spawned special can only
    /// pick that type, then refilled from a copy, so later spawns choose from the full list again.
    /// </summary>
    static EnemySpecialBehaviour Special(EnemyType type, Vector2 at)
    {
        var kinds = Prefab(1).GetComponent<EnemySpecialBehaviour>().Get<List<EnemySO>>("enemySO");
        var all = kinds.ToList();
        kinds.RemoveAll(k => k.enemyType != type);
        var enemy = (EnemySpecialBehaviour)Enemy(at, 1);
        kinds.Clear();
        kinds.AddRange(all);
        return enemy;
    }

    static void HitWithBullet(EnemyBehaviour enemy)
    {
        // The bullet starts on the enemy's position, and the short wait lets the collision be
        // handled.
        Spawn(Bullet, enemy.transform.position);
        Do("wait 0.05");
    }

    [Fact]
    public void BulletDamageIsAttackMinusDefenseDoubledOnCriticalsAndParticlesHitWithoutThem()
    {
        Start("SampleScene");
        var enemy = Enemy(new Vector2(4, 4)).With(("currentHealth", 100f));
        float health = enemy.GetCurrentHealth(), defense = enemy.Get<float>("defense");
        // A chance of -1 rules out a critical hit and 100 forces one; with a player attack of 10
        // and, say, defense 2, the hits take 8, then 16, with 16 shown in red.
        Upgrades.With(("criticalChance", -1));
        HitWithBullet(enemy);
        Assert.Equal(health - (10 - defense), enemy.GetCurrentHealth());
        Upgrades.With(("criticalChance", 100));
        HitWithBullet(enemy);
        Assert.Equal(health - 3 * (10 - defense), enemy.GetCurrentHealth());
        Assert.Contains(Object.FindObjectsOfType<TextMeshProUGUI>(), t => t.color.Equals(Color.red) && t.text == (2 * (10 - defense)).ToString());
        // With defense 50, above the attack, the hit takes nothing rather than adding health.
        enemy.With(("defense", 50f));
        HitWithBullet(enemy);
        Assert.Equal(health - 3 * (10 - defense), enemy.GetCurrentHealth());
        enemy.With(("defense", defense));
        // The particle hit is sent straight to the enemy with a bullet spawned far away, so it is
        // not also hit by that bullet; it takes the plain 10 - defense although the critical
        // chance is still 100.
        enemy.gameObject.SendMessage("OnParticleCollision", Spawn(Bullet, new Vector2(-6, -4)));
        Assert.Equal(health - 4 * (10 - defense), enemy.GetCurrentHealth());
    }

    [Fact]
    public void TouchingEnemiesHitThePlayerThroughDefenseUnlessTheDodgeRollSaves()
    {
        Start("SampleScene");
        Upgrades.With(("dodgechance", 0));
        var enemy = Enemy(new Vector2(0.7f, 0));
        // The enemy spawned 0.7 away touches the player at once; the player loses attack - 2, its
        // defense of 2, and the enemy stops.
        Assert.Equal(100 - (enemy.Get<float>("attack") - 2), Player.GetCurrentHealth());
        Assert.Equal(0f, enemy.Get<float>("speed"));
        float health = Player.GetCurrentHealth();
        Upgrades.With(("dodgechance", 100));
        // With a dodge chance of 100 the touch costs no health and plays the dodge sound.
        Enemy(new Vector2(-0.7f, 0));
        Assert.Equal(health, Player.GetCurrentHealth());
        Assert.Contains("dodge", Engine.Sounds);
    }

    [Fact]
    public void ParalysisHoldsAnEnemyForFiveSecondsAndBleedingTakesATenthEveryFourSeconds()
    {
        Start("SampleScene");
        var enemy = Enemy(new Vector2(4, 4));
        // The critical hit is ruled out so the first hit deals plain damage and the bleed can be
        // measured alone.
        Upgrades.With(("paralyzeChance", 100), ("bleedingChance", 100), ("criticalChance", -1));
        HitWithBullet(enemy);
        float max = enemy.Get<float>("maxHealth"), health = enemy.GetCurrentHealth(), speed = enemy.Get<float>("initialSpeed");
        Do("wait 0.1");
        Assert.Equal(0f, enemy.Get<float>("speed"));
        // About 4.2 s after the hit one bleed tick has taken a tenth of the maximum health; by
        // about 5.2 s the paralysis is over and the starting speed is back.
        Do("wait 4.1");
        Assert.Equal(health - max * 0.1f, enemy.GetCurrentHealth(), 3);
        Do("wait 1");
        Assert.Equal(speed, enemy.Get<float>("speed"));
        Assert.Equal(Color.red, enemy.GetComponent<SpriteRenderer>().color);
    }

    [Fact]
    public void EnemiesWalkAroundObstaclesOnTheirWayToThePlayer()
    {
        Start("SampleScene");
        var enemy = Enemy(new Vector2(0, 5.3f));
        float widest = 0;
        // Until runs up to 10 * 60 = 600 frames; the enemy must get within 1 of the player while
        // having moved more than 0.5 sideways at some point, which shows it went around what lies
        // between them.
        Assert.True(Until(() =>
        {
            widest = Mathf.Max(widest, Mathf.Abs(enemy.transform.position.x));
            return Vector2.Distance(enemy.transform.position, Player.transform.position) < 1;
        }, 10));
        Assert.True(widest > 0.5f);
    }

    [Fact]
    public void SpecialTraitsShrinkDoubleRushExplodeOnceAndLoopOnce()
    {
        Start("SampleScene");
        // The banjo special is spawned in a far corner and only its log line is checked, at the
        // end.
        Special(EnemyType.Banjo, new Vector2(-8, -8));
        var mini = Special(EnemyType.Mini, new Vector2(6, 4));
        Assert.Equal(0.5f, mini.transform.localScale.x);
        // The mini special is half size and 1.5 times as fast, 1.8 in all.
        Assert.Equal(1.2f * 1.5f, mini.Get<float>("speed"), 3);
        var oneArm = Special(EnemyType.OneArm, new Vector2(-6, 4));
        // The one-armed special doubles the attack worked out from its level: its type's attack +
        // 1 + level * 0.3, rounded.
        Assert.Equal(2 * Mathf.RoundToInt(oneArm.Get<EnemySO>("randomEnemy").attack + 1 + oneArm.Get<int>("level") * 0.3f), oneArm.Get<float>("attack"));
        // The player is moved away so the tank's rush can be checked while it stays at its spawn
        // point; after 5.1 s its speed is four times its starting speed.
        Player.transform.position = new Vector3(8, 8, 0);
        var tank = Special(EnemyType.Tank, new Vector2(-6, -4));
        Do("wait 5.1");
        Assert.Equal(4 * tank.Get<float>("initialSpeed"), tank.Get<float>("speed"));
        Assert.Equal(new Vector2(-6, -4), (Vector2)tank.transform.position);
        Player.transform.position = Vector3.zero;
        var bystander = Enemy(new Vector2(1.5f, 0));
        float bystanderHealth = bystander.GetCurrentHealth();
        // A life of 0.1 s makes the boomer explode within the wait; the blast deals half its
        // attack to the player, less defense 2, and to the enemy next to it, which may die.
        var boomer = Special(EnemyType.Boomer, new Vector2(1.5f, 1)).With(("timerLife", 0.1f));
        float blast = boomer.Get<float>("attack") / 2;
        float health = Player.GetCurrentHealth();
        Do("wait 0.3");
        Assert.True(boomer == null);
        Assert.Equal(1, Count("Explosion(Clone)"));
        Assert.True(health - Player.GetCurrentHealth() >= blast - 2);
        Assert.True(bystander == null || bystander.GetCurrentHealth() <= bystanderHealth - blast);
        Do("wait 5");
        // The banjo message is logged once, not on every buff.
        Assert.Single(Engine.Log, "Old man with banjo is buffing nearby zombies.");
    }

    [Fact]
    public void WitchSpellPoisonsThePlayerOnceThoughItLastsPastItsBurst()
    {
        Start("SampleScene");
        // The boss's dash is turned off and the witch cannot move, so only the spell can reach the
        // player placed 2.4 away in the corner.
        One<EnemyBossBehaviour>().With(("dashSpeed", 0f));
        Upgrades.With(("dodgechance", 0));
        Player.transform.position = new Vector3(-9, -9, 0);
        var witch = Special(EnemyType.Witch, new Vector2(-6.6f, -9)).With(("speed", 0f), ("initialSpeed", 0f));
        Assert.True(Until(() => Player.GetComponent<SpriteRenderer>().color.Equals(Color.green), 10));
        float health = Player.GetCurrentHealth();
        Do("wait 3");
        // The green tint marks the poison; in the next 3 s the player loses one hit of half the
        // witch's attack, rounded up, less defense.
        Assert.Equal(health - (Mathf.CeilToInt(witch.Get<float>("attack") / 2) - Player.GetDefense()), Player.GetCurrentHealth());
    }

    [Fact]
    public void SpawnerOddsRiseOneStepPerCallPastEachThresholdAndSpecialsCome()
    {
        Start("SampleScene");
        var spawner = One<SpawnerController>();
        // A game timer of 95 is already past the early thresholds, yet the spawn index climbs one
        // step per call; after the waits it reads 4 with the next threshold at 120, and a special
        // zombie appears within 12 s.
        GameManager.Instance.GameTimer = 95;
        Assert.True(Until(() => spawner.Get<int>("spawnIndexTimer") > 1, 6));
        Do("wait 4");
        Assert.Equal((4, 120f), (spawner.Get<int>("spawnIndexTimer"), spawner.Get<float>("nextThreshold")));
        Assert.True(Until(() => Count("SpecialZombie(Clone)") > 0, 12));
    }

    [Fact]
    public void BossDashesAtItsDashSpeedAndWalksBackToItsSpawnPointOutOfReach()
    {
        Start("SampleScene");
        var boss = One<EnemyBossBehaviour>();
        Do("wait 0.5");
        // Half a second in, the boss is dashing with a velocity of exactly its dashSpeed.
        Assert.Equal(boss.Get<float>("dashSpeed"), boss.GetComponent<Rigidbody2D>().velocity.magnitude, 3);
        // With no dash speed left it walks back toward its spawn point, which lies at a larger x.
        boss.With(("dashSpeed", 0f));
        float x = boss.transform.position.x;
        Do("wait 1");
        Assert.True(boss.transform.position.x > x);
    }

    [Fact]
    public void LevelUpsCarryLeftoverXpWaitForThePickAndScaleFromTheBaseStats()
    {
        Start("SampleScene");
        var level = Player.GetComponent<ManagerLevel>();
        level.GainXP(150);
        Do("wait 0.1");
        // 150 XP at level 1 gives level 2 with 140 XP against a need of 100.
        Assert.Equal((2, 140f, 100f), (Player.GetLevel(), Player.GetCurrentXp(), Player.GetXp()));
        var orb = Spawn(Prefab(0).GetComponent<EnemyBehaviour>().Get<GameObject>("dropXp"), Player.transform.position);
        orb.GetComponent<Xp>().XpGain = 10;
        Do("wait 0.1");
        // The orb stays while the level-up and pause flags are set, and is collected once both are
        // cleared: 140 + 10 = 150 reaches 100, giving level 3 with 50 left and a need of 150.
        Assert.True(orb != null);
        GameManager.Instance.IsLevelUp = GameManager.Instance.IsPause = false;
        Do("wait 0.1");
        Assert.True(orb == null);
        Assert.Equal((3, 50f, 150f), (Player.GetLevel(), Player.GetCurrentXp(), Player.GetXp()));
        // The level-up flag is cleared before each gain so each is applied in full, reaching level
        // 5 with stats derived from the base stats: attack 11, health 150, defense 2.
        GameManager.Instance.IsLevelUp = false;
        level.GainXP(110);
        GameManager.Instance.IsLevelUp = false;
        level.GainXP(200);
        Assert.Equal(5, Player.GetLevel());
        Assert.Equal((11f, 150f, 2f), (Player.GetAttack(), Player.GetHealth(), Player.GetDefense()));
        Assert.Equal(3, level.Get<int>("pointsPerLevel"));
    }

    [Fact]
    public void CardPoolsDropFullTypesKeepTheHighestTierAndRefillWithTheRepeatCard()
    {
        Start("SampleScene");
        // Setting the tier 1 card of four types and then the tier 2 attack card removes the tier 1
        // attack card from the upgrade pool and from every card's list, and leaves type 1 cards in
        // every list.
        foreach (var name in new[] { "attack", "health", "speed", "defense" }) ManagerUpgrade.Instance.SetCard(Card(name));
        ManagerUpgrade.Instance.SetCard(Card("attack", 2));
        Do("wait 0.1");
        Assert.DoesNotContain(Card("attack"), ManagerUpgrade.Instance.Cards);
        Assert.All(Cards, c => Assert.DoesNotContain(c.CardSO, s => s.type == 0 && s.tier == 1));
        Assert.All(Cards, c => Assert.Contains(c.CardSO, s => s.type == 1));
        // Leaving a card's pool with two entries makes it add the repeat card within a frame.
        Cards[0].CardSO.RemoveRange(0, Cards[0].CardSO.Count - 2);
        Do("wait 0.05");
        Assert.Contains(Cards[0].CardSO, s => s.name == "repeat");
    }

    [Fact]
    public void AttackCardReplacesTheAttackWithItsSum()
    {
        Start("SampleScene");
        Pick(Card("attack"));
        // The attack card raises the starting attack of 10 to 12.
        Assert.Equal(12f, Player.GetAttack());
    }

    [Fact]
    public void LanguagesFallBackToEnglish()
    {
        Start("MainMenu");
        LocalizationManager.Instance.SetLanguage("fr");
        // A missing language file falls back to English with a warning but keeps "fr" as the
        // current language; an unknown key returns the key itself.
        Assert.Contains("Warning: Localization file for fr not found! Falling back to en.", Engine.Log);
        Assert.Equal(("fr", "Play", "no_such_key"), (LocalizationManager.Instance.GetCurrentLanguage(),
            LocalizationManager.Instance.GetLocalizedValue("menu_play"), LocalizationManager.Instance.GetLocalizedValue("no_such_key")));
        Start("SampleScene");
        Assert.Equal(("Attack", "Ataque"), (Card("attack").GetLocalizedName("fr"), Card("attack").GetLocalizedName("pt")));
        Start("Camping");
        var dialogue = One<DialogueManager>().Get<DialogueSO>("dialogueSO");
        Assert.Equal("Welcome to the camp!", dialogue.GetLocalizedSentences("fr")[0]);
        // With its English entry removed the dialogue has no lines for a missing language, while a
        // shop item without English falls back to another remaining name, here the Portuguese one.
        dialogue.localizedDialogues.RemoveAll(d => d.languageKey == "en");
        Assert.Empty(dialogue.GetLocalizedSentences("fr"));
        var item = One<ShopItem>().Get<ShopItemSO>("itemSO");
        item.localizedNames.RemoveAll(n => n.languageCode == "en");
        Assert.Equal("Dragão Zepelim", item.GetLocalizedName("fr"));
    }

    [Fact]
    public void OrbSpriteFollowsTheGainThresholds()
    {
        Start("SampleScene");
        var prefab = Prefab(0).GetComponent<EnemyBehaviour>().Get<GameObject>("dropXp");
        // Gains below 80 give the small orb, 80 to 159 the medium one and 160 or more the large
        // one.
        var sprites = new[] { 0, 79, 80, 159, 160, 500 }.Select(gain =>
        {
            var orb = Spawn(prefab, new Vector2(6, -4)).GetComponent<Xp>();
            orb.XpGain = gain;
            return orb;
        }).ToList();
        Do("wait 0.05");
        Assert.Equal(new[] { "xp_small", "xp_small", "xp_medium", "xp_medium", "xp_large", "xp_large" },
            sprites.Select(o => o.GetComponent<SpriteRenderer>().sprite.name));
    }

    [Fact]
    public void BulletUpgradesFragmentReboundAndSetFire()
    {
        Start("SampleScene");
        foreach (var name in new[] { "fragmentation", "rebound", "Fire Bullet" }) ManagerUpgrade.Instance.SetCard(Card(name));
        var enemy = Enemy(new Vector2(4, 4));
        // The enemy's defense is raised before the bullet, spawned just off its centre, hits it;
        // the hit makes two fragments and two fire bullets, and the bullet then moves back toward
        // smaller x.
        enemy.With(("defense", 50f));
        Do("wait 0.05");
        var bullet = Spawn(Bullet, enemy.transform.position + new Vector3(-0.45f, -0.2f, 0));
        Do("wait 0.05");
        Assert.Equal(2, Count("BulletFragment(Clone)"));
        Assert.Equal(2, Count("FireBullet(Clone)"));
        float x = bullet.transform.position.x;
        Do("wait 0.1");
        Assert.True(bullet.transform.position.x < x);
    }

    [Fact]
    public void BoxWithTheMimicRollSpawnsAMimicInsteadOfCoins()
    {
        Start("SampleScene");
        // A mimic chance of 1 makes breaking the box spawn a mimic and no coins.
        var box = One<WoodenBox>().With(("mimicChance", 1f));
        box.BreakBox();
        Do("wait 0.05");
        Assert.Equal((1, 0), (Count("Mimic(Clone)"), Count("Coin(Clone)")));
    }

    [Fact]
    public void FootstepsPlayTheClipsOfTheLastGroundEntered()
    {
        Start("Camping");
        Player.transform.position = new Vector3(4, -3, 0);
        Do("wait 0.1");
        Player.gameObject.SendMessage("Step");
        Assert.StartsWith("step_soft", Engine.Sounds.Last());
        // The player passes through a second spot to a third; the step sound comes from the last
        // ground entered along the way.
        Player.transform.position = new Vector3(-4, -3, 0);
        Do("wait 0.1");
        Player.transform.position = new Vector3(0, -6, 0);
        Do("wait 0.1");
        Player.gameObject.SendMessage("Step");
        Assert.StartsWith("step_hard", Engine.Sounds.Last());
    }

    [Fact]
    public void CampSceneryPicksItsLooksAndTheZonePinsTheCamera()
    {
        Start("Camping");
        Assert.Contains(Named("Campfire").GetComponent<SpriteRenderer>().sprite.name, new[] { "campfire_a", "campfire_b" });
        Assert.Contains(Named("Campfire").GetComponent<Animator>().runtimeAnimatorController.name, new[] { "fire_small", "fire_big" });
        // The three walls share one animator controller, and a player at (0, 2) pins the camera to
        // (0, 3, -10).
        Assert.Single(Enumerable.Range(0, 3).Select(i => Named("Wall" + i).GetComponent<Animator>().runtimeAnimatorController).Distinct());
        Player.transform.position = new Vector3(0, 2, 0);
        Do("wait 0.1");
        Assert.Equal(new Vector3(0, 3, -10), Camera.main.transform.position);
    }

    [Fact]
    public void PauseFreezesAnimations()
    {
        Start("SampleScene");
        Do("menu");
        // Opening the pause menu sets the player's animator speed to 0, and closing it sets it
        // back to 1.
        Assert.Equal(0, Player.GetComponent<Animator>().speed);
        Do("menu");
        Assert.Equal(1, Player.GetComponent<Animator>().speed);
    }

    static StandBehaviour Stand(string card, int tier)
    {
        var so = Card(card);
        // The stand's data is written onto the prefab before spawning, StandCont is set to 1, and
        // the tier is set after spawning.
        so.stand.GetComponent<StandBehaviour>().StandSO = so.standSO;
        ManagerCards.Instance.StandCont = 1;
        var stand = Spawn(so.stand, Player.standPoint[0].position).GetComponent<StandBehaviour>();
        stand.CardTier = tier;
        return stand;
    }

    [Fact]
    public void StandTiersAddTheAbilitiesOfTheirType()
    {
        Start("SampleScene");
        foreach (var card in new[] { "Pheonix Riffs", "Shadow Whisper", "Thunder Rose", "Dragon Zeppelin" }) Stand(card, 4);
        // At tier 4 the stands heal the player from -50 to 60 or more within 3.2 s; the click
        // fires a fire wall moving at 1.6.
        Player.SetCurrentHealth(-50);
        Do("wait 3.2");
        Assert.True(Player.GetCurrentHealth() >= 60);
        Do("click");
        Assert.Equal(1.6f, Named("FireWall(Clone)").GetComponent<Rigidbody2D>().velocity.magnitude, 3);
        var names = new[] { "FireWall(Clone)", "BlackHole(Clone)", "DragonBreath(Clone)", "DragonRoar(Clone)", "PhoenixFlame(Clone)",
            "ShadowSmoke(Clone)", "ShockWave(Clone)", "DragonFire(Clone)", "Axe(Clone)" };
        var seen = names.ToDictionary(n => n, n => 0);
        // The condition is false on every call, so Until runs the whole 22 s, 1320 frames,
        // recording the most clones of each kind seen at once: every kind appears, with peaks of 6
        // shock waves and 10 dragon fires.
        Until(() => { foreach (var n in names) seen[n] = Mathf.Max(seen[n], Count(n)); return false; }, 22);
        Assert.All(names, n => Assert.True(seen[n] > 0, n));
        Assert.Equal((6, 10), (seen["ShockWave(Clone)"], seen["DragonFire(Clone)"]));
        // During the buff the speed is 10, the attack 100 and the defense 1000; 5.5 s later attack
        // and defense are back to 10 and 2.
        Assert.Equal((10f, 100f, 1000f), (Player.GetSpeed(), Player.GetAttack(), Player.GetDefense()));
        Do("wait 5.5");
        Assert.Equal((10f, 2f), (Player.GetAttack(), Player.GetDefense()));
    }

    [Fact]
    public void MagicParalyzesReversesAndPullsEnemiesAndTheAxeComesBack()
    {
        Start("SampleScene");
        var paralyzed = Enemy(new Vector2(5, 4));
        // The reversed enemy gets 1000 health so it survives the player being placed against it.
        var reversed = Enemy(new Vector2(-5, 4)).With(("currentHealth", 1000f));
        var pulled = Enemy(new Vector2(5, -4));
        Spawn(Card("Shadow Whisper").standSO.magicProjectiles[0], paralyzed.transform.position);
        Spawn(Card("Queen Clock").standSO.magicProjectiles[0], reversed.transform.position);
        // The pulling projectile is placed 1.5 to the right of its target, so it pulls the enemy
        // past x = 6.
        Spawn(Card("Shadow Whisper").standSO.magicProjectiles[2], pulled.transform.position + new Vector3(1.5f, 0, 0));
        Do("wait 0.1");
        Assert.True(paralyzed.Get<bool>("isParalyzed"));
        Assert.Equal(Color.yellow, paralyzed.GetComponent<SpriteRenderer>().color);
        Assert.True(reversed.Get<float>("speed") < 0);
        Player.transform.position = reversed.transform.position + new Vector3(0.7f, 0, 0);
        Do("wait 0.1");
        Player.transform.position = Vector3.zero;
        Do("wait 3");
        // The reversal wears off within 3 s and the enemy's speed becomes positive again.
        Assert.True(reversed.Get<float>("speed") > 0);
        Assert.True(pulled.transform.position.x > 6);
        var axe = Object.Instantiate(Card("Thunder Rose").standSO.magicProjectiles[2], Player.transform);
        Do("aim 0 1");
        float highest = 0;
        // The axe is made a child of the player and thrown upward; before it is gone, within 5 s,
        // it peaks between 2 and 3 in y, so it turns back rather than flying on.
        Assert.True(Until(() => { if (axe == null) return true; highest = Mathf.Max(highest, axe.transform.position.y); return false; }, 5));
        Assert.InRange(highest, 2, 3);
    }
}
