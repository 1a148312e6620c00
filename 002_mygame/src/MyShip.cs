/*
 * Makes the player's cursor follow the mouse and forwards left clicks to the game scene with a
 * click sound. It also keeps the last five positions and button states to draw a fading trail
 * behind the cursor.
 */
using System.Drawing;
using System.Collections.Generic;

using SlimDX;
using SlimDX.Direct3D9;

namespace mygame {
	class MyShip : Chara {
		const int loglen = 5;
		List<ShadowState> statelog;
		int flag;

		public override void Init() {
			count.Reset();
			pos.X = Program.gi.GetMouseX(false);
			pos.Y = Program.gi.GetMouseY(false);

			statelog = new List<ShadowState>();

			ShadowState ss = new ShadowState();
			ss.pos.X = pos.X;
			ss.pos.Y = pos.Y;
			// Every slot holds the same ShadowState object. Exec adds new objects rather than
			// editing old ones, so none of the slots changes.
			for(int i = 0; i < loglen; i++) statelog.Add(ss);
		}

		public override int Exec() {
			count.Inc();

			pos.X = Program.gi.GetMouseX(false);
			pos.Y = Program.gi.GetMouseY(false);

			flag = Program.gi.Button(GI_BUTTON.GI_LBUTTON) ? 1 : 0;

			if(Program.gi.ButtonPress(GI_BUTTON.GI_LBUTTON)) {
				Program.SGame.Click();
				StoolLib.STPlayEx(7, (int)(pos.X - 320) / 20, 90, 3);
			}

			ShadowState ss = new ShadowState();
			ss.pos.X = pos.X;
			ss.pos.Y = pos.Y;
			ss.flag = flag;

			// Removing the oldest entry before adding a new one keeps the log at five entries,
			// oldest first.
			statelog.RemoveAt(0);
			statelog.Add(ss);

			return 0;
		}

		private Rectangle rec = new Rectangle(0, 0, 32, 32);

		public override void Draw() {
			for (int i = 0; i < statelog.Count; ++i) {
				Vector3 npos = new Vector3(statelog[i].pos, 0);
				// Older entries are darker: index 4 of 5 gets red 0.4 and green and blue 0.8.
				float r = (float)i / statelog.Count / 2;
				float g = (float)i / statelog.Count;
				float b = (float)i / statelog.Count;

				int nflag = statelog[i].flag;

				GMisc.DrawSpr(nflag > 0 ? new Rectangle(100, 100, 100, 100) : new Rectangle(0, 100, 100, 100),
					npos,
					new Vector2(50, 50),
					0,
					null,
					new Color4(r, g, b, 1));
			}


			GMisc.DrawSpr(flag > 0 ? new Rectangle(100, 100, 100, 100) : new Rectangle(0, 100, 100, 100),
				pos,
				new Vector2(50, 50),
				0,
				null);
		}
	}
}
