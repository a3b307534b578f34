// Plays the engine's part on the stand-in: starts it, places a level's entities, connects the local
// client to the game rules, then runs console lines from standard input, one frame after each.
using System;
using System.IO;
using System.Linq;
using CryEngine;
using CryGameCode;

static class Program
{
    static readonly (string className, string name, Vec3 position)[] LevelEntities =
    {
        ("EventTrigger", "NorthFace_Start", new Vec3(100, 200, 80)),
        ("EventTrigger", "NorthFace_Checkpoint", new Vec3(100, 300, 50)),
        ("EventTrigger", "NorthFace_End", new Vec3(100, 400, 20)),
        ("SpawnPoint", "SpawnPoint1", new Vec3(10, 20, 30)),
        ("Entity", "Cam_Main", new Vec3(10, 17, 31))
    };

    /// <summary>The first argument names the game rules class; else the default one is used.</summary>
    static void Main(string[] args)
    {
        Host.Start(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Game"));
        Host.LoadLevel("Slopes");
        foreach (var entity in LevelEntities)
            Host.Spawn(entity.className, entity.name, entity.position);

        var types = typeof(GameRulesNativeCallbacks).Assembly.GetTypes();
        var rulesType = args.Length > 0
            ? types.First(x => x.Name == args[0])
            : types.First(x => x.GetCustomAttributes(typeof(GameRulesAttribute), false).Cast<GameRulesAttribute>().Any(a => a.Default));
        var rules = (GameRulesNativeCallbacks)Activator.CreateInstance(rulesType);

        rules.OnConnect();
        rules.OnClientConnect(1);
        rules.OnClientEnteredGame(1, Actor.LocalClient.Id, false, false);
        Show(rulesType.Name);

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Host.Execute(line);
            Host.Frame();
            Show(rulesType.Name);
        }
    }

    static void Show(string rules)
    {
        var actor = Actor.LocalClient;
        var view = Host.View();
        Console.WriteLine("[{0}] {1} at {2}, model {3}; view at {4}, field of view {5:0.#}", rules, actor.GetType().Name,
            actor.Position, actor.GetObjectFilePath() ?? "none", view.Position, MathHelpers.RadiansToDegrees(view.FieldOfView));
    }
}
