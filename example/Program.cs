// The start: loads the level scene through the stand-in's Host and plays the commands typed on standard input,
// one a line, printing one status line after each. Cloud posts its play records to a local replacement backend.
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Backend;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    public static int Main(string[] args)
    {
        int dataArg = Array.IndexOf(args, "--data");
        // "--data <dir>" picks the save folder; without it "save" under the working directory is
        // used, made absolute.
        string data = Path.GetFullPath(dataArg >= 0 && dataArg + 1 < args.Length ? args[dataArg + 1] : "save");
        Directory.CreateDirectory(data);
        // Set before the scene loads, so that save data goes to this folder.
        Application.persistentDataPath = data;

        using PlayRecordBackend backend = new PlayRecordBackend();
        backend.Start();
        LevelScene.Register(backend.Url);
        Host.LoadScene(LevelScene.Name);
        // One frame is run after loading, then any fade is allowed to finish before the first
        // status is printed.
        Host.Frame();
        Settle();
        Console.WriteLine("level " + LevelScene.Name + " loaded; save in " + data);
        Console.WriteLine(Status());

        string line;
        // The loop ends at end of input or on a line reading "quit".
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                continue;
            }
            // Run returns null on success, so a status line is printed in that case instead of an
            // error.
            Console.WriteLine(Run(words) ?? Status());
        }

        // Count starts at -1, so at least one frame runs; the loop stops once the record count
        // stays the same across a frame, or after 50 rounds 100 ms apart, about 5 seconds.
        int count = -1;
        for (int i = 0; i < 50 && count != backend.Records.Count; i++)
        {
            count = backend.Records.Count;
            Host.Frame();
            Thread.Sleep(100);
        }
        Console.WriteLine("backend received " + backend.Records.Count + " play record(s):");
        foreach (string record in backend.Records)
        {
            Console.WriteLine(record);
        }
        return 0;
    }

    // Runs one command; returns an error message, or null when it ran.
    static string Run(string[] w)
    {
        float seconds = 0;
        // True only for three words whose third parses as an invariant-culture float, e.g. "hold A
        // 1.5" gives 1.5 seconds.
        bool timed = w.Length == 3 && float.TryParse(w[2], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out seconds);
        switch (w[0])
        {
            case "click" when w.Length == 2:
            case "hold" when timed:
                GameObject target = Find(w[1]);
                if (target == null)
                {
                    return "no object named " + w[1];
                }
                if (w[0] == "click")
                {
                    Host.Click(target);
                }
                else
                {
                    Host.Hold(target, seconds);
                }
                break;
            case "press" when w.Length == 2:
                GameObject pressed = Find(w[1]);
                Button button = pressed == null ? null : pressed.GetComponent<Button>();
                if (button == null)
                {
                    return "no button named " + w[1];
                }
                button.onClick.Invoke();
                break;
            case "cancel" when w.Length == 1:
                Host.Press("Cancel");
                break;
            case "key" when w.Length == 2 && w[1] == "R":
                Host.Press(KeyCode.R);
                break;
            // The parse writes seconds, so "wait 2" runs 2 seconds of game time.
            case "wait" when w.Length == 2 && float.TryParse(w[1], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out seconds):
                Host.Run(seconds);
                break;
            default:
                return "unknown command: " + string.Join(" ", w);
        }
        // Every command is followed by 0.2 s of game time and a settled fade, so the status
        // printed next shows its effect.
        Host.Run(0.2f);
        Settle();
        return null;
    }

    // Lets a scene's fade finish, as a player waits for it before playing on.
    static void Settle()
    {
        // The 300-frame limit keeps a fade that never ends from hanging the program.
        for (int i = 0; i < 300 && goToScene.instance != null && goToScene.instance.isAnimating; i++)
        {
            Host.Frame();
        }
    }

    static GameObject Find(string name)
    {
        // Takes the first Transform with the name in FindObjectsOfType order, so a name used twice
        // finds only one object.
        Transform t = UnityEngine.Object.FindObjectsOfType(typeof(Transform)).Cast<Transform>().FirstOrDefault(x => x.name == name);
        return t == null ? null : t.gameObject;
    }

    static string Status()
    {
        // No LevelSettings means the level is not loaded, so only the scene name is reported.
        if (LevelSettings.instance == null)
        {
            return "scene " + SceneManager.GetActiveScene().name;
        }
        string id = LevelSettings.instance.getId();
        bool won = Victory.instance != null && Victory.instance.hasWon;
        int stars = new[] { Victory.instance.star1, Victory.instance.star2, Victory.instance.star3 }.Count(s => s.color.a > 0.5f);
        saveData slot = GameData.instance.save.slot;
        return "moves " + functions.instance.text.text
            + " | " + (Pause.instance.isPaused ? "paused" : "playing")
            + " | " + (won ? "won, rank " + GameData.instance.levelRank(id) + ", stars " + stars : GameOver.instance.panel.activeSelf ? "game over" : "not won")
            + " | power points " + slot.powerpoints + ", power-ups " + slot.powerups
            + " | cleared " + (GameData.instance.isLevelCleared(id) ? "yes" : "no")
            + " | scene " + SceneManager.GetActiveScene().name;
    }
}
