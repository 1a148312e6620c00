/*
 * Starts the game by setting up logging, configuration and the main form. It builds the input,
 * Direct3D, font, sprite, sound and scene objects, then hands control to the form and tears
 * everything down when the form returns. Tick paces one frame to 60 Hz and measures frame rate and
 * load. MainLoop polls input, runs and draws the current scene, switches scenes and presents the
 * frame; a null scene from Exec marks the game as exiting.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Diagnostics;
using System.Threading;
using SlimDX;
using SlimDX.Direct3D9;

namespace mygame
{
	static class Program
	{
		private const int Hz = 60;
		public static MainForm mf = null;
		private static long Pre_Tick = 0;
		public static float FPS = 0;
		public static float FPS_load = 0;
		static private int FPS_count = 0;
		static private long Pre_Tick_FPS = 0;
		static private long FPS_exec_tick = 0;

		public static GInput gi = null;
		public static Direct3D d3d = null;
		public static Device dev = null;
		public static Sprite spr = null;
		public static Texture maintex = null;
		public static bool IsExiting = false;
		public static System.Random rand = new System.Random ();


		public static List<Scene> Scenes = new List<Scene> ();

		private static Scene CurScene = null;
		public static Scene STitle = null;
		public static SceneGame SGame = null;

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main ()
		{
			Misc.LogSetting ();
			Configuration.SetConfiguration ();
			Misc.Log ("解像度 {0}x{1} {2}で初期化します。",
				Configuration.ScreenWidth,
				Configuration.ScreenHeight,
				Configuration.Fullscreen ? "(フルスクリーン)" : "(ウインドウモード)"
			);

			mf = new MainForm ();
			mf.Show ();

			// InitializeGameDevice only ever returns true, so Run is reached unless setup throws.
			// ReleaseGameDevice runs after Run returns.
			if (InitializeGameDevice () == true) {
				mf.Run ();
			}
			ReleaseGameDevice ();
		}

		public static void Tick ()
		{
			//次回のTickを前回時刻に周期をたした値を設定する
			long Next_Tick = Pre_Tick + (Stopwatch.Frequency / Hz);
			//Thread.Sleepの精度の関係でTickカウンタの分解能の1ミリ秒以下を丸める

			long TickRound = Stopwatch.Frequency / 1000;
			//FPSを計測する前に処理の時間を計測する
			long Exec = Stopwatch.GetTimestamp ();
			// With a Frequency of 10,000,000, one frame is 166,666 ticks and TickRound is 10,000.
			// Pre_Tick starts at 0, so the first frame does not wait.
			MainLoop ();
			FPS_exec_tick += Stopwatch.GetTimestamp () - Exec;
			//ループの中でCPUリソースを食わないようにスリープを行う
			while ((Pre_Tick = Stopwatch.GetTimestamp ()) < Next_Tick) {
				//残り時間が2ミリ秒だったらSleep(1)を挿入しCPUの空き時間を他の処理に回す
				//OSがそれなりにSleepをちゃんと取ってくれるので
				//sleep(1)でも1ミリ秒以上Sleepしてくれます
				if (Next_Tick - Pre_Tick > (TickRound * 2)) {
					// Sleeps in 1 ms steps while more than 2 ms remain, then spins until
					// Next_Tick.
					Thread.Sleep (1);
				}
			}
			//スリープ中の時間を加えて再度Pre_Tickを更新します
			Pre_Tick = Stopwatch.GetTimestamp ();

			//ここからFPSの計測
			FPS_count++;
			// Recomputed once more than a second has passed. For example, 60 frames in 1.0 s with
			// 0.25 s spent in MainLoop gives FPS 60 and FPS_load 25 (percent).
			if (Pre_Tick - Pre_Tick_FPS > Stopwatch.Frequency) {
				//経過時間からFPS算出
				FPS = (float)FPS_count / ((float)(Pre_Tick - Pre_Tick_FPS) / (float)Stopwatch.Frequency);
				FPS_load = 100.0f * ((float)FPS_exec_tick / (float)(Pre_Tick - Pre_Tick_FPS));
				//値の初期化
				FPS_exec_tick = FPS_count = 0;
				Pre_Tick_FPS = Pre_Tick;
			}
		}

		/// <summary>
		/// Direct3D
		/// </summary>
		static private bool InitializeGameDevice ()
		{
			Misc.Log ("入力デバイスを初期化します。");
			gi = new GInput (mf, Configuration.Fullscreen);
			gi.SetDevice (GI_DEVICE.GI_ALL);

			d3d = new Direct3D ();
		
			// Direct3Dの作成
			PresentParameters param = new PresentParameters ();
			param.SwapEffect = SwapEffect.Discard;
			param.BackBufferWidth = Configuration.ScreenWidth;
			param.BackBufferHeight = Configuration.ScreenHeight;
			param.BackBufferFormat = Format.A8R8G8B8;
			param.Windowed = !Configuration.Fullscreen;

			// 上で設定したPresentParametersでDeviceを作成
			Misc.Log ("Direct3DDeviceを作成します。");
			// The device must exist before CreateTexture, FontManager and Sprite, which all use
			// it.
			dev = new Device (d3d, 0, DeviceType.Hardware, mf.Handle, CreateFlags.HardwareVertexProcessing, param);

			dev.SetTransform(TransformState.World, Matrix.Identity);
			dev.SetTransform(TransformState.View, Matrix.LookAtLH(new Vector3(0, 0, -1000), new Vector3(0, 0, 0), new Vector3(0, 1, 0)));
			// Top 0 and bottom ScreenHeight map one unit to one pixel, with the origin at the
			// top-left and y growing downward.
			dev.SetTransform(TransformState.Projection, Matrix.OrthoOffCenterLH(
				0,Configuration.ScreenWidth,Configuration.ScreenHeight,0,0.1f,2000f));

			Misc.Log ("テクスチャを生成します。");
			CreateTexture ();

			Misc.Log ("グラフィック関連クラスを初期化します。");
			Resource.Initialize ();
			FontManager.Initialize (dev);
			spr = new Sprite (dev);
		
			Misc.Log ("サウンド関連クラスを初期化します。");
			SoundManager.Initialize (mf);

			STitle = new SceneTitle (dev);
			STitle.Init ();

			// Only the title scene is initialised here; the game scene is created but not Init'd.
			SGame = new SceneGame (dev);
			
			CurScene = STitle;

			return true;
		}

		/// <summary>
		/// 他のクラスで読み込んでいるリソースの開放を行う
		/// </summary>
		static private void ReleaseGameDevice ()
		{
			Misc.Log ("終了します。");
			// Objects built on the device are disposed before dev and d3d.
			spr.Dispose ();

			FontManager.Dispose ();
			Scene.Dispose_all ();
			// DirectDevice、Direct3Dの後始末
			dev.Dispose ();
			d3d.Dispose ();

			mf.Dispose ();
			SoundManager.Dispose_all ();

			gi.Dispose ();
		}

		static void CreateTexture ()
		{
			maintex = Resource.LoadTexture ("gra.png");
		}

		public static void MainLoop ()
		{
			gi.GetState ();

			if (CurScene != null) {
				// Exec returns the scene for the next frame, and the current scene is still drawn
				// before switching.
				Scene next = CurScene.Exec ();
				CurScene.Draw ();

				// シーン終了
				if (next != CurScene) {
					if (CurScene != null) {
						CurScene.Exit ();
					}
					if (next != null) {
						next.Enter ();
					} else {
						// A null next scene sets IsExiting instead of entering anything.
						IsExiting = true;
					}
					CurScene = next;
				}

			}

			// 画面フリップ
			dev.Present ();

		}

	}
}
