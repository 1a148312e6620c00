/*
 * Runs the shared window and scene code through ProgramTest: window size and title, the debug log,
 * loaded textures and resources, title menu hover and clicks, leaving by QUIT or by closing, and
 * Escape. It also checks three helpers directly: Counter, PrimitiveManager index offsets, and the
 * font's cell and glyph mapping.
 */
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Xunit;

namespace mygame {
	/// <summary>
	/// What the shared frame does (start, title menu, Escape, closing the window) and the rules
	/// it rests on. Both programs compile these tests against their own build.
	/// </summary>
	public class FrameTests : ProgramTest {
		[Fact]
		public void StartOpensTheWindowLogsAndLoadsTheResources() {
			Assert.Equal(new Size(640, 480), Program.mf.ClientSize);
			Assert.Equal(Configuration.WindowText, Program.mf.Text);
			// The debug log is read as Shift_JIS.
			string log = File.ReadAllText("debug.txt", Encoding.GetEncoding("Shift_JIS"));
			Assert.Contains("Direct3DDevice", log);
			Assert.Equal(256, Program.maintex.GetLevelDescription(0).Width);
			Assert.NotEmpty((byte[])Resource1.ResourceManager.GetObject("fly"));
			Assert.Same(Program.STitle, CurScene);
		}

		[Fact]
		public void TitleLightsTheItemUnderTheCursorAndStartsTheGame() {
			// Resting on item 1 plays sound 4 once over three frames. Moving to item 2 lights it
			// but plays nothing.
			Move(10, 10);
			Frames(2);
			Move(200, 220);
			Frames(3);
			Assert.Equal(1, Field<int>(Program.STitle, "current_menu"));
			Assert.Equal(1, Count(Sounds(), "sound 4 start volume 100 pan 0 pitch 0"));
			Move(200, 320);
			Frames(1);
			Assert.Equal(2, Field<int>(Program.STitle, "current_menu"));
			Assert.Equal("", Sounds());

			Move(200, 220);
			Click(200, 220);
			Frames(1);
			Assert.Same(Program.SGame, CurScene);
			Assert.Equal(0, Program.SGame.score);
			Assert.Equal(5, Program.SGame.life);
		}

		[Fact]
		public void QuitEndsTheLoop() {
			Move(200, 320);
			Click(200, 320);
			Frames(1);
			Assert.True(Program.IsExiting);
			Assert.Null(CurScene);
			// Run returns at once, because MainForm checks IsExiting before each Tick.
			Program.mf.Run();
		}

		[Fact]
		public void ClosingTheWindowEndsTheLoop() {
			// OnFormClosed sets IsExiting, so Run does not loop.
			Program.mf.Close();
			Assert.True(Program.IsExiting);
			Program.mf.Run();
		}

		[Fact]
		public void EscapeReturnsToTheTitleFromPlay() {
			StartPlay();
			Key(Keys.Escape, true);
			Frames(1);
			Assert.Same(Program.STitle, CurScene);
			// GInput keeps a key held until its KeyUp, so Escape is released here.
			Key(Keys.Escape, false);
		}

		[Fact]
		public void CounterAdvancesAllButStoppedCountersAndResetsOne() {
			Counter c = new Counter();
			// Stop[1] keeps counter 1 at 0 through both Inc calls. Reset(0, 3) clears only counter
			// 0 and sets its state, and Reset() clears every counter and state.
			c.Stop[1] = true;
			c.Inc();
			c.Inc();
			Assert.Equal(2, c[0]);
			Assert.Equal(0, c[1]);
			c.Reset(0, 3);
			Assert.Equal(0, c[0]);
			Assert.Equal(3, c.State[0]);
			Assert.Equal(2, c[2]);
			c.Reset();
			Assert.Equal(0, c[2]);
			Assert.Equal(0, c.State[0]);
		}

		[Fact]
		public void PrimitiveManagerOffsetsIndicesByTheVerticesAlreadyQueued() {
			PrimitiveManager pm = new PrimitiveManager(Program.dev, 8, 20, 50);
			// Indices pushed before any vertex stay 0, 1, 2. After three vertices, {0, 2, 1}
			// becomes 3, 5, 4 and a single 5 becomes 8.
			pm.PushIndex(new int[] { 0, 1, 2 }, 3);
			pm.PushVertexes(new Vertex[3], 3);
			pm.PushIndex(new int[] { 0, 2, 1 }, 3);
			pm.PushIndex(5);
			Assert.Equal(new int[] { 0, 1, 2, 3, 5, 4, 8 }, new int[] { pm.Indexes[0], pm.Indexes[1], pm.Indexes[2], pm.Indexes[3], pm.Indexes[4], pm.Indexes[5], pm.Indexes[6] });
			Assert.False(pm.ToBeDrawn());
			pm.PushVertexes(new Vertex[1], 1);
			Assert.True(pm.ToBeDrawn());
			pm.Draw();
			Assert.Equal(0, pm.VertexLen + pm.IndexLen);
		}

		[Fact]
		public void FontCellsAreASixteenthBySixthOfTheImageAndGlyphsMapToThem() {
			Assert.Equal(16, FontManager.data[0].width);
			Assert.Equal(16, FontManager.data[0].height);
			FontManager.DrawString(FontManager.FONT_TYPE.FONT_DEFAULT, 10, 20, 0, 2, 0xffffffff, "{0}\nA", 1);
			Vertex[] v = Field<PrimitiveManager>(typeof(FontManager), "pm").Vertexes;
			// '1' is 0x31: column 1, row 1. 'A' is 0x41: column 1, row 2, on the next line.
			Assert.Equal(1 / 16f, v[0].u, 1e-4);
			Assert.Equal(1 / 6f, v[0].v, 1e-4);
			// With x 10 and scale 2, a 16 px cell puts the glyph's right edge at 10 + 32 = 42. The
			// next line starts at 20 + 32 = 52.
			Assert.Equal(42, v[1].x);
			Assert.Equal(2 / 6f, v[4].v, 1e-4);
			Assert.Equal(52, v[4].y);
			// 400 glyphs take 1600 of the 2000 vertices and 2400 indices.
			FontManager.DrawString(FontManager.FONT_TYPE.FONT_DEFAULT, 0, 0, 0, 1, 0xffffffff, new string('A', 400));
			// Each glyph takes 4 vertices and 6 indices, so the last index of glyph 399 is 399 * 4
			// + 3.
			Assert.Equal(399 * 4 + 3, Field<PrimitiveManager>(typeof(FontManager), "pm").Indexes[399 * 6 + 5]);
		}
	}
}
