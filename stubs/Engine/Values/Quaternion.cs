// Stand-in for the Unity engine (UnityEngine.Quaternion): plain headless version for this project.
// Headless: a rotation is kept as its Euler angles; x,y,z,w are filled for identity only.
using System;

namespace UnityEngine
{
    public struct Quaternion : IEquatable<Quaternion>
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public Quaternion(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public static Quaternion identity => new Quaternion(0f, 0f, 0f, 1f);

        // Headless: the Euler angles are stored in x,y,z with w = 1 (no real rotation math is needed).
        public Vector3 eulerAngles
        {
            get => new Vector3(x, y, z);
            set
            {
                x = value.x;
                y = value.y;
                z = value.z;
                w = 1f;
            }
        }

        public static Quaternion Euler(float x, float y, float z) => new Quaternion(x, y, z, 1f);
        public static Quaternion Euler(Vector3 euler) => new Quaternion(euler.x, euler.y, euler.z, 1f);

        public static bool operator ==(Quaternion a, Quaternion b) => a.Equals(b);
        public static bool operator !=(Quaternion a, Quaternion b) => !a.Equals(b);

        public bool Equals(Quaternion other) => x == other.x && y == other.y && z == other.z && w == other.w;
        public override bool Equals(object obj) => obj is Quaternion q && Equals(q);
        public override int GetHashCode() => HashCode.Combine(x, y, z, w);
        public override string ToString() => string.Format("({0:F1}, {1:F1}, {2:F1}, {3:F1})", x, y, z, w);
    }
}
