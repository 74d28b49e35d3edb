// The start program: does the host's part of the engine (scenes, frames, input) and reads the
// player's commands from standard input, one a line. See README.md.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            Scenes.Register();
            Host.Start(args.Length > 0 ? args[0] : Host.SceneAt(0));
            string line;
            while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
            {
                if (line.Trim().Length > 0) Command(line.Trim());
            }
            // Unity writes the prefs when the application quits.
            PlayerPrefs.Save();
        }

        public static void Command(string line)
        {
            string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            switch (w[0])
            {
                case "wait": Host.Run(float.Parse(w[1])); return;
                case "touch": Input.SetTouch(float.Parse(w[1]), float.Parse(w[2]), TouchPhase.Began); break;
                case "move": Input.SetTouch(float.Parse(w[1]), float.Parse(w[2]), TouchPhase.Moved); break;
                case "release": Input.SetTouch(Input.touchCount > 0 ? Input.GetTouch(0).position.x : 0, Input.touchCount > 0 ? Input.GetTouch(0).position.y : 0, TouchPhase.Ended); break;
                case "click": Input.Click(); break;
                case "key": Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), w[1])); break;
                case "press": Press(string.Join(" ", w.Skip(1))); break;
                case "show": Host.Show(w.Length > 1 ? string.Join(" ", w.Skip(1)) : null); return;
                default: Console.WriteLine("unknown command: " + line); return;
            }
            Host.Frame();
        }

        // A tap on the named active button: runs what the scene wired to its onClick.
        static void Press(string name)
        {
            Button button = GameObject.Find(name)?.GetComponent<Button>();
            if (button == null) { Console.WriteLine("no active button named " + name); return; }
            try { button.onClick.Invoke(); }
            catch (Exception e) { Host.Log($"exception in {name}: {e.Message}"); }
        }
    }
}
