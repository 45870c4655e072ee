// The command reader that plays Unity's part: registers the scenes and prefabs, loads the boot scene,
// runs the frames (60 a second of game time) and carries out the player's commands. Tests drive it too.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace TinyDerby.Host
{
    public class Game
    {
        public const string BootScene = "sceneLoading";
        private readonly TextWriter _output;
        private readonly string _prefsFile;

        public Game(string prefsFile, TextWriter output)
        {
            _prefsFile = prefsFile;
            _output = output;
        }

        /// <summary>True once the game asked to quit or the player said quit.</summary>
        public bool Over { get; private set; }

        /// <summary>Registers every scene and prefab, then loads the boot scene and lets it open the main menu.</summary>
        public void Start()
        {
            Engine.Reset();
            PlayerPrefs.UseFile(_prefsFile);
            SceneManager.sceneLoaded += (scene, mode) => _output.WriteLine("scene " + scene.name);
            Scenes.RegisterAll();
            Engine.LoadSceneNow(BootScene);
            Wait(0.1f);
        }

        public void Frames(int count)
        {
            for (int i = 0; i < count && !Over; i++)
            {
                Engine.RunFrame();
                Over = Engine.QuitRequested;
            }
        }

        public void Wait(float seconds) => Frames((int)Math.Round(seconds / Time.FrameTime));

        /// <summary>Carries out one player command.</summary>
        public void Run(string command)
        {
            string[] words = command.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || Over) return;
            string name = null;
            int index = 1;
            float x = 0, y = 0, seconds = 0;
            try
            {
                if (words[0] == "tap") (name, index) = (words[1], words.Length > 2 ? int.Parse(words[2]) : 1);
                if (words[0] == "touch") (x, y) = (Number(words[1]), Number(words[2]));
                if (words[0] == "wait") seconds = Number(words[1]);
            }
            catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException)
            {
                _output.WriteLine("bad command: " + command);
                return;
            }
            switch (words[0])
            {
                case "tap":
                    Tap(name, index);
                    break;
                case "touch":
                    Input.SetTouch(x, y);
                    Frames(1);
                    break;
                case "back":
                    Input.SetKeyDown(KeyCode.Escape);
                    Frames(1);
                    break;
                case "wait":
                    Wait(seconds);
                    break;
                case "look":
                    Look();
                    break;
                case "quit":
                    Over = true;
                    break;
                default:
                    _output.WriteLine("unknown command: " + words[0]);
                    break;
            }
        }

        private static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);

        /// <summary>Taps the Nth active object of that name: its Button's onClick runs, then a frame.</summary>
        public void Tap(string name, int index = 1)
        {
            GameObject target = Objects().Where(g => g.name == name).Skip(index - 1).FirstOrDefault();
            Button button = target?.GetComponent<Button>();
            if (button == null)
            {
                _output.WriteLine("nothing to tap: " + name);
            }
            else
            {
                try { button.Tap(); }
                catch (Exception e) { UnityEngine.Debug.LogError(e.ToString()); }
            }
            Frames(1);
        }

        private static GameObject[] Objects() => UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).ToArray();

        /// <summary>The active scene, every active Text as `NAME: text`, every shown sprite as `NAME sprite x y`.</summary>
        public void Look()
        {
            _output.WriteLine("scene " + SceneManager.GetActiveScene().name);
            foreach (GameObject g in Objects())
            {
                Text text = g.GetComponent<Text>();
                if (text != null && text.enabled) _output.WriteLine($"{g.name}: {text.text}");
                Sprite sprite = g.GetComponent<Image>() is Image image && image.enabled ? image.sprite
                    : g.GetComponent<SpriteRenderer>() is SpriteRenderer renderer && renderer.enabled ? renderer.sprite : null;
                if (sprite != null)
                {
                    Vector3 p = g.transform.position;
                    _output.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0} {1} {2:F0} {3:F0}", g.name, sprite.name, p.x, p.y));
                }
            }
        }
    }
}
