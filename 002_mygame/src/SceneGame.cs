/*
 * Runs the main play screen as three phases held in count.State[0]: a 240-tick countdown, play,
 * and a game-over wait that returns to the title after 300 ticks. During play, GameExec spawns
 * flies at a rate set by the stage, advances and removes them, and starts the next stage once the
 * spawn window is over and no fly is left. Flies take sound channels from GetSound and reduce life
 * directly. The ship's clicks reach Click, which kills flies near the cursor and builds the combo
 * score.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using SlimDX;
using SlimDX.Direct3D9;

namespace mygame
{
	/// <summary>
	/// メイン画面
	/// </summary>
	class SceneGame : Scene
	{
		public int highscore;
		public int stage;
		public int life;

		/// <summary>自機</summary>
		public MyShip ms;

		public int score;
		/// <summary>
		/// Counts consecutive clicks that hit at least one fly; any miss resets it.
		/// </summary>
		public int combo;
		public int comboscore;
		public int maxcombo;

		private PrimitiveManager pm;
		private List<Fly> flies;

		/// <summary>
		/// シーンを初期化
		/// </summary>
		public override void Init ()
		{
			score = 0;
			ms = new MyShip ();
			flies = new List<Fly> ();
		}

		/// <summary>
		/// シーンに入ったときの処理
		/// </summary>
		public override void Enter ()
		{
			stage = 1;
			life = 5;
			ms.Init ();
			count.Reset ();
			flies.Clear ();
			combo = maxcombo = comboscore = 0;

			// Channels 10 to 29 are the pool that GetSound hands to flies, so stopping them
			// silences any fly loops left over.
			for (int i = 10; i < 30; i++) {
				StoolLib.STStop (i, 0);
			}
		}

		/// <summary>
		/// シーンから去るときの処理
		/// </summary>
		public override void Exit ()
		{
			for (int i = 10; i < 30; i++) {
				StoolLib.STStop (i, 0);
			}
		}

		/// <summary>
		/// constructer
		/// </summary>
		/// <param name="dev">D3Dデバイス</param>
		public SceneGame (Device dev)
		{
			Scene.Scenes.Add (this);
			// The background needs 200 vertices and 204 indices, which fit within the 1000
			// allotted.
			pm = new PrimitiveManager (Program.dev, 1000, 1000, 100);
		}

		/// <summary>
		/// 終了処理
		/// </summary>
		public override void Dispose ()
		{

		}

		/// <summary>
		/// 毎フレーム毎の処理
		/// </summary>
		/// <returns>遷移するシーン</returns>
		public override Scene Exec ()
		{

			count.Inc ();

			switch (count.State [0]) {
				case 0:
				ms.Exec ();
				// Combo is cleared on every countdown tick, so a run never carries over into the
				// next stage.
				combo = comboscore = 0;
				if (count [0] == 60 || count [0] == 120 || count [0] == 180 || count [0] == 240) {
					StoolLib.STPlay (4);
				}
				if (count [0] >= 240) {
					count.State [0] = 1;
					count [0] = 0;
				}
				break;

				case 1:
				GameExec ();
				break;

				case 2:
				if (count [0] > 300) {
					return Program.STitle;
				}
				break;
			}

			// The back key leaves for the title from any phase.
			if (Program.gi.Key ((int)Keyevent.BACK) > 0) {
				return Program.STitle;
			}
			return this;
		}

		private void GameExec ()
		{
			if (count [0] > 100) {
				// The spawn interval falls by 8 ticks per stage, with a floor of 25: stage 1 gives
				// 92, and stage 10 would give 20, which is raised to 25.
				int s = 100 - stage * 8;
				if (s < 25) {
					s = 25;
				}

				// Spawning stops after tick 2000, and the stage ends only once the fly list is
				// empty.
				if (count [0] > 2000) {
					if (flies.Count == 0) {
						if (life < 5) {
							life++;
						}
						stage++;
						// Resetting state 0 to 0 runs the countdown again before the next night.
						count.Reset(0,0);
					}
				} else {
					// Spawns come at ticks 100 + s, 100 + 2s and so on. At stage 1 that means 192,
					// 284 and so on up to 1940, 20 flies in all.
					if ((count [0] - 100) % s == 0) {
						flies.Add (new Fly (stage));
					}
				}
			}

			// Walking backward lets RemoveAt drop a finished fly without skipping the one after
			// it.
			for (int i = flies.Count - 1; i >= 0; i--) {
				if (flies [i].Exec () > 0) {
					flies.RemoveAt (i);
				}
			}
			ms.Exec ();

			// Flies decrement life as they reach the box; at zero the scene moves to the game-over
			// phase.
			if (life <= 0) {
				count.Reset (0, 2);
			}
		}

		/// <summary>
		/// 使用していないサウンドを探索
		/// </summary>
		/// <returns>サウンドIDを返却する</returns>
		public int GetSound ()
		{
			bool flag;

			// Returns the lowest channel from 10 to 29 that no fly holds, or 0 when all twenty are
			// taken. Fly skips its sound setup when it gets 0.
			for (int i = 10; i < 30; i++) {
				flag = true;

				foreach (Fly f in flies) {
					if (f.sound == i) {
						flag = false;
						break;
					}
				}

				if (flag == true) {
					return i;
				}
			}
			return 0;
		}

		public void Click ()
		{
			int cnt = 0;
			int pos = 0;

			// The ship calls this on every press, including during the countdown and game over, so
			// clicks count only during play.
			if (count.State [0] != 1) {
				return;
			}


			foreach (Fly f in flies) {
				// A live fly within 32 pixels of the cursor on both axes is hit, and one press can
				// hit several flies.
				if (f.count.State [0] == 0 && Math.Abs (ms.pos.X - f.pos.X) < 32 && Math.Abs (ms.pos.Y - f.pos.Y) < 32) {
					f.count.Reset (0, 1);
					cnt++;

					Vector2 v2 = new Vector2 (f.pos.X - 320f, f.pos.Y - 48);
					// Points grow with type and with the square root of the distance from (320,
					// 48): a type 0 fly 100 pixels away gives 1 * (5 + 10) / 3 = 5. Only the last
					// fly hit sets pos.
					pos = (int)((f.type_ + 1) * (5 + Math.Sqrt (v2.Length ())) / 3);

					if (f.sound > 0) {
						StoolLib.STStop (f.sound, 0);
						f.sound = 0;
					}
				}
			}

			if (cnt == 0) {
				combo = comboscore = 0;
				return;
			}

			combo++;
			// The score scales with the square of the flies hit in one click, the combo and the
			// stage: pos 5, 2 flies, combo 3 and stage 1 add 5 * 4 * 3 * 1 = 60.
			comboscore += pos * cnt * cnt * combo * stage;
			score += pos * cnt * cnt * combo * stage;
			StoolLib.STPlay (5);
		}

		public void DrawBackground ()
		{
			Device dev = Program.dev;

			Vertex[] v = new Vertex[4];
			int[] i = new int[6];

			v [0].x = v [3].x = 0f;
			v [1].x = v [2].x = 640f;
			v [0].y = v [1].y = 0f;
			v [3].y = v [2].y = 480f;

			v [0].Color = v [1].Color = v [2].Color = v [3].Color = 0xff00003f;

			// The table 0-1-2, 0-2-3 is reused for every shape below, because PushIndex offsets it
			// by the vertices already queued.
			i [0] = i [3] = 0;
			i [1] = 1;
			i [2] = i [4] = 2;
			i [5] = 3;
			pm.Clear ();
			pm.PushIndex (i, 6);
			pm.PushVertexes (v, 4);

			v [0].x = 320;
			v [0].y = 100;
			// A fan of 64 triangles around (320, 100), with a yellow center and a fully
			// transparent rim, forms a glow of radius life * 120: 600 pixels at full life and
			// nothing at zero. Each triangle pushes only the first three indices and vertices.
			v [0].Color = (uint)(Color.Yellow.ToArgb ());
			v [1].Color = v [2].Color = 0x00ffff00;

			for (int x = 0; x < 64; x++) {
				v [1].x = v [0].x + life * 120 * (float)Math.Cos (x * Math.PI / 32);
				v [2].x = v [0].x + life * 120 * (float)Math.Cos ((x + 1) * Math.PI / 32);
				v [1].y = v [0].y + life * 120 * (float)Math.Sin (x * Math.PI / 32);
				v [2].y = v [0].y + life * 120 * (float)Math.Sin ((x + 1) * Math.PI / 32);
				pm.PushIndex (i, 3);
				pm.PushVertexes (v, 3);
			}


			v [0].x = v [3].x = 0f;
			v [1].x = v [2].x = 640f;
			v [0].y = v [1].y = 0f;
			v [3].y = v [2].y = 40f;

			v [0].Color = v [1].Color = v [2].Color = v [3].Color = 0xff7f7fff;

			pm.PushIndex (i, 6);
			pm.PushVertexes (v, 4);

			// SelectArg2 outputs only the vertex colour, so these untextured shapes ignore
			// whatever texture is bound. Modulate is restored afterwards for the sprites.
			dev.SetTextureStageState (0, TextureStage.ColorOperation, TextureOperation.SelectArg2);
			dev.SetTextureStageState (0, TextureStage.AlphaOperation, TextureOperation.SelectArg2);
			pm.Draw ();
			pm.Clear ();

			dev.SetTextureStageState (0, TextureStage.ColorOperation, TextureOperation.Modulate);
			dev.SetTextureStageState (0, TextureStage.AlphaOperation, TextureOperation.Modulate);


			Program.spr.Begin (SpriteFlags.AlphaBlend);
			GMisc.DrawSpr (new Rectangle(80,0,128,80), new Vector3 (320, 88, 0), new Vector2(50,50));
			Program.spr.End ();
		}

		/// <summary>
		/// 毎フレームの描画
		/// </summary>
		public override void Draw ()
		{
			Device dev = Program.dev;

			dev.SetRenderState (RenderState.AlphaBlendEnable, true);
			dev.Clear (ClearFlags.Target, Color.Black, 0f, 0);

			dev.SetRenderState (RenderState.AlphaTestEnable, true);
			dev.SetRenderState (RenderState.AlphaRef, 8);
			dev.SetRenderState (RenderState.AlphaFunc, Compare.GreaterEqual);
			dev.SetRenderState (RenderState.ZEnable, false);

			dev.SetRenderState (RenderState.AlphaBlendEnable, true);
			// The blend factors are set twice; the later pair, source alpha and inverse source
			// alpha, is what stays in effect.
			dev.SetRenderState (RenderState.DestinationBlend, Blend.SourceAlpha);
			dev.SetRenderState (RenderState.SourceBlend, Blend.InverseSourceAlpha);
			dev.SetRenderState (RenderState.DestinationBlend, Blend.InverseSourceAlpha);
			dev.SetRenderState (RenderState.SourceBlend, Blend.SourceAlpha);
			dev.SetRenderState (RenderState.CullMode, Cull.None);
			dev.SetRenderState (RenderState.Lighting, false);

			dev.SetTextureStageState (0, TextureStage.ColorOperation, TextureOperation.Modulate);
			dev.SetTextureStageState (0, TextureStage.ColorArg1, TextureArgument.Texture);
			dev.SetTextureStageState (0, TextureStage.ColorArg2, TextureArgument.Diffuse);
			dev.SetTextureStageState (0, TextureStage.AlphaOperation, TextureOperation.Modulate);
			dev.SetTextureStageState (0, TextureStage.AlphaArg1, TextureArgument.Texture);
			dev.SetTextureStageState (0, TextureStage.AlphaArg2, TextureArgument.Diffuse);
			dev.SetSamplerState (0, SamplerState.MagFilter, TextureFilter.Linear);
			dev.SetSamplerState (0, SamplerState.MinFilter, TextureFilter.Linear);
			dev.SetSamplerState (0, SamplerState.MipFilter, TextureFilter.Linear);

			dev.BeginScene ();


			DrawBackground ();


			dev.SetTexture (0, Program.maintex);

			Program.spr.Begin (SpriteFlags.AlphaBlend);

			ms.Draw ();
			
			foreach (Fly f in flies) {
				f.Draw ();
			}
			DrawBoard ();
			Program.spr.End ();

			dev.EndScene ();
		}

		private void DrawBoard ()
		{
			Vertex[] v = new Vertex[4];
			int[] i = new int[] { 0, 1, 2, 0, 3, 2 };

			pm.Clear ();

			uint alpha = 0xff000000;

			FontManager.DrawString (FontManager.FONT_TYPE.FONT_DEFAULT, 0f, 0f, 0f, 1f, 0xffffff | alpha, "Score {0, 5}", score);

			if (combo > 0) {
				FontManager.DrawString (FontManager.FONT_TYPE.FONT_DEFAULT, 380f, 300f, 0f, 1f, 0xffff00 | alpha, "{0} Combo!", combo);
				FontManager.DrawString (FontManager.FONT_TYPE.FONT_DEFAULT, 380f, 340f, 0f, 1f, 0xffff00 | alpha, "{0} pt", comboscore);
			}

			// Ending and restarting the sprite batch submits the sprites queued so far, so the
			// dimming quad drawn next lands over them.
			Program.spr.End ();
			Program.spr.Begin (SpriteFlags.AlphaBlend);

			if (count.State [0] != 1) {
				v [0].Color = v [1].Color = v [2].Color = v [3].Color = 0x7f << 24;
				v [0].x = v [1].x = 0f;
				v [2].x = v [3].x = 640f;
				v [0].y = v [3].y = 0f;
				v [1].y = v [2].y = 480f;
				i [0] = i [3] = 0;
				i [1] = 1;
				i [2] = i [4] = 2;
				i [5] = 3;
				pm.Clear ();
				pm.PushIndex (i, 6);
				pm.PushVertexes (v, 4);
				Program.dev.SetTextureStageState (0, TextureStage.ColorOperation, TextureOperation.SelectArg2);
				Program.dev.SetTextureStageState (0, TextureStage.AlphaOperation, TextureOperation.SelectArg2);
				pm.Draw ();
				Program.dev.SetTextureStageState (0, TextureStage.ColorOperation, TextureOperation.Modulate);
				Program.dev.SetTextureStageState (0, TextureStage.AlphaOperation, TextureOperation.Modulate);
			}
			if (count.State [0] == 0) {
				FontManager.DrawString (FontManager.FONT_TYPE.FONT_DEFAULT, 150f, 100f, 0f, 2f, (uint)Color.White.ToArgb (), "NIGHT {0}", stage);
				FontManager.DrawString (FontManager.FONT_TYPE.FONT_DEFAULT, 150f, 150f, 0f, 2f, (uint)Color.White.ToArgb (), "READY?");
				if (count [0] > 60) {
					// Counts 3, 2, 1: ticks 61-120 show 3, ticks 121-180 show 2 and ticks 181-240
					// show 1.
					FontManager.DrawString (FontManager.FONT_TYPE.FONT_DEFAULT, 260f, 250f, 0f, 2f, (uint)Color.White.ToArgb (), "{0}", (300 - count [0]) / 60);
				}
			} else if (count.State [0] == 2) {
				FontManager.DrawString (FontManager.FONT_TYPE.FONT_DEFAULT, 50f, 150f, 0f, 2f, (uint)Color.White.ToArgb (), "GAME OVER");

				FontManager.DrawString (FontManager.FONT_TYPE.FONT_DEFAULT, 160f, 250f, 0f, 2f, (uint)Color.White.ToArgb (), "SCORE");
				FontManager.DrawString (FontManager.FONT_TYPE.FONT_DEFAULT, 160f, 320f, 0f, 2f, (uint)Color.White.ToArgb (), "{0}", score);


			}
		}
	}
}
