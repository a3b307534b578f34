/*
 * Race-style event run between a start and an end EventTrigger named in XML. OnPostSpawn resolves
 * both triggers and hooks OnEnd to the end trigger's OnEnter. Activate places an actor at the
 * start, records the start time, shows the race HUD and sets Active. OnUpdate then keeps the
 * objective marker on the end trigger. When the local client enters the end area, OnEnd hides the
 * HUD and marker, reports completion and stops updates.
 */
namespace CryGameCode.GameRules.Events
{
    using CryEngine;
    using Native;
    using System.Collections.Generic;
    using System.Xml.Linq;
    using System.Linq;
    using Entities;

    public class Descent : Event
    {
        public override bool Active { get; protected set; }
        public EventTrigger StartTrigger { get; set; }
        public EventTrigger EndTrigger { get; set; }

        private float m_startTime;

        public List<ActorBase> m_actors = new List<ActorBase>();

        /// <summary>
        /// Both start properties read StartTrigger directly, so it must already be resolved.
        /// </summary>
        public override Vec3 StartPosition { get { return StartTrigger.Position; } }
        public override Quat StartRotation { get { return StartTrigger.Rotation; } }
  
        public override void OnPostSpawn(params object[] args)
        {
            // The first argument must be an XElement. Each child Entity element needs name and
            // type attributes matching an existing entity, or it is skipped. A later element of
            // the same type overwrites an earlier one.
            var root = args.First() as XElement;

            foreach (var entity in root.Elements("Entity"))
            {
                var name = entity.Attribute("name");
                if (name == null)
                    continue;

                var type = entity.Attribute("type");
                if (type == null)
                    continue;

                var ent = Find(name.Value);
                if (ent == null)
                    continue;

                switch (type.Value)
                {
                    // Checkpoints are accepted but not stored.
                    case "checkpoint":
                        break;
                    case "start":
                        var start = ent as EventTrigger;
                        // A start entity that is not an EventTrigger is skipped and leaves
                        // StartTrigger unchanged.
                        if (start == null)
                            continue;

                        StartTrigger = start;
                        break;
                    case "end":
                        var end = ent as EventTrigger;
                        if (end != null)
                            EndTrigger = end;
                        break;
                    default:
                        continue;
                }
            }

            // OnEnd is hooked only when both triggers were found. Otherwise the event logs and is removed.
            if (StartTrigger != null && EndTrigger != null)
                EndTrigger.OnEnter += OnEnd;
            else
            {
                Debug.LogAlways("Event {0} of type {1} was created without valid start and end triggers, removing..", Name, GetType().Name);
                Remove();
            }
        }

        protected override bool OnRemove()
        {
            // Unhooking stops the end trigger from calling OnEnd after this event is removed.
            if (EndTrigger != null)
                EndTrigger.OnEnter -= OnEnd;

            return true;
        }

        public override void OnUpdate()
        {
            if (!Active)
                return;

            NativeGameRulesMethods.ShowObjectiveMarker(true, EndTrigger.Position);
        }

        /// <summary>
        /// Does nothing without both triggers: a queued start can reach the event before its removal
        /// takes effect. ReceiveUpdates makes OnUpdate refresh the objective marker every frame.
        /// </summary>
        public override void Activate(ActorBase actor)
        {
            if (StartTrigger == null || EndTrigger == null)
                return;

            actor.Position = StartTrigger.Position;
            actor.Rotation = StartTrigger.Rotation;
            m_actors.Add(actor);
            ReceiveUpdates = true;

            m_startTime = Time.FrameStartTime;
            NativeGameRulesMethods.ToggleRaceHUD(true);
            Active = true;
        }

        public override IEnumerable<ActorBase> GetParticipatingActors()
        {
            return m_actors;
        }

        public void OnEnd(Entity areaTrigger, EntityBase entity, Area area)
        {
            // Only the local client's arrival ends the race; other entities, or any entry while
            // inactive, are ignored.
            if (!Active || entity != Actor.LocalClient)
                return;

            NativeGameRulesMethods.ToggleRaceHUD(false);
            NativeGameRulesMethods.ShowObjectiveMarker(false, Vec3.Zero);
            NativeGameRulesMethods.OnEndEvent(true);

            Active = false;
            ReceiveUpdates = false;

            // Only the local client leaves the participant list; other actors added through
            // Activate stay.
            m_actors.Remove(entity as ActorBase);
        }
    }
}
