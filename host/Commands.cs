using System;
using System.Globalization;
using System.Linq;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

namespace Host
{
    /// <summary>
    /// The typed commands: each line is one command, and the game's Debug output prints as it comes.
    /// </summary>
    public static class Commands
    {
        /// <summary>Runs one command; false on quit.</summary>
        public static bool Run(string line)
        {
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) return true;
            try
            {
                switch (words[0])
                {
                    case "wait": Engine.Run(Number(words[1])); break;
                    case "move": Send("Move", new Vector2(Number(words[1]), Number(words[2]))); break;
                    case "aim": Send("Aim", new Vector2(Number(words[1]), Number(words[2]))); break;
                    case "fire": Send("Fire", true); Engine.Frame(); break;
                    case "action": Send("Action", true); Engine.Frame(); Send("Action", false); break;
                    case "menu": Send("MenuOpenClose", true); Engine.Frame(); break;
                    case "mouse": Engine.Mouse(new Vector2(Number(words[1]), Number(words[2]))); Engine.Frame(); break;
                    case "click": Engine.Click(); Engine.Frame(); break;
                    case "key": Engine.Key(Enum.Parse<KeyCode>(words[1])); Engine.Frame(); break;
                    case "press": Engine.Press(Named(words[1], words.Length > 2 ? int.Parse(words[2]) : 1)); Engine.Frame(); break;
                    case "choose":
                        Engine.Choose(Named(words[1], 1).GetComponent<TMP_Dropdown>() ?? throw new InvalidOperationException($"{words[1]} is not a dropdown"), int.Parse(words[2]));
                        Engine.Frame();
                        break;
                    case "show": Show(); break;
                    case "quit": return false;
                    default: Engine.Print("Commands: wait s, move x y, aim x y, fire, action, menu, mouse x y, click, key K, press name [n], choose dropdown i, show, quit"); break;
                }
            }
            catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException || e is InvalidOperationException)
            {
                Engine.Print($"Can't {line}: {e.Message}");
            }
            return true;
        }

        static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);

        static void Send(string action, object value) => Engine.SendInput(InputManager.Instance.gameObject, action, value);

        /// <summary>The n-th active object of that name, in the order the scene made them.</summary>
        static GameObject Named(string name, int n) =>
            Object.FindObjectsOfType<Transform>().Where(t => t.name == name).Skip(n - 1).FirstOrDefault()?.gameObject
            ?? throw new InvalidOperationException($"no active object named {name}");

        /// <summary>What the screen shows: texts, bars, the selection, the sprites in view and the music.</summary>
        public static void Show()
        {
            var music = ManagerSound.Instance;
            Engine.Print($"scene {SceneManager.GetActiveScene().name}, timeScale {Time.timeScale}");
            Engine.Print($"music {Playing(music?.audioSourceMusic)}, ambience {Playing(music?.audioSourceEnviorment)}");
            Engine.Print($"selected {EventSystem.current?.currentSelectedGameObject?.name ?? "nothing"}");
            foreach (var text in Object.FindObjectsOfType<TextMeshProUGUI>().Where(t => t.enabled && t.text != ""))
                Engine.Print($"  {text.name}: {text.text.Replace("\n", " / ")}{Tint(text.color)}");
            foreach (var image in Engine.Filled()) Engine.Print($"  {image.name} fill {image.fillAmount:F2}");
            var camera = Camera.main;
            foreach (var sprite in Object.FindObjectsOfType<SpriteRenderer>().Where(s => s.enabled && s.sprite != null))
            {
                Vector3 at = sprite.transform.position;
                if (camera != null && (Mathf.Abs(at.x - camera.transform.position.x) > 9 || Mathf.Abs(at.y - camera.transform.position.y) > 5)) continue;
                Engine.Print($"  {sprite.name} at {(Vector2)at}{(sprite.flipX ? " facing left" : "")}");
            }
        }

        static string Tint(Color color) => color.Equals(Color.white) ? "" : " (" + (color.Equals(Color.red) ? "red"
            : color.Equals(Color.gray) ? "gray" : color.Equals(Color.yellow) ? "yellow" : color.ToString()) + ")";

        static string Playing(AudioSource source) => source != null && source.isPlaying ? source.clip.name : "none";
    }
}
