/*
 * Collects triangle-list vertices and indices into fixed-size arrays and submits them in a single
 * DrawIndexedUserPrimitives call, with 32-bit indices and a 24-byte vertex stride (position,
 * diffuse, one texture coordinate). Callers either use the Push methods, or fill Vertexes and
 * Indexes directly and set the lengths themselves. Either way, Draw empties the buffer.
 */
using System;
using SlimDX;
using SlimDX.Direct3D9;

namespace mygame {
	/// <summary>
	/// プリミティブの管理クラス。
	/// 通常、プリミティブは1回1回描画され，GPUにバッファリングされます
	/// 一定量のプリミティブを溜め込み，一度に描画することによって
	/// 描画回数を減らす
	/// </summary>
	class PrimitiveManager : IDisposable {
		private Device dev_;

		private int MaxVertexLen_, MaxIndexLen_, Threshold_;
		public int VertexLen, IndexLen;
		public Vertex[] Vertexes;
		public int[] Indexes;
		public int Cached, Drawn;

		// 引数説明
		// １．Deviceクラスのインスタンスが代入された変数
		// ２．バッファすることができる最大の頂点数
		// ３．バッファすることができる最大の索引数
		// ４．最大バッファ量のThreshold％溜まったら描画処理に移ることを意味する　　―ある程度の高速化
		public PrimitiveManager(Device Dev, int MaxVertexLen, int MaxIndexLen, int Threshold) {
			MaxVertexLen_ = MaxVertexLen;
			MaxIndexLen_ = MaxIndexLen;
			dev_ = Dev;
			// Threshold is a percent capped at 100. With 4096 slots and 90, ToBeDrawn reports true
			// once 3686 vertices or indices are queued.
			Threshold_ = (Threshold > 100 ? 100 : Threshold);

			// 配列を確保
			Vertexes = new Vertex[MaxVertexLen];
			Indexes = new int[MaxIndexLen];
			VertexLen = IndexLen = Cached = Drawn = 0;
		}

		public bool ToBeDrawn() {
			Drawn++;
			// Drawn counts every query, and Cached counts the ones that found room below the
			// threshold.
			if(VertexLen < MaxVertexLen_ * Threshold_ / 100 && IndexLen < MaxIndexLen_ * Threshold_ / 100) {
				Cached++;
				return false;
			}
			return true;
		}

		// バッファをクリアする
		public void Clear() {
			VertexLen = IndexLen = 0;
		}

		public void Draw() {
			if(VertexLen > 0 && IndexLen > 0) {
				dev_.VertexFormat = SlimDX.Direct3D9.VertexFormat.Position |
						SlimDX.Direct3D9.VertexFormat.Diffuse |
						SlimDX.Direct3D9.VertexFormat.Texture1;
				dev_.DrawIndexedUserPrimitives(PrimitiveType.TriangleList, 0, VertexLen, IndexLen / 3, Indexes, SlimDX.Direct3D9.Format.Index32, Vertexes, 24);
			}
			// The lengths reset even when nothing was drawn.
			VertexLen = IndexLen = 0;
		}
		public void PushVertex(Vertex v) {
			// バッファに格納
			Vertexes[VertexLen++] = v;
		}

		public void PushVertexes(Vertex[] vs, int len) {
			for(int i = 0; i < len; i++)
				Vertexes[VertexLen++] = vs[i];
		}
		public void PushIndex(int i) {
			// 頂点バッファの索引には，頂点の固有番号が割り振られます。
			Indexes[IndexLen++] = i + VertexLen;
		}
		public void PushIndex(int[] ia, int len) {
			// 頂点バッファの索引をインデックスバッファにコピー
			for(int i = 0; i < len; i++)
				Indexes[IndexLen++] = ia[i] + VertexLen;
		}
		public void Dispose() {
			Vertexes = null;
			Indexes = null;
		}
	}
}
