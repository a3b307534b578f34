using System;
using System.Collections.Generic;
using System.IO;
using CryEngine;
using CryGameCode;
using Xunit;

// The engine's world is static.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CryGameCode.Tests
{
    /// <summary>
    /// Starts the stand-in engine for each test, as the example does, and keeps its log.
    /// </summary>
    public abstract class GameTest : IDisposable
    {
        protected const string Race = "<Descent name=\"North Face\"><Entity name=\"Start\" type=\"start\"/><Entity name=\"End\" type=\"end\"/></Descent>";

        static readonly string GameFolder = Path.Combine(Path.GetTempPath(), "CryGameCode.Tests");

        readonly TextWriter output = Console.Out;
        readonly StringWriter log = new StringWriter();

        protected GameTest()
        {
            Host.Start(GameFolder);
            Console.SetOut(log);
        }

        public void Dispose()
        {
            Console.SetOut(output);
        }

        protected string Log
        {
            get { return log.ToString(); }
        }

        /// <summary>Loads a level with a start and an end trigger, and an Events.xml of these elements when any are given.</summary>
        protected static void LoadLevel(string name, params string[] events)
        {
            var folder = Path.Combine(GameFolder, "Levels", name);
            Directory.CreateDirectory(folder);
            var file = Path.Combine(folder, "Events.xml");
            if (events.Length > 0)
                File.WriteAllText(file, "<Events>" + string.Concat(events) + "</Events>");
            else
                File.Delete(file);

            Host.LoadLevel(name);
            Host.Spawn("EventTrigger", "Start", new Vec3(0, 0, 50));
            Host.Spawn("EventTrigger", "End", new Vec3(0, 90, 10));
        }

        /// <summary>Connects the local client through the game rules and enters it into the game.</summary>
        protected static T Connect<T>(GameRulesNativeCallbacks rules) where T : Actor
        {
            rules.OnConnect();
            rules.OnClientConnect(1);
            rules.OnClientEnteredGame(1, Actor.LocalClient.Id, false, false);
            return (T)Actor.LocalClient;
        }

        protected static Actor StartGame(string level, params string[] events)
        {
            LoadLevel(level, events);
            return Connect<Actor>(new SinglePlayer());
        }

        protected static KeyValuePair<string, object> Fired(string port, object value)
        {
            return new KeyValuePair<string, object>(port, value);
        }

        protected static void AssertNear(Vec3 expected, Vec3 actual)
        {
            Assert.Equal(new[] { expected.X, expected.Y, expected.Z }, new[] { actual.X, actual.Y, actual.Z }, (a, b) => Math.Abs(a - b) < 1e-3);
        }
    }
}
