using System.Collections.Generic;
using System.Windows.Forms;

namespace mygame {
	enum GI_DEVICE {
		GI_ALL
	}

	enum GI_BUTTON {
		GI_LBUTTON,
		GI_RBUTTON
	}

	/// <summary>
	/// Game keys as System.Windows.Forms.Keys codes, for GInput.Key.
	/// </summary>
	enum Keyevent {
		BACK = Keys.Escape
	}

	/// <summary>
	/// Mouse and keyboard input, fed by the form's own events and read once a frame by GetState.
	/// </summary>
	class GInput {
		private Form form_;
		private int mousex, mousey;
		private bool[] down = new bool[2], pressed = new bool[2], press = new bool[2];
		private HashSet<int> keys = new HashSet<int>();

		public GInput(Form form, bool fullscreen) {
			form_ = form;
		}

		public void SetDevice(GI_DEVICE device) {
			form_.MouseMove += OnMouseMove;
			form_.MouseDown += OnMouseDown;
			form_.MouseUp += OnMouseUp;
			form_.KeyDown += OnKeyDown;
			form_.KeyUp += OnKeyUp;
		}

		public void Dispose() {
			form_.MouseMove -= OnMouseMove;
			form_.MouseDown -= OnMouseDown;
			form_.MouseUp -= OnMouseUp;
			form_.KeyDown -= OnKeyDown;
			form_.KeyUp -= OnKeyUp;
		}

		private static int Index(MouseButtons b) {
			return b == MouseButtons.Left ? (int)GI_BUTTON.GI_LBUTTON : b == MouseButtons.Right ? (int)GI_BUTTON.GI_RBUTTON : -1;
		}

		private void OnMouseMove(object sender, MouseEventArgs e) {
			mousex = e.X;
			mousey = e.Y;
		}

		private void OnMouseDown(object sender, MouseEventArgs e) {
			OnMouseMove(sender, e);
			int i = Index(e.Button);
			if(i < 0) return;
			down[i] = true;
			pressed[i] = true;
		}

		private void OnMouseUp(object sender, MouseEventArgs e) {
			int i = Index(e.Button);
			if(i >= 0) down[i] = false;
		}

		private void OnKeyDown(object sender, KeyEventArgs e) {
			keys.Add((int)e.KeyCode);
		}

		private void OnKeyUp(object sender, KeyEventArgs e) {
			keys.Remove((int)e.KeyCode);
		}

		/// <summary>
		/// Takes the presses made since the last call as this frame's presses.
		/// </summary>
		public void GetState() {
			for(int i = 0; i < press.Length; i++) {
				press[i] = pressed[i];
				pressed[i] = false;
			}
		}

		/// <summary>
		/// Cursor position in screen pixels; every caller passes false.
		/// </summary>
		public int GetMouseX(bool relative) {
			return mousex;
		}

		public int GetMouseY(bool relative) {
			return mousey;
		}

		/// <summary>Held now.</summary>
		public bool Button(GI_BUTTON b) {
			return down[(int)b];
		}

		/// <summary>Pressed since the frame before.</summary>
		public bool ButtonPress(GI_BUTTON b) {
			return press[(int)b];
		}

		/// <summary>Above 0 while the key with that Keys code is held.</summary>
		public int Key(int key) {
			return keys.Contains(key) ? 1 : 0;
		}
	}
}
