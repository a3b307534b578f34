/*
 * Checks single entities and the native actor bindings. The snowball is set up with its mesh,
 * material, scale and physics, then removed on its first collision. A spawn point moves another
 * entity onto itself. An event trigger passes enter and leave calls to its handlers. Native actor
 * calls are recorded by `NativeSide`, keyed by the actor pointer. Every world is built through
 * `Host`, and removal is seen only after a frame.
 */
using System;
using System.Collections.Generic;
using CryEngine;
using CryGameCode.Entities;
using CryGameCode.Native;
using Xunit;

namespace CryGameCode.Tests
{
    public class EntityTests : GameTest
    {
        [Fact]
        public void SnowballIsLaunchedAndRemovedByItsFirstCollision()
        {
            Host.LoadLevel("Yard");
            var ball = Host.Spawn("Snowball", "Ball", new Vec3(1, 2, 3));
            Assert.Equal("Objects/default/primitive_sphere.cgf", ball.GetObjectFilePath());
            Assert.Equal("Materials/snow", ball.Material.Path);
            // The transform's diagonal holds a uniform scale of 0.05 on each axis.
            Assert.Equal(new[] { 0.05f, 0.05f, 0.05f }, new[] { ball.Transform.M00, ball.Transform.M11, ball.Transform.M22 });
            Assert.Equal(new Vec3(1, 2, 3), ball.Position);
            Assert.Equal(PhysicalizationType.Rigid, ball.Physics.Parameters.type);
            Assert.Equal(10, ball.Physics.Parameters.mass);
            Assert.True(ball.Flags.HasFlag(EntityFlags.CastShadow));
            // 0.1 along the forward axis, on 10 kg.
            AssertNear(new Vec3(0, 0.01f, 0), ball.Physics.Velocity);

            Host.Collide(ball);
            // The collision alone does not remove the ball. It is gone from `Entity.Find` only
            // once a frame has run.
            Host.Frame();
            Assert.Null(Entity.Find("Ball"));
        }

        [Fact]
        public void SpawnPointPlacesAnEntityOnItselfAndRejectsNull()
        {
            Host.LoadLevel("Yard");
            var rotation = Quat.CreateRotationXYZ(new Vec3(0, 0, 2));
            var point = (SpawnPoint)Host.Spawn("SpawnPoint", "Point", new Vec3(4, 5, 6), rotation);
            var spectator = Host.Spawn("SpectatorPoint", "Spectator", Vec3.Zero);

            point.Spawn(spectator);
            // Both position and rotation are copied from the point onto the spawned entity.
            Assert.Equal(point.Position, spectator.Position);
            Assert.Equal(rotation, spectator.Rotation);
            // A null entity fails with `NullReferenceException` rather than an argument exception.
            Assert.Throws<NullReferenceException>(() => point.Spawn(null));
        }

        [Fact]
        public void EventTriggerPassesEnteringAndLeavingEntitiesToItsSubscribers()
        {
            Host.LoadLevel("Yard");
            var trigger = (EventTrigger)Host.Spawn("EventTrigger", "Gate", Vec3.Zero);
            var rock = Host.Spawn("Entity", "Rock", Vec3.Zero);
            var seen = new List<string>();
            // Each handler gets the trigger, the entity and the area, and writes them into one
            // list. The final assertion therefore checks both the arguments and the
            // enter-before-leave order.
            trigger.OnEnter += (areaTrigger, entity, area) => seen.Add("enter " + areaTrigger.Name + " " + entity.Name + " " + area.Id);
            trigger.OnLeave += (areaTrigger, entity, area) => seen.Add("leave " + areaTrigger.Name + " " + entity.Name + " " + area.Id);

            Host.EnterArea(trigger, rock, 7);
            Host.LeaveArea(trigger, rock, 7);
            Assert.Equal(new[] { "enter Gate Rock 7", "leave Gate Rock 7" }, seen);
        }

        [Fact]
        public void NativeActorMethodsReachTheNativeSide()
        {
            // The pointer value 42 serves only as the key under which `NativeSide` records each
            // call.
            var actor = new IntPtr(42);
            NativeActorMethods.GivePoints(actor, 5);
            NativeActorMethods.SetActorModel(actor, "Objects/Characters/Skier/Skier.cdf");
            NativeActorMethods.EndSession(actor, true);

            Assert.Equal(5, NativeSide.Points[actor]);
            Assert.Equal("Objects/Characters/Skier/Skier.cdf", NativeSide.Models[actor]);
            Assert.True(NativeSide.EndedSessions[actor]);
        }
    }
}
