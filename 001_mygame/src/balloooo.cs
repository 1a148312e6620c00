using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Drawing;
using SlimDX.Direct3D9;
using Device = SlimDX.Direct3D9.Device;
using Application = System.Windows.Forms.Application;

namespace mygame {

class SceneGame : Scene {
	public int highscore;
	public int stage;
	public int life;
	public float bary, barvel;
	public MyShip ms;
	public int score;
	public int combo, comboscore, maxcombo;

	PrimitiveManager pm;
	List<Enemy> enemies;

	public override void Init() {
		score = 0;
		ms = new MyShip();
		enemies = new List<Enemy>();
	}

	public override void Enter() {
		InitStage(1);
	}
	
	void InitStage(int stage_) {
		stage = stage_;
		life = 5;
		bary = 40;
		barvel = 0;
		ms.Init();
		count.Reset();
		enemies.Clear();
		combo = maxcombo = comboscore = 0;
		for (int i=0; i < 10; i ++) {
			enemies.Add(new Enemy( stage ));
		}
	}

	public SceneGame(SlimDX.Direct3D9.Device dev) {
		Scenes.Add(this);
		pm = new PrimitiveManager(Program.dev, 1000, 1000, 100);
	}

	public override Scene Exec () {
		count.Inc();
		switch (count.State[0]) {
			case 0:
				ms.Exec();
				combo = comboscore = 0;
				if ( count[0]==60 || count[0]==120 || count[0]==180 || count[0]==240) {
					StoolLib.STPlay(4);
				}
				if ( count[0]>=240 ) {
					count.State[0] = 1;
					count[0] = 0;
				}
				break;
			case 1:
				GameExec();
				break;
			case 2:
				if (count[0] > 300){
					return Program.STitle;
				}
				break;
		}
		if (Program.gi.Key((int)SlimDX.DirectInput.Key.Escape) > 0) { return Program.STitle; }		// タイトルに戻る
		return this;
	}

	void GenEnemy() {
		int i = 0;
		foreach (Enemy e in enemies) {
			if (e.count.State[0] == 0) {
				i ++;
			}
		}
		i = Program.rand.Next(i);
		foreach (Enemy e in enemies) {
			if (e.count.State[0] == 0) {
				if (i == 0) {
					e.Blow();
					break;
				}
				i --;
			}
		}
	}

	void Collision() {
		int i;
		float scale;
		foreach (Enemy e in enemies) {
			if (e.count.State[0] == 1) {
				scale = (float)e.count[1] / e.blowcount;
				if ( System.Math.Abs(ms.leftshot.X - e.pos.X) < 30 * scale
				&& System.Math.Abs(ms.leftshot.Y - (e.pos.Y - 50*scale)) < 40 * scale) {
					ms.lefthit ++;
					combo ++;
					score += (int)((count.State[1]+1) * 10 * System.Math.Sqrt(combo) * ms.lefthit * ms.lefthit * stage);
					comboscore += (int)((count.State[1]+1) * 10 * System.Math.Sqrt(combo) * ms.lefthit * ms.lefthit * stage);
					StoolLib.STPlay(6);
					e.count.Reset(2, e.count[0]);
					e.count.Reset (0, 5);
				} else if ( System.Math.Abs(ms.rightshot.X - e.pos.X) < 30 * scale
				&& System.Math.Abs(ms.rightshot.Y - (e.pos.Y - 50*scale)) < 40 * scale) {
					ms.righthit ++;
					combo ++;
					score += (int)((count.State[1]+1) * 10 * System.Math.Sqrt(combo) * ms.righthit * ms.righthit * stage);
					comboscore += (int)((count.State[1]+1) * 10 * System.Math.Sqrt(combo) * ms.righthit * ms.righthit * stage);
					StoolLib.STPlay(6);
					e.count.Reset(2, e.count[0]);
					e.count.Reset (0, 5);
				}
				continue;
			} else if (e.count.State[0] == 2) {
				if (System.Math.Abs(ms.leftshot.X - e.pos.X) < 30 && System.Math.Abs(ms.leftshot.Y - (e.pos.Y - 50)) < 40) {
					ms.lefthit ++;
					combo ++;
					i = 1;
					if ( e.pos.X > 420) {
						i = 2;
					}
					score += (int)((count.State[1]+1) * 10 * System.Math.Sqrt(combo) * ms.lefthit * ms.lefthit * stage * i);
					comboscore += (int)((count.State[1]+1) * 10 * System.Math.Sqrt(combo) * ms.lefthit * ms.lefthit * stage * i);
					StoolLib.STPlay(6);
					e.count.Reset (0, 4);
				} else if ( System.Math.Abs(ms.rightshot.X - e.pos.X) < 30 && System.Math.Abs(ms.rightshot.Y - (e.pos.Y - 50)) < 40) {
					ms.righthit ++;
					combo ++;
					i = 1;
					if ( e.pos.X < 220) {
						i = 2;
					}
					score += (int)((count.State[1]+1) * 10 * System.Math.Sqrt(combo) * ms.righthit * ms.righthit * stage * i);
					comboscore += (int)((count.State[1]+1) * 10 * System.Math.Sqrt(combo) * ms.righthit * ms.righthit * stage * i);
					StoolLib.STPlay(6);
					e.count.Reset (0, 4);
				} else if ( System.Math.Abs(ms.leftshot.X - e.pos.X) < 24 && System.Math.Abs(ms.leftshot.Y - e.pos.Y) < 30) {
					ms.lefthit ++;
					combo ++;
					i = 1;
					if ( e.pos.X > 420) {
						i = 2;
					}
					score += (int)((count.State[1]+1) * 10 * System.Math.Sqrt(combo) * ms.lefthit * ms.lefthit * stage * i);
					comboscore += (int)((count.State[1]+1) * 10 * System.Math.Sqrt(combo) * ms.lefthit * ms.lefthit * stage * i);
					StoolLib.STPlay(6);
					e.count.Reset (0, 4);
					ms.leftshot.X = -100;
				} else if ( System.Math.Abs(ms.rightshot.X - e.pos.X) < 24 && System.Math.Abs(ms.rightshot.Y - e.pos.Y) < 30) {
					ms.righthit ++;
					combo ++;
					i = 1;
					if ( e.pos.X < 220) {
						i = 2;
					}
					score += (int)((count.State[1]+1) * 10 * System.Math.Sqrt(combo) * ms.righthit * ms.righthit * stage * i);
					comboscore += (int)((count.State[1]+1) * 10 * System.Math.Sqrt(combo) * ms.righthit * ms.righthit * stage * i);
					StoolLib.STPlay(6);
					e.count.Reset (0, 4);
					ms.rightshot.X = -100;
				}
				continue;
			}
		}
	}
	
	void GameExec() {
		if (count[0] > 100) {
			int i = 75 - stage * 4;
			if (i < 25) {
				i = 25;
			}
			if (count[0] > 2000) {
				score += (stage * life * life * 30);
				InitStage(stage + 1);
				return;
			} else if ( (count[0]-100) % i == 0) {
				GenEnemy();
			}
		}
		int life_ = life;

		{
			int i = enemies.Count - 1;
			for(; i >= 0; i --) {
				if ( enemies[i].Exec() > 0) {
					enemies.RemoveAt(i);
				}
			}
		}
		ms.Exec();
		Collision();
		if (life <= 0) {
			if (life_ > 0) {
				StoolLib.STPlay(3);
			}
			barvel += 0.1f;
			bary += barvel;
			if (bary > 200) {
				StoolLib.STPlay(5);
				count.Reset (0, 2);
			}
		} else {
			barvel = 0;
			if( count[0] % 5 == 0 ) {
				bary = 40 + (life - 5) * 5 * ( (float)Program.rand.NextDouble() - 0.5f );
			}
			if ( life >= 1 && life < 5 && count[0] % (life * 15) == 0) {
				StoolLib.STPlay(7);
			}
		}
	}
	
	public void DrawBackground( ) {
		Device dev = Program.dev;
		Vertex[] verts = new Vertex[4];
		int[] indices = new int [6];
		
		// 背景
		verts[0].x = verts[3].x = 0;
		verts[1].x = verts[2].x = 640;
		verts[0].y = verts[1].y = 0;
		verts[3].y = verts[2].y = 440;
		verts[0].Color = verts[1].Color = 0xff8f8fff;
		verts[2].Color = verts[3].Color = 0xff3f3fff;
		
		indices[0] = indices[3] = 0;
		indices[1] = 1;
		indices[2] = indices[4] = 2;
		indices[5] = 3;
		
		pm.Clear();
		pm.PushIndex(indices, 6);
		pm.PushVertexes(verts, 4);
		
		// 地面
		verts[0].y = verts[1].y = 440;
		verts[3].y = verts[2].y = 480;
		verts[0].Color = verts[1].Color =  0xff3fcf3f;
		verts[2].Color = verts[3].Color =  0xff3f7f3f;
		pm.PushIndex(indices, 6);
		pm.PushVertexes(verts, 4);
		
		// バー
		verts[0].y = verts[1].y = bary - 4;
		verts[3].y = verts[2].y = bary + 4;
		verts[0].Color = verts[1].Color =  0xff3f5f3f;
		verts[2].Color = verts[3].Color =  0xff3f0f3f;
		pm.PushIndex(indices, 6);
		pm.PushVertexes(verts, 4);
		
		dev.SetTextureStageState(0, TextureStage.ColorOperation, TextureOperation.SelectArg2);
		dev.SetTextureStageState(0, TextureStage.AlphaOperation, TextureOperation.SelectArg2);
		pm.Draw();
		pm.Clear();
		dev.SetTextureStageState(0, TextureStage.ColorOperation, TextureOperation.Modulate);
		dev.SetTextureStageState(0, TextureStage.AlphaOperation, TextureOperation.Modulate);
	}

	
	public override void Draw () {
		SlimDX.Direct3D9.Device dev = Program.dev;
		SlimDX.Direct3D9.Sprite spr = Program.spr;
		dev.SetRenderState(RenderState.AlphaBlendEnable, true);
			
		dev.Clear(ClearFlags.Target, Color.Black, 0, 0);
		dev.SetRenderState(RenderState.AlphaTestEnable, true);
		dev.SetRenderState(RenderState.AlphaRef, 8);
		dev.SetRenderState(RenderState.AlphaFunc, Compare.GreaterEqual);
		dev.SetRenderState(RenderState.ZEnable, false);
		
		dev.SetRenderState(RenderState.AlphaBlendEnable, true);
			
		dev.SetRenderState(RenderState.DestinationBlend, Blend.SourceAlpha);
		dev.SetRenderState(RenderState.SourceBlend, Blend.InverseSourceAlpha);
			
		dev.SetRenderState(RenderState.DestinationBlend, Blend.InverseSourceAlpha);
		dev.SetRenderState(RenderState.SourceBlend, Blend.SourceAlpha);
			
		dev.SetRenderState(RenderState.CullMode, Cull.None);		
		dev.SetRenderState(RenderState.Lighting, false);

		dev.SetTextureStageState(0, TextureStage.ColorOperation, TextureOperation.Modulate);
		dev.SetTextureStageState(0, TextureStage.ColorArgument1, TextureArgument.Texture);
		dev.SetTextureStageState(0, TextureStage.ColorArgument2, TextureArgument.Diffuse);
		dev.SetTextureStageState(0, TextureStage.AlphaOperation, TextureOperation.Modulate);
		dev.SetTextureStageState(0, TextureStage.AlphaArgument1, TextureArgument.Texture);
		dev.SetTextureStageState(0, TextureStage.AlphaArgument2, TextureArgument.Diffuse);
		dev.SetSamplerState(0, SamplerState.MagFilter, TextureFilter.Linear);
		dev.SetSamplerState(0, SamplerState.MinFilter, TextureFilter.Linear);
		dev.SetSamplerState(0, SamplerState.MipFilter, TextureFilter.Linear);

		dev.BeginScene();
		DrawBackground();
		
		dev.SetTexture(0, Program.maintex);
		spr.Begin(SlimDX.Direct3D9.SpriteFlags.AlphaBlend);
		ms.Draw();
		foreach (Enemy e in enemies) {
			e.Draw();
		}
		DrawBoard();
		spr.End();
		dev.EndScene();
	}
	
	void DrawBoard() {
		Vertex[] verts = new Vertex[4];
		int[] indices = new int [] {0, 1, 2, 0, 3, 2};
		pm.Clear();

		{
        uint color = 0xff000000;
		FontManager.DrawString(FontManager.FONT_TYPE.FONT_DEFAULT, 200, 440, 0, 1, color | 0x00ffffff, "Score {0, 5}", score);
		FontManager.DrawString(FontManager.FONT_TYPE.FONT_DEFAULT, 0, 440, 0, 1, color | 0x00ffffff, "Wave {0, 2}", stage);
		
		if (combo > 0) {
			FontManager.DrawString(FontManager.FONT_TYPE.FONT_DEFAULT, 380, 300, 0, 1, color | 0x00ffff00, "{0} Combo!", combo);
			FontManager.DrawString(FontManager.FONT_TYPE.FONT_DEFAULT, 380, 340, 0, 1, color | 0x00ffff00, "{0} pt", comboscore);
		}
		}
		
		Program.spr.End();
		Program.spr.Begin(SlimDX.Direct3D9.SpriteFlags.AlphaBlend);
		
		if (count.State[0] != 1) {
			verts[0].Color = verts[1].Color = verts[2].Color = verts[3].Color = 0x7f000000;
			verts[0].x = verts[1].x = 0;
			verts[2].x = verts[3].x = 640;
			verts[0].y = verts[3].y = 0;
			verts[1].y = verts[2].y = 480;
			indices[0] = indices[3] = 0;
			indices[1] = 1;
			indices[2] = indices[4] = 2;
			indices[5] = 3;
			pm.Clear();		
			pm.PushIndex(indices, 6);
			pm.PushVertexes(verts, 4);	

			Program.dev.SetTextureStageState(0, TextureStage.ColorOperation, TextureOperation.SelectArg2 );
			Program.dev.SetTextureStageState(0, TextureStage.AlphaOperation, TextureOperation.SelectArg2 );
			pm.Draw();
			Program.dev.SetTextureStageState(0, TextureStage.ColorOperation, TextureOperation.Modulate );
			Program.dev.SetTextureStageState(0, TextureStage.AlphaOperation, TextureOperation.Modulate );
		}

		if (count.State[0] == 0) {
		    FontManager.DrawString(FontManager.FONT_TYPE.FONT_DEFAULT, 150, 100, 0, 2, 0xffffffff, "WAVE {0}", stage);
			FontManager.DrawString(FontManager.FONT_TYPE.FONT_DEFAULT, 150, 150, 0, 2, 0xffffffff, "READY?");
			if (count[0] > 60) {
				FontManager.DrawString(FontManager.FONT_TYPE.FONT_DEFAULT, 260, 250, 0, 2, 0xffffffff, "{0}", (300 - count[0]) / 60);
			}
		} else if (count.State[0] == 2) {
			FontManager.DrawString(FontManager.FONT_TYPE.FONT_DEFAULT, 50, 150, 0, 2, 0xffffffff, "GAME OVER");
			FontManager.DrawString(FontManager.FONT_TYPE.FONT_DEFAULT, 160, 250, 0, 2, 0xffffffff, "SCORE", score);
			FontManager.DrawString(FontManager.FONT_TYPE.FONT_DEFAULT, 160, 320, 0, 2, 0xffffffff, "{0}", score);
		}
	}
}

static class Misc {
    // 保存先
	const string DebugFileName = "debug.txt";

    /// <summary>
    /// デバッグ用のログを出力する
    /// </summary>
    /// <param name="msg"> フォーマット文字列 </param>
    /// <param name="args"> フォーマット文字列にはめ込む値 </param>
    public static void Log(string msg, params object[] args) {
        string text = string.Format("[{0}] {1}", DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss"), string.Format(msg, args));
        StreamWriter sw = new StreamWriter(DebugFileName, true, Encoding.GetEncoding("Shift_JIS"));
        sw.WriteLine(text);
        sw.Close();
    }

	public static void LogSetting() {
        StreamWriter sw = new StreamWriter(DebugFileName, false, Encoding.GetEncoding("Shift_JIS"));
        sw.WriteLine("[{0}] プログラムを開始します。", DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss"));
        sw.Close();
	}
}

// 時間管理用
class Counter {
	const int Length = 5;
	
	int[] Count;
	// Length要素なのは、
	// フレーム・カウント用２つ
	// 状態管理用２つ
	// 敵の内部状態管理１つ
	
	public int this[int i] {
		get { return Count[i]; }
		set { Count[i] = value; }
	}
	
	public bool[] Stop;
	public int[] State;

	public Counter() {
		Count = new int[Length];
		State = new int[Length];
		Stop = new bool[Length];
	}
	public void Inc() {
		for (int i = 0; i < Length; i ++) {
			if ( !Stop[i] ) {
				Count[i] ++;
			}
		}
	}
	public void Reset(int id, int state) {
		State[id] = state;
		Count[id] = 0;
	}
	public void Reset() {
		for (int i = 0; i < Length; i ++) {
			Count[i] = 0;
			State[i] = 0;
		}
	}
}

static class Resource {
	public static bool Initialize() {
		return true;
	}
	
	public static Texture LoadTexture(string path) {
        Texture texture = null;
		// TrimEndはライブラリに入ってない
		string name = path;
		if (name.IndexOf('.') > 0)
		{
			name = name.Remove(name.IndexOf('.'));
		}
		
        try {
			byte[] bytes = (byte[])Resource1.ResourceManager.GetObject(name);
			if (bytes != null) {
				texture = Texture.FromMemory(Program.dev, bytes);
			}
        } catch (Exception e) {
            Misc.Log("テクスチャのリソースからの読み込みに失敗({0},{1})\n", name, e.Message);
        }
        
		if (texture != null) {
			return texture;
		}
        try {
			texture = Texture.FromFile(Program.dev, path);
		} catch (Exception e) {
			Misc.Log("テクスチャの読み込みに失敗({0},{1})\n", path, e.Message);
		    Environment.Exit(0);
		}

		return texture;
	}
	
	public static Texture LoadTexture(string path, out ImageInformation ii) {
		Texture texture = null;
		
		ii = new ImageInformation();
		// TrimEndはライブラリに入ってない
		string name = path;
		if (name.IndexOf('.') > 0)
		{
			name = name.Remove(name.IndexOf('.'));
		}
		
		try {
			byte[] bytes = (byte[])Resource1.ResourceManager.GetObject(name);
			if (bytes != null) {
				texture = Texture.FromMemory(Program.dev, bytes, 0, 0, 0, Usage.None, Format.A8R8G8B8, Pool.Managed, Filter.None, Filter.None, 0, out ii);
			}
		} catch (Exception e) {
			Misc.Log("テクスチャのリソースからの読み込みに失敗({0},{1})\n", name, e.Message);
		}
		
		if (texture != null) {
			return texture;
		}
		
		try {
			texture = Texture.FromFile(Program.dev, path, 0, 0, 0, Usage.None, Format.A8R8G8B8, Pool.Managed, Filter.None, Filter.None, 0, out ii);
		} catch (Exception e) {
			Misc.Log("テクスチャの読み込みに失敗({0},{1})\n", path, e.Message);
		    Environment.Exit(0);
		}
		if (texture == null) {
			// 終了
			Application.Exit();
		}
		return texture;
	}
}

}
