/*
 * Loads textures on the shared device in Program.dev. It first tries embedded resources keyed by
 * the file name without its extension, then falls back to the file path itself. A failed file load
 * logs the error and ends the process. Initialize does nothing and returns true.
 */
using System;
using System.Collections.Generic;
using SlimDX.Direct3D9;

namespace mygame
{
	/// <summary>
	/// リソースを管理するクラス
	/// </summary>
	static class Resource
	{
		/// <summary>
		/// 初期化
		/// </summary>
		public static bool Initialize()
		{

			return true;
		}

		/// <summary>
		/// テクスチャの読み込みを行う
		/// </summary>
		/// <param name="path">画像ファイルのパスを含めた名前</param>
		/// <returns>読み込んだテクスチャ</returns>
		public static Texture LoadTexture(string path)
		{
			Texture texture = null;

			string resName = path;

			// Cuts from the first dot, so "gra.png" becomes "gra"; a name starting with a dot is
			// kept whole.
			if (resName.IndexOf('.') > 0) {
				resName = resName.Remove(resName.IndexOf('.'));
			}

			// リソースからの読み込み
			try {
				// A missing resource yields null and falls through to the file path. Exceptions
				// are logged and also fall through.
				byte[] buff = ((byte[])Resource1.ResourceManager.GetObject (resName));
				if (buff != null) {
					texture = Texture.FromMemory (Program.dev, buff, 0,0,0,Usage.None, Format.A8R8G8B8, Pool.Managed, Filter.Linear, Filter.Linear, 0);
				}
			} catch (Exception e) {
				Misc.Log ("テクスチャのリソースからの読み込みに失敗({0},{1})\n", resName, e.Message);
			}
			if (texture != null) {
				return texture;
			}

			// 指定パスから読み込み
			try {
				texture = Texture.FromFile (Program.dev,path, 0,0,0,Usage.None, Format.A8R8G8B8, Pool.Managed, Filter.Linear, Filter.Linear, 0);
			} catch (Exception e) {
				// テクスチャの読み込みに失敗した場合は以後、
				// このテクスチャにアクセスしてはならない
				Misc.Log ("テクスチャの読み込みに失敗({0},{1})\n", path, e.Message);
				System.Environment.Exit (0);
			}

			return texture;
		}

		/// <summary>
		/// Same lookup order, but with no filtering, and the image size and format are returned
		/// through ii.
		/// </summary>
		public static Texture LoadTexture(string path, out ImageInformation ii)
		{
			Texture texture = null;
			ii = new ImageInformation ();

			string resName = path;

			if (resName.IndexOf('.') > 0) {
				resName = resName.Remove(resName.IndexOf('.'));
			}

			// リソースからの読み込み
			try {
				byte[] buff = ((byte[])Resource1.ResourceManager.GetObject (resName));
				if (buff != null) {
					texture = Texture.FromMemory (Program.dev, buff, 0,0,0,Usage.None, Format.A8R8G8B8, Pool.Managed, Filter.None, Filter.None, 0, out ii);
				}
			} catch (Exception e) {
				Misc.Log ("テクスチャのリソースからの読み込みに失敗({0},{1})\n", resName, e.Message);
			}
			if (texture != null) {
				return texture;
			}
			// 指定パスから読み込み
			try {
				texture = Texture.FromFile (Program.dev,path, 0,0,0,Usage.None, Format.A8R8G8B8, Pool.Managed, Filter.None, Filter.None, 0, out ii);
			} catch (Exception e) {
				// テクスチャの読み込みに失敗した場合は以後、
				// このテクスチャにアクセスしてはならない
				Misc.Log ("テクスチャの読み込みに失敗({0},{1})\n", path, e.Message);
				System.Environment.Exit (0);
			}
			// Handles FromFile returning null without throwing.
			if (texture == null) {
				System.Windows.Forms.Application.Exit ();
			}

			return texture;
		}
	}
}
