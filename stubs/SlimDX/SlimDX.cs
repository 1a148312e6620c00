// Stand-in for SlimDX, the Windows-only Direct3D9 and DirectInput wrapper, so the games build and
// run under Mono. Only the members the games call are here. The math types (Vector2, Vector3,
// Matrix, Color4) compute for real; the renderer (Direct3D, Device, Sprite, Texture) draws nothing.
using System;

namespace SlimDX {
	public struct Vector2 {
		public float X, Y;

		public Vector2(float x, float y) { X = x; Y = y; }

		public float Length() { return (float)Math.Sqrt(X * X + Y * Y); }
	}

	public struct Vector3 {
		public float X, Y, Z;

		public Vector3(float x, float y, float z) { X = x; Y = y; Z = z; }
		public Vector3(Vector2 value, float z) : this(value.X, value.Y, z) { }

		public float Length() { return (float)Math.Sqrt(X * X + Y * Y + Z * Z); }

		public void Normalize() {
			float length = Length();
			if(length == 0) return;
			X /= length; Y /= length; Z /= length;
		}

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.X + b.X, a.Y + b.Y, a.Z + b.Z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.X - b.X, a.Y - b.Y, a.Z - b.Z); }
		public static Vector3 operator *(float s, Vector3 v) { return new Vector3(s * v.X, s * v.Y, s * v.Z); }

		internal static Vector3 Cross(Vector3 a, Vector3 b) {
			return new Vector3(a.Y * b.Z - a.Z * b.Y, a.Z * b.X - a.X * b.Z, a.X * b.Y - a.Y * b.X);
		}
		internal static float Dot(Vector3 a, Vector3 b) { return a.X * b.X + a.Y * b.Y + a.Z * b.Z; }
	}

	public struct Color4 {
		public float Alpha, Red, Green, Blue;

		public Color4(float alpha, float red, float green, float blue) {
			Alpha = alpha; Red = red; Green = green; Blue = blue;
		}

		public static Color4 White { get { return new Color4(1, 1, 1, 1); } }

		public static implicit operator Color4(System.Drawing.Color c) {
			return new Color4(c.A / 255f, c.R / 255f, c.G / 255f, c.B / 255f);
		}
	}

	/// <summary>Row-major 4x4 matrix for row vectors, as Direct3D uses it.</summary>
	public struct Matrix {
		public float M11, M12, M13, M14, M21, M22, M23, M24, M31, M32, M33, M34, M41, M42, M43, M44;

		public static Matrix Identity {
			get {
				Matrix m = new Matrix();
				m.M11 = m.M22 = m.M33 = m.M44 = 1;
				return m;
			}
		}

		public static Matrix Scaling(float x, float y, float z) {
			Matrix m = Identity;
			m.M11 = x; m.M22 = y; m.M33 = z;
			return m;
		}

		public static Matrix RotationZ(float angle) {
			Matrix m = Identity;
			float c = (float)Math.Cos(angle), s = (float)Math.Sin(angle);
			m.M11 = c; m.M12 = s;
			m.M21 = -s; m.M22 = c;
			return m;
		}

		public static Matrix LookAtLH(Vector3 eye, Vector3 target, Vector3 up) {
			Vector3 z = target - eye;
			z.Normalize();
			Vector3 x = Vector3.Cross(up, z);
			x.Normalize();
			Vector3 y = Vector3.Cross(z, x);
			Matrix m = Identity;
			m.M11 = x.X; m.M12 = y.X; m.M13 = z.X;
			m.M21 = x.Y; m.M22 = y.Y; m.M23 = z.Y;
			m.M31 = x.Z; m.M32 = y.Z; m.M33 = z.Z;
			m.M41 = -Vector3.Dot(x, eye); m.M42 = -Vector3.Dot(y, eye); m.M43 = -Vector3.Dot(z, eye);
			return m;
		}

		public static Matrix OrthoOffCenterLH(float left, float right, float bottom, float top, float znear, float zfar) {
			Matrix m = Identity;
			m.M11 = 2 / (right - left);
			m.M22 = 2 / (top - bottom);
			m.M33 = 1 / (zfar - znear);
			m.M41 = (left + right) / (left - right);
			m.M42 = (top + bottom) / (bottom - top);
			m.M43 = znear / (znear - zfar);
			return m;
		}

		float this[int row, int column] {
			get {
				switch(row * 4 + column) {
					case 0: return M11; case 1: return M12; case 2: return M13; case 3: return M14;
					case 4: return M21; case 5: return M22; case 6: return M23; case 7: return M24;
					case 8: return M31; case 9: return M32; case 10: return M33; case 11: return M34;
					case 12: return M41; case 13: return M42; case 14: return M43; default: return M44;
				}
			}
			set {
				switch(row * 4 + column) {
					case 0: M11 = value; break; case 1: M12 = value; break; case 2: M13 = value; break; case 3: M14 = value; break;
					case 4: M21 = value; break; case 5: M22 = value; break; case 6: M23 = value; break; case 7: M24 = value; break;
					case 8: M31 = value; break; case 9: M32 = value; break; case 10: M33 = value; break; case 11: M34 = value; break;
					case 12: M41 = value; break; case 13: M42 = value; break; case 14: M43 = value; break; default: M44 = value; break;
				}
			}
		}

		public static Matrix operator *(Matrix a, Matrix b) {
			Matrix m = new Matrix();
			for(int r = 0; r < 4; r++)
				for(int c = 0; c < 4; c++)
					m[r, c] = a[r, 0] * b[0, c] + a[r, 1] * b[1, c] + a[r, 2] * b[2, c] + a[r, 3] * b[3, c];
			return m;
		}
	}

	/// <summary>
	/// In this stub DataStream holds only the pointer. The SlimDX class is a Stream with read,
	/// write and position, so callers here must write through DataPointer.
	/// </summary>
	public class DataStream {
		public IntPtr DataPointer { get; internal set; }
	}

	public class DataRectangle {
		public DataStream Data { get; internal set; }
		public int Pitch { get; internal set; }
	}
}
