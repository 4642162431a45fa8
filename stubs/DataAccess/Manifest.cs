// Stand-in for the maker's DataCladFramework data access library (not available here), written from the program's calls.
// A plan's manifest, instances/<PLAN ID>/manifest.db3 (SQLite): the files the engine stored and when their sources
// went away. Times are file times (DateTime.ToFileTimeUtc). Tables:
//   Directories (Id, Path UNIQUE, ParentId (0 = none), Name)
//   Files (Id, DirectoryId, Name, SourcePath UNIQUE, StoredPath, StoredTime, DeletedTime (NULL = source there),
//          Purge (0 kept, 1 marked purgeable, 2 deleted from the destination))
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Galvilix.DataClad.UI;
using Galvilix.Utility;
using Mono.Data.Sqlite;

namespace Galvilix.DataClad.DataAccess
{
	public interface IManifest
	{
		FileInstance GetLatestInstance(string fullPath);
		string[] EnumDirectoriesForDirectory(string path);
		FSItem[] EnumDeletedFileItemsForDirectory(string path, long startFileTime, long endFileTime);
		long GetDirectoryId(string path);
		string[] EnumDeletedDatesForDirectory(string path);
		FileInstance[] EnumStoredInstances();
	}

	// A deleted file: Name, ParentId = the deletion's file time, Id = its row.
	[Serializable]
	public class FSItem
	{
		public string Name { get; set; }
		public long ParentId { get; set; }
		public long Id { get; set; }
	}

	public class SqlManifestFactory
	{
		static readonly SqlManifestFactory sInstance = new SqlManifestFactory();
		public static SqlManifestFactory Instance { get { return sInstance; } }

		// Reading never changes a manifest (one without a file reads as empty), so read-only access is no different.
		public IManifest GetManifest(string dbPath, string dbType, bool readOnly)
		{
			if (dbType != "sqlite")
				throw new ArgumentException("Only sqlite manifests are kept: " + dbType, "dbType");
			return new SqlManifest(dbPath);
		}
	}

	public class SqlManifest : IManifest
	{
		const string DirOf = "(SELECT Id FROM Directories WHERE Path = @dir)";
		readonly string mPath;

		public SqlManifest(string dbPath)
		{
			mPath = dbPath;
		}

		static string Dir(string path)
		{
			string trimmed = path.TrimEnd('/', '\\');
			return trimmed.Length == 0 || trimmed.EndsWith(":") ? path : trimmed;
		}

		public FileInstance GetLatestInstance(string fullPath)
		{
			List<FileInstance> found = Query("SELECT SourcePath, StoredTime FROM Files WHERE SourcePath = @p", r => new FileInstance(r.GetString(0), r.GetInt64(1).ToString()), "@p", fullPath);
			if (found.Count == 0)
				throw new FileNotFoundException("The backup holds no copy of " + fullPath, fullPath);
			return found[0];
		}

		public string[] EnumDirectoriesForDirectory(string path)
		{
			return Query("SELECT Name FROM Directories WHERE ParentId = " + DirOf + " ORDER BY Name", r => r.GetString(0), "@dir", Dir(path)).ToArray();
		}

		public FSItem[] EnumDeletedFileItemsForDirectory(string path, long startFileTime, long endFileTime)
		{
			return Query("SELECT Id, Name, DeletedTime FROM Files WHERE DirectoryId = " + DirOf + " AND DeletedTime >= @start AND DeletedTime < @end ORDER BY Name",
				r => new FSItem { Id = r.GetInt64(0), Name = r.GetString(1), ParentId = r.GetInt64(2) }, "@dir", Dir(path), "@start", startFileTime, "@end", endFileTime).ToArray();
		}

		public long GetDirectoryId(string path)
		{
			List<long> ids = Query("SELECT Id FROM Directories WHERE Path = @dir", r => r.GetInt64(0), "@dir", Dir(path));
			return ids.Count == 0 ? -1 : ids[0];
		}

		public string[] EnumDeletedDatesForDirectory(string path)
		{
			return Query("SELECT DISTINCT DeletedTime FROM Files WHERE DirectoryId = " + DirOf + " AND DeletedTime IS NOT NULL ORDER BY DeletedTime", r => r.GetInt64(0).ToString(), "@dir", Dir(path)).ToArray();
		}

		// The files whose copies are in the destination and not marked purgeable.
		public FileInstance[] EnumStoredInstances()
		{
			return Query("SELECT SourcePath, StoredTime FROM Files WHERE Purge = 0 ORDER BY SourcePath", r => new FileInstance(r.GetString(0), r.GetInt64(1).ToString())).ToArray();
		}

		// The engine's side.
		internal void Stored(string sourcePath, string storedPath)
		{
			long dir = AddDirectory(Dir(Path.GetDirectoryName(sourcePath))), time = DateTime.UtcNow.ToFileTimeUtc();
			List<long> before = Query("SELECT StoredTime FROM Files WHERE SourcePath = @source", r => r.GetInt64(0), "@source", sourcePath);
			Execute("INSERT OR REPLACE INTO Files (DirectoryId, Name, SourcePath, StoredPath, StoredTime, DeletedTime, Purge) VALUES (@dir, @name, @source, @stored, @time, NULL, 0)",
				"@dir", dir, "@name", Path.GetFileName(sourcePath), "@source", sourcePath, "@stored", storedPath, "@time", time);
			string ext = Path.GetExtension(sourcePath);
			if (KnownApplicationsHelper.Instance.ImageFileExtensions.Contains("*" + ext.ToUpper()))
				try
				{
					foreach (long old in before)
						File.Delete(Thumbnail(dir, sourcePath, old));
					Directory.CreateDirectory(Path.GetDirectoryName(Thumbnail(dir, sourcePath, time)));
					using (Image image = Image.FromFile(storedPath))
					using (Image thumbnail = new ImageViewer().ScaleImage(image, 96))
						thumbnail.Save(Thumbnail(dir, sourcePath, time), ImageFormat.Png);
				}
				catch (Exception e) when (e is OutOfMemoryException || e is ArgumentException || e is IOException || e is UnauthorizedAccessException)
				{
					DBG.WARNING("No thumbnail for " + sourcePath + ": " + e.Message);
				}
		}

		// Where the restore screen looks for a picture's thumbnail: thumbs/<folder id>/<name>.<store time><ext> beside the manifest.
		string Thumbnail(long dir, string sourcePath, long time)
		{
			return Path.Combine(Path.GetDirectoryName(mPath), "thumbs", dir.ToString(), Path.GetFileNameWithoutExtension(sourcePath) + "." + time + Path.GetExtension(sourcePath));
		}

		long AddDirectory(string path)
		{
			long id = GetDirectoryId(path);
			if (id >= 0)
				return id;
			string parent = Path.GetDirectoryName(path);
			long parentId = parent == null ? 0 : AddDirectory(Dir(parent));
			string name = parent == null ? path : Path.GetFileName(path);
			Execute("INSERT OR IGNORE INTO Directories (Path, ParentId, Name) VALUES (@dir, @parent, @name)", "@dir", path, "@parent", parentId, "@name", name);
			return GetDirectoryId(path);
		}

		// Records the deletion time of every stored file whose source is gone, and forgets it for one that is back.
		internal void MarkDeleted()
		{
			long now = DateTime.UtcNow.ToFileTimeUtc();
			foreach (string source in Query("SELECT SourcePath FROM Files WHERE DeletedTime IS NOT NULL", r => r.GetString(0)))
				if (File.Exists(source))
					Execute("UPDATE Files SET DeletedTime = NULL WHERE SourcePath = @source", "@source", source);
			foreach (string source in Query("SELECT SourcePath FROM Files WHERE DeletedTime IS NULL", r => r.GetString(0)))
				if (!File.Exists(source))
					Execute("UPDATE Files SET DeletedTime = @time WHERE SourcePath = @source", "@time", now, "@source", source);
		}

		internal void MarkPurgeable(string sourcePath)
		{
			Execute("UPDATE Files SET Purge = 1 WHERE SourcePath = @source AND Purge = 0", "@source", sourcePath);
		}

		internal List<string[]> Purgeable()
		{
			return Query("SELECT SourcePath, StoredPath FROM Files WHERE Purge = 1", r => new string[] { r.GetString(0), r.GetString(1) });
		}

		internal void Purged(string sourcePath)
		{
			Execute("UPDATE Files SET Purge = 2 WHERE SourcePath = @source", "@source", sourcePath);
		}

		// Source path -> store time of the files whose copies were deleted from the destination.
		internal Dictionary<string, long> PurgedFiles()
		{
			Dictionary<string, long> purged = new Dictionary<string, long>();
			foreach (KeyValuePair<string, long> row in Query("SELECT SourcePath, StoredTime FROM Files WHERE Purge = 2", r => new KeyValuePair<string, long>(r.GetString(0), r.GetInt64(1))))
				purged[row.Key] = row.Value;
			return purged;
		}

		SqliteConnection Open()
		{
			Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(mPath)));
			SqliteConnection connection = new SqliteConnection("Data Source=" + mPath + ";Version=3;");
			connection.Open();
			using (SqliteCommand command = new SqliteCommand("CREATE TABLE IF NOT EXISTS Directories (Id INTEGER PRIMARY KEY, Path TEXT NOT NULL UNIQUE, ParentId INTEGER NOT NULL, Name TEXT NOT NULL);"
				+ "CREATE TABLE IF NOT EXISTS Files (Id INTEGER PRIMARY KEY, DirectoryId INTEGER NOT NULL, Name TEXT NOT NULL, SourcePath TEXT NOT NULL UNIQUE, StoredPath TEXT NOT NULL, StoredTime INTEGER NOT NULL, DeletedTime INTEGER, Purge INTEGER NOT NULL DEFAULT 0)", connection))
				command.ExecuteNonQuery();
			return connection;
		}

		static SqliteCommand Command(SqliteConnection connection, string sql, object[] namesAndValues)
		{
			SqliteCommand command = new SqliteCommand(sql, connection);
			for (int i = 0; i < namesAndValues.Length; i += 2)
				command.Parameters.AddWithValue((string)namesAndValues[i], namesAndValues[i + 1]);
			return command;
		}

		List<T> Query<T>(string sql, Func<IDataRecord, T> read, params object[] namesAndValues)
		{
			List<T> items = new List<T>();
			if (!File.Exists(mPath))
				return items;
			using (SqliteConnection connection = Open())
			using (SqliteCommand command = Command(connection, sql, namesAndValues))
			using (SqliteDataReader reader = command.ExecuteReader())
				while (reader.Read())
					items.Add(read(reader));
			return items;
		}

		void Execute(string sql, params object[] namesAndValues)
		{
			using (SqliteConnection connection = Open())
			using (SqliteCommand command = Command(connection, sql, namesAndValues))
				command.ExecuteNonQuery();
		}
	}
}
