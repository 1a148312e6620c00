/*
 * Runs one enemy as a per-tick state machine keyed on count.State[0]: it walks the floor, inflates
 * a balloon after Blow() is called, floats upward, and walks along the bar line once the balloon
 * gets past it. Exec moves the enemy and changes state, and Draw picks the sprites for the same
 * state. Blow() must be called before the prepare and balloon states have their blowcount, span, w
 * and center. The motion variant kept in count.State[1] chooses the rise pattern in Exec and the
 * balloon sprite in Draw.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using SlimDX;

namespace mygame
{
    class Enemy : Chara
    {
        /// <summary>
        /// Stage number from the constructor; it scales walk speed, rise speed, swing size and
        /// phase lengths throughout.
        /// </summary>
        int stage_;

        /// <summary>
        /// Spawns on the floor line y = 424 at a random x in [40, 600). Walk speed is 3 plus up to
        /// stage/3 with a random sign, so stage 6 gives 3 to 5 pixels per tick either way.
        /// </summary>
        public Enemy(int stage)
        {
            //current pos
            pos.X = 40 + (float)Program.rand.NextDouble() * (640 - 80);
            pos.Y = 424;

            //current velocities
            vel.X = 3 + (float)Program.rand.NextDouble() * stage / 3;
            if (Program.rand.NextDouble() < 0.5)
                vel.X = -vel.X;
            vel.Y = 0;

            count.Reset();
            //wait time
            count[0] = Program.rand.Next(500);

            //current stage
            stage_ = stage;
        }

        /// <summary>
        /// Ticks the prepare state waits before floating, set by Blow(); Draw divides by it, and
        /// Blow's floors of 30 or 50 keep it above zero.
        /// </summary>
        public int blowcount;
        /// <summary>
        /// Period in ticks of the rude-swing sine, at least 20.
        /// </summary>
        int span;
        /// <summary>
        /// Amplitude in pixels of the rude-swing sine.
        /// </summary>
        float w;
        /// <summary>
        /// Horizontal axis the rude-swing sine oscillates around.
        /// </summary>
        float center;
        /// <summary>
        /// Walk velocity saved before Blow() overwrites vel, so the prepare state keeps drifting
        /// the old way.
        /// </summary>
        float prex;

        /// <summary>
        /// Advances the timers, then runs exactly one state branch per tick; it always returns 0.
        /// </summary>
        public override int Exec()
        {
            count.Inc();
            
            //normal state
            if (count.State[0] == 0)
            {
                pos = pos + vel;
                //wall check
                if (pos.X < 16 && vel.X < 0)
                    vel.X = -vel.X;
                if (pos.X > 640 - 16 && vel.X > 0)
                    vel.X = -vel.X;
                prex = vel.X;
            }else
            //prepare
            if (count.State[0] == 1)
            {
                // Drift during prepare is slowed on early stages: stage 1 gives 0, stage 5 gives
                // 0.4, and stage 11 or later moves at full speed.
                float speedfactor = 1;
                if (stage_ < 11)
                    speedfactor = (stage_ - 1) / 10f;
                
                pos.X = pos.X + prex * speedfactor;
                //wall check
                if (pos.X < 16 && prex < 0)
                    prex = -prex;
                if (pos.X > 640 - 16 && prex > 0)
                    prex = -prex;

                //center pos
                center = pos.X;

                //change motion if waiting time is passed
                if (count[0] >= blowcount)
                {
                    // Once the wait set by Blow() has passed, this switches slot 0 to 2 so the
                    // balloon starts to rise.
                    count.Reset(0, 2);
                }
            }else
            //balloon action
            if (count.State[0] == 2)
            {
                //height speed
                if (count.State[1] == 1)
                    vel.Y -= 0.05f;

                // Variant 1 has already added 0.05 upward speed this tick, so it rises faster and
                // faster. For variant 2 the x set here is then replaced by center +
                // w·sin(2π·count[0]/span), so with span 60 at tick 15 it sits at center + w, and
                // the wall bounce is skipped.
                pos = pos + vel;
                //horizontal speed
                if (count.State[1] == 2)
                    pos.X = center + w * (float)Math.Sin((float)count[0]
                        / (float)span * Math.PI * 2);
                else
                {
                    //wall check
                    if (pos.X < 16 && vel.X < 0)
                        vel.X = -vel.X;
                    if (pos.X > 640 - 16 && vel.X > 0)
                        vel.X = -vel.X;
                }

                //balloon is gone?
                if (pos.Y < Program.SGame.bary - 16)
                {
                    // Reaching bary - 16 costs one life. The enemy switches to state 3, is clamped
                    // onto that line and walks on at a new speed that is always positive.
                    Program.SGame.life--;
                    count.Reset(0, 3);
                    pos.Y = Program.SGame.bary - 16;
                    vel.X = 3 + (float)Program.rand.NextDouble() * stage_ / 3;
                }
            }else
            //gone
            if (count.State[0] == 3)
            {
                pos = pos + vel;
                //wall check
                if (pos.X < 16 && vel.X < 0)
                    vel.X = -vel.X;
                if (pos.X > 640 - 16 && vel.X > 0)
                    vel.X = -vel.X;
                // Pins the enemy to the bar line on every tick, whatever vel.Y holds.
                pos.Y = Program.SGame.bary - 16;
            }else
            //show balloon
            if( count.State[0] == 4)
            {
                // Holds the enemy still for the first 60 ticks while Draw plays the balloon
                // animation.
                if (count[0] <= 60)
                {
                    vel.X = vel.Y = 0;
                }
                else
                {
                    if (count[0] == 61)
                    {
                        // Sound 3 plays once, on the first tick of the fall.
                        StoolLib.STPlay(3);
                    }
                    // Gravity of 0.3 per tick until the enemy drops below the floor line.
                    vel.Y += 0.3f;
                    pos.Y += vel.Y;
                    if (pos.Y > 424)
                    {
                        pos.Y = 424;
                        vel.X = 3 + (float)Program.rand.NextDouble() * stage_ / 3;
                        // On landing, an enemy in the right half walks left, so the enemy heads
                        // back toward the middle.
                        if (pos.X > 320)
                            vel.X = -vel.X;
                        vel.Y = 0;
                        // Clears every counter first, then sets state 0 and a fresh random wait of
                        // up to 499 ticks in count[0].
                        count.Reset();
                        //next wait time
                        count.Reset(0, 0);
                        count[0] = Program.rand.Next(500);
                    }
                }
            }
            else if (count.State[0] == 5)
            {
                // Tick counts three against State[2], so State[2] = 30 ends this state after 10
                // ticks with a new random walk speed.
                if (count[0] * 3 >= count.State[2])
                {
                    vel.X = 3 + (float)Program.rand.NextDouble() * stage_ / 3;
                    if (Program.rand.NextDouble() < 0.5)
                        vel.X = -vel.X;
                    vel.Y = 0;
                    count.Reset();
                }
            }
            return 0;
        }

        /// <summary>
        /// Starts inflating: state 1 plus a random motion variant from Next(min(stage_, 3)). Stage
        /// 1 always picks 0, stage 2 picks 0 or 1, later stages pick 0 to 2. Each variant sets
        /// blowcount and velocity, and the closing sound's second argument is (x - 320) / 20, which
        /// runs from -16 at x = 0 to 16 at x = 640.
        /// </summary>
        public void Blow()
        {
            count.Reset(0, 1);
            //choose motion by random
            count.Reset(1, Program.rand.Next(stage_ > 3 ? 3 : stage_));
            //ascension
            if (count.State[1] == 0)
            {
                // Stage 5 gives 60 ticks; from stage 9 the floor of 30 applies.
                blowcount = 100 - stage_ * 8;
                if (blowcount < 30)
                    blowcount = 30;
                // Sideways speed is in [-1, 1) and is flipped to point inward within 100 pixels of
                // either wall.
                vel.X = (float)Program.rand.NextDouble() * 2 - 1;
                //wall check
                if (pos.X < 100 && vel.X < 0)
                    vel.X = -vel.X;
                if (pos.X > 640 - 100 && vel.X > 0)
                    vel.X = -vel.X;
                // Rises at 0.8 to 0.8 + 0.4·stage pixels per tick, so stage 3 gives 0.8 to 2.0.
                vel.Y = -(2 + (float)Program.rand.NextDouble() * stage_) * 0.4f;
            }else
            //swing
            if (count.State[1] == 1)
            {
                // Slower start than ascension, with the later upward acceleration applied in Exec.
                blowcount = 150 - stage_ * 8;
                if (blowcount < 50)
                    blowcount = 50;
                vel.X = (float)Program.rand.NextDouble() * 2 - 1;
                vel.Y = -(0.6f + (float)Program.rand.NextDouble() * stage_ * 0.1f);
                //wall check
                if (pos.X < 100 && vel.X < 0)
                    vel.X = -vel.X;
                if (pos.X > 640 - 100 && vel.X > 0)
                    vel.X = -vel.X;
            }
            else 
            //rude swing
            if (count.State[1] == 2)
            {
                // Waits longest of the three variants and also picks span, w and center for the
                // sine in Exec.
                blowcount = 170 - stage_ * 8;
                if (blowcount < 50)
                    blowcount = 50;
                vel.X = (float)Program.rand.NextDouble() * 2 - 1;
                vel.Y = -(1.5f + (float)Program.rand.NextDouble() * (stage_ + 1) * 0.3f);

                // Higher stages shorten the period: stage 3 gives 60 to 120 ticks, and very high
                // stages hit the floor of 20.
                span = 120 - (int)(Program.rand.NextDouble() * (10 * stage_ + 30));
                if (span < 20)
                    span = 20;
                // Amplitude is 10 to 10 + 3·(stage + 2) pixels, so stage 3 gives 10 to 25.
                w = 10 + (float)Program.rand.NextDouble() * (stage_ + 2) * 3;
                center = pos.X;
            }
            StoolLib.STPlayEx(2, (int)((pos.X - 320) / 20), 100, 3);
        }

        public override void Draw()
        {
            // Cycles four 32-pixel frames, each held for 10 ticks.
            int animeFrame = (count[0] / 10) % 4;
            Rectangle rec = new Rectangle(32 * animeFrame, 0,
                32, 32);

            // Sprites are flipped horizontally by a scale of -1 when moving left.
            if (count.State[0] == 0 ||
                count.State[0] == 3)
            {

                    GMisc.DrawSpr(rec,
                        pos,
                        new Vector2(16, 16),
                        0,
                        new Vector2(vel.X < 0 ? -1 : 1, 1));
            }else
            if (count.State[0] == 1)
            {
                // Balloon image column is picked by motion variant, 50 pixels apart.
                Rectangle balloonrec = new Rectangle(count.State[1] * 50, 33, 50, 100);
                GMisc.DrawSpr(rec,
                    pos,
                    new Vector2(16, 16),
                    0,
                    new Vector2(prex < 0 ? -1 : 1, 1));
                // Balloon grows from nothing and lifts up to 50 pixels above the enemy as count[1]
                // approaches blowcount.
                float alpha = (float)count[1] / (float)blowcount;
                GMisc.DrawSpr(balloonrec, pos - new Vector3(0, alpha * 50, 0),
                    null,
                    0,
                    new Vector2(alpha * 0.8f, alpha * 0.8f));
            }else
            if (count.State[0] == 2)
            {
                Rectangle balloonrec = new Rectangle(count.State[1] * 50, 33, 50, 100);
                GMisc.DrawSpr(rec,
                    pos,
                    new Vector2(16, 16),
                    0,
                    new Vector2(vel.X < 0 ? -1 : 1, 1));
                GMisc.DrawSpr(balloonrec, pos - new Vector3(0, 50, 0),
                    null,
                    0,
                    new Vector2(0.8f, 0.8f));
            }
            else
            if (count.State[0] == 4)
            {
                GMisc.DrawSpr(rec,
                    pos,
                    new Vector2(16, 16),
                    0,
                    new Vector2(vel.X < 0 ? -1 : 1, 1));
                if (count[0] < 60)
                {
                    Rectangle balloonrec = new Rectangle(count.State[1] * 50, 33, 50, 100);
                    // Over 60 ticks the balloon narrows, stretches upward and fades, since
                    // SlimDX's Color4 takes alpha first. At tick 30 that is x scale 0.4, y scale
                    // 1.2, a lift of 75 and alpha 0.5.
                    float alpha = (float)count[0] / 60;
                    GMisc.DrawSpr(balloonrec, pos - new Vector3(0, (1 + alpha) * 50, 0),
                        null,
                        0,
                        new Vector2((1 - alpha) * 0.8f, (1 + alpha) * 0.8f),
                        new Color4(1 - alpha, 1, 1, 1));
                }
            }
            else
            if (count.State[0] == 5)
            {
                GMisc.DrawSpr(rec,
                    pos,
                    new Vector2(16, 16),
                    0,
                    new Vector2(vel.X < 0 ? -1 : 1, 1));
                // Shrinks the balloon back: with blowcount 60 and State[2] 30, alpha starts at 0.5
                // and reaches 1 at tick 10, where its scale is zero.
                float alpha = (float)(blowcount - count.State[2] + count[0] * 3) / blowcount;
                {
                    Rectangle balloonrec = new Rectangle(count.State[1] * 50, 33, 50, 100);
                    GMisc.DrawSpr(balloonrec, pos - new Vector3(0, (1 - alpha) * 50, 0),
                        null,
                        0,
                        new Vector2((1 - alpha) * 0.8f, (1 - alpha) * 0.8f));
                }
            }

        }
    }
}
