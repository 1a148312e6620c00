/*
 * Renders ASCII text from a font texture laid out as a grid of 16 by 6 glyph cells, starting at
 * the space character. Initialize loads the texture and works out the cell size and
 * texture-coordinate step, and it must run before DrawString. DrawString writes two triangles for
 * each printable character straight into a shared PrimitiveManager's arrays and draws them all in
 * one call. Dispose releases the texture and the buffer.
 */
using System;
using SlimDX;
using SlimDX.Direct3D9;

namespace mygame {
	static class FontManager {
		#region "フォント"
		private const int types = 1;
		public enum FONT_TYPE {
			FONT_DEFAULT,
			FONT_MAX
		}

		public struct Font_Data {
			public Texture fonttex;
			public float tu, tv;
			public int width, height;
		};

		private static string[] file_path = { "font.png" };
		public static Font_Data[] data;
		private static PrimitiveManager pm;
		private static Device dev_;

		public static bool Initialize(Device dev) {
			data = new Font_Data[types];

			dev_ = dev;
			pm = new PrimitiveManager(dev_, 2000, 3000, 90);

			for(int i = 0; i < types; i++) {
				ImageInformation iinfo;
				data[i].fonttex = Resource.LoadTexture(file_path[i],out iinfo);
				// Cell size comes from the image. The UV step below divides it by the surface
				// size, which can differ if the texture was padded: for example, a 16-pixel cell
				// in a 128-pixel-high surface gives tv = 0.125.
				data[i].width = (int)(iinfo.Width / 16);
				data[i].height = (int)(iinfo.Height / 6);

				SurfaceDescription sdesc = data[i].fonttex.GetLevelDescription(0);
				data[i].tu = data[i].width / (float)sdesc.Width;
				data[i].tv = data[i].height / (float)sdesc.Height;
			}

			return true;
		}
		public static void Dispose() {
			for(int i = 0; i < types; i++) {
				data[i].fonttex.Dispose();
				data[i].fonttex = null;
			}
			pm.Dispose();
			pm = null;
		}

		public static void DrawString(FONT_TYPE type, float x, float y, float z, float scale, uint color, String msg, params object[] args) {
			char[] strary;
			int draw_count;
			Vertex[] v;
			int[] itable;
			float _x = x, _y = y;
			// Each character advances by the cell size times scale, so scale 2 on a 16-pixel cell
			// steps 32 pixels.
			float width = data[(int)type].width * scale;
			float height = data[(int)type].height * scale;

			// With no arguments the message is used as it is, so braces in it are not parsed as
			// format items.
			if(args.Length == 0) strary = msg.ToCharArray();
			else strary = String.Format(msg, args).ToCharArray();

			#region "頂点格納"
			dev_.SetTexture(0, data[(int)type].fonttex);
			dev_.VertexFormat = VertexFormat.Position | VertexFormat.Texture1 | VertexFormat.Diffuse;

			v = pm.Vertexes;
			itable = pm.Indexes;

			draw_count = 0;
			foreach(char chr in strary) {
				if(chr == '\n') {
					// A newline returns to the starting x and moves down one scaled cell height.
					_y += height;
					_x = x;
				} else if(chr < ' ' || chr > 127) {
					_x += width;
				} else {
					// Corners go top-left, top-right, bottom-left, bottom-right, and the index
					// table below joins them as triangles 0-1-2 and 1-2-3.
					v[draw_count * 4].x = _x;
					v[draw_count * 4].y = _y;
					v[draw_count * 4 + 1].x = _x + width;
					v[draw_count * 4 + 1].y = _y;
					v[draw_count * 4 + 2].x = _x;
					v[draw_count * 4 + 2].y = _y + height;
					v[draw_count * 4 + 3].x = _x + width;
					v[draw_count * 4 + 3].y = _y + height;

					// Low nibble picks the column and the high nibble minus 2 picks the row, so a
					// space (0x20) is at cell 0,0. The small offset keeps point sampling inside the
					// cell.
					v[draw_count * 4].u = ((chr & 0x0f) * data[(int)type].tu) + 1.953125e-05f;
					v[draw_count * 4].v = (((chr >> 4) - 2) * data[(int)type].tv) + 1.953125e-05f;

					v[draw_count * 4 + 1].u = v[draw_count * 4].u + data[(int)type].tu;
					v[draw_count * 4 + 1].v = v[draw_count * 4].v;
					v[draw_count * 4 + 2].u = v[draw_count * 4].u;
					v[draw_count * 4 + 2].v = v[draw_count * 4].v + data[(int)type].tv;
					v[draw_count * 4 + 3].u = v[draw_count * 4].u + data[(int)type].tu;
					v[draw_count * 4 + 3].v = v[draw_count * 4].v + data[(int)type].tv;

					v[draw_count * 4 + 0].z = v[draw_count * 4 + 1].z = v[draw_count * 4 + 2].z = v[draw_count * 4 + 3].z = z;
					v[draw_count * 4 + 0].Color = v[draw_count * 4 + 1].Color = v[draw_count * 4 + 2].Color = v[draw_count * 4 + 3].Color = color;

					// primitive
					itable[draw_count * 6 + 0] = draw_count * 4;
					itable[draw_count * 6 + 1] = draw_count * 4 + 1;
					itable[draw_count * 6 + 2] = draw_count * 4 + 2;
					itable[draw_count * 6 + 3] = draw_count * 4 + 1;
					itable[draw_count * 6 + 4] = draw_count * 4 + 2;
					itable[draw_count * 6 + 5] = draw_count * 4 + 3;

					draw_count++;
					_x += width;
				}
			}
			#endregion

			// The lengths are set directly because the arrays were filled in place. The string
			// must have at most 500 drawn characters (2000/4, 3000/6); longer strings overrun the buffer.
			pm.VertexLen = draw_count * 4;
			pm.IndexLen = draw_count * 6;
			pm.Draw();
		}
		#endregion
	}
}
