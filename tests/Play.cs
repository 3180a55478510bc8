using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the example's scenes on the engine stand-in as the example does: commands typed by a
/// user, frames of 0.02 s, saved progress in memory.
/// </summary>
public static class Play
{
    static Play()
    {
        Scenes.Register();
    }

    /// <summary>
    /// Loads a scene with the given saved progress ("key=value") and an unpaid store.
    /// </summary>
    public static void Start(int scene, params string[] prefs)
    {
        PlayerPrefs.values.Clear();
        foreach (string[] p in prefs.Select(p => p.Split('=')))
            PlayerPrefs.values[p[0]] = int.Parse(p[1]);
        Store.paid = false;
        Engine.Start(scene);
        Engine.Frame();
    }

    /// <summary>
    /// Loads a level and taps to begin play, straight ahead at the top of the screen.
    /// </summary>
    public static Transform Begin(int level, params string[] prefs)
    {
        Start(level, prefs);
        Do("tap 240 799");
        return GameObject.FindWithTag("Player").transform;
    }

    public static string Do(params string[] lines)
    {
        return string.Join("\n", lines.Select(Commands.Run).Where(a => a != ""));
    }

    public static T Get<T>(string name)
    {
        return Find(name).GetComponent<T>();
    }

    /// <summary>
    /// Any object by name, prefabs under the inactive root too.
    /// </summary>
    public static GameObject Find(string name)
    {
        return Engine.objects.First(o => o.name == name);
    }

    public static string Text(string name)
    {
        return GameObject.Find(name).GetComponent<UnityEngine.UI.Text>().text;
    }

    public static string ScreenPoint(Vector3 p)
    {
        Vector3 s = Camera.main.WorldToScreenPoint(p);
        return (int)s.x + " " + (int)s.y;
    }

    public static GameObject Spawn(string prefab, Vector3 position)
    {
        return Object.Instantiate(Find(prefab), position, Quaternion.identity);
    }
}
