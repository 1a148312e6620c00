/*
 * Drives the player's cursor and two fixed cannons from the mouse: each button fires its own
 * cannon's single shot toward the cursor. Exec moves the shots and records their recent positions,
 * and Draw renders those trails, the shots, the cannons and the cursor. Shot fields share a
 * sentinel, where X below -50 means no shot in flight. Init must run first because it creates the
 * trail lists.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using SlimDX;

namespace mygame
{
    class MyShip : Chara
    {
        Rectangle rec = new Rectangle(0, 0, 32, 32);

        /// <summary>
        /// Number of past positions kept for each shot's trail.
        /// </summary>
        const int loglen = 7;
        /// <summary>
        /// Trail histories for the left and right shot, oldest at index 0.
        /// </summary>
        List<ShadowState> statelog1, statelog2;

        /// <summary>
        /// Fixed cannon positions that shots start from.
        /// </summary>
        Vector3 left, right;
        /// <summary>
        /// Shot positions; X parked at -100 means the cannon is idle and ready to fire.
        /// </summary>
        public Vector3 leftshot, rightshot;
        Vector3 leftvec, rightvec;
        /// <summary>
        /// Public hit counters; a shot leaving the screen with its counter still 0 resets the
        /// combo.
        /// </summary>
        public int lefthit, righthit;
        /// <summary>
        /// Fills both trails with parked entries so Exec can drop the oldest entry from a full list
        /// on every tick.
        /// </summary>
        public override void Init()
        {
            count.Reset();
            pos.X = Program.gi.GetMouseX(false);
            pos.Y = Program.gi.GetMouseY(false);
            statelog1 = new List<ShadowState>();
            statelog2 = new List<ShadowState>();
            left = new Vector3(116, 200, 0);
            right = new Vector3(524, 200, 0);
            leftshot.X = -100;
            rightshot.X = -100;
            for (int i = 0; i < loglen; ++i)
            {
                ShadowState state = new ShadowState();
                state.pos.X = -100;
                state.pos.Y = -100;
                statelog1.Add(state);
            }
            for (int i = 0; i < loglen; ++i)
            {
                ShadowState state = new ShadowState();
                state.pos.X = -100;
                state.pos.Y = -100;
                statelog2.Add(state);
            }
        }

        public override int Exec()
        {
            // Area a shot may occupy, with a 30-pixel margin around the 640×480 screen.
            Rectangle rec = new Rectangle(-30, -30, 700, 540);
            count.Inc();
            pos.X = Program.gi.GetMouseX(false);
            pos.Y = Program.gi.GetMouseY(false);
            // Shots fire, move and log only while the game's own state is 1.
            if (Program.SGame.count.State[0] == 1)
            {
                // A button fires only when that cannon's previous shot is parked.
                if (Program.gi.ButtonPress(GI_BUTTON.GI_LBUTTON) &&
                    leftshot.X < -50)
                {
                    Vector3 vec = pos - left;
                    // Skips firing when the cursor sits on the cannon, where the direction vector
                    // would be too short to normalize usefully.
                    if (vec.Length() > 3)
                    {
                        StoolLib.STPlayEx(1, -10, 95, 3);
                        leftshot = left;
                        vec.Normalize();
                        // Shots travel 12 pixels per tick straight toward the cursor position at
                        // firing time.
                        leftvec = 12 * vec;
                        lefthit = 0;
                    }
                }
                if (Program.gi.ButtonPress(GI_BUTTON.GI_RBUTTON) &&
                    rightshot.X < -50)
                {
                    Vector3 vec = pos - right;
                    if (vec.Length() > 3)
                    {
                        StoolLib.STPlayEx(1, 10, 95, 3);
                        rightshot = right;
                        vec.Normalize();
                        rightvec = 12 * vec;
                        righthit = 0;
                    }
                }

                if (leftshot.X >= -50)
                {
                    leftshot = leftshot + leftvec;
                    // Leaving the area parks the shot, which also re-arms the cannon.
                    if (!rec.Contains((int)leftshot.X, (int)leftshot.Y))
                    {
                        leftshot.X = -100;
                        if (lefthit == 0)
                        {
                            Program.SGame.combo = 0;
                            Program.SGame.comboscore = 0;
                        }
                    }
                }
                if (rightshot.X >= -50)
                {
                    rightshot = rightshot + rightvec;
                    if (!rec.Contains((int)rightshot.X, (int)rightshot.Y))
                    {
                        rightshot.X = -100;
                        if (righthit == 0)
                        {
                            Program.SGame.combo = 0;
                            Program.SGame.comboscore = 0;
                        }
                    }
                }

                // Every tick logs the shot's position and facing, parked or not, so Draw must skip
                // parked entries.
                ShadowState newstate = new ShadowState();
                newstate.pos.X = leftshot.X;
                newstate.pos.Y = leftshot.Y;
                newstate.flag = (leftvec.X < 0 ? -1 : 1);
                // Dropping index 0 and appending keeps the list at loglen with the newest last.
                statelog1.RemoveAt(0);
                statelog1.Add(newstate);

                newstate = new ShadowState();
                newstate.pos.X = rightshot.X;
                newstate.pos.Y = rightshot.Y;
                newstate.flag = (rightvec.X < 0 ? -1 : 1);
                statelog2.RemoveAt(0);
                statelog2.Add(newstate);
            }

            return 0;
        }

        public override void Draw()
        {
            for (int i = 0; i < statelog1.Count; ++i)
            {
                // Skips history slots where the shot was parked.
                if (statelog1[i].pos.X >= -50)
                {
                    Vector3 pos = new Vector3(statelog1[i].pos, 0);
                    // Older entries are darker and more transparent: index 0 has alpha 0, and
                    // index 6 of 7 has about 0.43 alpha with red and green near 0.86.
                    Color4 col = new Color4((float)i / (float)statelog1.Count * 0.5f,
                        (float)i / (float)statelog1.Count,
                        (float)i / (float)statelog1.Count,
                        1);
                    GMisc.DrawSpr(new Rectangle(192, 0, 31, 32),
                        pos,
                        new Vector2(16, 16),
                        0,
                        new Vector2(statelog1[i].flag, 1),
                        col);
                }
            }
            for (int i = 0; i < statelog2.Count; ++i)
            {
                if (statelog2[i].pos.X >= -50)
                {
                    Vector3 pos = new Vector3(statelog2[i].pos, 0);
                    Color4 col = new Color4((float)i / (float)statelog2.Count * 0.5f,
                        (float)i / (float)statelog2.Count,
                        (float)i / (float)statelog2.Count,
                        1);
                    GMisc.DrawSpr(new Rectangle(192, 0, 31, 32), pos,
                        new Vector2(16, 16),
                        0,
                        new Vector2(statelog2[i].flag, 1),
                        col);
                }
            }
            if (leftshot.X >= -50)
                GMisc.DrawSpr(new Rectangle(192, 0, 31, 32), leftshot,
                    new Vector2(16, 16),
                    0,
                    new Vector2((leftvec.X < 0 ? -1 : 1), 1));
            if (rightshot.X >= -50)
                GMisc.DrawSpr(new Rectangle(192, 0, 31, 32), rightshot,
                    new Vector2(16, 16),
                    0,
                    new Vector2((rightvec.X < 0 ? -1 : 1), 1));
            // Source x shifts by 32 while the cannon is idle, and each cannon flips to face the
            // cursor.
            GMisc.DrawSpr(new Rectangle(128 + (leftshot.X < -50 ? 32 : 0), 0, 31, 32), left,
                new Vector2(16, 16),
                0,
                new Vector2((pos.X < left.X ? -1 : 1), 1));
            GMisc.DrawSpr(new Rectangle(128 + (rightshot.X < -50 ? 32 : 0), 0, 31, 32), right,
                new Vector2(16, 16),
                0,
                new Vector2((pos.X < right.X ? -1 : 1), 1));

            // Cursor sprite is drawn last, on top of everything.
            GMisc.DrawSpr(new Rectangle(224, 0, 32, 32), pos,
                new Vector2(16, 16));
        }
    }
}
