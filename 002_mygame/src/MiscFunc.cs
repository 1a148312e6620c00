/*
 * Pairs consecutive floats into points; a trailing odd value is ignored.
 */
using System.Drawing;

namespace mygame {
	class MiscFunc {
		public static PointF[] CreatePointArray(params float[] f) {
			PointF[] p = new PointF[f.Length/2];
			for(int i = 0; i + 1 < f.Length; i+=2)
				p[i/2] = new PointF(f[i], f[i + 1]);
			return p;
		}
	}
}
