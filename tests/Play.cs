// Loads scenes as the example builds them and drives them as the host does: frames, taps, keys.
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Play
{
    public const float Step = 0.02f;

    // A fresh run that starts in the given scene, on the device that `setup` sets.
    public static void Load(string scene, bool unlockAll = false, Action setup = null)
    {
        Engine.Reset();
        Scenes.Register(unlockAll);
        setup?.Invoke();
        Go(scene);
    }

    // Loads a scene within the same run, as a scene's own button would.
    public static void Go(string scene)
    {
        SceneManager.LoadScene(scene);
        Frames(2);
    }

    public static void Frames(int count)
    {
        for (int i = 0; i < count; i++) Engine.Frame(Step);
        Assert.DoesNotContain(Engine.Events, e => e.StartsWith("exception"));
    }

    public static void Seconds(float seconds) { Frames((int)Math.Round(seconds / Step)); }

    public static void Click(string name)
    {
        GameObject target = GameObject.Find(name);
        Assert.True(target, name + " is not active");
        Engine.Tap(target);
        Frames(1);
    }

    public static void Escape()
    {
        Engine.Press(KeyCode.Escape);
        Frames(1);
    }

    public static string Scene() { return SceneManager.GetActiveScene().name; }

    public static GameTrainManager Game { get { return GameTrainManager.instance; } }

    public static string Text(string name) { return GameObject.Find(name).GetComponentInChildren<TextMeshProUGUI>().text; }

    public static string Sprite(string name) { return GameObject.Find(name).GetComponent<UnityEngine.UI.Image>().sprite.name; }

    public static bool Shown(string name) { return GameObject.Find(name); }

    public static int Saved(string key) { return ZPlayerPrefs.GetInt(key); }

    // Sets the switch for each train as it nears it: to its own colour's station, or to the other one
    // for the first `wrong` trains. Runs until `until` holds (by default, till the result panel shows);
    // gives the last HUD train count.
    public static string Route(int wrong = 0, Func<bool> until = null)
    {
        until = until ?? (() => Shown("PANEL_Result"));
        var wantsBend = new Dictionary<GameTrain, bool>();
        string hud = null;
        for (float t = 0; !until(); t += Step)
        {
            Assert.True(t < 120, "the run did not end");
            GameTrain next = null;
            foreach (GameTrain train in UnityEngine.Object.FindObjectsOfType<GameTrain>())
            {
                Vector3 p = train.transform.position;
                if (Math.Abs(p.x) < 0.01f && p.y < -0.5f && (next == null || p.y > next.transform.position.y)) next = train;
            }
            if (next != null)
            {
                if (!wantsBend.ContainsKey(next)) wantsBend[next] = (next.trainIndex == 1) != (wrong-- > 0);
                if (wantsBend[next] != Shown("Rel_Belok")) Engine.Tap(GameObject.Find("Rel_Switch"));
            }
            hud = Text("PANEL_JumlahKereta");
            Frames(1);
        }
        return hud;
    }
}
