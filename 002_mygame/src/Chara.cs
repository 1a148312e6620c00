/*
 * Base for game characters: a position, a velocity and a counter, with virtual Init, Exec, Draw
 * and Dispose hooks for subclasses to override.
 */
using System;
using SlimDX;

namespace mygame {
	class ShadowState {
		public int flag;
		public Vector2 pos;
	}


	class Chara : IDisposable {
		public static void InitClass() { }
		public static void DisposeClass() { }

		public virtual void Init() { }
		public virtual void Dispose() { }
		public virtual int Exec() { return 0; }
		public virtual void Draw() { }


		public Vector3 pos, vel;

		public Counter count = new Counter();
	}
}
