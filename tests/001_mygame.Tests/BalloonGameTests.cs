/*
 * Drives the balloon game through the shared ProgramTest helpers: starting play, stepping frames,
 * clicking, and reading the sound lines StoolLib prints. Tests reach private state, such as the
 * enemy list, by field name. They place enemies and shots directly so that a single frame shows
 * one rule: inflation timing, cannon firing, popping and scoring, combo loss, lost lives, game
 * over or the next wave.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using SlimDX;
using Xunit;

namespace mygame {
	/// <summary>
	/// The balloon game's wave and the rules it rests on.
	/// </summary>
	public class BalloonGameTests : ProgramTest {
		/// <summary>
		/// The field is named by a string, so renaming "enemies" is not caught by the compiler and
		/// fails here at run time.
		/// </summary>
		private static List<Enemy> Enemies {
			get { return Field<List<Enemy>>(Game, "enemies"); }
		}

		/// <summary>Turns an enemy into a floating balloon at (x, y) that rises by dy a frame.</summary>
		private static Enemy Floating(int index, float x, float y, float dy = 0) {
			// Reset(0, 2) zeroes counter 0 and puts state 0 at 2, the state these tests use for a
			// floating balloon.
			Enemy e = Enemies[index];
			e.count.Reset(0, 2);
			e.pos = new Vector3(x, y, 0);
			e.vel = new Vector3(0, dy, 0);
			return e;
		}

		[Fact]
		public void AWaveCountsDownInflatesCreaturesAndFiresBothCannons() {
			ClickStart();
			// Discards the sound lines printed so far, so the count below covers only the
			// countdown.
			Sounds();
			Frames(239);
			Assert.Equal(4, Count(Sounds(), "sound 4 start volume 100 pan 0 pitch 0"));
			Assert.Equal(10, Enemies.Count);

			// Stage 1 starts one creature inflating every 71 frames after frame 100.
			Frames(170);
			Assert.DoesNotContain("sound 2 start", Sounds());
			Frames(1);
			Assert.Contains("sound 2 start", Sounds());
			Assert.Single(Enemies.FindAll(e => e.count.State[0] == 1));

			// Both buttons pressed before one frame fire both cannons together, with left panned
			// to -10 and right to 10, both at volume 95.
			Click(320, 300, MouseButtons.Left);
			Click(320, 300, MouseButtons.Right);
			Frames(1);
			string sounds = Sounds();
			Assert.Contains("sound 1 start volume 95 pan -10", sounds);
			Assert.Contains("sound 1 start volume 95 pan 10", sounds);
		}

		[Fact]
		public void BlowTimeAndMotionFollowTheStage() {
			// Each stage makes 30 creatures. For stage 20, motion 0 gives 100 - 160 = -60, raised
			// to the floor of 30, and motion 1 gives -10, raised to 50. Stage 1 shows one motion,
			// stage 2 two, and stage 20 all three.
			foreach(int stage in new int[] { 1, 2, 20 }) {
				SortedSet<int> motions = new SortedSet<int>();
				for(int i = 0; i < 30; i++) {
					Enemy e = new Enemy(stage);
					e.Blow();
					int motion = e.count.State[1];
					motions.Add(motion);
					Assert.Equal(1, e.count.State[0]);
					int[] blow = { 100 - stage * 8, 150 - stage * 8, 170 - stage * 8 };
					int[] least = { 30, 50, 50 };
					Assert.Equal(Math.Max(blow[motion], least[motion]), e.blowcount);
				}
				Assert.Equal(Math.Min(stage, 3), motions.Count);
			}
		}

		[Fact]
		public void CannonsFireOnlyDuringPlayAndOnlyWhileTheirShotIsIdle() {
			ClickStart();
			// This click lands in the countdown. After 241 frames the game is in state 1 and no
			// cannon sound has played.
			Click(320, 300, MouseButtons.Left);
			Frames(1);
			Frames(240);
			Assert.Equal(1, Game.count.State[0]);
			Assert.DoesNotContain("sound 1", Sounds());

			Click(320, 100, MouseButtons.Left);
			Frames(1);
			Assert.Contains("sound 1 start volume 95 pan -10", Sounds());
			// The left shot from the previous click is still flying, so only the right cannon
			// answers.
			Click(320, 100, MouseButtons.Left);
			Click(320, 100, MouseButtons.Right);
			Frames(1);
			string sounds = Sounds();
			Assert.DoesNotContain("pan -10", sounds);
			Assert.Contains("sound 1 start volume 95 pan 10", sounds);
		}

		[Fact]
		public void ShotsPopInflatingAndFloatingBalloonsWithDoubleScoreAcrossTheField() {
			StartPlay();
			Enemy inflating = Enemies[0];
			// Setting count[1] to blowcount makes the balloon fully inflated, with the left shot
			// 50 px above it.
			inflating.Blow();
			inflating.pos = new Vector3(200, 424, 0);
			inflating.count[1] = inflating.blowcount;
			Game.ms.leftshot = new Vector3(200, 374, 0);
			Frames(1);
			Assert.Equal(5, inflating.count.State[0]);
			Assert.Equal(10, Game.score);
			Assert.Contains("sound 6 start", Sounds());

			Enemy near = Floating(1, 300, 300);
			Game.ms.leftshot = new Vector3(300, 250, 0);
			// Clearing lefthit and combo makes each shot score as a first hit. A near floating
			// balloon adds 10 (total 20) and one at x = 500 adds 20 (total 40).
			Game.ms.lefthit = Game.combo = 0;
			Frames(1);
			Assert.Equal(4, near.count.State[0]);
			Assert.Equal(20, Game.score);

			Enemy far = Floating(2, 500, 300);
			Game.ms.leftshot = new Vector3(500, 250, 0);
			Game.ms.lefthit = Game.combo = 0;
			Frames(1);
			Assert.Equal(4, far.count.State[0]);
			Assert.Equal(40, Game.score);
		}

		[Fact]
		public void AShotLeavingTheFieldClearsTheComboOnlyIfItHitNothing() {
			StartPlay();
			Game.combo = 3;
			Game.comboscore = 50;
			Click(0, 200, MouseButtons.Left);
			Frames(1);
			// The shot counts as having hit, so leaving the field after 16 frames keeps combo 3.
			Game.ms.lefthit = 1;
			Frames(15);
			Assert.True(Game.ms.leftshot.X < -50);
			Assert.Equal(3, Game.combo);

			// This shot hits nothing, so when it passes x = -50 it clears combo and comboscore.
			Click(0, 200, MouseButtons.Left);
			Frames(16);
			Assert.True(Game.ms.leftshot.X < -50);
			Assert.Equal(0, Game.combo);
			Assert.Equal(0, Game.comboscore);
		}

		[Fact]
		public void ABalloonPastTheBarCostsALifeAndLowLivesSoundTheAlarm() {
			StartPlay();
			// At y = 30, rising 10 a frame, the balloon passes the bar in one frame. Lives drop
			// from 5 to 4 and it goes to state 3.
			Enemy e = Floating(0, 300, 30, -10);
			Frames(1);
			Assert.Equal(4, Game.life);
			Assert.Equal(3, e.count.State[0]);
			Frames(60);
			Assert.Contains("sound 7 start", Sounds());
		}

		[Fact]
		public void AtZeroLivesTheBarFallsToGameOverAndTheTitle() {
			StartPlay();
			Game.life = 1;
			Floating(0, 300, 30, -10);
			Frames(1);
			Assert.Equal(0, Game.life);
			Assert.Equal(1, Count(Sounds(), "sound 3 start volume 100 pan 0 pitch 0"));
			// The bar falls 0.1 px a frame faster each frame and passes 200 on the 57th.
			Frames(55);
			Assert.Equal(1, Game.count.State[0]);
			Frames(1);
			Assert.True(Game.bary > 200);
			Assert.Equal(2, Game.count.State[0]);
			Assert.Contains("sound 5 start", Sounds());
			// Game over holds the scene for 300 frames, and the next frame switches to the title.
			Frames(300);
			Assert.Same(Game, CurScene);
			Frames(1);
			Assert.Same(Program.STitle, CurScene);
		}

		[Fact]
		public void Frame2000GivesTheWaveBonusAndStartsTheNextWave() {
			StartPlay();
			Game.stage = 2;
			Game.life = 3;
			Game.count[0] = 2000;
			Frames(1);
			// Stage 2 with 3 lives gives 2 * 3 * 3 * 30 = 540. The next wave is stage 3 with lives
			// at 5, counter 0 and ten new enemies.
			Assert.Equal(2 * 3 * 3 * 30, Game.score);
			Assert.Equal(3, Game.stage);
			Assert.Equal(5, Game.life);
			Assert.Equal(0, Game.count.State[0]);
			Assert.Equal(10, Enemies.Count);
		}
	}
}
