/*
 * Writes timestamped debug lines to debug.txt in Shift_JIS. LogSetting truncates the file and runs
 * first; each Log call then appends one line.
 */
using System;
using System.Text;
using System.IO;

namespace mygame
{
	static class Misc
	{
		private const string DebugFileName = "debug.txt";

		/// <summary>
		/// ログより外に吐き出す
		/// </summary>
		/// <param name="msg">出力したい文章</param>
		public static void Log(string msg, params object[] args)
		{
			string log_msg = string.Format("[{0}] {1}", DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss"), string.Format(msg, args));
			// Append mode, and the writer is closed on every call, so each line is flushed before
			// Log returns.
			StreamWriter writer = new StreamWriter(DebugFileName, true, Encoding.GetEncoding("Shift_JIS"));
			writer.WriteLine(log_msg);
			writer.Close();
		}

		/// <summary>
		/// ログファイル作成
		/// </summary>
		public static void LogSetting()
		{
			// Passing false overwrites the previous run's log.
			StreamWriter stream = new StreamWriter(DebugFileName, false, Encoding.GetEncoding("Shift_JIS"));
			stream.WriteLine("[{0}] プログラムを開始します。", DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss"));
			stream.Close();
		}
	}
}
