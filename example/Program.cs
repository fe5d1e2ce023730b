// The host's part: loads Home, then takes one command a line from standard input until the input ends
// or the game quits, and after each prints the scene and what happened.
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    const float Step = 0.02f;

    public static void Main(string[] args)
    {
        Scenes.Register(args.Contains("--unlock-all-level"));
        SceneManager.LoadScene("Home");
        Settle();
        Print();
        string line;
        while (!Engine.Quit && (line = Console.ReadLine()) != null)
        {
            string[] words = line.Trim().Split(' ', 2);
            string arg = words.Length > 1 ? words[1].Trim() : "";
            if (words[0] == "click")
            {
                GameObject target = GameObject.Find(arg);
                if (target == null)
                {
                    Console.WriteLine("no active object named " + arg);
                    continue;
                }
                Engine.Tap(target);
                Settle();
            }
            else if (words[0] == "key" && arg == "escape")
            {
                Engine.Press(KeyCode.Escape);
                Settle();
            }
            else if (words[0] == "wait" && float.TryParse(arg, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float seconds))
            {
                for (float t = 0; t < seconds - Step / 2; t += Step) Engine.Frame(Step);
            }
            else
            {
                Console.WriteLine("commands: click NAME | key escape | wait SECONDS");
                continue;
            }
            Print();
        }
    }

    // Two frames: one in which a tap or key acts and a load takes effect, one that starts a new scene.
    static void Settle()
    {
        Engine.Frame(Step);
        Engine.Frame(Step);
    }

    // The active scene, every active object's text, image sprite and (for trains) sprite and position,
    // then what was logged, played, shown or loaded since the last command.
    static void Print()
    {
        Console.WriteLine("scene: " + SceneManager.GetActiveScene().name);
        foreach (GameObject go in UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.gameObject))
        {
            string shown = "";
            TextMeshProUGUI tmp = go.GetComponent<TextMeshProUGUI>();
            Text text = go.GetComponent<Text>();
            Image image = go.GetComponent<Image>();
            if (tmp != null) shown += " \"" + tmp.text.Replace("\n", "\\n") + "\"";
            if (text != null) shown += " \"" + text.text + "\"";
            if (image != null && image.sprite != null) shown += " [" + image.sprite.name + "]";
            if (go.GetComponent<GameTrain>() != null)
                shown += " [" + go.GetComponentInChildren<SpriteRenderer>().sprite.name + "] at " + go.transform.position;
            Transform parent = go.transform.parent;
            if (shown != "") Console.WriteLine("  " + (parent == null ? "" : parent.name + "/") + go.name + ":" + shown);
        }
        foreach (string e in Engine.Events) Console.WriteLine("  > " + e);
        Engine.Events.Clear();
    }
}
