/*
 * Base for screens: Exec returns the scene to run next, or itself to stay. Dispose_all disposes
 * every scene registered in Scenes together.
 */
using System;
using System.Collections.Generic;
using SlimDX.Direct3D9;

namespace mygame {
	abstract class Scene : IDisposable {
		public virtual void Enter() { }
		public virtual void Exit() { }
		public virtual Scene Exec() { return this; }
		public virtual void Draw() { }
		public virtual void Init() { }
		public virtual void Dispose() { }

		public Counter count = new Counter();

		public static List<Scene> Scenes = new List<Scene>();
		public static void Dispose_all() {
			foreach(Scene S in Scenes) S.Dispose();
		}
	}
}
