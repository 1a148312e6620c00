using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

// Program keeps its state in statics, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace mygame {
	/// <summary>
	/// Starts the program as Program.Main does, feeds it input through the form's own mouse and
	/// key events and steps its frames with Program.MainLoop. Each test starts a fresh program and
	/// releases it, as Main does, when it is done.
	/// </summary>
	public abstract class ProgramTest : IDisposable {
		private StringWriter sounds = new StringWriter();

		protected ProgramTest() {
			Program.IsExiting = false;
			Program.rand = new Random(7);
			Misc.LogSetting();
			Configuration.SetConfiguration();
			Program.mf = new MainForm();
			Program.mf.Show();
			Console.SetOut(sounds);
			Assert.True((bool)Call("InitializeGameDevice"));
		}

		public void Dispose() {
			Call("ReleaseGameDevice");
		}

		internal static object Call(string name) {
			return typeof(Program).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
		}

		internal static Scene CurScene {
			get { return (Scene)typeof(Program).GetField("CurScene", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null); }
		}

		/// <summary>A private field of owner, or of the class owner names when it is a Type.</summary>
		internal static T Field<T>(object owner, string name) {
			Type type = owner as Type ?? owner.GetType();
			return (T)type.GetField(name, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static).GetValue(owner is Type ? null : owner);
		}

		/// <summary>The sound lines StoolLib wrote since the last call.</summary>
		internal string Sounds() {
			string s = sounds.ToString();
			sounds.GetStringBuilder().Clear();
			return s;
		}

		internal static void Frames(int n) {
			for(int i = 0; i < n; i++) Program.MainLoop();
		}

		private static void Raise(string handler, EventArgs e) {
			typeof(Control).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Program.mf, new object[] { e });
		}

		internal static void Move(int x, int y) {
			Raise("OnMouseMove", new MouseEventArgs(MouseButtons.None, 0, x, y, 0));
		}

		internal static void Click(int x, int y, MouseButtons button = MouseButtons.Left) {
			Raise("OnMouseDown", new MouseEventArgs(button, 1, x, y, 0));
			Raise("OnMouseUp", new MouseEventArgs(button, 1, x, y, 0));
		}

		internal static void Key(Keys key, bool down) {
			Raise(down ? "OnKeyDown" : "OnKeyUp", new KeyEventArgs(key));
		}

		internal static SceneGame Game {
			get { return Program.SGame; }
		}

		/// <summary>Clicks START on the title; the game scene runs its first frame.</summary>
		internal static void ClickStart() {
			Move(200, 220);
			Frames(1);
			Click(200, 220);
			Frames(2);
		}

		/// <summary>Clicks START on the title and runs the 240-frame countdown.</summary>
		internal void StartPlay() {
			ClickStart();
			Frames(240);
			Assert.Equal(1, Program.SGame.count.State[0]);
			Sounds();
		}

		internal static int Count(string text, string line) {
			int n = 0;
			foreach(string l in text.Split('\n')) if(l.TrimEnd() == line) n++;
			return n;
		}
	}
}
