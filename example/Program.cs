// The start: does the engine's part for the scripts in src/. It registers the example's scenes
// with the engine stand-in, loads the menu, and runs the commands typed on standard input, one a
// line. Saved progress is kept in the file named by the first argument (playerprefs.txt).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    public static void Main(string[] args)
    {
        Scenes.Register();
        Engine.Start(0, args.Length > 0 ? args[0] : "playerprefs.txt");
        Console.WriteLine("scene 0: the menu. Commands: click NAME, tap X Y, drag X1 Y1 X2 Y2 [SECONDS], key escape, wait SECONDS, show NAME, prefs, buttons");
        for (string line; (line = Console.ReadLine()) != null;)
        {
            string answer = Commands.Run(line);
            if (answer != "")
                Console.WriteLine(answer);
        }
    }
}

/// <summary>
/// What a player does and sees: each command runs frames of the game and answers what it shows.
/// </summary>
public static class Commands
{
    public static string Run(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        GameObject scene = Engine.objects.FirstOrDefault();
        string answer;
        try
        {
            answer = words.Length == 0 ? "" : Do(words);
        }
        catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
        {
            answer = "not understood: " + line;
        }
        if (Engine.objects.FirstOrDefault() != scene)
            answer += (answer == "" ? "" : "\n") + "scene " + Application.loadedLevel;
        return answer;
    }

    static float Number(string[] words, int i)
    {
        return float.Parse(words[i], System.Globalization.CultureInfo.InvariantCulture);
    }

    static string Do(string[] words)
    {
        switch (words[0])
        {
            case "click":
                return Click(string.Join(" ", words.Skip(1)));
            case "tap":
                Touch(Number(words, 1), Number(words, 2), Number(words, 1), Number(words, 2), 0);
                return "";
            case "drag":
                Touch(Number(words, 1), Number(words, 2), Number(words, 3), Number(words, 4), words.Length > 5 ? Number(words, 5) : 0.5f);
                return "";
            case "key":
                if (words[1] != "escape")
                    return "no key " + words[1] + "; the game reads escape";
                Input.keysDown.Add(KeyCode.Escape);
                Engine.Frame();
                return "";
            case "wait":
                Engine.Run(Number(words, 1));
                return "";
            case "show":
                return Show(string.Join(" ", words.Skip(1)));
            case "prefs":
                return string.Join("\n", PlayerPrefs.values.Select(p => p.Key + "=" + p.Value));
            case "buttons":
                return string.Join(" ", Reachable().Select(b => b.name));
            default:
                return "no command " + words[0] + "; try click, tap, drag, key, wait, show, prefs, buttons";
        }
    }

    /// <summary>
    /// One finger: down at the first point, moving to the second over the seconds given, then up.
    /// </summary>
    static void Touch(float x1, float y1, float x2, float y2, float seconds)
    {
        int frames = (int)Math.Round(seconds / Engine.step);
        for (int i = 0; i <= frames + 1; i++)
        {
            float t = frames == 0 ? 1 : Math.Min(1, (float)i / frames);
            TouchPhase phase = i == 0 ? TouchPhase.Began : i > frames ? TouchPhase.Ended : TouchPhase.Moved;
            Input.touches = new[] { new Touch { phase = phase, position = new Vector2(x1 + (x2 - x1) * t, y1 + (y2 - y1) * t) } };
            Engine.Frame();
        }
    }

    static bool TakesTaps(Transform t)
    {
        return t == null || (t.GetComponent<CanvasGroup>()?.blocksRaycasts ?? true) && TakesTaps(t.parent);
    }

    /// <summary>
    /// The buttons a click reaches now: active, interactable, under no panel that blocks taps.
    /// </summary>
    static IEnumerable<Button> Reachable()
    {
        return UnityEngine.Object.FindObjectsOfType<Button>().Where(b => b.isActiveAndEnabled && b.interactable && TakesTaps(b.transform));
    }

    static string Click(string name)
    {
        Button button = Reachable().FirstOrDefault(b => b.name == name);
        if (button == null)
            return "no button " + name + " takes a click now";
        button.onClick.Invoke();
        Engine.Frame();
        return "";
    }

    /// <summary>
    /// An object by name, or Parent/Child; an active one first, a clone under its prefab's name.
    /// </summary>
    static GameObject Find(string path)
    {
        string[] names = path.Split('/');
        GameObject go = Engine.objects.Where(o => o.name == names[0] || o.name == names[0] + "(Clone)").OrderBy(o => !o.activeInHierarchy).FirstOrDefault();
        foreach (string name in names.Skip(1))
            go = go?.transform.Find(name)?.gameObject;
        return go;
    }

    static string Show(string name)
    {
        GameObject go = Find(name);
        if (go == null)
            return "nothing named " + name;
        string s = go.name + ": " + (go.activeInHierarchy ? "active" : "inactive");
        if (go.GetComponent<Text>() is Text text)
            s += " text=\"" + text.text + "\"";
        if (go.GetComponent<Image>() is Image image)
            s += " sprite=" + image.sprite?.name + " fill=" + image.fillAmount.ToString("0.##");
        if (go.GetComponent<Graphic>() is Graphic graphic)
            s += " color=" + graphic.color + (graphic.enabled ? "" : " hidden");
        if (go.GetComponent<Button>() is Button button)
            s += " interactable=" + button.interactable;
        if (go.GetComponent<CanvasGroup>() is CanvasGroup panel)
            s += " alpha=" + panel.alpha.ToString("0.##") + " taps=" + panel.blocksRaycasts;
        if (go.GetComponent<Animation>()?.lastPlayed is string clip)
            s += " animation=" + clip;
        if (go.GetComponent<AudioSource>() is AudioSource sound)
            s += " playing=" + sound.isPlaying;
        if (go.GetComponent<Light>() is Light light)
            s += " intensity=" + light.intensity.ToString("0.##");
        if (!(go.transform is RectTransform) && Camera.main != null)
            s += " at=" + go.transform.position + " screen=" + (Vector2)Camera.main.WorldToScreenPoint(go.transform.position);
        return s;
    }
}
