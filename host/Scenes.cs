using Steamworks;
using StandIn;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using static Host.Build;

namespace Host
{
    /// <summary>
    /// The project settings and the four scenes by build index, each built from the game's own
    /// classes and wired as its inspector would be.
    /// </summary>
    public static partial class Scenes
    {
        public static void Setup()
        {
            foreach (var tag in new[] { "Player", "Enemy", "Bullet", "Coletable", "Stand", "Contemptible" })
                if (!Engine.Tags.Contains(tag)) Engine.Tags.Add(tag);
            new[] { "Player", "Enemy", "Obstacle", "GroundHard", "GroundSoft" }.CopyTo(Engine.Layers, 6);
            Engine.Locales.Clear();
            Engine.Locales.AddRange(new[] { "en", "pt", "es" });
            Engine.Scene("MainMenu", 0, MainMenu);
            Engine.Scene("Camping", 1, Camping);
            Engine.Scene("SampleScene", 2, SampleScene);
            Engine.Scene("LoadingScene", 3, LoadingScene);
        }

        /// <summary>
        /// What every scene holds: the camera, the event system, the input and the managers kept
        /// across scenes, whose copies in later scenes destroy themselves.
        /// </summary>
        static Transform Common()
        {
            Obj("Main Camera", null, typeof(Camera)).Tagged("MainCamera").transform.position = new Vector3(0, 0, -10);
            Obj("EventSystem", null, typeof(EventSystem));
            Obj("InputManager", null, typeof(InputManager));
            var sound = Obj("ManagerSound");
            sound.Add<ManagerSound>(
                ("audioSourceMusic", sound.AddComponent<AudioSource>()),
                ("audioSourceEnviorment", sound.AddComponent<AudioSource>()),
                ("audioSourceSFX", sound.AddComponent<AudioSource>()),
                ("defaultMusicClip", Clip("music_default")),
                ("defaultEnviormentClip", Clip("ambience_default")),
                ("clipMusic", Clips("music_mainmenu", "music_camping", "music_stage", "music_boss", "music_loading")),
                ("clipEnviorment", Clips("ambience_mainmenu", "ambience_camping", "ambience_stage", "ambience_boss", "ambience_loading")),
                ("clipClick", Clip("click")),
                ("clipDodge", Clip("dodge")));
            Obj("LocalizationManager", null, typeof(LocalizationManager));
            Obj("Achievement", null, typeof(Achievement), typeof(SteamManager));
            Obj("SceneLoader", null, typeof(SceneLoader));
            return Ui("Canvas", null, typeof(Canvas)).transform;
        }

        static void MainMenu()
        {
            var canvas = Common();
            Obj("MenuManager", null, typeof(MenuManager));
            var main = canvas.gameObject.AddComponent<MainMenuManager>();
            var credits = Panel("CreditsPanel", canvas, false);
            Text("CreditsText", credits.transform, "", "credits_text");
            var options = Panel("OptionsPanel", canvas, false);

            var play = Button("Play", canvas, () => SceneLoader.Instance.LoadScene("Camping"), "menu_play");
            var creditsButton = Button("Credits", canvas, () => { credits.SetActive(true); main.OnCredits(); }, "menu_credits");
            var creditsBack = Button("CreditsBack", credits.transform, () => { credits.SetActive(false); main.OffCredits(); }, "menu_back");
            var optionsButton = Button("Options", canvas, () => { options.SetActive(true); main.OnOpitons(); }, "menu_options");

            Dropdown("Language", options.transform, "English", "Português", "Español").gameObject.AddComponent<LanguageDropdown>();
            var screen = options.Add<ScreenSettingsManager>(
                ("resolutionDropdown", Dropdown("Resolution", options.transform)),
                ("fullscreenModeDropdown", Dropdown("ScreenMode", options.transform)),
                ("vsyncDropdown", Dropdown("VSync", options.transform)));
            var apply = Button("Apply", options.transform, screen.ApplyScreenSettings, "options_apply");
            Button("OptionsBack", options.transform, () => { options.SetActive(false); main.OffOpitons(); }, "menu_back");
            main.With(("firstButton", play), ("cretidsButton", creditsButton), ("applyCretidsButton", creditsBack),
                ("optionsButton", optionsButton), ("applyButton", apply));

            var sample = Panel("DropdownSample", canvas);
            var withPlaceholder = Dropdown("DropdownWithPlaceholder", sample.transform, "Red", "Green", "Blue");
            withPlaceholder.placeholder = Text("Placeholder", withPlaceholder.transform, "Pick one");
            withPlaceholder.value = -1;
            var sampleScript = sample.Add<DropdownSample>(
                ("text", Text("SampleText", sample.transform)),
                ("dropdownWithoutPlaceholder", Dropdown("DropdownWithoutPlaceholder", sample.transform, "Small", "Medium", "Large")),
                ("dropdownWithPlaceholder", withPlaceholder));
            Button("ShowValues", sample.transform, sampleScript.OnButtonClick);

            canvas.gameObject.Add<JoystickCursorManager>(("cursorTransform", Image("Cursor", canvas, "cursor").transform), ("canvas", canvas.GetComponent<Canvas>()));
            for (int i = 0; i < 2; i++)
            {
                var layer = Obj("Background" + i, new Vector2(0, 0));
                layer.transform.localScale = new Vector3(20, 10, 1);
                layer.Look("background" + i);
                layer.Add<Parallax>(("ParallaxEffect", 0.3f + 0.4f * i), ("camSpeed", 0.5f));
            }
        }

        static void Camping()
        {
            var canvas = Common();
            var pause = Panel("PauseMenu", canvas);
            var options = Panel("OptionsMenu", canvas);
            var camp = Obj("CampingManager").Add<CampingManager>(("menuPaused", pause), ("optionsMenu", options));
            var resume = Button("Resume", pause.transform, camp.ResumeCamping, "pause_resume");
            Button("PauseOptions", pause.transform, () => options.SetActive(true), "menu_options");
            Button("OptionsBack", options.transform, () => options.SetActive(false), "menu_back");
            Obj("MenuManager").Add<MenuManager>(("firstButtonPause", resume));

            Player(false);

            var box = Panel("DialogueBox", canvas);
            var next = Button("Next", box.transform, null, "dialogue_next");
            next.SetActive(false);
            var portrait = Image("Portrait", box.transform);
            var dialogue = box.Add<DialogueManager>(
                ("dialogueText", Text("DialogueText", box.transform)),
                ("nextButton", next),
                ("dialogueSO", So<DialogueSO>("Tutorial", ("sprite", Sprite("guide")), ("anim", Asset<RuntimeAnimatorController>("guide")),
                    ("localizedDialogues", new[]
                    {
                        Lines("en", "Welcome to the camp!", "Buy upgrades in the shop before you go."),
                        Lines("pt", "Bem-vindo ao acampamento!", "Compre melhorias na loja antes de ir."),
                        Lines("es", "¡Bienvenido al campamento!", "Compra mejoras en la tienda antes de ir."),
                    }))),
                ("spriteImage", portrait),
                ("animator", portrait.gameObject.AddComponent<Animator>()),
                ("canPlayerPaused", true));
            next.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(dialogue.OnNextButtonPressed);
            var end = dialogue.Get<UnityEvent>("onDialogueEnd");
            end.AddListener(() => dialogue.TutorialSave("Tutorial"));
            end.AddListener(dialogue.PlayerCanMove);
            end.AddListener(() => dialogue.OnActiveObject(false));
            Button("Stage", canvas, () => dialogue.SceneLoaderLoadScene("SampleScene"), "camp_stage");

            Obj("CurrencyManager").Add<CurrencyManager>(("coinText", Text("Coins", canvas)));
            Obj("ShopManager", null, typeof(ShopManager));
            var shop = Panel("Shop", canvas);
            foreach (var (item, cost, type, en, pt, es) in new[]
            {
                ("DragonZeppelin", 300, ItemType.Stand, "Dragon Zeppelin", "Dragão Zepelim", "Dragón Zepelín"),
                ("ThunderRose", 250, ItemType.Stand, "Thunder Rose", "Rosa Trovão", "Rosa Trueno"),
                ("PheonixRiffs", 250, ItemType.Stand, "Pheonix Riffs", "Riffs da Fênix", "Riffs del Fénix"),
                ("ShadowWhisper", 200, ItemType.Stand, "Shadow Whisper", "Sussurro Sombrio", "Susurro Sombrío"),
                ("FireBullet", 150, ItemType.Card, "Fire Bullet", "Bala de Fogo", "Bala de Fuego"),
                ("HealthUpgrade", 100, ItemType.Upgrade, "Health Upgrade", "Mais Vida", "Más Salud"),
                ("DoubleXpUpgrade", 120, ItemType.Upgrade, "Double XP", "XP em Dobro", "XP Doble"),
                ("ReloadSpeedUpgrade", 80, ItemType.Upgrade, "Fast Reload", "Recarga Rápida", "Recarga Rápida"),
            })
            {
                var slot = Ui(item, shop.transform);
                var buy = Button("Buy" + item, slot.transform, null);
                var shopItem = slot.Add<ShopItem>(
                    ("costText", Text(item + "Cost", slot.transform)),
                    ("nameText", Text(item + "Name", slot.transform)),
                    ("buyButton", buy.GetComponent<UnityEngine.UI.Button>()),
                    ("itemImage", Image(item + "Icon", slot.transform)),
                    ("itemSO", So<ShopItemSO>(item, ("itemImage", Sprite(item)), ("itemName", en), ("cost", cost), ("itemType", type), ("localizedNames", Texts(en, pt, es)))));
                buy.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(shopItem.OnBuyButtonClicked);
            }

            Obj("GroundStone", new Vector2(-4, -3)).Tagged("Contemptible", "GroundHard").Circle(2.5f, true);
            Obj("GroundGrass", new Vector2(4, -3)).Tagged("Contemptible", "GroundSoft").Circle(2.5f, true);
            var campfire = Obj("Campfire", new Vector2(0, 3));
            campfire.Look("campfire");
            campfire.AddComponent<Animator>();
            campfire.Add<RandomizeAnimator>(("controller", new[] { Asset<RuntimeAnimatorController>("fire_small"), Asset<RuntimeAnimatorController>("fire_big") }),
                ("sprites", new[] { Sprite("campfire_a"), Sprite("campfire_b") }));
            var fence = Obj("Fence", new Vector2(0, 4.5f));
            var walls = new GameObject[3];
            for (int i = 0; i < 3; i++) (walls[i] = Obj("Wall" + i, new Vector2(i * 2 - 2, 4.5f), fence.transform, typeof(Animator))).Look("wall");
            fence.Add<SpawnerRandomizeAnimator>(("wall", walls), ("controller", new[] { Asset<RuntimeAnimatorController>("wall_wood"), Asset<RuntimeAnimatorController>("wall_stone") }));
            Obj("CampfireView", new Vector2(0, 2)).Tagged("Contemptible").Circle(1.5f, true).gameObject
                .Add<MagnetCamera>(("lookAt", campfire.transform));
        }

        static DialogueSO.LocalizedSentences Lines(string language, params string[] sentences) =>
            new DialogueSO.LocalizedSentences { languageKey = language, sentences = new System.Collections.Generic.List<string>(sentences) };

        static void LoadingScene()
        {
            Text("Loading", Common(), "", "loading");
        }

        /// <summary>The player as both the camp and the stage hold it; the stage adds the fighting parts.</summary>
        static PlayerBehaviour Player(bool stage)
        {
            var go = Obj("Player", new Vector2(0, 0)).Tagged("Player", "Player");
            go.Look("player");
            go.AddComponent<Rigidbody2D>();
            go.Circle(0.4f);
            var anim = go.Animated();
            go.AddComponent<AudioSource>();
            go.Add<FootStep>(("clipsStepHard", Clips("step_hard_1", "step_hard_2")), ("clipsStepSoft", Clips("step_soft_1", "step_soft_2")));
            var points = new Transform[3];
            for (int i = 0; i < 3; i++) points[i] = Obj("StandPoint" + (i + 1), new Vector2(i - 1, i == 1 ? 1.5f : 1), go.transform).transform;
            var player = go.Add<PlayerBehaviour>(("level", 1), ("xp", 10), ("maxHealth", 100), ("speed", 10), ("attack", 10), ("defense", 2),
                ("anim", anim), ("clipAttack", Clip("shot")), ("clipHit", Clip("player_hit")), ("clipDie", Clip("player_die")), ("standPoint", points));
            if (!stage) return player;
            go.Add<UpgradeController>(("generalChance", 20), ("shadowParticle", Particle("ShadowParticle", go.transform)), ("dragonParticle", Particle("DragonParticle", go.transform)));
            go.AddComponent<ManagerLevel>();
            go.Add<WeaponController>(("weapons", new[] { Gun() }));
            return player;
        }
    }
}
