// Stand-in for Android's Android.Graphics.Matrix: an affine transform of points (x right, y down; positive degrees turn clockwise).
using System;
using System.Numerics;

namespace Android.Graphics
{
	public partial class Matrix
	{
		// Row-vector form: a point p maps to Vector2.Transform(p, Value).
		internal Matrix3x2 Value { get; private set; } = Matrix3x2.Identity;

		/// <summary>Rotation applied before the current transform.</summary>
		public bool PreRotate(float degrees)
		{
			Value = Matrix3x2.CreateRotation(degrees * MathF.PI / 180f) * Value;
			Value = Snap(Value);
			return true;
		}

		/// <summary>Scaling applied after the current transform.</summary>
		public bool PostScale(float sx, float sy)
		{
			Value = Value * Matrix3x2.CreateScale(sx, sy);
			return true;
		}

		// Right angles leave float noise (cos 90 = -4e-8); round it away.
		private static Matrix3x2 Snap(Matrix3x2 m)
		{
			static float S(float v) => MathF.Abs(v) < 1e-6f ? 0f : v;
			return new Matrix3x2(S(m.M11), S(m.M12), S(m.M21), S(m.M22), S(m.M31), S(m.M32));
		}
	}
}
