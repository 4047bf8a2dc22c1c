using System;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Example;

/// <summary>
/// The start: registers the scenes, loads Intro, then runs one command a line from standard input
/// (see Commands) until the input ends or the scripts quit.
/// </summary>
public static class Program
{
    public static int Main()
    {
        Scenes.RegisterAll();
        SceneManager.LoadScene("Intro");
        EngineHost.Step();

        string line;
        while (!EngineHost.quitRequested && (line = Console.ReadLine()) != null)
        {
            if (line.Trim().Length == 0) continue;
            Console.WriteLine("> " + line.Trim());
            string output = Commands.Execute(line);
            if (output != null) Console.WriteLine(output);
        }
        return 0;
    }
}
