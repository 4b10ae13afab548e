using System;
using System.Collections.Generic;
using System.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using static Host.Build;
using RuntimeController = UnityEngine.RuntimeAnimatorController;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>Every card name the code switches on, its type and its value at tiers 1 to 4.</summary>
        static readonly (string name, int type, float[] values, string en, string pt, string es)[] cardTable =
        {
            ("attack", 0, new[] { 2f, 3, 4, 5 }, "Attack", "Ataque", "Ataque"),
            ("health", 0, new[] { 10f, 15, 20, 25 }, "Health", "Vida", "Salud"),
            ("speed", 0, new[] { 0.1f, 0.15f, 0.2f, 0.25f }, "Speed", "Velocidade", "Velocidad"),
            ("defense", 0, new[] { 1f, 2, 3, 4 }, "Defense", "Defesa", "Defensa"),
            ("regeneration", 0, new[] { 1f, 2, 3, 4 }, "Regeneration", "Regeneração", "Regeneración"),
            ("criticalchance", 0, new[] { 2f, 3, 4, 5 }, "Critical", "Crítico", "Crítico"),
            ("dodgechance", 0, new[] { 2f, 3, 4, 5 }, "Dodge", "Esquiva", "Esquiva"),
            ("vampirsm", 0, new[] { 0.1f, 0.15f, 0.2f, 0.25f }, "Vampirism", "Vampirismo", "Vampirismo"),
            ("paralyze", 1, new[] { 2f, 3, 4, 5 }, "Paralyze", "Paralisia", "Parálisis"),
            ("bleeding", 1, new[] { 2f, 3, 4, 5 }, "Bleeding", "Sangramento", "Sangrado"),
            ("reloadspeed", 1, new[] { 0.3f, 0.25f, 0.2f, 0.15f }, "Reload Speed", "Recarga", "Recarga"),
            ("fragmentation", 1, new[] { 2f, 3, 4, 5 }, "Fragmentation", "Fragmentação", "Fragmentación"),
            ("rebound", 1, new[] { 1f, 2, 3, 4 }, "Rebound", "Ricochete", "Rebote"),
            ("Fire Bullet", 1, new[] { 1f, 2, 3, 4 }, "Fire Bullet", "Bala de Fogo", "Bala de Fuego"),
            ("Pheonix Riffs", 1, new float[4], "Pheonix Riffs", "Riffs da Fênix", "Riffs del Fénix"),
            ("Shadow Whisper", 1, new float[4], "Shadow Whisper", "Sussurro Sombrio", "Susurro Sombrío"),
            ("Thunder Rose", 1, new float[4], "Thunder Rose", "Rosa Trovão", "Rosa Trueno"),
            ("Dragon Zeppelin", 1, new float[4], "Dragon Zeppelin", "Dragão Zepelim", "Dragón Zepelín"),
            ("Queen Clock", 1, new float[4], "Queen Clock", "Rainha Relógio", "Reina Reloj"),
        };

        static void SampleScene()
        {
            var canvas = Common();
            var pause = Panel("PauseMenu", canvas, false);
            var options = Panel("OptionsMenu", canvas, false);
            var levelUp = Panel("LevelUp", canvas, false);
            Text("LevelUpTitle", levelUp.transform, "", "level_up");
            var end = Panel("EndGame", canvas, false);
            var win = Panel("TitleWin", end.transform, false);
            Text("WinText", win.transform, "", "end_win");
            var lose = Panel("TitleLose", end.transform, false);
            Text("LoseText", lose.transform, "", "end_lose");
            // Back to camp follows either outcome and takes the focus; only a loss adds Retry, so
            // the scene leaves out the win's button group.
            var buttonsLose = Panel("ButtonsLose", end.transform, false);
            var popUp = Engine.Prefab("DamagePopUp", typeof(Rigidbody2D));
            Text("Value", popUp.transform);

            var game = Obj("GameManager").Add<GameManager>(("sceneName", "SampleScene"), ("pauseMenu", pause), ("optionsMenu", options), ("levelUpClip", Clip("level_up")));
            var resume = Button("Resume", pause.transform, game.ResumeMenuPause, "pause_resume");
            Button("Restart", pause.transform, game.RestartLevel, "pause_restart");
            Button("PauseOptions", pause.transform, () => options.SetActive(true), "menu_options");
            Button("OptionsBack", options.transform, () => options.SetActive(false), "menu_back");
            Button("Retry", buttonsLose.transform, game.RestartLevel, "end_retry");
            var camp = Button("Camp", end.transform, () => SceneLoader.Instance.LoadScene("Camping"), "end_camp");
            canvas.gameObject.Add<HudManager>(
                ("lifeBar", Image("LifeBar", canvas)), ("lifeText", Text("LifeText", canvas)),
                ("xpBar", Image("XpBar", canvas)), ("xpText", Text("XpText", canvas)), ("levelText", Text("LevelText", canvas)),
                ("levelUp", levelUp), ("pausedMenu", pause), ("timerText", Text("TimerText", canvas)),
                ("timePausedVolume", Panel("TimePausedVolume", canvas, false)), ("damegePopUp", popUp),
                ("hudEndGame", end), ("titleEndGameWin", win), ("titleEndGameLose", lose),
                ("pointsText", Text("Points", end.transform)), ("coinsText", Text("Coins", end.transform)),
                ("coinsUpdadeText", Text("CoinsUpdate", end.transform)), ("totalCoinsText", Text("TotalCoins", end.transform)),
                ("timeText", Text("Time", end.transform)), ("killsText", Text("Kills", end.transform)),
                ("countDuration", 0.05f), ("buttonsLose", buttonsLose));
            Obj("ScoreManager", null, typeof(ScoreManager));
            Obj("MenuManager").Add<MenuManager>(("firstButtonPause", resume), ("firstButtonEndGame", camp));

            Obj("ManagerUpgrade").Add<ManagerUpgrade>(("m_TargetTypeZ", Ui("UpgradesRow0", canvas).transform),
                ("m_TargetTypeO", Ui("UpgradesRow1", canvas).transform), ("cardIcon", Engine.Prefab("UpgradeIcon", typeof(RectTransform), typeof(Image))));
            var repeat = So<CardSO>("repeat", ("icon", Sprite("repeat")), ("name", "repeat"), ("type", 2), ("tier", 1),
                ("localizedNames", Texts("Repeat", "Repetir", "Repetir")), ("localizedDescriptions", Texts("Nothing new", "Nada novo", "Nada nuevo")));
            Obj("ManagerCards").Add<ManagerCards>(("m_Target", Ui("Cards", canvas).transform), ("cards", new[] { CardPrefab(Cards()) }),
                ("coverTier", new[] { Sprite("tier1"), Sprite("tier2"), Sprite("tier3"), Sprite("tier4") }), ("cardRepeat", repeat));

            Player(true);

            var xp = Engine.Prefab("Xp").Tagged("Coletable");
            xp.Circle(0.2f, true);
            xp.Add<Xp>(("particle", Particle("Sparkle", xp.transform)), ("spriteRenderer", xp.Look("xp_small")),
                ("xpSprites", new[] { Sprite("xp_small"), Sprite("xp_medium"), Sprite("xp_large") }), ("radius", 1), ("layer", Mask("Player")));
            var spell = Engine.Prefab("PoisonSpell", typeof(Rigidbody2D)).Tagged("Contemptible");
            spell.Look("poison");
            spell.Circle(0.3f, true);
            spell.Animated();
            spell.AddComponent<EnemyProjectile>();
            var explosion = Engine.Prefab("Explosion");
            explosion.Look("explosion");

            EnemySO Kind(string name, float health, float speed, float attack, float defense, EnemyType type, float extraXp) =>
                So<EnemySO>(name, ("health", health), ("speed", speed), ("attack", attack), ("defense", defense),
                    ("anim", Asset<RuntimeController>(name)), ("enemyType", type), ("additionalXp", extraXp));
            var zombie = Enemy<EnemyBehaviour>("Zombie", xp, Kind("Walker", 20, 1, 6, 1, default, 0), Kind("Runner", 14, 1.6f, 5, 0, default, 0));
            var special = Enemy<EnemySpecialBehaviour>("SpecialZombie", xp,
                Enum.GetValues<EnemyType>().Select(t => Kind(t.ToString(), 24, 1.2f, 8, 1, t, 4)).ToArray());
            special.GetComponent<EnemySpecialBehaviour>().With(("explosionPrefab", explosion), ("poisonSpellPrefab", spell));
            var mimic = Enemy<EnemyBehaviour>("Mimic", xp, Kind("Mimic", 30, 1.4f, 8, 2, default, 0));

            var spawner = Obj("Spawner", new Vector2(0, 0)).Tagged("Contemptible");
            spawner.Circle(8, true);
            var points = new[] { new Vector2(-4, 2), new Vector2(4, 2), new Vector2(-4, -2), new Vector2(4, -2) }
                .Select((at, i) => Obj("SpawnPoint" + i, at, spawner.transform).transform).ToArray();
            spawner.Add<SpawnerController>(("enemies", new[] { zombie, special }), ("spawners", points), ("canSpecialEnemy", true));

            var coin = Engine.Prefab("Coin").Tagged("Coletable");
            coin.Look("coin");
            coin.Circle(0.2f, true);
            coin.Add<Coin>(("coinValue", 1), ("coinAudio", Clip("coin")));
            foreach (var at in new[] { new Vector2(3, -2), new Vector2(-3, -2) })
            {
                var box = Obj("WoodenBox", at);
                box.Look("box");
                box.Circle(0.5f, true);
                box.Animated();
                box.Add<WoodenBox>(("coinPrefab", coin), ("mimicPrefab", mimic), ("health", 3));
            }

            foreach (var at in new[] { new Vector2(0, 3.5f), new Vector2(-6, 0) })
            {
                var rock = Obj("Rock", at).Tagged("Untagged", "Obstacle");
                rock.Look("rock");
                rock.Circle(0.6f);
            }

            var bossHud = Panel("BossHUD", canvas);
            var boss = Obj("IronMaiden", new Vector2(20, 0)).Tagged("Enemy", "Enemy");
            boss.Look("iron_maiden");
            boss.AddComponent<Rigidbody2D>();
            boss.Circle(0.6f);
            boss.Add<EnemyBossBehaviour>(("anim", boss.Animated()),
                ("bossSO", So<BossSO>("Iron Maiden", ("health", 60), ("attack", 12), ("defense", 2), ("speed", 1),
                    ("anim", Asset<RuntimeController>("iron_maiden")), ("bossType", BossType.IronMaiden))),
                ("myHUD", bossHud), ("lifeText", Text("BossLife", bossHud.transform)), ("bossNameText", Text("BossName", bossHud.transform)),
                ("healthBar", Image("BossBar", bossHud.transform)), ("levelText", Text("BossLevel", bossHud.transform)),
                ("layer", Mask("Player")), ("radius", 5), ("obstacleLayer", Mask("Obstacle")), ("dropXp", xp),
                ("bloodParticle", Particle("Blood", boss.transform)), ("clipHit", Clip("boss_hit")), ("clipDie", Clip("boss_die")));
        }

        static GameObject Gun()
        {
            var fragment = Engine.Prefab("BulletFragment", typeof(Rigidbody2D)).Tagged("Bullet");
            fragment.Look("bullet");
            fragment.Circle(0.1f, true);
            var fire = Shot("FireBullet");
            fragment.Add<Bullet>(("spd", 6), ("TimerBullet", 0.5f), ("isFraction", true), ("fireBullet", fire));
            var bullet = Engine.Prefab("Bullet").Tagged("Bullet");
            bullet.Look("bullet");
            bullet.Circle(0.1f, true);
            bullet.Add<Bullet>(("spd", 10), ("TimerBullet", 1.5f), ("bulletFragmentation", fragment), ("fireBullet", fire));
            var gun = Engine.Prefab("Gun");
            var muzzle = Obj("Muzzle", new Vector2(0.6f, 0), gun.transform);
            gun.Add<Weapon>(("muzzle", muzzle.transform), ("bullet", bullet), ("sprite", gun.Look("gun")), ("damege", 1), ("timerGun", 0.4f));
            return gun;
        }

        static GameObject Enemy<T>(string name, GameObject xp, params EnemySO[] kinds) where T : EnemyBehaviour
        {
            var go = Engine.Prefab(name).Tagged("Enemy", "Enemy");
            go.Look(name);
            go.Circle(0.4f);
            var hud = Ui("HUD", go.transform);
            go.Add<T>(("anim", go.Animated()), ("enemySO", kinds), ("useRandomSO", true), ("layer", Mask("Player")), ("radius", 5),
                ("obstacleLayer", Mask("Obstacle")), ("dropXp", xp), ("bloodParticle", Particle("Blood", go.transform)),
                ("healthBar", Image("HealthBar", hud.transform)), ("levelText", Text("Level", hud.transform)),
                ("clipAttack", Clip("enemy_attack")), ("clipHit", Clip("enemy_hit")), ("clipDie", Clip("enemy_die")));
            return go;
        }

        /// <summary>A thing that hurts enemies as a bullet does: a trigger tagged Bullet.</summary>
        static GameObject Shot(string name, float radius = 0.3f)
        {
            var go = Engine.Prefab(name, typeof(Rigidbody2D)).Tagged("Bullet");
            go.Look(name);
            go.Circle(radius, true);
            return go;
        }

        static GameObject Spell(string name, string stand, float speed, float life, float stop, bool follow = true, bool lasting = false, bool hammer = false)
        {
            var go = Shot(name);
            go.Add<Magic>(("sprite", go.GetComponent<SpriteRenderer>()), ("nameStand", stand), ("speed", speed), ("lifeTimer", life),
                ("stopTimer", stop), ("isFollow", follow), ("indestructible", lasting), ("isHammer", hammer),
                ("clipShoot", Clip(name)), ("clipTap", Clip("tap")));
            return go;
        }

        /// <summary>The five stands; their lists are read by index, as StandBehaviour expects for each type.</summary>
        static Dictionary<string, (StandSO so, GameObject prefab)> Stands()
        {
            var blackHole = Spell("BlackHole", "", 0, 5, 0, false, true).Tagged("Stand");
            blackHole.GetComponent<CircleCollider2D>().radius = 2;
            blackHole.Add<MagicGameObject>(("magicName", "BlackHole"));
            var stands = new (StandBehaviour.StandType type, string card, float[] delays, GameObject[] magic)[]
            {
                (StandBehaviour.StandType.PhoenixRiffs, "Pheonix Riffs", new[] { 1.5f, 8 }, new[]
                    { Spell("PhoenixShot", "Pheonix Riffs", 6, 2, 0.5f), Spell("PhoenixFlame", "Pheonix Riffs", 0, 2, 0, false), Shot("FireWall"), Shot("FireTrail") }),
                (StandBehaviour.StandType.ShadowWhisper, "Shadow Whisper", new[] { 1.5f, 6 }, new[]
                    { Spell("ShadowShot", "Shadow Whisper", 6, 2, 0.5f), Spell("ShadowSmoke", "", 0, 3, 0, false, true), blackHole }),
                (StandBehaviour.StandType.ThunderRose, "Thunder Rose", new[] { 1.5f, 6 }, new[]
                    { Spell("ThunderShot", "Thunder Rose", 6, 2, 0.5f), Shot("ShockWave"), Spell("Axe", "Thunder Rose", 4, 6, 0.3f, true, true, true) }),
                (StandBehaviour.StandType.DragonZeppelin, "Dragon Zeppelin", new[] { 3f, 0, 8, 6 }, new[]
                    { Spell("DragonBreath", "Dragon Zeppelin", 6, 1, 0), Shot("DragonFire"), Shot("DragonRoar") }),
                (StandBehaviour.StandType.QueenClock, "Queen Clock", new[] { 1.5f, 12 }, new[] { Spell("ClockSword", "ClockSword", 6, 2, 0.5f) }),
            };
            var result = new Dictionary<string, (StandSO, GameObject)>();
            foreach (var (type, card, delays, magic) in stands)
            {
                var prefab = Engine.Prefab(type.ToString()).Tagged("Stand");
                prefab.Animated();
                prefab.Add<StandBehaviour>(("sprite", prefab.Look(type.ToString())), ("clipShiny", Clip("shiny")),
                    ("particleShiny", Particle("Shiny", prefab.transform)), ("regenerationTimer", 3), ("currRegenerationTimer", 3),
                    ("fireTrailSpacing", 1.5f), ("timePausedParticle", Particle("TimePaused", prefab.transform)));
                result[card] = (So<StandSO>(type.ToString(), ("standType", type), ("controller", Asset<RuntimeController>(card)),
                    ("controllerShiny", Asset<RuntimeController>(card + " shiny")), ("magicProjectiles", magic), ("delays", delays)), prefab);
            }
            return result;
        }

        static List<CardSO> Cards()
        {
            var stands = Stands();
            var cards = new List<CardSO>();
            foreach (var (name, type, values, en, pt, es) in cardTable)
                for (int tier = 1; tier <= 4; tier++)
                {
                    stands.TryGetValue(name, out var stand);
                    float value = values[tier - 1];
                    cards.Add(So<CardSO>($"{name} {tier}", ("icon", Sprite(name)), ("name", name), ("value", value), ("type", type), ("tier", tier),
                        ("isStand", stand.prefab != null), ("standSO", stand.so), ("stand", stand.prefab), ("localizedNames", Texts(en, pt, es)),
                        ("localizedDescriptions", Texts($"Tier {tier}: {value}", $"Nível {tier}: {value}", $"Nivel {tier}: {value}"))));
                }
            return cards;
        }

        static Card CardPrefab(List<CardSO> pool)
        {
            var go = Engine.Prefab("Card", typeof(RectTransform), typeof(Image), typeof(Button));
            var front = Ui("Front", go.transform);
            return go.Add<Card>(("cardSO", pool.Where(c => c.tier == 1).ToArray()), ("cardSOTierPlus", pool.Where(c => c.tier > 1).ToArray()),
                ("coverTier", Image("Cover", go.transform)), ("button", go.GetComponent<Button>()), ("icon", Image("Icon", front.transform)),
                ("descriptionText", Text("Description", front.transform)), ("nameText", Text("Name", front.transform)),
                ("imageBg", go.GetComponent<Image>()), ("_card", go.transform), ("front", front));
        }
    }
}
