/*
 * Small rigid snow sphere rebuilt on spawn and on editor reset. It loads a primitive mesh and snow
 * material, sets its scale to 0.05, physicalizes with mass 10 and logged collisions, then gets a
 * small impulse along Column1. Its first reported collision removes it.
 */
using System;
using CryEngine;

namespace CryGameCode.Entities
{
    [Entity]
    public class Snowball : Entity
    {
        public override void OnSpawn()
        {
            Reset();
        }

        protected override void OnEditorReset(bool enteringGame)
        {
            Reset();
        }

        void Reset()
        {
            LoadObject("Objects/default/primitive_sphere.cgf");

            Material = Material.Load(@"Materials/snow");

            var rotation = Rotation;
            // Rebuilding the transform from the fixed Scale sets the size while keeping the
            // current rotation and position.
            Transform = Matrix34.Create(Scale, rotation, Position);

            var physParams = new PhysicalizationParams(PhysicalizationType.Rigid)
            {
                mass = 10.0f,
                slot = 0,
                flagsOR = PhysicalizationFlags.LogCollisions | PhysicalizationFlags.MonitorState
            };

            Physicalize(physParams);
            Flags |= EntityFlags.CastShadow;

            ViewDistanceRatio = 255;
            Physics.AddImpulse(rotation.Column1 * 0.1f);
        }

        protected override void OnCollision(ColliderInfo source, ColliderInfo target, Vec3 hitPos, Vec3 contactNormal, float penetration, float radius)
        {
            Debug.LogAlways("collision");
            Remove();
        }

        public Vec3 Scale
        {
            get { return new Vec3(0.05f, 0.05f, 0.05f); }
        }
    }
}
