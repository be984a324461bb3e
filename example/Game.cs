// The engine's part in the example: takes the player's commands and runs them through the frames.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Game
{
    private const string Usage = "commands: go X Z | look X Y Z | e | f | q | wait S | click METHOD | show";
    /// <summary>
    /// Maps each method name that "click" accepts to the LevelLoader call it makes; a name not in
    /// this table falls through to the usage text.
    /// </summary>
    private static readonly Dictionary<string, Action<LevelLoader>> clicks = new Dictionary<string, Action<LevelLoader>>
    {
        ["LoadNextLevel"] = loader => loader.LoadNextLevel(),
        ["LoadNextLevelNoButton"] = loader => loader.LoadNextLevelNoButton(),
        ["ReloadLevel"] = loader => loader.ReloadLevel(),
        ["LoadWinLevel"] = loader => loader.LoadWinLevel(),
        ["LoadMainMenu"] = loader => loader.LoadMainMenu()
    };

    /// <summary>
    /// Splits the line on spaces and dispatches on the first word. Every case that acts then leaves
    /// the switch into one frame of Host.Run, while wait, show and the usage text return before
    /// that frame.
    /// </summary>
    public static void Command(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        Player player = Object.FindObjectOfType<Player>();
        switch (words.Length > 0 ? words[0] : "")
        {
            // When the numbers don't parse or no active Player exists, no later case matches and
            // the default prints the usage.
            case "go" when Numbers(words, 2, out float[] n) && player != null:
                player.transform.position = new Vector3(n[0], 0, n[1]);
                break;
            case "look" when Numbers(words, 3, out float[] n) && player != null:
                Transform eye = Object.FindObjectOfType<CameraShake>().transform;
                // Points the camera from its own position at the given point: with the eye at (25,
                // 1.6, 0), "look 35 1.6 0" sets forward to (10, 0, 0), which the setter
                // normalizes.
                eye.forward = new Vector3(n[0], n[1], n[2]) - eye.position;
                break;
            case "e":
                // The key is only queued; the frame run at the end makes Input.GetKeyDown report
                // it for that one frame.
                Host.Press(KeyCode.E);
                break;
            case "f":
                Host.Press(KeyCode.F);
                break;
            case "q":
                Host.Press(KeyCode.Q);
                break;
            case "wait" when Numbers(words, 1, out float[] n):
                // Runs whole 0.02 s frames, so "wait 1" runs 50 of them.
                Host.Run(n[0]);
                return;
            case "click" when words.Length == 2 && clicks.ContainsKey(words[1]):
                clicks[words[1]](Object.FindObjectOfType<LevelLoader>());
                break;
            case "show":
                Show();
                return;
            default:
                Console.WriteLine(Usage);
                return;
        }
        Host.Run(Time.deltaTime);
    }

    private static bool Numbers(string[] words, int count, out float[] numbers)
    {
        numbers = new float[count];
        // Requires exactly count numbers after the command word, parsed with the invariant culture
        // so "1.5" reads the same in any locale.
        if (words.Length != count + 1)
        {
            return false;
        }
        for (int i = 0; i < count; i++)
        {
            if (!float.TryParse(words[i + 1], NumberStyles.Float, CultureInfo.InvariantCulture, out numbers[i]))
            {
                return false;
            }
        }
        return true;
    }

    private static void Show()
    {
        foreach (Transform t in Object.FindObjectsOfType<Transform>())
        {
            if (t.tag != "Untagged")
            {
                Customer customer = t.GetComponent<Customer>();
                Console.WriteLine(t.gameObject.name + " " + t.position + (customer == null ? "" : " " + customer.GetCurrentState()));
            }
        }
    }
}
