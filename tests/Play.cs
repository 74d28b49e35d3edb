using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Example;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Drives the game as the start program does: a fresh start, then the player's commands.
public static class Play
{
    public static readonly string PrefsFile = Path.Combine(Path.GetTempPath(), "game-tests-playerprefs.txt");

    // A fresh start of the program: no objects, no statics, prefs from the file (kept or new).
    public static void Start(string scene, bool keepPrefs = false, int seed = 1)
    {
        Host.Reset();
        foreach (Type t in typeof(GameEngine).Assembly.GetTypes().Where(t => !t.IsGenericTypeDefinition)
            .Concat(new[] { typeof(Singleton<GPGSMgr>), typeof(Singleton<AchievementMgr>) }))
            foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Where(f => !f.IsLiteral && !f.IsInitOnly))
                f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
        Social.localUser = new LocalUser();
        UnityEngine.Random.InitState(seed);
        PlayerPrefs.FilePath = PrefsFile;
        if (!keepPrefs) File.Delete(PrefsFile);
        Host.Reset();
        Host.Echo = false;
        Scenes.Register();
        Host.Start(scene);
    }

    public static void Do(params string[] commands)
    {
        foreach (string c in commands) Program.Command(c);
    }

    public static bool Saw(string text) => Host.Events.Any(e => e.Contains(text));

    public static T Get<T>(string name) => GameObject.Find(name).GetComponent<T>();

    public static bool Active(string name) => GameObject.Find(name) != null;
}
