// Stand-in for the engine's managed library: the vector maths that the game code calls.
using System;

namespace CryEngine
{
    public struct Vec2
    {
        public float X, Y;
    }

    public struct Vec3
    {
        public float X, Y, Z;

        public Vec3(float x, float y, float z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public static readonly Vec3 Zero = new Vec3();

        public static Vec3 operator +(Vec3 a, Vec3 b) => new Vec3(a.X + b.X, a.Y + b.Y, a.Z + b.Z);

        public static Vec3 operator *(Vec3 v, float f) => new Vec3(v.X * f, v.Y * f, v.Z * f);

        public override string ToString() => string.Format("({0:0.###}, {1:0.###}, {2:0.###})", X, Y, Z);
    }

    public struct Quat
    {
        float w, x, y, z;

        Quat(float w, float x, float y, float z)
        {
            this.w = w;
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static readonly Quat Identity = new Quat(1, 0, 0, 0);

        /// <summary>Rotates about X, then Y, then Z, by the given radians.</summary>
        public static Quat CreateRotationXYZ(Vec3 angles)
        {
            double cx = Math.Cos(angles.X / 2), sx = Math.Sin(angles.X / 2);
            double cy = Math.Cos(angles.Y / 2), sy = Math.Sin(angles.Y / 2);
            double cz = Math.Cos(angles.Z / 2), sz = Math.Sin(angles.Z / 2);

            return new Quat((float)(cx * cy * cz + sx * sy * sz), (float)(sx * cy * cz - cx * sy * sz),
                (float)(cx * sy * cz + sx * cy * sz), (float)(cx * cy * sz - sx * sy * cz));
        }

        /// <summary>The rotated X axis: right.</summary>
        public Vec3 Column0 => new Vec3(1 - 2 * (y * y + z * z), 2 * (x * y + w * z), 2 * (x * z - w * y));

        /// <summary>The rotated Y axis: forward.</summary>
        public Vec3 Column1 => new Vec3(2 * (x * y - w * z), 1 - 2 * (x * x + z * z), 2 * (y * z + w * x));

        /// <summary>The rotated Z axis: up.</summary>
        public Vec3 Column2 => new Vec3(2 * (x * z + w * y), 2 * (y * z - w * x), 1 - 2 * (x * x + y * y));
    }

    /// <summary>Rows of a 3x4 matrix: rotation times scale, then the translation.</summary>
    public struct Matrix34
    {
        public float M00, M01, M02, M03, M10, M11, M12, M13, M20, M21, M22, M23;

        public static Matrix34 Create(Vec3 scale, Quat rotation, Vec3 position)
        {
            Vec3 c0 = rotation.Column0 * scale.X, c1 = rotation.Column1 * scale.Y, c2 = rotation.Column2 * scale.Z;
            return new Matrix34
            {
                M00 = c0.X, M01 = c1.X, M02 = c2.X, M03 = position.X,
                M10 = c0.Y, M11 = c1.Y, M12 = c2.Y, M13 = position.Y,
                M20 = c0.Z, M21 = c1.Z, M22 = c2.Z, M23 = position.Z
            };
        }

        public Vec3 Translation => new Vec3(M03, M13, M23);
    }

    public static class MathHelpers
    {
        public static float ClampAngle(float angle, float min, float max) => Math.Max(min, Math.Min(max, angle));

        public static float RadiansToDegrees(float radians) => radians * 180 / (float)Math.PI;

        public static float DegreesToRadians(float degrees) => degrees * (float)Math.PI / 180;

        /// <summary>Moves value that fraction of the way to target, at most all of it.</summary>
        public static void Interpolate(ref float value, float target, float amount)
        {
            value += (target - value) * Math.Min(amount, 1);
        }

        public static void Interpolate(ref Vec2 value, Vec2 target, float amount)
        {
            Interpolate(ref value.X, target.X, amount);
            Interpolate(ref value.Y, target.Y, amount);
        }
    }
}
