using System;
using System.Drawing;
using System.Collections.Generic;
using SlimDX;
using SlimDX.Direct3D9;

namespace mygame {
	/// <summary>
	/// Gameplay: flies spawn around the target at (320,60), and the player loses when life reaches
	/// 0.
	/// </summary>
	class SceneGame : Scene {
		PrimitiveManager pm;
		List<Fly> flyarray;
		List<int> freesound;

		public int life = 10;
		uint score;
		int click;
		int stage;

		public SceneGame(SlimDX.Direct3D9.Device dev) {
			pm = new PrimitiveManager(dev, 4096, 4096, 100);
			Scene.Scenes.Add(this);
		}
		public override void Init() {
			stage = 1;
			life = 10;
			score = 0;
			click = 0;
			flyarray = new List<Fly>();
			freesound = new List<int>();

			// A pool of 16 looping sound handles lent to flies; when the pool is empty a fly gets
			// 0 and stays silent.
			for (int i = 0; i < 16; i++)
				freesound.Add(StoolLib.STCreate((int)STOOL_SOUND.ST_MACHI));
		}

		public uint GetScore() {
			return score;
		}
		public void InclimentScore() {
			score++;
		}
		/// <summary>
		/// Maps a value to points, and changes lives and the click streak as a side effect. Only
		/// 1..3 score: 1 gives 10, 2 gives 0, 3 gives 100.
		/// </summary>
		public uint GetScore(int value) {
			// Unlike the other branches, this one does not clamp life at 0.
			if (value < -10) {
				life--;
				click = 0;
				return 0;
			}
			if (value < -8) {
				life -= 2;
				if (life < 0) life = 0;
				return 0;
			}
			if (value < -6) {
				life -= 2;
				if (life < 0) life = 0;
				click = 0;
				return 0;
			}
			if (value < -4) {
				life -= 2;
				if (life < 0) life = 0;
				return 0;
			}
			if (value < -2) {
				life--;
				if (life < 0) life = 0;
				click = 0;
				return 0;
			}
			if (value <= 0) {
				life--;
				if (life < 0) life = 0;
				return 0;
			}
			if (value <= 2) {
				click++;
				return (uint)((2 - value) * 10);
			}
			if (value <= 3) {
				click++;
				return 100;
			}

			life--;
			if (life < 0) life = 0;
			click = 0;
			return 0;

		}
		public void Click() {
			if (click >= 10) {
				click += 2;
			} else {
				click++;
			}
		}

		/// <summary>
		/// Takes the oldest free handle; it is muted and centred until the fly sets it up.
		/// </summary>
		public int GetSound() {
			int index;
			if (freesound.Count <= 0) return 0;
			index = freesound[0];
			freesound.RemoveAt(0);
			if (index > 0) {
				StoolLib.STSetPan(index, 0);
				StoolLib.STSetVolume(index, 0);
			}
			return index;
		}

		public override Scene Exec() {
			count.Inc();

			int si = 0;
			// Index advances only when nothing is removed, so removing during the walk never skips
			// a fly.
			while (si < flyarray.Count) {
				int f = flyarray[si].Exec();
				if (f > 0) {
					// A live sound goes back to the pool after it is stopped. A fly that reached
					// the target has already set its sound to 0, so nothing is returned for it.
					if (flyarray[si].sound > 0) {
						StoolLib.STStop(flyarray[si].sound, 0);
						freesound.Add(flyarray[si].sound);
					}
					flyarray.RemoveAt(si);
					click = 0;
				} else si++;
			}

			// Tops up to 5+stage flies; while timer 0 is idle, one extra fly spawns and the timer
			// is restarted, roughly one spawn per second.
			if (flyarray.Count < 5 + stage || count.State[0] == 0) {
				flyarray.Add(new Fly(stage));
				if (count.State[0] == 0) count.SetTimer(STimer.ST1S, 0);
			}

			if (life <= 0) {
				int i;
				// Sound handles are deleted on game over; Init creates a fresh set for the next
				// game.
				foreach (var b in freesound) StoolLib.STDelete(b);
				for (i = 0; i < flyarray.Count; ++i)
					if (flyarray[i].sound > 0)
						StoolLib.STDelete(flyarray[i].sound);

				Program.STitle.Init();
				return Program.STitle;
			}

			return this;
		}
		public override void Draw() {
			Device dev = Program.dev;

			dev.SetRenderState(RenderState.ZEnable, true);
			dev.Clear(ClearFlags.ZBuffer | ClearFlags.Target, Color.Black, 0, 0);
			dev.SetRenderState(RenderState.ZEnable, true);

			// アルファブレンドをセット
			dev.SetRenderState(RenderState.AlphaBlendEnable, true); // アルファブレンドを有効に
			dev.SetRenderState(RenderState.AlphaFunc, Compare.Less);
			dev.SetRenderState(RenderState.AlphaTestEnable, false);
			dev.SetRenderState(RenderState.ZEnable, true);
			dev.SetRenderState(RenderState.AlphaBlendEnable, true);
			dev.SetRenderState(RenderState.SourceBlend, Blend.SourceAlpha);
			dev.SetRenderState(RenderState.DestinationBlend, Blend.InverseSourceAlpha);
			dev.SetRenderState(RenderState.AlphaTestEnable, true);

			// ライトを利用しない
			dev.SetRenderState(RenderState.Lighting, false);

			// テクスチャステージの設定(テクスチャのブレンディングを設定)
			dev.SetTextureStageState(0, TextureStage.ColorOperation, TextureOperation.SelectArg1);	// 第1引数引数の色
			dev.SetTextureStageState(0, TextureStage.ColorArgument1, TextureArgument.Texture);	// テクスチャ色
			dev.SetTextureStageState(0, TextureStage.ColorArgument2, TextureArgument.Diffuse);		// 頂点色（設定値）
			dev.SetTextureStageState(0, TextureStage.AlphaOperation, TextureOperation.SelectArg1);
			dev.SetTextureStageState(0, TextureStage.AlphaArgument1, TextureArgument.Texture);
			dev.SetTextureStageState(0, TextureStage.AlphaArgument2, TextureArgument.Diffuse);
			dev.SetSamplerState(0, SamplerState.MinFilter, TextureFilter.Point);
			dev.SetSamplerState(0, SamplerState.MagFilter, TextureFilter.Point);
			dev.SetSamplerState(0, SamplerState.MipFilter, TextureFilter.None);

			// 3D形状の設計図
			Vertex[] v = new Vertex[4];
			int[] itable = new int[6];

			v[0].x = v[3].x = 0;
			v[1].x = v[2].x = 640;
			v[0].y = v[1].y = 0.0f;
			v[3].y = v[2].y = 480;
			v[0].Color = v[1].Color = v[2].Color = v[3].Color = 0xff0000ff;
			itable[0] = itable[3] = 0;
			itable[1]=1;
			itable[2]=itable[4]=2;
			itable[5]=3;

			dev.BeginScene();
			{
				pm.Clear();
				pm.PushIndex(itable, 6);
				pm.PushVertexes(v, 4);

				dev.SetTextureStageState(0, TextureStage.ColorOperation, TextureOperation.Modulate);
				dev.SetTextureStageState(0, TextureStage.AlphaOperation, TextureOperation.Modulate);
				dev.SetTexture(0, Program.maintex_bg);

				pm.Draw();
			}
			Program.spr.Begin(SpriteFlags.AlphaBlend);
			{
				// Each full icon is 2 lives and a half icon shows an odd remainder: 7 lives draws
				// 3 full icons and 1 half.
				for (int i = 0; i < life / 2; i++) {
					GMisc.DrawSpr(new Rectangle(64, 0, 32, 32), new Vector3(80 * i, 0, 0),
							new Vector2(16, 16),
							0.0f,
							new Vector2(2.5f, 2.5f),
							Color4.White);
				}
				if ((life % 2) == 1) {
					GMisc.DrawSpr(new Rectangle(32, 0, 32, 32), new Vector3(80 * (life / 2), 0, 0),
							new Vector2(16, 16),
							0.0f,
							new Vector2(2.5f, 2.5f),
							Color4.White);
				}

				foreach (Fly f in flyarray)
					f.Draw();

				FontManager.DrawString(FontManager.FONT_TYPE.FONT_DEFAULT,
						320, 370,
						0, 1.8f,
						0xffff7f00,
						"score:{0}", score);
			}

			// Drawn after the sprite batch's text while the spawn timer is idle.
			if (count.State[0] == 0) {
				FontManager.DrawString(FontManager.FONT_TYPE.FONT_DEFAULT,
						320, 200,
						0, 2.0f,
						0xffff0000,
						"Get Ready...");
			}

			Program.spr.End();
			dev.EndScene();
			
		}
	}
}
