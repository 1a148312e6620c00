/*
 * Moves one fly from a point 400 pixels from (320, 60) toward a target box, in one of three
 * patterns chosen at creation. The constructor picks the pattern and speed, and takes a looping
 * sound channel from Program.SGame. Exec moves the fly, and a fly that reaches the box stops its
 * sound and takes a life. Once a dying fly's counter passes 100, Exec returns 1 so the owner can
 * drop it.
 */
using System;
using System.Drawing;
using SlimDX;

namespace mygame {
	class Fly : Chara {
		public int type_;
		int stage_;
		float sp, angle, width;
		int step;
		public int sound;

		public Fly(int stage) {
			// angle is in [0, 1) and is scaled by pi, so the spawn point lies on the half circle
			// below the center, where the sine is never negative.
			angle = (float)Program.rand.NextDouble();
			pos.X = 320 + 400 * (float)Math.Cos(angle * Math.PI);
			pos.Y = 60 + 400 * (float)Math.Sin(angle * Math.PI);
			type_ = Program.rand.Next(0, (stage > 3 ? 3 : stage));

			count.Reset();

			switch (type_) {
				case 0:
					sp = 3 + (float)Program.rand.NextDouble() * stage / 3;
					vel.X = -sp * (float)Math.Cos(angle * Math.PI);
					vel.Y = -sp * (float)Math.Sin(angle * Math.PI);
					break;
				case 1:
					sp = 4 + (float)Program.rand.NextDouble() * stage / 2;
					// Type 1 lunges in cycles of step ticks. At stage 1 step falls in (90, 100],
					// and it shrinks with stage down to the floor of 30.
					step = (int)(100 - (float)Program.rand.NextDouble() * (stage > 7 ? 7 : stage) * 10);
					if (step < 30) step = 30;
					count[0] = Program.rand.Next(0, step);
					break;
				case 2:
					sp = 2 + (float)Program.rand.NextDouble() * stage / 4;
					step = (int)(120 - (float)Program.rand.NextDouble() * (stage > 7 ? 7 : stage) * 10);
					if (step < 60) step = 60;
					// At stage 1 the sideways sway ranges from 16 to 52 pixels.
					width = (int)(16 + (float)Program.rand.NextDouble() * (32 + stage * 4));
					count[1] = Program.rand.Next(0, step);
					break;
			}

			sound = Program.SGame.GetSound();
			if (sound > 0) {
				StoolLib.STSetPan(sound, 100);
				StoolLib.STSetVolume(sound, 0);
				StoolLib.STSetPitch(sound, 44100+(int)(4000*(sp-2)));
				StoolLib.STLoop(sound);
			}
			stage_ = stage;
		}

		public override int Exec() {
			count.Inc();
			if (count.State[0] == 0) {
				float length = 0;
				switch (type_) {
					case 0:
						pos = pos + vel;
						break;
					case 1:
						// Speed ramps from 0 toward sp across each step-tick cycle, then drops
						// back to 0.
						vel.X = -sp * (count[0] % step) / step * (float)Math.Cos(angle * Math.PI);
						vel.Y = -sp * (count[0] % step) / step * (float)Math.Sin(angle * Math.PI);
						pos = pos + vel;
						break;
					case 2:
						// The distance from the center shrinks by sp per tick, and the sideways
						// term below is perpendicular to the approach line.
						length = (int)(400 - sp * count[0]);
						pos.X = 320 + length * (float)Math.Cos(angle * Math.PI) + width * (float)Math.Sin(angle * Math.PI) * (float)Math.Sin(count[1] % step * 2 * Math.PI / step);
						pos.Y = 60 + length * (float)Math.Sin(angle * Math.PI) - width * (float)Math.Cos(angle * Math.PI) * (float)Math.Sin(count[1] % step * 2 * Math.PI / step);
						break;
				}

				RectangleF r = new RectangleF(288, 16, 64, 64);
				// For types 0 and 1 length stays 0, so they end only by entering the box. Type 2
				// also ends once it passes 10 pixels beyond the center.
				if (r.Contains(new PointF(pos.X, pos.Y)) || length < -10) {
					count.Reset(0, 1);
					StoolLib.STPlay(5);
					if (sound > 0) {
						StoolLib.STStop(sound, 0);
						sound = 0;
					}

					Program.SGame.life--;
					if (Program.SGame.life < 0) Program.SGame.life = 0;
				} else if (sound > 0) {
					Vector3 v = pos - new Vector3(320, 60, 0);
					int vol = (int)(v.Length()) / 30;
					StoolLib.STSetPan(sound, (int)(pos.X - 320) / 10);
					StoolLib.STSetVolume(sound, 100 - vol);
				}
			} else {
				if (count[0] > 100) return 1;
			}

			return 0;
		}

		// 表示
		public override void Draw() {
			if (count.State[0] == 0) {
				// Frames alternate between rows 0 and 46 by counter parity. Color4 takes alpha
				// first, so type 0 is tinted yellow, type 1 magenta and type 2 red.
				Rectangle r = new Rectangle(0, 46 * (count[0] % 2), 64, 46);
				GMisc.DrawSpr(r, pos, new Vector2(32, 22), 0, null,
						new Color4(1, 1, (type_ == 0 ? 1 : 0), (type_ == 1 ? 1 : 0)));
			} else {
				Rectangle r = new Rectangle(0, 46, 64, 46);
				// Over 100 ticks, alpha and width fall to 0 while the height grows to three times.
				float time = ((count[0]) / 100.0f);
				GMisc.DrawSpr(r, pos, new Vector2(32, 22),
				0, new Vector2(1 - time, 1 + time * 2),
				new Color4(1 - time, 1, (type_ == 0 ? 1 : 0), (type_ == 1 ? 1 : 0)));
			}
		}
	}
}
