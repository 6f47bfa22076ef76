// What every test starts from: cleared PlayerPrefs, normal time, and a freshly loaded scene
// built by the example's own builders. The engine's state is static, so tests run one at a time.
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest
{
    protected GameTest()
    {
        PlayerPrefs.DeleteAll();
        Time.timeScale = 1;
        Engine.QuitRequested = false;
        Scenes.Register();
    }

    /// <summary>
    /// The game scene on that mission, at normal time, past the tutorial unless asked for.
    /// </summary>
    protected static void LoadGame(int mission, bool tutorial = false)
    {
        StaticData.MissionLevel = mission;
        StaticData.TutorialCompleted = !tutorial;
        Time.timeScale = 1;
        Engine.Load("game");
    }

    /// <summary>
    /// Runs the start's commands and gives the screen after the last.
    /// </summary>
    protected static string Run(params string[] commands)
    {
        string screen = null;
        foreach (var command in commands) screen = Commands.Run(command);
        return screen;
    }

    /// <summary>
    /// What the commands log to standard error.
    /// </summary>
    protected static string Logged(params string[] commands)
    {
        var log = new System.IO.StringWriter();
        var error = System.Console.Error;
        System.Console.SetError(log);
        try { Run(commands); }
        finally { System.Console.SetError(error); }
        return log.ToString();
    }

    protected static GameObject Find(string name)
    {
        return Engine.Objects.First(g => g.name == name);
    }
}
