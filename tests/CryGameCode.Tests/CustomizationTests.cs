/*
 * Checks the character-customization player and its camera. Each test loads a level, spawns
 * entities and connects a player through `Host`. It then feeds named input actions with
 * `Host.Input`, advances time with `Host.Frame`, and reads the camera back through `Host.View`.
 * The helpers below build a player already in the clothing state, turn a wanted turn in degrees
 * into raw mouse input, and recover yaw and pitch from the view's forward column.
 */
using System;
using CryEngine;
using CryEngine.Input;
using CryGameCode.CharacterCustomization;
using Xunit;

namespace CryGameCode.Tests
{
    public class CustomizationTests : GameTest
    {
        [Fact]
        public void MinimalPutsTheCharacterOnTheSpawnPointWithTheMainMenuView()
        {
            Host.LoadLevel("Lodge");
            var rotation = Quat.CreateRotationXYZ(new Vec3(0, 0, 1));
            var point = Host.Spawn("SpawnPoint", "Spawn", new Vec3(1, 2, 3), rotation);
            var camera = Host.Spawn("Entity", "Cam_Main", new Vec3(1, -2, 4), Quat.CreateRotationXYZ(new Vec3(0, 0, 2)));

            var player = Connect<CustomizablePlayer>(new Minimal());
            // The player stands 0.935 above the spawn point, so a point at (1, 2, 3) gives (1, 2,
            // 3.935), and it takes the point's rotation unchanged.
            Assert.Equal(point.Position + new Vec3(0, 0, 0.935f), player.Position);
            Assert.Equal(rotation, player.Rotation);
            Assert.Equal(BaseGameMode.CustomizationManager.InitParameters.CharacterDefinitionLocation, player.Model);

            // Without an orbit state, the view copies the `Cam_Main` entity's pose exactly and
            // uses a 60 degree field of view, checked to three decimals.
            var view = Host.View();
            Assert.Equal(camera.Position, view.Position);
            Assert.Equal(camera.Rotation, view.Rotation);
            Assert.Equal(60, MathHelpers.RadiansToDegrees(view.FieldOfView), 3);
        }

        [Fact]
        public void MouseOrbitsOnlyWhileRotateIsHeldAndItsMomentumDecays()
        {
            var player = OrbitingPlayer();
            // `rotate_frontend` is not held yet, so this mouse yaw leaves the view at 0.
            Host.Input(player, "rotateyaw", KeyEvent.OnPress, MouseInput(10));
            Host.Frame(0.01f);
            Assert.Equal(0, Yaw(Host.View()), 2);

            Host.Input(player, "rotate_frontend", KeyEvent.OnPress);
            Host.Input(player, "rotateyaw", KeyEvent.OnPress, MouseInput(10));
            Host.Frame(0.01f);
            // 10 degrees, then the momentum of those 10 degrees for 0.01 s, spent in that frame.
            Assert.Equal(-10.1, Yaw(Host.View()), 2);
            // A second frame with no new input adds nothing, which shows the momentum was used up
            // within the first frame.
            Host.Frame(0.01f);
            Assert.Equal(-10.1, Yaw(Host.View()), 2);

            // Once `rotate_frontend` is released, mouse input is ignored again and the yaw stays
            // where it was.
            Host.Input(player, "rotate_frontend", KeyEvent.OnRelease);
            Host.Input(player, "rotateyaw", KeyEvent.OnPress, MouseInput(10));
            Host.Frame(0.01f);
            Assert.Equal(-10.1, Yaw(Host.View()), 2);
        }

        [Fact]
        public void ControllerOrbitsAtARate()
        {
            var player = OrbitingPlayer();
            // The controller gives a rate, not a step: each 0.01 s frame adds 1.01 degrees, so two
            // frames reach 2.02. Its sign is opposite to that of mouse yaw.
            Host.Input(player, "xi_gesturex", KeyEvent.OnPress, MathHelpers.DegreesToRadians(100));
            Host.Frame(0.01f);
            Assert.Equal(1.01, Yaw(Host.View()), 2);
            Host.Frame(0.01f);
            Assert.Equal(2.02, Yaw(Host.View()), 2);
        }

        [Fact]
        public void PitchStopsAtItsLimitsAndYawWrapsToTheOppositeEnd()
        {
            var player = OrbitingPlayer();
            Host.Input(player, "rotate_frontend", KeyEvent.OnPress);
            // A zero-length frame applies the held `rotate_frontend` without moving anything.
            Host.Frame(0);

            // Each assertion comes straight after its input with no frame between, so pitch is
            // applied at once. 500 degrees clamps at -90, and -500 clamps at 20.
            Host.Input(player, "rotatepitch", KeyEvent.OnPress, MouseInput(500));
            Assert.Equal(-90, Pitch(Host.View()), 1);
            Host.Input(player, "rotatepitch", KeyEvent.OnPress, MouseInput(-500));
            Assert.Equal(20, Pitch(Host.View()), 1);

            // -181 becomes 180, not 179.
            Host.Input(player, "rotateyaw", KeyEvent.OnPress, MouseInput(181));
            // The absolute value is compared because `Atan2` can report either +180 or -180 for
            // the same direction.
            Assert.Equal(180, Math.Abs(Yaw(Host.View())), 1);
        }

        [Fact]
        public void OrbitViewSitsBehindThePlayerByZoomWithinItsLimits()
        {
            var player = OrbitingPlayer();
            var view = Host.View();
            // At the default zoom the camera sits 0.9 back along the forward axis (`Column1`) and
            // 0.4 to the side along `Column0`. `AssertNear` allows 1e-3 per component.
            AssertNear(player.Position + view.Rotation.Column1 * -0.9f + view.Rotation.Column0 * -0.4f, view.Position);
            Assert.Equal(60, MathHelpers.RadiansToDegrees(view.FieldOfView), 3);

            // Seven zoom steps reach the far limit of 2.5 back and 1.2 aside. Seven `mwheel_up`
            // steps then return it to the near limit, so extra steps past either end are clamped.
            for (var i = 0; i < 7; i++)
                Host.Input(player, "xi_zoomout", KeyEvent.OnPress);
            Host.Frame();
            view = Host.View();
            AssertNear(player.Position + view.Rotation.Column1 * -2.5f + view.Rotation.Column0 * -1.2f, view.Position);

            for (var i = 0; i < 7; i++)
                Host.Input(player, "mwheel_up", KeyEvent.OnPress);
            Host.Frame();
            view = Host.View();
            AssertNear(player.Position + view.Rotation.Column1 * -0.9f + view.Rotation.Column0 * -0.4f, view.Position);
        }

        /// <summary>
        /// The spawn point keeps its default rotation. The player's state is set after it connects,
        /// which puts the camera into the orbit mode that these tests drive.
        /// </summary>
        static CustomizablePlayer OrbitingPlayer()
        {
            Host.LoadLevel("Lodge");
            Host.Spawn("SpawnPoint", "Spawn", new Vec3(1, 2, 3));
            var player = Connect<CustomizablePlayer>(new Minimal());
            player.FrontendState = FrontendState.CustomizingClothing;
            return player;
        }

        /// <summary>The mouse input that turns the camera by these degrees.</summary>
        static float MouseInput(float degrees)
        {
            // The turn is divided by the 0.004 scale before converting to radians, so asking for
            // 10 degrees sends 2500 degrees' worth, about 43.63 radians.
            return MathHelpers.DegreesToRadians(degrees / 0.004f);
        }

        static float Yaw(ViewParams view)
        {
            var forward = view.Rotation.Column1;
            // A forward vector of (0, 1, 0) gives a yaw of 0, and (-1, 0, 0) gives `Atan2(1, 0)`,
            // which is 90 degrees.
            return MathHelpers.RadiansToDegrees((float)Math.Atan2(-forward.X, forward.Y));
        }

        static float Pitch(ViewParams view)
        {
            // The forward Z is clamped to [-1, 1] so that rounding just past 1 can't make `Asin`
            // return NaN.
            return MathHelpers.RadiansToDegrees((float)Math.Asin(Math.Max(-1, Math.Min(1, view.Rotation.Column1.Z))));
        }
    }
}
