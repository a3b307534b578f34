// Stand-in for the engine's managed library: actors, their input and their view.
using System;
using System.Collections.Generic;
using System.Linq;
using CryEngine.Input;

namespace CryEngine
{
    public abstract class ActorBase : EntityBase
    {
    }

    public class Actor : ActorBase
    {
        /// <summary>The channel of this machine's own client.</summary>
        const int LocalChannelId = 1;

        int channelId;

        public ActionMapHandler ActionmapEvents { get; } = new ActionMapHandler();

        /// <summary>Null when the channel already has an actor.</summary>
        public static T Create<T>(int channelId, string name) where T : Actor, new()
        {
            if (OnChannel(channelId) != null)
                return null;

            var actor = new T { Name = name };
            actor.channelId = channelId;
            World.Add(actor);
            actor.OnSpawn();
            return actor;
        }

        public static void Remove(int channelId)
        {
            var actor = OnChannel(channelId);
            if (actor != null)
                actor.Destroy();
        }

        public static T Get<T>(EntityId id) where T : Actor
        {
            return Entity.Get(id) as T;
        }

        public static Actor LocalClient
        {
            get { return OnChannel(LocalChannelId); }
        }

        static Actor OnChannel(int channelId)
        {
            return World.OfType<Actor>().FirstOrDefault(x => x.channelId == channelId);
        }

        protected internal virtual void UpdateView(ref ViewParams viewParams) { }

        /// <summary>Animation is the renderer's part: nothing plays here.</summary>
        public void PlayAnimation(string name, AnimationFlags flags, int slot, int layer, float blend) { }
    }

    public class ActionMapHandler
    {
        readonly Dictionary<string, List<Action<ActionMapEventArgs>>> handlers = new Dictionary<string, List<Action<ActionMapEventArgs>>>();

        /// <summary>Adding the same handler for the same action again changes nothing.</summary>
        public void Add(string action, Action<ActionMapEventArgs> handler)
        {
            List<Action<ActionMapEventArgs>> list;
            if (!handlers.TryGetValue(action, out list))
                handlers[action] = list = new List<Action<ActionMapEventArgs>>();

            if (!list.Contains(handler))
                list.Add(handler);
        }

        /// <summary>
        /// Here an action's handlers run only when Host.Input invokes them, and no key bindings are
        /// read, unlike the engine, whose input system fires actions from the keys an action map
        /// binds.
        /// </summary>
        internal void Invoke(string action, ActionMapEventArgs args)
        {
            List<Action<ActionMapEventArgs>> list;
            if (handlers.TryGetValue(action, out list))
                foreach (var handler in list.ToArray())
                    handler(args);
        }
    }

    [Flags]
    public enum AnimationFlags
    {
        Loop = 1
    }

    public struct ViewParams
    {
        public Vec3 Position;
        public Quat Rotation;
        public float FieldOfView;
    }
}

namespace CryEngine.Input
{
    public enum KeyEvent
    {
        OnPress,
        OnRelease
    }

    public class ActionMapEventArgs : EventArgs
    {
        public ActionMapEventArgs(KeyEvent keyEvent, float value)
        {
            KeyEvent = keyEvent;
            Value = value;
        }

        public KeyEvent KeyEvent { get; private set; }
        public float Value { get; private set; }
    }
}
