/*
 * Parses the command-line flags into scene options, loads the scene, then reads commands from
 * standard input. Each non-blank command is echoed with "> " before its output. Both "quit" and
 * the end of input run Host.Quit, which saves the player prefs, then return 0. An unknown flag
 * prints the usage and returns 2 without loading anything.
 */
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

/// <summary>
/// Starts the game as Unity would: loads the scene built in GameScene, then runs frames for the
/// commands typed on standard input, one a line, each echoed before what it caused.
/// </summary>
public static class Program
{
    public static int Main(string[] i_sArgs)
    {
        GameScene.Options tOptions = new GameScene.Options();
        for (int i = 0; i < i_sArgs.Length; i++)
        {
            switch (i_sArgs[i])
            {
                // Flags that take a value read the next argument by advancing i.
                case "--data": tOptions.DataFolder = i_sArgs[++i]; break;
                case "--debug-build": tOptions.DebugBuild = true; break;
                case "--lobby": tOptions.Lobby = true; break;
                case "--seed": tOptions.Seed = int.Parse(i_sArgs[++i]); break;
                case "--settings-url": tOptions.SettingsUrl = i_sArgs[++i]; break;
                case "--screen":
                    // "800x600" splits at the x into Width 800 and Height 600.
                    string[] sSize = i_sArgs[++i].Split('x');
                    tOptions.Width = int.Parse(sSize[0]);
                    tOptions.Height = int.Parse(sSize[1]);
                    break;
                default:
                    Console.Error.WriteLine("usage: Example [--data DIR] [--debug-build] [--screen WxH] [--seed N] [--settings-url URL] [--lobby]");
                    return 2;
            }
        }

        GameScene.Load(tOptions);

        string sLine;
        while ((sLine = Console.ReadLine()) != null)
        {
            // Empty entries are dropped, so "  tap   left " becomes tap and left; blank lines are
            // skipped without an echo.
            string[] sWords = sLine.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (sWords.Length == 0) continue;
            Console.WriteLine("> " + sLine.Trim());
            switch (sWords[0])
            {
                // The invariant culture makes "0.5" parse the same on every locale.
                case "wait": Host.Wait(float.Parse(sWords[1], CultureInfo.InvariantCulture)); break;
                // Any second word other than "left" taps the right half.
                case "tap": Host.Tap(sWords.Length < 2 || sWords[1] != "left"); break;
                case "click":
                    if (!Host.Click(sWords[1], sWords.Length < 3 || sWords[2] != "left")) Console.WriteLine("no button " + sWords[1] + " is shown");
                    break;
                case "drag": Host.Drag(float.Parse(sWords[1], CultureInfo.InvariantCulture)); break;
                case "pause": Host.Pause(); break;
                case "resume": Host.Resume(); break;
                case "show": Console.WriteLine(Host.Show()); break;
                // The remaining words are rejoined with single spaces, so a name like "Main
                // Camera" still matches.
                case "inspect": Console.WriteLine(Host.Inspect(string.Join(" ", sWords, 1, sWords.Length - 1))); break;
                case "screen": Host.Resize(int.Parse(sWords[1].Split('x')[0]), int.Parse(sWords[1].Split('x')[1])); break;
                case "quit":
                    Host.Quit();
                    return 0;
                default: Console.WriteLine("commands: wait S, tap left|right, click NAME [left|right], drag DX, pause, resume, screen WxH, show, inspect NAME, quit"); break;
            }
        }
        Host.Quit();
        return 0;
    }
}
