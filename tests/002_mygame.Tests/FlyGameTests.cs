/*
 * Drives the fly game through the ProgramTest helpers and the private fly list. Flies are placed
 * at chosen points with zero velocity so one frame shows one rule: spawning and its interval, a
 * fly reaching the moon, click scoring and combos, the twenty sound channels, the end of a night,
 * and game over.
 */
using System.Collections.Generic;
using SlimDX;
using Xunit;

namespace mygame {
	/// <summary>
	/// The fly game's night and the rules it rests on.
	/// </summary>
	public class FlyGameTests : ProgramTest {
		private static List<Fly> Flies {
			get { return Field<List<Fly>>(Game, "flies"); }
		}

		/// <summary>Puts a new type 0 fly at (x, y), holding still.</summary>
		private static Fly FlyAt(float x, float y) {
			// The type is forced to 0 after construction, because new Fly picks among types by
			// stage. Each fly is added before the next is made, since GetSound looks at the sounds
			// of flies already in the list.
			Fly f = new Fly(Game.stage);
			f.type_ = 0;
			f.pos = new Vector3(x, y, 0);
			f.vel = new Vector3();
			Flies.Add(f);
			return f;
		}

		[Fact]
		public void ANightCountsDownThenSpawnsBuzzingFliesThatCostALifeAtTheMoon() {
			ClickStart();
			Sounds();
			// 239 frames finish the countdown in state 1. 191 more spawn nothing; frame 431 spawns
			// one fly looping on channel 10.
			Frames(239);
			Assert.Equal(4, Count(Sounds(), "sound 4 start volume 100 pan 0 pitch 0"));
			Assert.Equal(1, Game.count.State[0]);

			Frames(191);
			Assert.Empty(Flies);
			Frames(1);
			Fly fly = Assert.Single(Flies);
			Assert.Equal(10, fly.sound);
			Assert.StartsWith("sound 10 start loop volume 0 pan 100", Sounds());

			// A fly at (320, 48) costs a life in one frame, plays sound 5 and stops its loop on
			// channel 10.
			fly.pos = new Vector3(320, 48, 0);
			Frames(1);
			Assert.Equal(4, Game.life);
			string sounds = Sounds();
			Assert.Contains("sound 5 start", sounds);
			Assert.Contains("sound 10 stop", sounds);
		}

		[Fact]
		public void FliesSpawnFasterAndInMoreTypesAsTheStageGrows() {
			StartPlay();
			Game.count[0] = 100;
			Frames(100);
			// Stage 1 spawns every 92 frames, and only type 0.
			Assert.Single(Flies);
			Assert.Equal(0, Flies[0].type_);

			Flies.Clear();
			Game.stage = 10;
			Game.count[0] = 100;
			// 100 frames at an interval of 25 give 4 flies.
			Frames(100);
			// From stage 10 on the interval stays at 25.
			Assert.Equal(4, Flies.Count);

			Flies.Clear();
			List<int> types = new List<int>();
			// Thirty stage-3 flies show all three types, 0 to 2.
			for(int i = 0; i < 30; i++) types.Add(new Fly(3).type_);
			Assert.Equal(new int[] { 0, 1, 2 }, new SortedSet<int>(types));
		}

		[Fact]
		public void AClickScoresTheFliesItHitsAndAMissBreaksTheCombo() {
			StartPlay();
			Game.stage = 2;
			// 100 px from (320, 48): a type 0 fly is worth (1 * (5 + 10)) / 3 = 5.
			FlyAt(320, 148);
			FlyAt(330, 150);
			Click(320, 148);
			Frames(1);
			Assert.Equal(1, Flies[0].count.State[0]);
			Assert.Equal(5 * 2 * 2 * 1 * 2, Game.score);
			Assert.Equal(1, Game.combo);
			Assert.Contains("sound 5 start", Sounds());

			FlyAt(320, 148);
			Click(320, 148);
			Frames(1);
			// This second hit in the combo adds 20, bringing the score to 60, combo to 2 and
			// comboscore to 60.
			Assert.Equal(40 + 5 * 1 * 1 * 2 * 2, Game.score);
			Assert.Equal(2, Game.combo);
			Assert.Equal(60, Game.comboscore);

			// A click on empty sky keeps the 60 points but zeroes combo and comboscore.
			Click(600, 400);
			Frames(1);
			Assert.Equal(60, Game.score);
			Assert.Equal(0, Game.combo);
			Assert.Equal(0, Game.comboscore);
		}

		[Fact]
		public void EachFlyTakesTheFirstFreeChannelAndNoneWhenAllTwentyAreHeld() {
			StartPlay();
			// Channels 10 to 29 go to the first twenty flies, and the twenty-first gets 0. Freeing
			// fly 2's channel makes GetSound return 12, the lowest free one.
			for(int i = 0; i < 20; i++) Assert.Equal(10 + i, FlyAt(0, 0).sound);
			Assert.Equal(0, FlyAt(0, 0).sound);
			Flies[2].sound = 0;
			Assert.Equal(12, Game.GetSound());
		}

		[Fact]
		public void TheNextNightWaitsForTheLastFlyAndGivesBackALifeUpToFive() {
			StartPlay();
			Fly fly = FlyAt(600, 400);
			Game.life = 3;
			Game.count[0] = 2000;
			// At frame 2000 a fly is still alive, so stage stays 1; removing it lets the next
			// frame start stage 2.
			Frames(1);
			Assert.Equal(1, Game.stage);

			Flies.Remove(fly);
			Frames(1);
			Assert.Equal(2, Game.stage);
			Assert.Equal(4, Game.life);
			Assert.Equal(0, Game.count.State[0]);

			Game.life = 5;
			// Reset(0, 1) zeroes counter 0 and sets state 1 again, as the new night left state 0.
			Game.count.Reset(0, 1);
			Game.count[0] = 2000;
			Frames(1);
			Assert.Equal(3, Game.stage);
			Assert.Equal(5, Game.life);
		}

		[Fact]
		public void LosingTheLastLifeShowsGameOverThenTheTitleAfter300Frames() {
			StartPlay();
			Game.life = 1;
			FlyAt(320, 48);
			// Two flies reach the moon with one life left, and life ends at 0 with the game in
			// state 2.
			FlyAt(330, 50);
			Frames(1);
			Assert.Equal(0, Game.life);
			Assert.Equal(2, Game.count.State[0]);
			Frames(300);
			Assert.Same(Game, CurScene);
			Frames(1);
			Assert.Same(Program.STitle, CurScene);
		}
	}
}
