// Stand-in for the engine: the host's part, with which the example and the tests play the engine
// that loads the game code.
using System;
using System.Globalization;
using System.Linq;
using CryEngine.Input;
using CryEngine.Utilities;

namespace CryEngine
{
    public static class Host
    {
        /// <summary>Binds the internal calls, registers the native cvars and sets the game folder.</summary>
        public static void Start(string gameFolder)
        {
            NativeSide.Bind();
            NativeSide.Clear();

            var skiMode = 0;
            CVar.RegisterInt("pl_skiMode", ref skiMode);

            CryPak.GameFolder = gameFolder;
            Game.IsServer = true;
        }

        /// <summary>A new, empty world; console commands and cvars stay.</summary>
        public static void LoadLevel(string name)
        {
            foreach (var entity in EntityBase.World.ToArray())
                entity.Destroy();

            EntityBase.World.Clear();
            Level.Current = new Level { Name = name };
        }

        /// <summary>Spawns a level entity by its class name, as a level file names it.</summary>
        public static Entity Spawn(string className, string name, Vec3 position, Quat? rotation = null)
        {
            var engine = typeof(Entity).Assembly;
            var type = AppDomain.CurrentDomain.GetAssemblies()
                .Where(x => x == engine || x.GetReferencedAssemblies().Any(r => r.Name == engine.GetName().Name))
                .SelectMany(x => x.GetTypes())
                .First(x => x.Name == className && typeof(Entity).IsAssignableFrom(x));

            return Entity.Spawn(name, type, position, rotation);
        }

        /// <summary>One frame: the time, OnUpdate of the entities that receive updates, then pending removals.</summary>
        public static void Frame(float deltaTime = 1 / 30f)
        {
            Time.FrameStartTime += Time.DeltaTime;
            Time.DeltaTime = deltaTime;

            foreach (var entity in EntityBase.World.Where(x => x.ReceiveUpdates).ToArray())
                entity.OnUpdate();

            foreach (var entity in EntityBase.World.Where(x => x.Removing).ToArray())
                entity.Destroy();
        }

        /// <summary>The local client's view, starting from where its actor stands.</summary>
        public static ViewParams View()
        {
            var actor = Actor.LocalClient;
            var view = new ViewParams { Position = actor.Position, Rotation = actor.Rotation };
            actor.UpdateView(ref view);
            return view;
        }

        /// <summary>Runs a registered console command with its arguments, or sets or shows a cvar.</summary>
        public static void Execute(string line)
        {
            var words = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
                return;

            Action<ConsoleCommandArgs> command;
            var cvar = CVar.Get(words[0]);
            if (ConsoleCommand.Commands.TryGetValue(words[0], out command))
                command(new ConsoleCommandArgs { Args = words.Skip(1).ToArray() });
            else if (cvar != null && words.Length > 1)
                cvar.Value = float.Parse(words[1], CultureInfo.InvariantCulture);
            else if (cvar != null)
                Debug.LogAlways("{0} = {1}", words[0], cvar.Value);
            else
                Debug.LogWarning("Unknown command or cvar: {0}", words[0]);
        }

        public static void EnterArea(Entity trigger, EntityBase entity, int areaId)
        {
            trigger.OnEnterArea(entity.Id, areaId, trigger.Id);
        }

        public static void LeaveArea(Entity trigger, EntityBase entity, int areaId)
        {
            trigger.OnLeaveArea(entity.Id, areaId, trigger.Id);
        }

        public static void Collide(Entity entity)
        {
            entity.OnCollision(new ColliderInfo(), new ColliderInfo(), entity.Position, Vec3.Zero, 0, 0);
        }

        public static void Input(Actor actor, string action, KeyEvent keyEvent, float value = 0)
        {
            actor.ActionmapEvents.Invoke(action, new ActionMapEventArgs(keyEvent, value));
        }
    }
}
