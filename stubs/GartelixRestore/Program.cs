// Stand-in for the product's restore program GartelixRestore.exe (not available here): a plain window that puts a
// plan's backed-up files that are missing back in their original folders. Started as "GartelixRestore.exe /job:<id>",
// the id being a plan's ID, empty, "now", or a time (hex ticks, UTC): then only files backed up since then are listed.
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using Galvilix.DataClad;
using Galvilix.DataClad.DataAccess;
using Galvilix.DataClad.Providers;
using Galvilix.Utility;
using XMLSettings;

namespace Galvilix.BMU
{
	class RestoreForm : Form
	{
		class Plan
		{
			public string Id, Name;
			public FolderBackupProvider Provider;
			public override string ToString() { return Name + " (" + Provider.Destination + ")"; }
		}

		readonly ComboBox mPlans = new ComboBox { Dock = DockStyle.Top, DropDownStyle = ComboBoxStyle.DropDownList };
		readonly ListBox mFiles = new ListBox { Dock = DockStyle.Fill, HorizontalScrollbar = true };
		readonly Button mRestore = new Button { Dock = DockStyle.Bottom, Text = "Restore", Height = 30 };
		readonly Label mResult = new Label { Dock = DockStyle.Bottom, Height = 40 };
		readonly long mSince;

		RestoreForm(string job)
		{
			Text = "Gartelix Restore";
			ClientSize = new Size(600, 400);
			long ticks;
			if (job != "now" && long.TryParse(job, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out ticks) && ticks < DateTime.MaxValue.Ticks)
				mSince = new DateTime(ticks, DateTimeKind.Utc).ToFileTimeUtc();
			Label jobLabel = new Label { Dock = DockStyle.Top, Height = 40, Text = "Restore job: " + (job.Length == 0 ? "(none)" : job)
				+ (mSince > 0 ? "\nFiles backed up since " + DateTime.FromFileTimeUtc(mSince).ToLocalTime() : "") };
			Controls.AddRange(new Control[] { mFiles, mPlans, jobLabel, mRestore, mResult });
			foreach (string file in Directory.GetFiles(ConfigManager.Instance.InstanceDir, "*.xml"))
			{
				Settings settings = new Settings("", file);
				Guid id;
				if (Guid.TryParse(settings.GetSettingStr("Instance", "ID", ""), out id))
					mPlans.Items.Add(new Plan { Id = id.ToString().ToUpperInvariant(), Name = settings.GetSettingStr("Instance", "User Name", ""), Provider = new FolderBackupProvider(file, id) });
			}
			mPlans.SelectedIndexChanged += delegate { ListFiles(); };
			mRestore.Click += delegate { Restore(); };
			mRestore.Enabled = mPlans.Items.Count > 0;
			mResult.Text = mPlans.Items.Count > 0 ? "The files marked missing are restored to their folders." : "There are no backup plans.";
			foreach (Plan plan in mPlans.Items)
				if (plan.Id.Equals(job, StringComparison.OrdinalIgnoreCase))
					mPlans.SelectedItem = plan;
			if (mPlans.SelectedIndex < 0 && mPlans.Items.Count > 0)
				mPlans.SelectedIndex = 0;
		}

		FileInstance[] Stored()
		{
			Plan plan = (Plan)mPlans.SelectedItem;
			IManifest manifest = SqlManifestFactory.Instance.GetManifest(Path.Combine(ConfigManager.Instance.InstanceDir, plan.Id, "manifest.db3"), "sqlite", true);
			return Array.FindAll(manifest.EnumStoredInstances(), f => Int64.Parse(f.InstanceID) >= mSince);
		}

		void ListFiles()
		{
			mFiles.Items.Clear();
			foreach (FileInstance file in Stored())
				mFiles.Items.Add(file.Name + (File.Exists(file.Name) ? "" : "   (missing)"));
		}

		void Restore()
		{
			FolderBackupProvider provider = ((Plan)mPlans.SelectedItem).Provider;
			int restored = 0, failed = 0;
			string error = "";
			foreach (FileInstance file in Stored())
				if (!File.Exists(file.Name))
					try
					{
						string stored = provider.StoredPath(file.Name);
						Directory.CreateDirectory(Path.GetDirectoryName(file.Name));
						File.Copy(stored, file.Name);
						File.SetLastWriteTimeUtc(file.Name, File.GetLastWriteTimeUtc(stored));
						restored++;
					}
					catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
					{
						failed++;
						error = "\n" + file.Name + ": " + e.Message;
					}
			mResult.Text = restored + " file(s) restored, " + failed + " could not be restored." + error;
			ListFiles();
		}

		[STAThread]
		static void Main(string[] args)
		{
			string job = "";
			foreach (string arg in args)
				if (arg.StartsWith("/job:", StringComparison.OrdinalIgnoreCase))
					job = arg.Substring(5);
			Application.Run(new RestoreForm(job));
		}
	}
}
