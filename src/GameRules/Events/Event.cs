/*
 * Abstract base for level events: each reports whether it is active and where participants start,
 * accepts actors and lists them.
 */
using System.Collections.Generic;
using CryEngine;

namespace CryGameCode.GameRules.Events
{
    public abstract class Event : Entity
    {
        public abstract bool Active { get; protected set; }
        public abstract Vec3 StartPosition { get; }
        public abstract Quat StartRotation { get; }

        public abstract void Activate(ActorBase actor);
        public abstract IEnumerable<ActorBase> GetParticipatingActors();
    }
}
