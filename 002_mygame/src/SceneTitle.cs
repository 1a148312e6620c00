/*
 * Shows the title menu. Each tick, Exec tracks the mouse and highlights START or QUIT when the
 * cursor is over its box. On a left click it either initializes and returns the game scene or
 * returns null. Draw clears the screen, fills it with a dark blue quad, prints the title and both
 * items with the highlighted one fully opaque, and draws a half-size cursor sprite at the mouse.
 */
using System;
using System.Drawing;
using SlimDX;
using SlimDX.Direct3D9;

namespace mygame {
	class SceneTitle : Scene {
		private PrimitiveManager pm;
		private int current_menu;

		private Vector3 pos;

		public SceneTitle(Device dev) {
			// Only one quad is ever pushed, so 40 vertices and 60 indices leave plenty of room.
			pm = new PrimitiveManager(dev, 40, 60, 100);
			Scene.Scenes.Add(this);
		}
		public override void Enter() {
			current_menu = 0;
		}

		public override Scene Exec() {
			count.Inc();

			int current_menu_old = current_menu;

			// The boxes match where Draw prints the items: 240 by 48 pixels from their text
			// origins.
			RectangleF start_rect = new RectangleF(150, 200, 240, 48);
			RectangleF quit_rect = new RectangleF(150, 300, 240, 48);
			pos.X = Program.gi.GetMouseX(false);
			pos.Y = Program.gi.GetMouseY(false);

			current_menu = 0;
			// 一つしか選べないようにする
			if (start_rect.Contains(new PointF(pos.X, pos.Y)))
				current_menu = 1;
			
			if (quit_rect.Contains(new PointF(pos.X, pos.Y)))
				current_menu = 2;
			
			// Sound 4 plays only when the cursor moves onto an item from empty space, not while it
			// stays on one.
			if (current_menu_old == 0 && current_menu > 0)
				StoolLib.STPlay(4);

			if (Program.gi.ButtonPress(GI_BUTTON.GI_LBUTTON)) {
				if (current_menu == 2)
					return null;

				if (current_menu == 1) {
					// Init rebuilds the ship and the fly list and zeroes the score before the game
					// scene is returned.
					Program.SGame.Init();
					return Program.SGame;
				}
			}


			return this;
		}
		public override void Draw() {
			Device dev = Program.dev;
			Vertex[] v = new Vertex[4];
			int[] itable = new int[6];

			dev.SetRenderState(RenderState.AlphaBlendEnable, true);
			dev.Clear(ClearFlags.Target, Color.Black, 0, 0);
			dev.SetRenderState(RenderState.AlphaTestEnable, true);
			dev.SetRenderState(RenderState.AlphaRef, 8);

			// アルファブレンドをセット
			dev.SetRenderState(RenderState.AlphaFunc, Compare.GreaterEqual);
			dev.SetRenderState(RenderState.ZEnable, false);
			dev.SetRenderState(RenderState.AlphaBlendEnable, true); // アルファブレンドを有効に
			dev.SetRenderState(RenderState.DestinationBlend, Blend.SourceAlpha);
			dev.SetRenderState(RenderState.SourceBlend, Blend.InverseSourceAlpha);
			dev.SetRenderState(RenderState.DestinationBlend, Blend.InverseSourceAlpha);
			dev.SetRenderState(RenderState.SourceBlend, Blend.SourceAlpha);
			dev.SetRenderState(RenderState.CullMode, Cull.None);

			// ライトを利用しない
			dev.SetRenderState(RenderState.Lighting, false);

			// テクスチャステージの設定(テクスチャのブレンディングを設定)
			dev.SetTextureStageState(0, TextureStage.ColorOperation, TextureOperation.Modulate);
			dev.SetTextureStageState(0, TextureStage.ColorArgument1, TextureArgument.Texture);	// テクスチャ色
			dev.SetTextureStageState(0, TextureStage.ColorArgument2, TextureArgument.Diffuse);		// 頂点色（設定値）
			dev.SetTextureStageState(0, TextureStage.AlphaOperation, TextureOperation.Modulate);
			dev.SetTextureStageState(0, TextureStage.AlphaArgument1, TextureArgument.Texture);
			dev.SetTextureStageState(0, TextureStage.AlphaArgument2, TextureArgument.Diffuse);
			// Point sampling keeps each texel sharp; the game screen uses linear filtering
			// instead.
			dev.SetSamplerState(0, SamplerState.MagFilter, TextureFilter.Point);
			dev.SetSamplerState(0, SamplerState.MinFilter, TextureFilter.Point);
			dev.SetSamplerState(0, SamplerState.MipFilter, TextureFilter.None);

			// 3D形状の設計図
			v[0].x = v[3].x = 0;
			v[1].x = v[2].x = 640;
			v[0].y = v[1].y = 0.0f;
			v[3].y = v[2].y = 480;
			v[0].Color = v[1].Color = v[2].Color = v[3].Color = 0xff00003f;
			itable[0] = itable[3] = 0;
			itable[1]=1;
			itable[2]=itable[4]=2;
			itable[5]=3;

			dev.BeginScene();
			{
				pm.Clear();
				pm.PushIndex(itable,6);
				pm.PushVertexes(v, 4);

				// SelectArg2 makes the quad take only its vertex colour, so binding maintex does
				// not affect it.
				dev.SetTextureStageState(0, TextureStage.ColorOperation, TextureOperation.SelectArg2);
				dev.SetTextureStageState(0, TextureStage.AlphaOperation, TextureOperation.SelectArg2);
				dev.SetTexture(0, Program.maintex);

				pm.Draw();
			}


			Program.spr.Begin(SpriteFlags.AlphaBlend);
			{
				FontManager.DrawString(FontManager.FONT_TYPE.FONT_DEFAULT,
						100, 50, 0,
						1.5f,
						0xffffff00,
						"Fly Flapper");
				FontManager.DrawString(FontManager.FONT_TYPE.FONT_DEFAULT,
						150, 200,
						0, 2.0f,
						(uint)(current_menu == 1 ? 0xffffffff : 0x7fffffff),
						"START");
				FontManager.DrawString(FontManager.FONT_TYPE.FONT_DEFAULT,
						150, 300,
						0, 2.0f,
						(uint)(current_menu == 2 ? 0xffffffff : 0x7fffffff),
						"QUIT");
			}
			// The cursor sprite is drawn at half scale around its 50, 50 pivot, so it centres on
			// the mouse.
			GMisc.DrawSpr(
				new Rectangle(0, 100, 100, 100),
				new Vector3(pos.X, pos.Y, 0.0f),
				new Vector2(50, 50),
				0.0f,
				new Vector2(0.5f, 0.5f));

			Program.spr.End();
			dev.EndScene();
		}
	}
}
