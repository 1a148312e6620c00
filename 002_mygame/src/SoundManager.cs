/*
 * Loads the game's sound effects into StoolLib slots at startup. Six text definitions are encoded
 * as Shift_JIS and read by slot number, then two embedded byte resources are loaded. Dispose_all
 * ends the library.
 */
using System.Text;
using System.Windows.Forms;

namespace mygame
{
	internal static class SoundManager
	{
		static string jump_str = @"
#title ジャンプ音
#tone 1 psg 0 8 12 16
t150
%1 < v20 l4 @1 q240 M[30,2,4,0,0] c4 
";
		static string sui_str = @"
#title 吸い込み音
#tone 1 sin 100 75 50 0 0 0 0 
t150
%1 < v30 l4 @1 q240 M[30,2,4,0,0] c4 
";
		static string haki_str = @"
#title 吐き出し音
#tone 1 sin 100 75 50 0 0 0 0 
t150
%1 < v40 l4 @1 q240 M[30,2,-2,0,0] c4 
";
		static string crash_str = @"
#title 破壊音
#tone 1 noise 32 0x4a8
t150
%1 v30 V[50,0,10,0] l1 @1 q200 c16
";
		static string ping_str = @"
#title 破壊音
#tone 1 sin 100 50 50 0 0 0 0 
t150
%1 v15 l1 @1 q200 c16
";
		static string fly_str = @"
#title コンボ音
#tone 1 pcm 0f5e9a1c
t150
%1 v30 l1 @1 q200  << c1
%2 v3 l1 @1 q200   c1
";

		public static void Initialize (Form form)
		{
			Encoding encoding = System.Text.Encoding.GetEncoding ("Shift_JIS");

			StoolLib.STInit (form, 0);
			// The length passed is the Shift_JIS byte count, not the string length, because the
			// text holds Japanese characters.
			StoolLib.STReadPDLBytes (1, encoding.GetBytes (jump_str), encoding.GetByteCount (jump_str), 5);
			StoolLib.STReadPDLBytes (2, encoding.GetBytes (sui_str), encoding.GetByteCount (sui_str), 5);
			StoolLib.STReadPDLBytes (3, encoding.GetBytes (haki_str), encoding.GetByteCount (haki_str), 5);
			StoolLib.STReadPDLBytes (5, encoding.GetBytes (crash_str), encoding.GetByteCount (crash_str), 20);
			StoolLib.STReadPDLBytes (4, encoding.GetBytes (ping_str), encoding.GetByteCount (ping_str), 20);
			StoolLib.STReadPDLBytes (6, encoding.GetBytes (fly_str), encoding.GetByteCount (fly_str), 10);

			int i;
			byte[] b;

			b = (byte[])Resource1.ResourceManager.GetObject ("sound1");
			StoolLib.STReadBytes (7, b, 10);

			b = (byte[])Resource1.ResourceManager.GetObject ("fly");
			// The same fly bytes are loaded into twenty slots, 10 through 29.
			for (i = 10; i < 30; i++) {
				StoolLib.STReadMP3Bytes (i, b, b.Length, 1);
			}
			// Sets volume 50 on slot 7, which holds the sound1 data.
			StoolLib.STVolume (7, 50);

		}

		public static void Dispose_all ()
		{
			StoolLib.STEnd ();
		}
	}
}
