using System.Runtime.InteropServices;

namespace mygame {
	/// <summary>
	/// One vertex as PrimitiveManager sends it: Position | Diffuse | Texture1, 24 bytes.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	struct Vertex {
		public float x, y, z;
		public uint Color;
		public float u, v;
	}
}
