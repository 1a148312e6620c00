/*
 * Holds the window, screen and display settings as static fields. SetConfiguration points the ini
 * path at the working directory and then assigns fixed values. MainForm reads the text and window
 * size when it is built, so SetConfiguration has to run first.
 */
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

namespace mygame {

static class Configuration
{
    [DllImport("kernel32", EntryPoint="GetPrivateProfileString")]
	private static extern int GetPrivateProfileString(string section, string key, string def, StringBuilder retVal, int size, string filePath);

	const string Section = "Game";
	private static string inifile = "";
	
	private static string IniReadValue(string key, string defvalue)
	{
		StringBuilder sb = new StringBuilder(255);
		// Reads the key from section Game, or defvalue when it is absent, into a 255-character
		// buffer, so longer values are cut short.
		GetPrivateProfileString(Section, key, defvalue, sb, 255, inifile);
		return sb.ToString().Trim();
	}
	
	public static void SetConfiguration() {
		string exepath = Application.ExecutablePath;
		// For mygame.exe this is mygame.ini in the current directory, which may not be the
		// executable's folder.
		inifile = Directory.GetCurrentDirectory() + @"\" + Path.GetFileNameWithoutExtension(exepath) + @".ini";

        WindowWidth = 640;
        WindowHeight = 480;
		ScreenHeight = 480;
        ScreenWidth = 640;
        Fullscreen = false;
        WaitVsync = false;
        WindowText = "Ballooooon!";
	}
	
	public static int WindowWidth;
	public static int WindowHeight;

	public static int ScreenWidth;
	public static int ScreenHeight;
	
	public static bool Fullscreen;
	public static bool WaitVsync;
	public static string WindowText;
}

}
