// Stand-in for the maker's Galvilix.DataClad rules library (not available here), written from the program's calls.
using System;
using System.Collections.Generic;
using System.IO;
using Galvilix.DataClad.DataAccess;
using Galvilix.Utility;

namespace Galvilix.DataClad
{
	// Holds the backup rules of all plans (BackupRules.xml in the app data folder).
	public class ProcessingRulesManager
	{
		static readonly ProcessingRulesManager sInstance = new ProcessingRulesManager();
		public static ProcessingRulesManager Instance { get { return sInstance; } }
		public static string PathToRules { get; set; }

		readonly ProcessingRules mRules = new ProcessingRules();
		public ProcessingRules Rules { get { return mRules; } }

		public void LoadRules()
		{
			lock (mRules)
			{
				mRules.Clear();
				ProcessingRulesHelper.ClearFilteredRuleCache();
				string path = PathToRules;
				if (string.IsNullOrEmpty(path) || !File.Exists(path))
					return;
				try
				{
					mRules.ReadXml(path);
					mRules.AcceptChanges();
				}
				catch (Exception e)
				{
					// An unreadable file is kept aside so the next save does not lose it.
					DBG.ERROR("Could not read the rules file " + path + ": " + e);
					mRules.Clear();
					try { File.Copy(path, path + ".bad", true); } catch (IOException) { }
				}
			}
		}

		// Writes a temporary file first and then puts it in place, so a failed write never leaves half a file.
		public void SafeSave(string path)
		{
			lock (mRules)
			{
				string full = Path.GetFullPath(path);
				Directory.CreateDirectory(Path.GetDirectoryName(full));
				string temp = full + ".tmp";
				try
				{
					mRules.WriteXml(temp);
					if (File.Exists(full)) File.Replace(temp, full, null);
					else File.Move(temp, full);
				}
				finally
				{
					if (File.Exists(temp)) File.Delete(temp);
				}
			}
		}

		// Two rules of one plan are duplicates when they have the same ID, or the same action, type, application,
		// paths and file masks. The first one stays (enabled if any of its same-content twins was).
		public bool FixupRules(ProcessingRules rules)
		{
			List<ProcessingRules.ProcessingRuleRow> kept = new List<ProcessingRules.ProcessingRuleRow>();
			bool removed = false;
			foreach (ProcessingRules.ProcessingRuleRow rule in rules.ProcessingRule)
			{
				ProcessingRules.ProcessingRuleRow twin = kept.Find(delegate(ProcessingRules.ProcessingRuleRow k) { return ProcessingRulesHelper.SameId(k.ProviderID, rule.ProviderID) && (ProcessingRulesHelper.SameId(k.ID, rule.ID) || SameContent(k, rule)); });
				if (twin == null)
				{
					kept.Add(rule);
					continue;
				}
				if (rule.Enabled && SameContent(twin, rule)) twin.Enabled = true;
				rules.RemoveRule(rule);
				removed = true;
			}
			if (removed) ProcessingRulesHelper.ClearFilteredRuleCache();
			return removed;
		}

		public void DeleteRulesByInstanceId(string instanceId)
		{
			lock (mRules)
			{
				foreach (ProcessingRules.ProcessingRuleRow rule in mRules.ProcessingRule)
					if (ProcessingRulesHelper.SameId(rule.ProviderID, instanceId))
						mRules.RemoveRule(rule);
				ProcessingRulesHelper.ClearFilteredRuleCache();
				if (!string.IsNullOrEmpty(PathToRules)) SafeSave(PathToRules);
			}
		}

		// The marker is part of the rules file, so it survives restarts and goes away with the file.
		public bool IsBackupRulesUpdated()
		{
			return mRules.BackupRulesUpdated;
		}

		public void SetBackupRulesUpdated()
		{
			lock (mRules)
			{
				mRules.BackupRulesUpdated = true;
				if (!string.IsNullOrEmpty(PathToRules)) SafeSave(PathToRules);
			}
		}

		static bool SameContent(ProcessingRules.ProcessingRuleRow a, ProcessingRules.ProcessingRuleRow b)
		{
			return string.Equals(a.Action, b.Action, StringComparison.OrdinalIgnoreCase)
				&& string.Equals(a.Type ?? "", b.Type ?? "", StringComparison.OrdinalIgnoreCase)
				&& ProcessingRulesHelper.SameId(a.IsApplicationIDNull() ? null : a.ApplicationID, b.IsApplicationIDNull() ? null : b.ApplicationID)
				&& SameSet(ProcessingRulesHelper.GetPathsForRule(a), ProcessingRulesHelper.GetPathsForRule(b));
		}

		static bool SameSet(string[] a, string[] b)
		{
			HashSet<string> x = new HashSet<string>(a, StringComparer.OrdinalIgnoreCase);
			return x.SetEquals(new HashSet<string>(b, StringComparer.OrdinalIgnoreCase));
		}
	}
}
