/*
 * Draws one sprite from Program.maintex through Program.spr at a position, with an optional pivot,
 * rotation in degrees, scale and tint. Callers must already have begun the sprite batch.
 */
using System;
using System.Drawing;
using SlimDX;
using SlimDX.Direct3D9;

namespace mygame {
	static class GMisc {
		public static void DrawSpr(Rectangle sprrect,
				Vector3 center,
				Vector2? sprcenter = null,
				float angle = 0.0f,
				Vector2? scale = null,
				Color4? Col = null) {
			if(Col == null)
				Col = new Color4(1, 1, 1, 1); // defult white

			Vector3 c;
			if(sprcenter == null)
				c = new Vector3(sprrect.Width / 2.0f, sprrect.Height / 2.0f, 0);
			else
				c = new Vector3((Vector2)sprcenter, 0.0f);

			Matrix m = scale != null ? Matrix.Scaling(scale.Value.X, scale.Value.Y, 1.0f) : Matrix.Identity;

			if(angle != 0.0f)
				m *= Matrix.RotationZ((float)(angle * Math.PI / 180));
			
			// The translation is written straight into the matrix, so the position itself is not
			// scaled or rotated.
			m.M41 = center.X;
			m.M42 = center.Y;
			m.M43 = center.Z;
			Program.spr.Transform = m;
			Program.spr.Draw(Program.maintex, sprrect, c, null, Col.Value);
		}
	}
}
