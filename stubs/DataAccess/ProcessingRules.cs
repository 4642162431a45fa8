// Stand-in for the maker's Galvilix.DataClad rules library (not available here), written from the program's calls.
// A hand-written typed DataSet. Its plain DataSet XML (no schema) is the format of config/DefaultRules.xml and BackupRules.xml:
// <ProcessingRules><ProcessingRule><ID/><Description/><Action/><Type/><ProviderID/><ApplicationID/><Enabled/><UserDefined/>
//   <Path>folder</Path>... <Filter>*.ext</Filter>...</ProcessingRule>... <RulesInfo><BackupRulesUpdated/></RulesInfo></ProcessingRules>
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;

namespace Galvilix.DataClad.DataAccess
{
	public class ProcessingRules : DataSet
	{
		readonly ProcessingRuleDataTable mProcessingRule = new ProcessingRuleDataTable();
		readonly PathDataTable mPath = new PathDataTable();
		readonly FilterDataTable mFilter = new FilterDataTable();
		readonly DataTable mInfo = new DataTable("RulesInfo");

		public ProcessingRules()
		{
			DataSetName = "ProcessingRules";
			mInfo.Columns.Add("BackupRulesUpdated", typeof(bool));
			Tables.Add(mProcessingRule);
			Tables.Add(mPath);
			Tables.Add(mFilter);
			Tables.Add(mInfo);
			Relations.Add(new DataRelation("ProcessingRule_Path", mProcessingRule.KeyColumn, mPath.ParentKeyColumn) { Nested = true });
			Relations.Add(new DataRelation("ProcessingRule_Filter", mProcessingRule.KeyColumn, mFilter.ParentKeyColumn) { Nested = true });
		}

		public ProcessingRuleDataTable ProcessingRule { get { return mProcessingRule; } }
		public PathDataTable Path { get { return mPath; } }

		// The "backup rules updated" marker is kept in the rules file itself, so it lives and dies with that file.
		internal bool BackupRulesUpdated
		{
			get { return mInfo.Rows.Count > 0 && mInfo.Rows[0][0] is bool && (bool)mInfo.Rows[0][0]; }
			set
			{
				if (mInfo.Rows.Count == 0) mInfo.Rows.Add(mInfo.NewRow());
				mInfo.Rows[0][0] = value;
			}
		}

		// Adds a copy of a rule (with its paths and filters) from any ProcessingRules.
		internal ProcessingRuleRow ImportRule(ProcessingRuleRow source)
		{
			ProcessingRuleRow row = (ProcessingRuleRow)mProcessingRule.NewRow();
			foreach (DataColumn c in mProcessingRule.Columns)
				if (c != mProcessingRule.KeyColumn)
					row[c] = source[c.ColumnName];
			mProcessingRule.Rows.Add(row);
			foreach (PathRow p in source.GetPathRows()) AddPath(row, p.Path_text);
			foreach (FilterRow f in source.GetFilterRows()) AddFilter(row, f.Filter_text);
			return row;
		}

		internal void AddPath(ProcessingRuleRow rule, string text)
		{
			PathRow p = (PathRow)mPath.NewRow();
			p.Path_text = text;
			p.SetParentRow(rule);
			mPath.Rows.Add(p);
		}

		internal void AddFilter(ProcessingRuleRow rule, string text)
		{
			FilterRow f = (FilterRow)mFilter.NewRow();
			f.Filter_text = text;
			f.SetParentRow(rule);
			mFilter.Rows.Add(f);
		}

		internal void RemoveRule(ProcessingRuleRow rule)
		{
			foreach (PathRow p in rule.GetPathRows()) mPath.Rows.Remove(p);
			foreach (FilterRow f in rule.GetFilterRows()) mFilter.Rows.Remove(f);
			mProcessingRule.Rows.Remove(rule);
		}

		static bool Live(DataRow r) { return r.RowState != DataRowState.Deleted && r.RowState != DataRowState.Detached; }

		static T[] LiveRows<T>(DataRow[] rows) where T : DataRow
		{
			List<T> list = new List<T>();
			foreach (DataRow r in rows) if (Live(r)) list.Add((T)r);
			return list.ToArray();
		}

		public abstract class TypedTable<T> : DataTable, IEnumerable<T> where T : DataRow
		{
			protected TypedTable(string name) : base(name) { }
			protected override Type GetRowType() { return typeof(T); }
			public IEnumerator<T> GetEnumerator()
			{
				DataRow[] rows = new DataRow[Rows.Count];
				Rows.CopyTo(rows, 0);
				foreach (DataRow r in rows) if (Live(r)) yield return (T)r;
			}
			IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
			internal DataColumn Hidden(string name)
			{
				DataColumn c = new DataColumn(name, typeof(int), null, MappingType.Hidden);
				Columns.Add(c);
				return c;
			}
		}

		public class ProcessingRuleDataTable : TypedTable<ProcessingRuleRow>
		{
			internal readonly DataColumn IDColumn, DescriptionColumn, ActionColumn, TypeColumn, ProviderIDColumn, ApplicationIDColumn, EnabledColumn, UserDefinedColumn, KeyColumn;

			internal ProcessingRuleDataTable() : base("ProcessingRule")
			{
				IDColumn = Columns.Add("ID", typeof(string));
				DescriptionColumn = Columns.Add("Description", typeof(string));
				ActionColumn = Columns.Add("Action", typeof(string));
				TypeColumn = Columns.Add("Type", typeof(string));
				ProviderIDColumn = Columns.Add("ProviderID", typeof(string));
				ApplicationIDColumn = Columns.Add("ApplicationID", typeof(string));
				EnabledColumn = Columns.Add("Enabled", typeof(bool));
				EnabledColumn.DefaultValue = true;
				UserDefinedColumn = Columns.Add("UserDefined", typeof(bool));
				UserDefinedColumn.DefaultValue = false;
				KeyColumn = Hidden("ProcessingRule_Id");
				KeyColumn.AutoIncrement = true;
				KeyColumn.AllowDBNull = false;
			}

			protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new ProcessingRuleRow(builder); }
		}

		public class PathDataTable : TypedTable<PathRow>
		{
			internal readonly DataColumn TextColumn, ParentKeyColumn;

			internal PathDataTable() : base("Path")
			{
				TextColumn = new DataColumn("Path_text", typeof(string), null, MappingType.SimpleContent);
				Columns.Add(TextColumn);
				ParentKeyColumn = Hidden("ProcessingRule_Id");
			}

			protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new PathRow(builder); }
		}

		public class FilterDataTable : TypedTable<FilterRow>
		{
			internal readonly DataColumn TextColumn, ParentKeyColumn;

			internal FilterDataTable() : base("Filter")
			{
				TextColumn = new DataColumn("Filter_text", typeof(string), null, MappingType.SimpleContent);
				Columns.Add(TextColumn);
				ParentKeyColumn = Hidden("ProcessingRule_Id");
			}

			protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new FilterRow(builder); }
		}

		public class ProcessingRuleRow : DataRow
		{
			internal ProcessingRuleRow(DataRowBuilder builder) : base(builder) { }

			ProcessingRuleDataTable T { get { return (ProcessingRuleDataTable)Table; } }
			string Get(DataColumn c) { return IsNull(c) ? null : (string)this[c]; }
			void Set(DataColumn c, string value) { this[c] = (object)value ?? DBNull.Value; }

			public string ID { get { return Get(T.IDColumn); } set { Set(T.IDColumn, value); } }
			public string Description { get { return Get(T.DescriptionColumn); } set { Set(T.DescriptionColumn, value); } }
			public string Action { get { return Get(T.ActionColumn); } set { Set(T.ActionColumn, value); } }
			public string Type { get { return Get(T.TypeColumn); } set { Set(T.TypeColumn, value); } }
			public string ProviderID { get { return Get(T.ProviderIDColumn); } set { Set(T.ProviderIDColumn, value); } }
			public string ApplicationID { get { return Get(T.ApplicationIDColumn); } set { Set(T.ApplicationIDColumn, value); } }
			public bool IsApplicationIDNull() { return IsNull(T.ApplicationIDColumn) || ((string)this[T.ApplicationIDColumn]).Trim().Length == 0; }
			public bool Enabled { get { return !IsNull(T.EnabledColumn) && (bool)this[T.EnabledColumn]; } set { this[T.EnabledColumn] = value; } }
			public bool UserDefined { get { return !IsNull(T.UserDefinedColumn) && (bool)this[T.UserDefinedColumn]; } set { this[T.UserDefinedColumn] = value; } }

			public PathRow[] GetPathRows() { return LiveRows<PathRow>(GetChildRows("ProcessingRule_Path")); }
			public FilterRow[] GetFilterRows() { return LiveRows<FilterRow>(GetChildRows("ProcessingRule_Filter")); }
		}

		public class PathRow : DataRow
		{
			internal PathRow(DataRowBuilder builder) : base(builder) { }

			public string Path_text
			{
				get { return IsNull(0) ? string.Empty : (string)this[0]; }
				set { this[0] = value; }
			}

			public ProcessingRuleRow ProcessingRuleRow { get { return (ProcessingRuleRow)GetParentRow("ProcessingRule_Path"); } }
		}

		public class FilterRow : DataRow
		{
			internal FilterRow(DataRowBuilder builder) : base(builder) { }

			public string Filter_text
			{
				get { return IsNull(0) ? string.Empty : (string)this[0]; }
				set { this[0] = value; }
			}
		}
	}
}
