// Stand-in for the maker's Galvilix.Utility library (not available here), written from the program's calls.
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace Galvilix.Utility
{
	public static class DBG
	{
		public static void AddListener(string logFileName)
		{
			Trace.AutoFlush = true;
			Trace.Listeners.Add(new RollingTextWriterTraceListener(logFileName));
		}

		public static void INFO(string message) { Write("INFO", message); }
		public static void ERROR(string message) { Write("ERROR", message); }
		public static void WARNING(string message) { Write("WARNING", message); }
		public static void VERBOSE(string message) { Write("VERBOSE", message); }

		static void Write(string level, string message)
		{
			Trace.WriteLine(String.Format("{0:yyyy-MM-dd HH:mm:ss.fff} [{1}] {2}: {3}", DateTime.Now, Thread.CurrentThread.Name ?? Thread.CurrentThread.ManagedThreadId.ToString(), level, message));
		}
	}

	/// <summary>Writes the trace to a log file whose name carries the day, so each day gets a new file.</summary>
	public class RollingTextWriterTraceListener : TraceListener
	{
		readonly string mBaseName;
		readonly object mLock = new object();

		public RollingTextWriterTraceListener(string baseLogName)
		{
			mBaseName = baseLogName;
		}

		public static string CurrentLogFileName(string baseLogName, DateTime when)
		{
			return ConfigManager.Instance.AppDataPath(Path.GetFileNameWithoutExtension(baseLogName) + when.ToString("-yyyy-MM-dd") + Path.GetExtension(baseLogName));
		}

		// Shares the file for writing: another copy of the program in this process (its own listener) may append at once.
		public override void Write(string message)
		{
			lock (mLock)
				using (StreamWriter writer = new StreamWriter(new FileStream(CurrentLogFileName(mBaseName, DateTime.Now), FileMode.Append, FileAccess.Write, FileShare.ReadWrite)))
					writer.Write(message);
		}

		public override void WriteLine(string message)
		{
			Write(message + Environment.NewLine);
		}
	}
}
