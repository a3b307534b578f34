// Stand-in for the engine's managed library: the world of entities, kept in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace CryEngine
{
    public struct EntityId
    {
        internal uint Value;
    }

    [Flags]
    public enum EntityFlags
    {
        Unremovable = 1,
        CastShadow = 2
    }

    public abstract class CryScriptInstance
    {
        public event Action<CryScriptInstance> OnDestroyed;

        internal void RaiseDestroyed()
        {
            if (OnDestroyed != null)
                OnDestroyed(this);
        }
    }

    public abstract class EntityBase : CryScriptInstance
    {
        internal static readonly List<EntityBase> World = new List<EntityBase>();
        static uint lastId;

        Matrix34 transform;
        string objectPath;

        protected EntityBase()
        {
            Id = new EntityId { Value = ++lastId };
            Rotation = Quat.Identity;
        }

        public EntityId Id { get; private set; }
        public string Name { get; internal set; }
        public Vec3 Position { get; set; }
        public Quat Rotation { get; set; }
        public Material Material { get; set; }
        public EntityFlags Flags { get; set; }
        public int ViewDistanceRatio { get; set; }
        public bool ReceiveUpdates { get; set; }
        public PhysicalEntity Physics { get; private set; }
        internal bool Removing { get; private set; }

        /// <summary>Setting it moves the entity to the matrix's translation.</summary>
        public Matrix34 Transform
        {
            get { return transform; }
            set
            {
                transform = value;
                Position = value.Translation;
            }
        }

        /// <summary>Loads the object into slot 0.</summary>
        public void LoadObject(string path)
        {
            // Only the path is kept here and no geometry is read, while the engine loads the model
            // file; GetObjectFilePath hands the path back and FreeSlot(0) clears it.
            objectPath = path;
        }

        public void FreeSlot(int slot)
        {
            // Slots other than 0 are ignored here, since one object path is kept, whereas engine
            // entities can hold an object in each of several slots.
            if (slot == 0)
                objectPath = null;
        }

        public string GetObjectFilePath()
        {
            return objectPath;
        }

        /// <summary>
        /// The physical entity here only holds the parameters and a velocity, and nothing steps it,
        /// so Host.Frame never moves the entity, unlike the engine's physics.
        /// </summary>
        public void Physicalize(PhysicalizationParams parameters)
        {
            Physics = new PhysicalEntity(parameters);
        }

        /// <summary>Marks the entity: the next frame takes it out of the world.</summary>
        public void Remove()
        {
            Removing = true;
        }

        /// <summary>Takes the entity out of the world unless OnRemove refuses.</summary>
        internal void Destroy()
        {
            Removing = false;
            if (!OnRemove())
                return;

            World.Remove(this);
            RaiseDestroyed();
        }

        public virtual void OnSpawn() { }

        protected internal virtual void OnEditorReset(bool enteringGame) { }

        public virtual void OnUpdate() { }

        protected internal virtual bool OnRemove()
        {
            return true;
        }
    }

    public class Entity : EntityBase
    {
        public virtual void OnPostSpawn(params object[] args) { }

        protected virtual void OnPropertyChanged(MemberInfo memberInfo, EditorPropertyType propertyType, object newValue) { }

        protected internal virtual void OnEnterArea(EntityId entityId, int areaId, EntityId areaEntityId) { }

        protected internal virtual void OnLeaveArea(EntityId entityId, int areaId, EntityId areaEntityId) { }

        protected internal virtual void OnCollision(ColliderInfo source, ColliderInfo target, Vec3 hitPos, Vec3 contactNormal, float penetration, float radius) { }

        public static Entity Find(string name)
        {
            return World.OfType<Entity>().FirstOrDefault(x => x.Name == name);
        }

        public static IEnumerable<T> GetByClass<T>() where T : Entity
        {
            return World.OfType<T>().ToArray();
        }

        /// <summary>Any entity of the world, actors too.</summary>
        public static EntityBase Get(EntityId id)
        {
            return World.FirstOrDefault(x => x.Id.Value == id.Value);
        }

        /// <summary>Creates the entity, puts it in the world, then calls OnSpawn and OnPostSpawn.</summary>
        public static Entity Spawn(string name, Type type, Vec3? position = null, Quat? rotation = null, Vec3? scale = null, bool autoInit = true, EntityFlags flags = 0, params object[] args)
        {
            // scale and autoInit are ignored here, though the engine uses both; the entity always
            // gets OnSpawn and then OnPostSpawn at once.
            var entity = (Entity)Activator.CreateInstance(type, true);
            entity.Name = name;
            entity.Position = position ?? Vec3.Zero;
            entity.Rotation = rotation ?? Quat.Identity;
            entity.Flags = flags;

            World.Add(entity);
            entity.OnSpawn();
            entity.OnPostSpawn(args);
            return entity;
        }
    }

    public enum PhysicalizationType
    {
        Static,
        Rigid
    }

    [Flags]
    public enum PhysicalizationFlags
    {
        LogCollisions = 1,
        MonitorState = 2
    }

    public struct PhysicalizationParams
    {
        public PhysicalizationType type;
        public float mass;
        public int slot;
        public PhysicalizationFlags flagsOR;

        public PhysicalizationParams(PhysicalizationType type) : this()
        {
            this.type = type;
        }
    }

    public class PhysicalEntity
    {
        internal PhysicalEntity(PhysicalizationParams parameters)
        {
            Parameters = parameters;
        }

        public PhysicalizationParams Parameters { get; private set; }
        public Vec3 Velocity { get; private set; }

        /// <summary>Changes the velocity by impulse / mass; a body without mass doesn't move.</summary>
        public void AddImpulse(Vec3 impulse)
        {
            if (Parameters.mass > 0)
                Velocity += impulse * (1 / Parameters.mass);
        }
    }

    public struct ColliderInfo
    {
    }

    /// <summary>A material by its path; no material file is read.</summary>
    public class Material
    {
        public string Path { get; private set; }

        public static Material Load(string path)
        {
            return new Material { Path = path };
        }
    }

    public class Area
    {
        public int Id { get; private set; }

        public static Area GetArea(int id)
        {
            return new Area { Id = id };
        }
    }
}
