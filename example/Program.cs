// The start: builds the game's assets and scenes, boots the first scene and runs the player loop on
// commands typed one a line (wait, click, enter, exit, set, move, show).
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Commands
{
    public static void Main(string[] args)
    {
        // A fixed seed of 1 makes the random values repeat from run to run. Build must come before
        // Boot, since Boot loads the scenes Build registers.
        UnityEngine.Random.InitState(1);
        Game.Build();
        Host.Boot(args.Length > 0 ? args[0] : "Boot");
        string line;
        // The loop ends when the game quits or the input runs out.
        while (!Host.quit && (line = Console.ReadLine()) != null)
            Do(line, Console.Out);
        if (Host.quit) Console.WriteLine("The game quit.");
    }

    /// <summary>The active object of that name in the loaded scenes, or null.</summary>
    public static GameObject Find(string name) => Enumerable.Range(0, SceneManager.sceneCount)
        .SelectMany(i => SceneManager.GetSceneAt(i).GetRootGameObjects()).SelectMany(Tree)
        .FirstOrDefault(g => g.activeInHierarchy && g.name == name);

    /// <summary>
    /// Pre-order: the object itself, then each child's subtree in child order.
    /// </summary>
    static System.Collections.Generic.IEnumerable<GameObject> Tree(GameObject g) =>
        new[] { g }.Concat(Enumerable.Range(0, g.transform.childCount).SelectMany(i => Tree(g.transform.GetChild(i).gameObject)));

    public static void Do(string line, TextWriter output)
    {
        // Blank lines and lines starting with '#' do nothing. F throws FormatException on text
        // that isn't a number.
        string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0 || w[0].StartsWith("#")) return;
        float F(int i) => float.Parse(w[i], CultureInfo.InvariantCulture);
        // The target is looked up for any command with a second word, even those that ignore it.
        GameObject target = w.Length > 1 ? Find(w[1]) : null;
        switch (w[0])
        {
            case "wait" when w.Length == 2: Host.Run(F(1)); return;
            case "show": output.Write(Show()); return;
            case "move" when w.Length == 3:
                // Only root objects are searched for a PlayerControl; the values are passed to
                // Move as its input vector, e.g. "move 1 0".
                var control = Enumerable.Range(0, SceneManager.sceneCount).SelectMany(i => SceneManager.GetSceneAt(i).GetRootGameObjects())
                    .Select(g => g.GetComponent<PlayerControl>()).FirstOrDefault(c => c != null);
                if (control == null) output.WriteLine("No player to move.");
                else control.Move(new InputAction.CallbackContext(new Vector2(F(1), F(2))));
                return;
        }
        // set needs exactly three words and click, enter or exit must not have three, so "set
        // BGMSlider" and "click X 1" are both rejected.
        if (target == null || (w[0] == "set") != (w.Length == 3) || !"click enter exit set".Split(' ').Contains(w[0]))
        {
            // A missing object is reported by name; anything else is reported as an unknown
            // command.
            output.WriteLine(target == null && w.Length > 1 ? $"No active object named {w[1]}." : $"Unknown command: {line.Trim()}");
            return;
        }
        if (w[0] == "click") Host.Click(target);
        else if (w[0] == "enter") Host.Enter(target);
        else if (w[0] == "exit") Host.Exit(target);
        else if (target.GetComponent<Slider>() is Slider slider) slider.value = F(2);
        else if (target.GetComponent<TMP_Dropdown>() is TMP_Dropdown dropdown) dropdown.value = (int)F(2);
        else output.WriteLine($"{w[1]} has no slider or dropdown.");
    }

    /// <summary>Each loaded scene and the time scale, then its active objects and what they show.</summary>
    public static string Show()
    {
        var text = new StringBuilder();
        for (int i = 0; i < SceneManager.sceneCount; i++)
        {
            Scene scene = SceneManager.GetSceneAt(i);
            // The active scene is marked, and the time scale shows whether the game is paused.
            text.AppendLine($"scene {scene.name}{(scene == SceneManager.GetActiveScene() ? " (active)" : "")}, time scale {Time.timeScale}");
            foreach (var root in scene.GetRootGameObjects()) Describe(root, 1, text);
        }
        return text.ToString();
    }

    static void Describe(GameObject g, int depth, StringBuilder text)
    {
        // Returning here also hides the whole subtree of an inactive object.
        if (!g.activeSelf) return;
        // Two spaces per level; roots are at depth 1.
        text.Append(new string(' ', depth * 2)).Append(g.name).Append(' ').Append(g.transform.position);
        if (g.transform.localScale != Vector3.one) text.Append($" scale {g.transform.localScale}");
        foreach (var c in g.GetComponents<Component>())
        {
            switch (c)
            {
                // Newlines are escaped so each object stays on one output line.
                case TextMeshProUGUI t: text.Append($" text \"{t.text.Replace("\n", "\\n")}\""); break;
                case Image img:
                    text.Append($" image fill {img.fillAmount:0.00}");
                    if (img.sprite != null) text.Append($" sprite {img.sprite.name}");
                    // The color is printed only when red or alpha differs from 1.
                    if (img.color.r != 1 || img.color.a != 1) text.Append($" color {img.color}");
                    break;
                case Slider s: text.Append($" slider {s.value:0.00}"); break;
                case TMP_Dropdown d: text.Append($" dropdown {d.value}"); break;
                // isRun is checked first; a bool that was never set reads false.
                case Animator an: text.Append(an.GetBool("isRun") ? " running" : an.GetBool("isIdle") ? " idle" : ""); break;
                case AudioSource a: text.Append($" sound {(a.clip != null ? a.clip.name : "none")} volume {a.volume:0.00}{(a.isPlaying ? " playing" : "")}"); break;
            }
        }
        text.AppendLine();
        for (int i = 0; i < g.transform.childCount; i++) Describe(g.transform.GetChild(i).gameObject, depth + 1, text);
    }
}
