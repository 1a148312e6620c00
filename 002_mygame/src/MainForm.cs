using System.Drawing;
using System.Windows.Forms;

namespace mygame {
	/// <summary>
	/// The game window: its client area is the configured window size, and Run drives the game
	/// loop until the program quits or the window is closed.
	/// </summary>
	class MainForm : Form {
		public MainForm() {
			Text = Configuration.WindowText;
			ClientSize = new Size(Configuration.WindowWidth, Configuration.WindowHeight);
			FormBorderStyle = FormBorderStyle.FixedSingle;
			MaximizeBox = false;
		}

		protected override void OnFormClosed(FormClosedEventArgs e) {
			// Closing the window ends the program the same way as QUIT on the title.
			Program.IsExiting = true;
			base.OnFormClosed(e);
		}

		public void Run() {
			while(!Program.IsExiting) {
				Program.Tick();
				Application.DoEvents();
			}
		}
	}
}
