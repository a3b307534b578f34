// Stand-in for the engine's managed library: game state, cvars, console commands, log, time,
// level, attributes and character customisation.
using System;
using System.Collections.Generic;

namespace CryEngine
{
    public static class Game
    {
        public static bool IsServer { get; set; }
    }

    /// <summary>A console variable. It keeps its own value: the field it was registered from is not written.</summary>
    public class CVar
    {
        static readonly Dictionary<string, CVar> cvars = new Dictionary<string, CVar>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Int and float cvars alike keep one float here, unlike the engine's typed cvars; IVal
        /// truncates it toward zero, so pl_skiMode set to 1.9 through Host.Execute reads as 1, and
        /// -1.9 reads as -1.
        /// </summary>
        internal float Value { get; set; }

        public int IVal
        {
            get { return (int)Value; }
        }

        public static CVar Get(string name)
        {
            CVar cvar;
            cvars.TryGetValue(name, out cvar);
            return cvar;
        }

        public static void RegisterFloat(string name, ref float value)
        {
            cvars[name] = new CVar { Value = value };
        }

        public static void RegisterInt(string name, ref int value)
        {
            cvars[name] = new CVar { Value = value };
        }
    }

    public class ConsoleCommandArgs
    {
        public string[] Args { get; internal set; }
    }

    public static class ConsoleCommand
    {
        internal static readonly Dictionary<string, Action<ConsoleCommandArgs>> Commands = new Dictionary<string, Action<ConsoleCommandArgs>>(StringComparer.OrdinalIgnoreCase);

        public static void Register(string name, Action<ConsoleCommandArgs> handler)
        {
            if (Commands.ContainsKey(name))
                Debug.LogWarning("Console command {0} is already registered", name);
            else
                Commands.Add(name, handler);
        }

        public static void Unregister(string name)
        {
            Commands.Remove(name);
        }
    }

    public enum LogType
    {
        Message
    }

    /// <summary>The log: lines on standard output.</summary>
    public static class Debug
    {
        public static void LogAlways(string format, params object[] args)
        {
            Console.WriteLine(format, args);
        }

        public static void Log(string text, LogType type)
        {
            Console.WriteLine(text);
        }

        public static void LogWarning(string format, params object[] args)
        {
            Console.WriteLine("[Warning] " + format, args);
        }
    }

    public static class Time
    {
        public static float DeltaTime { get; internal set; }
        /// <summary>
        /// Here FrameStartTime is the sum of the DeltaTime of earlier frames, starting at zero, not
        /// a reading of the engine's timer: the first Host.Frame leaves it at 0, the second makes
        /// it 1/30.
        /// </summary>
        public static float FrameStartTime { get; internal set; }
    }

    public class Level
    {
        public string Name { get; internal set; }

        /// <summary>Null while no level is loaded.</summary>
        public static Level Current { get; internal set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class EntityAttribute : Attribute
    {
        public string EditorHelper { get; set; }
        public string Category { get; set; }
        public string Icon { get; set; }
    }

    public enum EditorPropertyType
    {
        Default,
        ModelCharacter
    }

    [AttributeUsage(AttributeTargets.Property)]
    public sealed class EditorPropertyAttribute : Attribute
    {
        public EditorPropertyType Type { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class GameRulesAttribute : Attribute
    {
        public bool Default { get; set; }
    }
}

namespace CryEngine.Utilities
{
    public static class CryPak
    {
        public static string GameFolder { get; internal set; }
    }
}

namespace CryEngine.Extensions
{
    public static class TypeExtensions
    {
        /// <summary>True when the type derives from T, and is not T itself.</summary>
        public static bool Implements<T>(this Type type)
        {
            return type != typeof(T) && typeof(T).IsAssignableFrom(type);
        }
    }
}

namespace CryEngine.CharacterCustomization
{
    public class CustomizationInitializationParameters
    {
        public string CharacterDefinitionLocation { get; set; }

        public static CustomizationInitializationParameters GetDefault()
        {
            return new CustomizationInitializationParameters { CharacterDefinitionLocation = "Objects/Characters/Player/Player.cdf" };
        }
    }

    public class CustomizationManager
    {
        public CustomizationManager(CustomizationInitializationParameters initParameters)
        {
            InitParameters = initParameters;
        }

        public CustomizationInitializationParameters InitParameters { get; private set; }
    }
}
