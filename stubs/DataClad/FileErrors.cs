// Stand-in for the maker's Galvilix.DataClad engine library (not available here), written from the program's calls.
// The files a plan could not back up, kept in SQLite at <AppData>/<plan id>-errors.db3 (one row per file).
using System;
using System.Collections;
using System.Data;
using System.IO;
using Mono.Data.Sqlite;

namespace Galvilix.DataClad.Utility
{
	[Serializable]
	public class AutoBackupErrorItem
	{
		readonly string mFileName, mMessage;
		readonly int mErrorId;
		readonly DateTime mTimeStamp;

		public AutoBackupErrorItem(string fileName, int errorId, DateTime timeStamp, string message)
		{
			mFileName = fileName;
			mErrorId = errorId;
			mTimeStamp = timeStamp;
			mMessage = message;
		}

		public string FileName { get { return mFileName; } }
		public int ErrorID { get { return mErrorId; } }
		public DateTime FileTimeStamp { get { return mTimeStamp; } }
		public string Message { get { return mMessage; } }

		public override string ToString()
		{
			DataRow definition = ErrorDefinitions.Instance.Select(mErrorId.ToString());
			string text = String.IsNullOrEmpty(mMessage) ? (string)definition[2] : mMessage;
			return String.Format("{0}: {1}", Path.GetFileName(mFileName), text);
		}
	}

	public class SQLiteFileError
	{
		readonly string mPath;

		public SQLiteFileError(string dbPath)
		{
			mPath = dbPath;
		}

		public ArrayList GetAll()
		{
			ArrayList items = new ArrayList();
			if (!File.Exists(mPath))
				return items;
			using (SqliteConnection connection = Open())
			using (SqliteCommand command = new SqliteCommand("SELECT FileName, ErrorID, FileTimeStamp, Message FROM FileErrors ORDER BY FileTimeStamp", connection))
			using (SqliteDataReader reader = command.ExecuteReader())
				while (reader.Read())
					items.Add(new AutoBackupErrorItem(reader.GetString(0), reader.GetInt32(1), new DateTime(reader.GetInt64(2)), reader.IsDBNull(3) ? null : reader.GetString(3)));
			return items;
		}

		// Records (or replaces) the error of one file.
		public void Add(string fullFilePath, ErrorDefinitions.FileErrorResultCode error, string message)
		{
			Execute("INSERT OR REPLACE INTO FileErrors (FileName, ErrorID, FileTimeStamp, Message) VALUES (@file, @id, @time, @message)",
				"@file", fullFilePath, "@id", (int)error, "@time", DateTime.Now.Ticks, "@message", message);
		}

		public void Remove(string fullFilePath)
		{
			if (File.Exists(mPath))
				Execute("DELETE FROM FileErrors WHERE FileName = @file", "@file", fullFilePath);
		}

		// Warnings are the transient errors (ErrorDefinitions.IsTransient), the rest are errors.
		public void CountErrors(out int errors, out int warnings)
		{
			errors = warnings = 0;
			if (!File.Exists(mPath))
				return;
			using (SqliteConnection connection = Open())
			using (SqliteCommand command = new SqliteCommand("SELECT ErrorID, COUNT(*) FROM FileErrors GROUP BY ErrorID", connection))
			using (SqliteDataReader reader = command.ExecuteReader())
				while (reader.Read())
				{
					if (ErrorDefinitions.Instance.IsTransient(reader.GetInt32(0)))
						warnings += reader.GetInt32(1);
					else
						errors += reader.GetInt32(1);
				}
		}

		SqliteConnection Open()
		{
			SqliteConnection connection = new SqliteConnection("Data Source=" + mPath + ";Version=3;");
			connection.Open();
			using (SqliteCommand command = new SqliteCommand("CREATE TABLE IF NOT EXISTS FileErrors (FileName TEXT PRIMARY KEY, ErrorID INTEGER NOT NULL, FileTimeStamp INTEGER NOT NULL, Message TEXT)", connection))
				command.ExecuteNonQuery();
			return connection;
		}

		void Execute(string sql, params object[] namesAndValues)
		{
			using (SqliteConnection connection = Open())
			using (SqliteCommand command = new SqliteCommand(sql, connection))
			{
				for (int i = 0; i < namesAndValues.Length; i += 2)
					command.Parameters.AddWithValue((string)namesAndValues[i], namesAndValues[i + 1] ?? DBNull.Value);
				command.ExecuteNonQuery();
			}
		}
	}

	// What each error id means: [0] id, [1] image index (0 error, 1 warning), [2] short text, [3] long text.
	public class ErrorDefinitions
	{
		public enum FileErrorResultCode
		{
			Unknown = 1, FileNotFound, FileLocked, AccessDenied, PathTooLong, ReadError, WriteError, DestinationFull, DestinationNotAvailable
		}

		static readonly ErrorDefinitions sInstance = new ErrorDefinitions();
		public static ErrorDefinitions Instance { get { return sInstance; } }

		readonly DataTable mTable = new DataTable("ErrorDefinitions");

		ErrorDefinitions()
		{
			mTable.Columns.Add("ID", typeof(int));
			mTable.Columns.Add("ImageIndex", typeof(int));
			mTable.Columns.Add("ShortText", typeof(string));
			mTable.Columns.Add("LongText", typeof(string));
			mTable.PrimaryKey = new DataColumn[] { mTable.Columns[0] };
			Define(FileErrorResultCode.Unknown, 0, "Unknown error", "The file could not be backed up for a reason the program does not know. It will be tried again.");
			Define(FileErrorResultCode.FileNotFound, 1, "File not found", "The file was moved or deleted before it could be backed up.");
			Define(FileErrorResultCode.FileLocked, 1, "File in use", "Another program had the file open. It will be backed up when it is closed.");
			Define(FileErrorResultCode.AccessDenied, 0, "Access denied", "The file could not be read because access to it was denied.");
			Define(FileErrorResultCode.PathTooLong, 0, "Path too long", "The file's path is too long to be stored at the destination.");
			Define(FileErrorResultCode.ReadError, 0, "Read error", "The file could not be read.");
			Define(FileErrorResultCode.WriteError, 0, "Write error", "The copy could not be written to the destination.");
			Define(FileErrorResultCode.DestinationFull, 0, "Destination full", "There is not enough free space at the destination for this file.");
			Define(FileErrorResultCode.DestinationNotAvailable, 1, "Destination not available", "The destination could not be reached. The file will be backed up when it is back.");
		}

		void Define(FileErrorResultCode id, int image, string shortText, string longText)
		{
			mTable.Rows.Add((int)id, image, shortText, longText);
		}

		public DataRow Select(string errorId)
		{
			int id;
			DataRow row = Int32.TryParse(errorId, out id) ? mTable.Rows.Find(id) : null;
			if (row != null)
				return row;
			row = mTable.NewRow();
			row.ItemArray = new object[] { id, 0, "Error " + errorId, DBNull.Value };
			return row;
		}

		public bool IsTransient(int errorId)
		{
			return (int)Select(errorId.ToString())[1] == 1;
		}
	}
}
