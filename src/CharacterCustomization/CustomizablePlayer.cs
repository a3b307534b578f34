/*
 * Drives an orbit camera around a static character playing a looping animation on frontend
 * screens. Reset loads the model, physicalizes it and binds the mouse, controller and wheel
 * actions. Those handlers only accumulate yaw, pitch, momentum and a discrete zoom step.
 * UpdateView consumes that state each frame and places the view either at a fixed main-menu camera
 * entity or on an orbit whose distance and sideways offset scale with ZoomRatio. Tuning values are
 * static fields registered as console variables.
 */
using CryEngine;
using CryEngine.Input;

namespace CryGameCode.CharacterCustomization
{
    public class CustomizablePlayer : Actor
    {
        private FrontendState m_frontendState;
        /// <summary>
        /// Holds the value FrontendState had before its most recent assignment.
        /// </summary>
        private FrontendState m_lastFrontendState;

        #region variables

        private string animation = "SnowMale_Anim_SnowMale_Anim_Idle_Store_Breath";

        private float m_pitch;
        private float m_yaw;
        /// <summary>
        /// X collects pitch deltas and Y collects yaw deltas, in degrees. UpdateView keeps turning
        /// the camera by this amount while decaying it toward zero, so the orbit coasts after input
        /// stops.
        /// </summary>
        Vec2 m_orbitMomentum;

        /// <summary>
        /// Controller rotation rate in degrees per second: X for yaw, Y for pitch.
        /// </summary>
        Vec2 m_xiInput;

        /// <summary>
        /// Target zoom step from 0 (closest) to MaxZoomLevel. m_smoothZoomLevel trails it and is
        /// what ZoomRatio reads.
        /// </summary>
        int m_zoomLevel;
        float m_smoothZoomLevel;

        /// <summary>
        /// True only while rotate_frontend is held. Mouse rotation is ignored otherwise, but
        /// controller rotation is not.
        /// </summary>
        bool m_bRotating;

        #region static data

        static float MouseYawSpeedMultiplier = 0.004f;
        static float MousePitchSpeedMultiplier = 0.004f;
        static float ControllerYawSpeedMultiplier = 1.0f;
        static float ControllerPitchSpeedMultiplier = 1.0f;

        static float MinPitch = -90.0f;
        static float MaxPitch = 20.0f;

        static float OrbitMomentumLossSpeed = 100.0f;

        /// <summary>
        /// These values are negative, so the camera sits opposite Column1 of the view rotation.
        /// Zooming out moves it from 0.9 to 2.5 back.
        /// </summary>
        static float MinDistanceFromPlayer = -0.9f;
        static float MaxDistanceFromPlayer = -2.5f;

        /// <summary>
        /// Sideways shift along Column0 of the view rotation, growing from -0.4 to -1.2 as the
        /// camera zooms out.
        /// </summary>
        static float MinOffsetX = -0.4f;
        static float MaxOffsetX = -1.2f;

        static int MaxZoomLevel = 5;
        static float ZoomLevelInterpolationSpeed = 250.0f;
        #endregion
        #endregion

        static CustomizablePlayer()
        {
            CVar.RegisterFloat("cl_frontendCam_MouseYawSpeedMultiplier", ref MouseYawSpeedMultiplier);
            CVar.RegisterFloat("cl_frontendCam_MousePitchSpeedMultiplier", ref MousePitchSpeedMultiplier);
            CVar.RegisterFloat("cl_frontendCam_ControllerYawSpeedMultiplier", ref ControllerYawSpeedMultiplier);
            CVar.RegisterFloat("cl_frontendCam_ControllerPitchSpeedMultiplier", ref ControllerPitchSpeedMultiplier);

            CVar.RegisterFloat("cl_frontendCam_MinPitch", ref MinPitch);
            CVar.RegisterFloat("cl_frontendCam_MaxPitch", ref MaxPitch);

            CVar.RegisterFloat("cl_frontendCam_MinDistanceFromPlayer", ref MinDistanceFromPlayer);
            CVar.RegisterFloat("cl_frontendCam_MaxDistanceFromPlayer", ref MaxDistanceFromPlayer);

            CVar.RegisterFloat("cl_frontendCam_MinOffsetX", ref MinOffsetX);
            CVar.RegisterFloat("cl_frontendCam_MaxOffsetX", ref MaxOffsetX);

            CVar.RegisterInt("cl_frontendCam_MaxZoomLevel", ref MaxZoomLevel);
            CVar.RegisterFloat("cl_frontendCam_OrbitMomentumLossSpeed", ref OrbitMomentumLossSpeed);
            CVar.RegisterFloat("cl_frontendCam_ZoomLevelInterpolationSpeed", ref ZoomLevelInterpolationSpeed);
        }

        [EditorProperty(Type = EditorPropertyType.ModelCharacter)]
        public string Model
        {
            get { return GetObjectFilePath(); }
            // Assigning a path frees slot 0 and loads the new model through Reset.
            set { Reset(value); }
        }

        [EditorProperty]
        public string Animation
        {
            get { return animation; }
            set { animation = value; Reset(); }
        }

        protected override void OnEditorReset(bool enteringGame)
        {
            Reset();
        }

        public void Reset(string model = null)
        {
            if (model != null)
            {
                FreeSlot(0);
                LoadObject(model);
            }

            Physicalize(new PhysicalizationParams(PhysicalizationType.Static));

            PlayAnimation(Animation, AnimationFlags.Loop, 0, 0, 0.175f);

            ActionmapEvents.Add("rotateyaw", OnRotateYaw);
            ActionmapEvents.Add("rotatepitch", OnRotatePitch);

            ActionmapEvents.Add("xi_gesturex", OnXIRotateYaw);
            ActionmapEvents.Add("xi_gesturey", OnXIRotatePitch);

            ActionmapEvents.Add("mwheel_up", OnMouseWheelUp);
            ActionmapEvents.Add("mwheel_down", OnMouseWheelDown);

            // Controller zoom reuses the wheel handlers, so both step the same zoom level.
            ActionmapEvents.Add("xi_zoomin", OnMouseWheelUp);
            ActionmapEvents.Add("xi_zoomout", OnMouseWheelDown);

            ActionmapEvents.Add("rotate_frontend", OnToggleRotate);
        }

        public FrontendState FrontendState
        {
            get
            {
                return m_frontendState;
            }
            set
            {
                m_lastFrontendState = m_frontendState;
                m_frontendState = value;
            }
        }

        public string OrbitAttachment
        {
            get;
            set;
        }

        private float Pitch
        {
            get { return m_pitch; }
            set { m_pitch = MathHelpers.ClampAngle(value, MinPitch, MaxPitch); }
        }

        private float Yaw
        {
            get { return m_yaw; }
            set
            {
                // Wraps by jumping to the opposite limit instead of subtracting 360, so the
                // overshoot is dropped: 181 becomes -180 and -190 becomes 180.
                if (value < -180)
                    value = 180;
                else if (value > 180)
                    value = -180;

                m_yaw = value;
            }
        }

        public void OnRotateYaw(ActionMapEventArgs e)
        {
            if (!m_bRotating)
                return;

            // The axis value is treated as radians, then converted and scaled. For example, 0.5
            // rad is about 28.65 degrees, and times 0.004 gives about 0.115 degrees.
            float val = MathHelpers.RadiansToDegrees(e.Value) * MouseYawSpeedMultiplier;

            Yaw -= val;
            // The same delta feeds momentum, which UpdateView keeps applying and decaying, so the
            // turn continues briefly.
            m_orbitMomentum.Y += val;
        }

        public void OnRotatePitch(ActionMapEventArgs e)
        {
            if (!m_bRotating)
                return;

            float val = MathHelpers.RadiansToDegrees(e.Value) * MousePitchSpeedMultiplier;

            Pitch -= val;
            m_orbitMomentum.X += val;
        }

        public void OnXIRotateYaw(ActionMapEventArgs e)
        {
            // Stored, not applied; UpdateXICamera turns by it every frame until the next stick
            // event.
            m_xiInput.X = -MathHelpers.RadiansToDegrees(e.Value) * ControllerYawSpeedMultiplier;
        }

        public void OnXIRotatePitch(ActionMapEventArgs e)
        {
            m_xiInput.Y = MathHelpers.RadiansToDegrees(e.Value) * ControllerPitchSpeedMultiplier;
        }

        public void OnMouseWheelUp(ActionMapEventArgs e)
        {
            m_zoomLevel--;

            if (m_zoomLevel < 0)
                m_zoomLevel = 0;
        }

        public void OnMouseWheelDown(ActionMapEventArgs e)
        {
            m_zoomLevel++;

            if (m_zoomLevel > MaxZoomLevel)
                m_zoomLevel = MaxZoomLevel;
        }

        public void OnToggleRotate(ActionMapEventArgs e)
        {
            // A press starts rotation; any other key event, such as a release, stops it.
            m_bRotating = e.KeyEvent == KeyEvent.OnPress;
        }

        private void UpdateXICamera()
        {
            // Delta time turns the stored rate into this frame's angle; for example, 90 degrees
            // per second over 0.02 s is 1.8 degrees.
            float horVal = m_xiInput.X * Time.DeltaTime;

            Yaw -= horVal;
            m_orbitMomentum.Y += horVal;

            float vertVal = m_xiInput.Y * Time.DeltaTime;

            Pitch -= vertVal;
            m_orbitMomentum.X += vertVal;
        }

        protected override void UpdateView(ref ViewParams viewParams)
        {
            UpdateXICamera();

            Pitch -= m_orbitMomentum.X * Time.DeltaTime;
            Yaw -= m_orbitMomentum.Y * Time.DeltaTime;

            MathHelpers.Interpolate(ref m_smoothZoomLevel, m_zoomLevel, Time.DeltaTime * ZoomLevelInterpolationSpeed);
            MathHelpers.Interpolate(ref m_orbitMomentum, new Vec2(), Time.DeltaTime * OrbitMomentumLossSpeed);

            // Any other state leaves Position and Rotation as passed in; only the field of view is
            // set.
            switch (FrontendState)
            {
                case FrontendState.MainMenu:
                    var cam = Entity.Find("Cam_Main");

                    viewParams.Position = cam.Position;
                    viewParams.Rotation = cam.Rotation;
                    break;
                case FrontendState.CustomizingClothing:
                case FrontendState.CustomizingEquipment:
                case FrontendState.OrbitAttachment:
                    viewParams.Rotation = Quat.CreateRotationXYZ(new Vec3(MathHelpers.DegreesToRadians(Pitch), 0.0f, MathHelpers.DegreesToRadians(Yaw)));

                    // With ZoomRatio 0.4, the distance is -0.9 + (-1.6 × 0.4) = -1.54 and the
                    // offset is -0.4 + (-0.8 × 0.4) = -0.72.
                    float distFromPlayer = MinDistanceFromPlayer + (MaxDistanceFromPlayer - MinDistanceFromPlayer) * ZoomRatio;
                    viewParams.Position = Position + viewParams.Rotation.Column1 * distFromPlayer;

                    //Move target horizontally
                    float offsetX = MinOffsetX + (MaxOffsetX - MinOffsetX) * ZoomRatio;
                    viewParams.Position = viewParams.Position + viewParams.Rotation.Column0 * offsetX;
                    break;
            }

            viewParams.FieldOfView = MathHelpers.DegreesToRadians(60.0f);
        }

        public float ZoomRatio
        {
            // Ranges from 0 at the closest step to 1 at the farthest; for example, a smoothed
            // level of 2.5 out of 5 gives 0.5.
            get { return m_smoothZoomLevel / MaxZoomLevel; }
        }
    }
}
