// Stand-in for the maker's GartelixService.exe service host (not available here): runs BMUService as a console program
// until it is killed, gets Ctrl-C, or its standard input is closed.
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using Galvilix.Utility;

namespace Galvilix.BMU
{
	static class Program
	{
		[DllImport("libc", SetLastError = true)]
		static extern int readlink(string path, byte[] buffer, int size);

		static int Main()
		{
			DBG.AddListener("GartelixService.exe.log");
			ManualResetEvent stop = new ManualResetEvent(false);
			Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stop.Set(); };
			using (BMUService service = new BMUService())
			{
				try { service.DoOnStart(); }
				catch (Exception e)
				{
					DBG.ERROR("GartelixService could not start: " + e);
					Console.Error.WriteLine(e.Message);
					return 1;
				}
				Console.WriteLine("GartelixService running (Ctrl-C or end of input stops it)");
				if (!InputIsNull())
					new Thread(() => { while (Console.In.ReadLine() != null) { } stop.Set(); }) { IsBackground = true }.Start();
				stop.WaitOne();
				service.DoOnStop();
			}
			DBG.INFO("GartelixService stopped");
			return 0;
		}

		// Input from /dev/null (a program started in the background) ends at once and is not a request to stop.
		static bool InputIsNull()
		{
			if (Environment.OSVersion.Platform != PlatformID.Unix)
				return false;
			byte[] target = new byte[256];
			int length = readlink("/proc/self/fd/0", target, target.Length);
			return length > 0 && Encoding.UTF8.GetString(target, 0, length) == "/dev/null";
		}
	}
}
