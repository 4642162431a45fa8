// Stand-in for the maker's Galvilix.DataClad rules library (not available here), written from the program's calls.
using System;
using System.Collections.Generic;
using System.IO;
using Galvilix.DataClad.DataAccess;
using Galvilix.Utility;

namespace Galvilix.DataClad
{
	public static class ProcessingRulesHelper
	{
		static readonly object sLock = new object();
		static readonly Dictionary<string, KeyValuePair<ProcessingRules, ProcessingRules>> sFilterCache = new Dictionary<string, KeyValuePair<ProcessingRules, ProcessingRules>>();

		public static void ClearFilteredRuleCache()
		{
			lock (sLock) sFilterCache.Clear();
		}

		// Copies of one plan's rules (all of them, or only the enabled ones). The copy is kept until ClearFilteredRuleCache.
		public static ProcessingRules FilterByProviderID(ProcessingRules rules, string providerId, bool includeDisabled)
		{
			string key = NormalizeId(providerId) + "|" + includeDisabled;
			lock (sLock)
			{
				KeyValuePair<ProcessingRules, ProcessingRules> cached;
				if (sFilterCache.TryGetValue(key, out cached) && cached.Key == rules)
					return cached.Value;
				ProcessingRules result = new ProcessingRules();
				foreach (ProcessingRules.ProcessingRuleRow rule in rules.ProcessingRule)
					if (SameId(rule.ProviderID, providerId) && (includeDisabled || rule.Enabled))
						result.ImportRule(rule);
				sFilterCache[key] = new KeyValuePair<ProcessingRules, ProcessingRules>(rules, result);
				return result;
			}
		}

		public static void ReplaceProviderID(ProcessingRules rules, string oldId, string newId)
		{
			foreach (ProcessingRules.ProcessingRuleRow rule in rules.ProcessingRule)
				if (SameId(rule.ProviderID, oldId))
					rule.ProviderID = newId;
		}

		public static void ReplaceVirtualDirsWithRealOnes(ProcessingRules rules)
		{
			foreach (ProcessingRules.PathRow path in rules.Path)
				path.Path_text = SpecialPaths.GetSpecialPath(path.Path_text);
		}

		public static void AddRules(ProcessingRules target, ProcessingRules source)
		{
			foreach (ProcessingRules.ProcessingRuleRow rule in source.ProcessingRule)
				target.ImportRule(rule);
		}

		// Rules that carry only file masks apply to the whole plan; this switches them on or off.
		public static void UpdateFilterToProviderRule(ProcessingRules rules, bool enabled)
		{
			foreach (ProcessingRules.ProcessingRuleRow rule in rules.ProcessingRule)
				if (rule.GetPathRows().Length == 0 && rule.GetFilterRows().Length > 0)
					rule.Enabled = enabled;
		}

		public static bool IsRuleItemExist(ProcessingRules rules, string ruleId)
		{
			foreach (ProcessingRules.ProcessingRuleRow rule in rules.ProcessingRule)
				if (SameId(rule.ID, ruleId))
					return true;
			return false;
		}

		public static string GetLiteralPathForRow(ProcessingRules.ProcessingRuleRow rule)
		{
			ProcessingRules.PathRow[] paths = rule.GetPathRows();
			return paths.Length > 0 ? paths[0].Path_text : string.Empty;
		}

		public static string[] GetFilters(ProcessingRules.ProcessingRuleRow rule)
		{
			ProcessingRules.FilterRow[] rows = rule.GetFilterRows();
			string[] filters = new string[rows.Length];
			for (int i = 0; i < rows.Length; i++) filters[i] = rows[i].Filter_text;
			return filters;
		}

		// The rule's paths with its file masks joined on ("folder/*.jpg"); a rule without paths gives its masks alone.
		public static string[] GetPathsForRule(ProcessingRules.ProcessingRuleRow rule)
		{
			string[] filters = GetFilters(rule);
			List<string> specs = new List<string>();
			foreach (ProcessingRules.PathRow path in rule.GetPathRows())
				if (filters.Length == 0) specs.Add(path.Path_text);
				else foreach (string f in filters) specs.Add(Path.Combine(path.Path_text, f));
			if (specs.Count == 0) specs.AddRange(filters);
			return specs.ToArray();
		}

		public static void AddRuleWithFilters(ProcessingRules rules, Guid ruleId, bool enabled, bool userDefined, string ruleType, string description, string action, Guid providerId, string[] paths)
		{
			AddRule(rules, ruleId, enabled, userDefined, ruleType, description, action, providerId, paths, null);
		}

		public static void AddRuleWithApplicationID(ProcessingRules rules, Guid ruleId, bool enabled, bool userDefined, string ruleType, string description, string action, Guid providerId, string[] paths, Guid applicationId)
		{
			AddRule(rules, ruleId, enabled, userDefined, ruleType, description, action, providerId, paths, IdText(applicationId));
		}

		// Each path spec whose last part holds '*' or '?' is split into its folder (a Path) and its mask (a Filter).
		static void AddRule(ProcessingRules rules, Guid ruleId, bool enabled, bool userDefined, string ruleType, string description, string action, Guid providerId, string[] paths, string applicationId)
		{
			if (!string.Equals(action, "Include", StringComparison.OrdinalIgnoreCase) && !string.Equals(action, "Exclude", StringComparison.OrdinalIgnoreCase))
				throw new ArgumentException("Action must be Include or Exclude: " + action, "action");
			List<string> folders = new List<string>(), masks = new List<string>();
			foreach (string spec in paths ?? new string[0])
			{
				if (string.IsNullOrEmpty(spec)) continue;
				int cut = spec.LastIndexOfAny(new char[] { '\\', '/' });
				string last = spec.Substring(cut + 1);
				string folder = spec;
				if (last.IndexOfAny(new char[] { '*', '?' }) >= 0)
				{
					folder = cut < 0 ? string.Empty : spec.Substring(0, cut);
					if (cut >= 0 && (folder.Length == 0 || folder.EndsWith(":"))) folder = spec.Substring(0, cut + 1);
					AddDistinct(masks, last);
				}
				if (folder.Length > 0) AddDistinct(folders, folder);
			}
			if (folders.Count == 0 && masks.Count == 0)
				throw new ArgumentException("A rule needs at least one path or file mask.", "paths");
			foreach (ProcessingRules.ProcessingRuleRow existing in rules.ProcessingRule)
				if (SameId(existing.ID, ruleId.ToString()) && SameId(existing.ProviderID, providerId.ToString()))
					throw new ArgumentException("The plan already has rule " + ruleId, "ruleId");

			ProcessingRules.ProcessingRuleRow rule = (ProcessingRules.ProcessingRuleRow)rules.ProcessingRule.NewRow();
			rule.ID = IdText(ruleId);
			rule.Description = description;
			rule.Action = action;
			rule.Type = ruleType;
			rule.ProviderID = IdText(providerId);
			rule.ApplicationID = applicationId;
			rule.Enabled = enabled;
			rule.UserDefined = userDefined;
			rules.ProcessingRule.Rows.Add(rule);
			foreach (string f in folders) rules.AddPath(rule, f);
			foreach (string m in masks) rules.AddFilter(rule, m);
		}

		static void AddDistinct(List<string> list, string text)
		{
			if (!list.Exists(delegate(string s) { return string.Equals(s, text, StringComparison.OrdinalIgnoreCase); }))
				list.Add(text);
		}

		static string IdText(Guid id) { return id.ToString("D").ToUpperInvariant(); }

		internal static string NormalizeId(string id)
		{
			if (id == null) return string.Empty;
			Guid g;
			return Guid.TryParse(id, out g) ? IdText(g) : id.Trim().ToUpperInvariant();
		}

		internal static bool SameId(string a, string b) { return NormalizeId(a) == NormalizeId(b); }
	}
}
