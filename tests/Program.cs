using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Runtime.Remoting.Channels;
using System.Threading;
using System.Windows.Forms;
using Galvilix.BMU.Tools;
using Galvilix.Utility;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GalleVia.Tests
{
	/// <summary>Runs the program's pieces the way GalleVia.exe joins them, on one UI thread, in the install folder.</summary>
	static class Program
	{
		public static readonly string InstallDir = AppDomain.CurrentDomain.BaseDirectory;
		public static readonly ResourceManager Strings = new ResourceManager("Galvilix.BMU.Tools.FormStrings", typeof(BMUMonitorShell).Assembly);
		static readonly Form sUi = StartUiThread();
		public static readonly string RegistryBase = System.Configuration.ConfigurationManager.AppSettings["Gartelix.RegistryBase"];

		static Form StartUiThread()
		{
			// The tests write the product's key, trials included: only into a registry of their own (see .ci/run).
			if (String.IsNullOrEmpty(Environment.GetEnvironmentVariable("MONO_REGISTRY_PATH")))
				throw new InvalidOperationException("MONO_REGISTRY_PATH must name the tests' own registry folder");
			DBG.AddListener("GalleVia.exe.log");
			ManualResetEvent ready = new ManualResetEvent(false);
			Form ui = null;
			Thread thread = new Thread(delegate()
			{
				ui = new Form();
				IntPtr handle = ui.Handle;
				ready.Set();
				Application.Run();
			});
			thread.SetApartmentState(ApartmentState.STA);
			thread.IsBackground = true;
			thread.Start();
			ready.WaitOne();
			return ui;
		}

		public static T Ui<T>(Func<T> f) { return (T)sUi.Invoke(f); }
		public static void Ui(Action a) { sUi.Invoke(a); }

		public static void WaitFor(Func<bool> condition, string what)
		{
			for (DateTime end = DateTime.Now.AddSeconds(30); DateTime.Now < end; Thread.Sleep(200))
				if (Ui(condition))
					return;
			Assert.Fail("Timed out waiting for " + what);
		}

		/// <summary>When a window that matches opens on the UI thread, hands it to answer (which closes it).</summary>
		public static void Answer(Func<Form, bool> match, Action<Form> answer)
		{
			Ui(delegate()
			{
				System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
				timer.Interval = 300;
				timer.Tick += delegate
				{
					foreach (Form f in Application.OpenForms)
						if (f.Visible && match(f))
						{
							timer.Dispose();
							answer(f);
							return;
						}
				};
				timer.Start();
			});
		}

		public static void AnswerMessageBox(DialogResult result)
		{
			Answer(f => f.GetType().FullName.Contains("MessageBox"), f => f.DialogResult = result);
		}

		public static string BrowserLog { get { return Path.Combine(Path.GetTempPath(), "gallevia-browser.txt"); } }

		/// <summary>What a log holds past offset; nothing while the program has not made the log yet.</summary>
		public static string ReadFrom(string file, long offset)
		{
			if (!File.Exists(file))
				return "";
			using (FileStream f = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
			{
				f.Seek(offset, SeekOrigin.Begin);
				return new StreamReader(f).ReadToEnd();
			}
		}

		public static object Field(object o, string name)
		{
			return o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
		}

		/// <summary>Builds the shell as BMUMonitorApp.Main does: parsed args, Show then Hide.</summary>
		public static BMUMonitorShell StartShell(params string[] args)
		{
			return Ui(delegate()
			{
				BMUMonitorShell shell = new BMUMonitorShell(ArgumentsParser.Parse(args));
				shell.Show();
				shell.Hide();
				return shell;
			});
		}

		public static void StopShell(BMUMonitorShell shell)
		{
			Ui(delegate() { shell.Dispose(); });
			ChannelServices.UnregisterChannel(ChannelServices.GetChannel("Gartelix_Client"));
		}

		public static Process Run(string exe, string args)
		{
			ProcessStartInfo psi = new ProcessStartInfo("mono", exe + " " + args);
			psi.WorkingDirectory = InstallDir;
			psi.UseShellExecute = false;
			psi.RedirectStandardInput = true;
			psi.EnvironmentVariables["MONO_IOMAP"] = "all";
			return Process.Start(psi);
		}

		public static Process StartService() { return Run("GartelixService.exe", ""); }

		public static void Stop(Process p)
		{
			if (!p.HasExited)
				p.Kill();
			p.WaitForExit();
		}
	}

	/// <summary>A trial for a test that needs copying passes, in the run's own registry; Dispose ends it.</summary>
	sealed class Trial : IDisposable
	{
		public Trial() { TimeBomb.CreateRegistryTimeBomb(Program.RegistryBase, 30); }

		public void Dispose()
		{
			using (Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(Program.RegistryBase, true))
				key.DeleteValue("TimeBomb", false);
		}
	}

	/// <summary>A backup plan in the install folder's instances/, backing up to a new folder with some files.</summary>
	sealed class Plan : IDisposable
	{
		public readonly string Id = Guid.NewGuid().ToString().ToUpper();
		public readonly string Name;
		public readonly string Dest = Path.Combine(Path.GetTempPath(), "dest-" + Guid.NewGuid());

		public Plan(string name, int files)
		{
			Name = name;
			Directory.CreateDirectory(Dest);
			for (int i = 0; i < files; i++)
				System.IO.File.WriteAllText(Path.Combine(Dest, "file" + i + ".txt"), "content " + i);
			XMLSettings.Settings s = new XMLSettings.Settings("", File);
			s.SaveSettingStr("Instance", "ID", Id);
			s.SaveSettingStr("Instance", "Name", "Galvilix.LocalDisk");
			s.SaveSettingStr("Instance", "User Name", name);
			s.SaveSettingStr("ProviderSettings", "dest", Dest);
			s.SaveSettingStr("ProviderSettings", "secure", "False");
		}

		public string File { get { return Path.Combine(Program.InstallDir, "instances/" + Id + ".xml"); } }

		public void Dispose()
		{
			System.IO.File.Delete(File);
			Directory.Delete(Dest, true);
		}
	}
}
