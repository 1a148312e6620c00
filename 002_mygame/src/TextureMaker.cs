/*
 * Lets callers draw with GDI+ on a 32-bit ARGB bitmap, then copies it into a managed Direct3D
 * texture of the same size. MakeTexture copies once and disposes the bitmap and Graphics, so later
 * calls return the same texture unchanged. The texture is never disposed here; it belongs to the
 * caller.
 */
using System;
using SlimDX;
using SlimDX.Direct3D9;

namespace mygame {
	class TextureMaker : IDisposable {
		private System.Drawing.Bitmap bm;
		private System.Drawing.Graphics g;
		private Texture tex;

		public TextureMaker(Device dev, int Width, int Height) {
			bm = new System.Drawing.Bitmap(Width, Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
			g = System.Drawing.Graphics.FromImage(bm);
			// A level count of 0 asks for a full mip chain, but only level 0 is filled.
			tex = new Texture(dev, Width, Height, 0, Usage.None, Format.A8R8G8B8, Pool.Managed);
		}

		public System.Drawing.Graphics Graphics {
			get { return g; }
		}

		public System.Drawing.Bitmap Bitmap {
			get { return bm; }
		}
		
		public Texture MakeTexture() {
			if(bm == null || g == null) return tex;

			// ロック範囲
			System.Drawing.Rectangle lockrect = new System.Drawing.Rectangle(0, 0, bm.Width, bm.Height);

			// テクスチャにBitmapを書き込む
			// lockしているテクスチャはアクセスできない
			System.Drawing.Imaging.BitmapData bmpData =
				bm.LockBits(lockrect, System.Drawing.Imaging.ImageLockMode.ReadOnly, System.Drawing.Imaging.PixelFormat.Format32bppArgb);

			byte[] buf = new byte[bmpData.Width*4];

			DataRectangle texRect =	tex.LockRectangle(0, LockFlags.None);
			// Rows are copied one at a time because the bitmap stride and the texture pitch can
			// differ. Both formats store pixels in the same byte order, so the bytes go across
			// unchanged.
			for(int j = 0; j < bm.Height; ++j) {
				System.IntPtr p = bmpData.Scan0;	// 画像に格納してあるアドレスをポインタ演算
				System.Runtime.InteropServices.Marshal.Copy(new System.IntPtr(p.ToInt32() + j * bmpData.Stride), buf, 0, bmpData.Width * 4);
				System.Runtime.InteropServices.Marshal.Copy(buf, 0,
						new System.IntPtr(texRect.Data.DataPointer.ToInt32() + j * texRect.Pitch),
						bmpData.Width * 4);
			}
			bm.UnlockBits(bmpData);

			tex.UnlockRectangle(0);

			Dispose();
			return tex;
		}

		public void Dispose() {
			if(bm != null)
				bm.Dispose();
			if(g != null)
				g.Dispose();

			bm = null;
			g = null;
		}
	}
}
