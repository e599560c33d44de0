/*
 * Parses the command line, registers either the game's scenes or one named sample, loads the first
 * scene and runs one frame, then reads commands from standard input line by line until input ends
 * or "quit" arrives. Run splits each command on spaces and dispatches it to the pointer, time,
 * pause, network and ad flags; any command it does not recognise prints the help text.
 */
using System;
using System.Globalization;
using UnityEngine;

// The start: loads the game's scenes (or one SDK sample scene) on the engine stand-in and runs it by typed commands.
static class Program
{
    const string Help = "commands: click <name> | touch <x> <y> | move <x> <y> | release | wait <seconds> | show | pause | resume"
        + " | offline | online | gdpr on|off | adfail on|off | expire | quit";

    static int Main(string[] args)
    {
        string sample = null;
        int width = 1080, height = 1920;
        for (int i = 0; i < args.Length; i++)
        {
            // "--screen" consumes the next argument as WxH, so "720x1280" gives width 720 and
            // height 1280; any other argument is taken as the sample name, and the last one wins.
            if (args[i] == "--screen" && i + 1 < args.Length)
            {
                var wh = args[++i].Split('x');
                width = int.Parse(wh[0]); height = int.Parse(wh[1]);
            }
            else sample = args[i];
        }
        EngineHost.Reset();
        EngineHost.SetScreen(width, height);
        // With no sample the game's scenes load; an unknown sample name prints usage and ends with
        // exit code 1.
        if (sample == null) GameScenes.Register();
        else if (!DemoScenes.Register(sample))
        {
            Console.WriteLine("usage: dotnet run --project example [mopub|consent|pay] [--screen WxH]");
            return 1;
        }
        EngineHost.LoadFirstScene();
        EngineHost.Frame();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) continue;
            // Piped commands are echoed so a transcript shows each input above its output.
            if (Console.IsInputRedirected) Console.WriteLine("> " + line);
            if (!Run(line.Split(' ', StringSplitOptions.RemoveEmptyEntries))) break;
        }
        return 0;
    }

    static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    static bool Run(string[] c)
    {
        // This is everything after the command word, joined by single spaces; gdpr and adfail
        // accept only "on" or "off".
        string arg = string.Join(" ", c, 1, c.Length - 1);
        switch (c[0])
        {
            case "quit": return false;
            case "click": if (!EngineHost.Click(arg)) Console.WriteLine("no button " + arg); break;
            // The pointer is placed before the button goes down, so the frame sees the press at
            // that position.
            case "touch" when c.Length == 3: EngineHost.SetPointer(F(c[1]), F(c[2])); EngineHost.SetButton(true); EngineHost.Frame(); break;
            case "move" when c.Length == 3: Move(F(c[1]), F(c[2])); break;
            case "release": EngineHost.SetButton(false); EngineHost.Frame(); break;
            case "wait" when c.Length == 2: EngineHost.RunSeconds(F(arg)); break;
            case "show": Console.Write(EngineHost.ScreenText()); Console.WriteLine("coins " + PlayerPrefs.GetInt("Coin")); break;
            case "pause": EngineHost.Pause(true); break;
            case "resume": EngineHost.Pause(false); break;
            case "offline": EngineHost.Reachability = NetworkReachability.NotReachable; break;
            case "online": EngineHost.Reachability = NetworkReachability.ReachableViaLocalAreaNetwork; break;
            case "gdpr" when arg == "on" || arg == "off": MoPubAndroid.GdprApplies = arg == "on"; break;
            case "adfail" when arg == "on" || arg == "off": MoPubAndroid.FailRequests = arg == "on"; break;
            case "expire": MoPubAndroid.ExpireLoadedAds(); break;
            default: Console.WriteLine(Help); break;
        }
        return true;
    }

    // A drag: the pointer travels to (x, y) in steps of at most 40 pixels, one frame each.
    static void Move(float x, float y)
    {
        var from = Input.mousePosition;
        // From (0, 0) to (100, 0) the distance is 100, and 100 / 40 = 2.5 rounds up to 3 steps, at
        // x = 33.3, 66.7 and 100; the Max keeps a zero-length move at one frame.
        int steps = Math.Max(1, (int)Math.Ceiling(Vector3.Distance(from, new Vector3(x, y, 0)) / 40f));
        for (int i = 1; i <= steps; i++)
        {
            EngineHost.SetPointer(from.x + (x - from.x) * i / steps, from.y + (y - from.y) * i / steps);
            EngineHost.Frame();
        }
    }
}
