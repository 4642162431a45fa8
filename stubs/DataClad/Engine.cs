// Stand-in for the maker's Galvilix.DataClad engine library (not available here), written from the program's calls.
// The engine itself, as it runs in the service (or in-process): one plan (message sink) per instances/*.xml.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.Remoting;
using System.Text.RegularExpressions;
using System.Threading;
using Galvilix.DataClad.DataAccess;
using Galvilix.DataClad.Providers;
using Galvilix.DataClad.Utility;
using Galvilix.Utility;
using Microsoft.Win32;
using Mono.Unix.Native;

namespace Galvilix.DataClad
{
	// Runs event handlers on one background thread, in order, so no engine call waits on a program's handler.
	internal sealed class EventQueue : IDisposable
	{
		readonly BlockingCollection<Action> mItems = new BlockingCollection<Action>();

		public EventQueue(string name)
		{
			new Thread(() => { foreach (Action item in mItems.GetConsumingEnumerable()) item(); }) { IsBackground = true, Name = name }.Start();
		}

		public void Post(Action item)
		{
			try { mItems.Add(item); }
			catch (InvalidOperationException) { }
		}

		public void Dispose() { mItems.CompleteAdding(); }
	}

	// The subscribers of one event. Adding the same handler twice keeps one; a subscriber that can no longer be
	// reached (its program has gone) is dropped.
	internal sealed class EventList<T> where T : Delegate
	{
		readonly List<T> mHandlers = new List<T>();

		public void Add(T handler)
		{
			lock (mHandlers)
			{
				mHandlers.Remove(handler);
				mHandlers.Add(handler);
			}
		}

		public void Remove(T handler) { lock (mHandlers) mHandlers.Remove(handler); }

		public void Raise(EventQueue queue, object sender, EventArgs args)
		{
			T[] handlers;
			lock (mHandlers)
				handlers = mHandlers.ToArray();
			foreach (T handler in handlers)
				RaiseTo(queue, handler, sender, args, this);
		}

		public static void RaiseTo(EventQueue queue, T handler, object sender, EventArgs args, EventList<T> owner)
		{
			queue.Post(() =>
			{
				try { handler.DynamicInvoke(sender, args); }
				catch (TargetInvocationException e) when (Transport.IsUnreachable(e.InnerException))
				{
					DBG.WARNING("Dropping an event subscriber that cannot be reached: " + e.InnerException.Message);
					owner.Remove(handler);
				}
				catch (Exception e) { DBG.ERROR("An event handler failed: " + e); }
			});
		}
	}

	internal static class Transport
	{
		// The failures of the channel itself (the other side is gone), not of the call.
		internal static bool IsUnreachable(Exception e)
		{
			return e is RemotingException || e is SocketException || (e != null && e.GetType() == typeof(IOException));
		}
	}

	public class LocalEngineController : MarshalByRefObject, IEngineController, IDisposable
	{
		readonly string mInstanceDir;
		readonly Guid mSessionId = Guid.NewGuid();
		readonly List<LocalMessageSinkController> mSinks = new List<LocalMessageSinkController>();
		readonly EventList<EngineControllerStatusChangedHandler> mStatusChanged = new EventList<EngineControllerStatusChangedHandler>();
		readonly EventList<MessageSinksChangedHandler> mAdded = new EventList<MessageSinksChangedHandler>();
		readonly EventList<MessageSinksChangedHandler> mDeleted = new EventList<MessageSinksChangedHandler>();
		internal readonly EventQueue Events = new EventQueue("Engine events");
		readonly AutoResetEvent mWake = new AutoResetEvent(false);
		StatusCode mStatus = StatusCode.Disconnected;
		Timer mWatch;
		volatile bool mStopped;

		public LocalEngineController(string instanceDir)
		{
			mInstanceDir = instanceDir;
		}

		public override object InitializeLifetimeService() { return null; }

		// Tells one run of the engine from the next (the proxy re-attaches when it changes).
		public Guid SessionId { get { return mSessionId; } }

		public event EngineControllerStatusChangedHandler OnStatusChanged { add { mStatusChanged.Add(value); } remove { mStatusChanged.Remove(value); } }
		public event MessageSinksChangedHandler OnMessageSinkAdded { add { mAdded.Add(value); } remove { mAdded.Remove(value); } }
		public event MessageSinksChangedHandler OnMessageSinkDeleted { add { mDeleted.Add(value); } remove { mDeleted.Remove(value); } }

		public void Start()
		{
			SetStatus(StatusCode.Running);
			if (Directory.Exists(mInstanceDir))
				foreach (string file in Directory.GetFiles(mInstanceDir, "*.xml"))
					Load(file, false);
			else
				DBG.WARNING("No plans: the folder " + mInstanceDir + " does not exist");
			SetStatus(StatusCode.Idle);
			mWatch = new Timer(state => Watch(), null, 0, 5000);
			new Thread(Work) { IsBackground = true, Name = "Engine passes" }.Start();
		}

		// The engine's own thread: a pass for each plan that asked for one, and for every plan once a minute; passes
		// wait while the program backs off for the user (BackOffUntil under Gartelix.RegistryBase, local ticks).
		void Work()
		{
			while (true)
			{
				bool periodic = !mWake.WaitOne(60000);
				for (TimeSpan wait = BackOffUntil() - DateTime.Now; wait > TimeSpan.Zero && !mStopped; wait = BackOffUntil() - DateTime.Now)
				{
					DBG.INFO("Backing off for the user: passes wait " + (int)Math.Ceiling(wait.TotalSeconds) + " seconds");
					mWake.WaitOne(wait);
				}
				if (mStopped)
					return;
				foreach (LocalMessageSinkController sink in Sinks())
					if (GetStatus() != StatusCode.Paused && (sink.TakeRequest() || periodic))
						try { sink.Pass(); }
						catch (Exception e) { DBG.ERROR("The pass of plan " + sink.GetMessageSinkId() + " failed: " + e); }
			}
		}

		private static DateTime BackOffUntil()
		{
			using (RegistryKey key = Registry.LocalMachine.OpenSubKey(ConfigurationManager.AppSettings["Gartelix.RegistryBase"]))
			{
				object ticks = key == null ? null : key.GetValue("BackOffUntil");
				return ticks == null ? DateTime.MinValue : new DateTime(Convert.ToInt64(ticks));
			}
		}

		internal void RequestPass(LocalMessageSinkController sink)
		{
			sink.Request();
			mWake.Set();
		}

		void Watch()
		{
			foreach (LocalMessageSinkController sink in Sinks())
				try { sink.CheckDestination(); }
				catch (Exception e) { DBG.ERROR(e.ToString()); }
		}

		LocalMessageSinkController[] Sinks() { lock (mSinks) return mSinks.ToArray(); }

		LocalMessageSinkController Find(Guid id) { lock (mSinks) return mSinks.Find(s => s.GetMessageSinkId() == id); }

		void Load(string file, bool announce)
		{
			Guid id;
			string text = PlanFile.Get(file, "Instance", "ID", "");
			if (!Guid.TryParse(text, out id))
			{
				DBG.ERROR("Plan " + file + " has no valid Instance/ID (\"" + text + "\"); skipped");
				return;
			}
			LocalMessageSinkController sink = Find(id);
			if (sink != null)
			{
				sink.Load(file);
				RequestPass(sink);
				return;
			}
			sink = new LocalMessageSinkController(this, id, file);
			sink.SetEnginePaused(GetStatus() == StatusCode.Paused);
			lock (mSinks)
				mSinks.Add(sink);
			DBG.INFO("Loaded plan " + id + " \"" + sink.GetName() + "\" from " + file);
			if (announce)
				mAdded.Raise(Events, this, new MessageSinksChangedEventArgs(id));
			RequestPass(sink);
		}

		public IMessageSinkController[] EnumMessageSinkControllers() { return Sinks(); }

		public IMessageSinkController GetMessageSinkControllerById(Guid id) { return Find(id); }

		public StatusCode GetStatus() { lock (mSinks) return mStatus; }

		void SetStatus(StatusCode status)
		{
			lock (mSinks)
			{
				if (mStatus == status)
					return;
				mStatus = status;
			}
			DBG.INFO("Engine status: " + status);
			mStatusChanged.Raise(Events, this, new EngineControllerStatusChangedEventArgs(status));
		}

		// Loads or reloads a plan: its own file when known, else instances/<id>.xml, else the plan file with that ID.
		public void ConfigMessageSink(Guid id)
		{
			LocalMessageSinkController sink = Find(id);
			string file = sink != null && File.Exists(sink.PathToSettings()) ? sink.PathToSettings() : Path.Combine(mInstanceDir, id + ".xml");
			if (!File.Exists(file) && Directory.Exists(mInstanceDir))
				foreach (string candidate in Directory.GetFiles(mInstanceDir, "*.xml"))
				{
					Guid found;
					if (Guid.TryParse(PlanFile.Get(candidate, "Instance", "ID", ""), out found) && found == id)
						file = candidate;
				}
			if (!File.Exists(file))
				throw new ArgumentException("There is no plan file for " + id + " in " + mInstanceDir);
			Load(file, true);
		}

		public void DeleteMessageSink(Guid id)
		{
			LocalMessageSinkController sink = Find(id);
			if (sink == null)
				return;
			lock (mSinks)
				mSinks.Remove(sink);
			DBG.INFO("Removed plan " + id);
			mDeleted.Raise(Events, this, new MessageSinksChangedEventArgs(id));
			sink.Dispose();
		}

		public void Pause()
		{
			SetStatus(StatusCode.Paused);
			foreach (LocalMessageSinkController sink in Sinks())
				sink.SetEnginePaused(true);
		}

		public void Resume()
		{
			SetStatus(StatusCode.Idle);
			foreach (LocalMessageSinkController sink in Sinks())
			{
				sink.SetEnginePaused(false);
				RequestPass(sink);
			}
		}

		// A pass compares each destination with its sources and copies what is missing there.
		public void VerifyAllMessageSinks()
		{
			foreach (LocalMessageSinkController sink in Sinks())
				RequestPass(sink);
		}

		// A drive arrived: the plans whose destination lies on it (all plans where paths carry no drive letter) are
		// checked again and get a pass when their destination is there.
		public void HandleDeviceEvent(Galvilix.Interop.DeviceEventArgs e)
		{
			foreach (LocalMessageSinkController sink in Sinks())
			{
				string dest = sink.Destination;
				if (Path.VolumeSeparatorChar != Path.DirectorySeparatorChar && !dest.StartsWith(e.DriveLetter + ":", StringComparison.OrdinalIgnoreCase))
					continue;
				sink.CheckDestination();
				if (dest.Length > 0 && Directory.Exists(dest))
					RequestPass(sink);
			}
		}

		public void Dispose()
		{
			mStopped = true;
			mWake.Set();
			if (mWatch != null)
				mWatch.Dispose();
			foreach (LocalMessageSinkController sink in Sinks())
				sink.Dispose();
			Events.Dispose();
		}
	}

	public class LocalMessageSinkController : MarshalByRefObject, IMessageSinkController, IDisposable
	{
		readonly LocalEngineController mEngine;
		readonly Guid mId;
		readonly object mLock = new object();
		readonly SQLiteFileError mErrors;
		readonly UserInterventionHud mHud = new UserInterventionHud();
		readonly List<QueueElement> mQueue = new List<QueueElement>();
		readonly EventList<ProcessingEventHandler> mBegin = new EventList<ProcessingEventHandler>();
		readonly EventList<ProcessingProgressEventHandler> mProgressed = new EventList<ProcessingProgressEventHandler>();
		readonly EventList<ProcessingEventHandler> mFinish = new EventList<ProcessingEventHandler>();
		readonly EventList<EngineControllerStatusChangedHandler> mStatusChanged = new EventList<EngineControllerStatusChangedHandler>();
		readonly EventList<MessageSinkControllerNotifyDestinationStatusHandler> mDestinationStatus = new EventList<MessageSinkControllerNotifyDestinationStatusHandler>();
		readonly EventList<MessageSinkControllerNotifyUserHandler> mNotifyUser = new EventList<MessageSinkControllerNotifyUserHandler>();
		string mPath, mName, mProviderType, mProgress = "";
		FolderBackupProvider mProvider;
		StatusCode mStatus = StatusCode.Idle | StatusCode.IdleMask;
		bool mEnginePaused;
		volatile bool mGone;
		int mRequested;
		bool? mDestinationAvailable;
		int mStoredCount;
		ulong mStoredBytes;
		DateTime mMeasured = DateTime.MinValue;

		internal LocalMessageSinkController(LocalEngineController engine, Guid id, string settingsPath)
		{
			mEngine = engine;
			mId = id;
			mErrors = new SQLiteFileError(ConfigManager.Instance.AppDataPath(id.ToString()) + "-errors.db3");
			Load(settingsPath);
		}

		public override object InitializeLifetimeService() { return null; }

		internal void Load(string settingsPath)
		{
			string type = PlanFile.Get(settingsPath, "Instance", "Name", ""), name = PlanFile.Get(settingsPath, "Instance", "User Name", type);
			lock (mLock)
			{
				mProviderType = type;
				mName = name;
				if (mProvider == null || mPath != settingsPath)
					mProvider = new FolderBackupProvider(settingsPath, mId);
				mPath = settingsPath;
				mMeasured = DateTime.MinValue;
			}
		}

		public event ProcessingEventHandler OnProcessingBegin { add { mBegin.Add(value); } remove { mBegin.Remove(value); } }
		public event ProcessingProgressEventHandler OnProcessingProgress { add { mProgressed.Add(value); } remove { mProgressed.Remove(value); } }
		public event ProcessingEventHandler OnProcessingFinish { add { mFinish.Add(value); } remove { mFinish.Remove(value); } }
		public event EngineControllerStatusChangedHandler OnStatusChanged { add { mStatusChanged.Add(value); } remove { mStatusChanged.Remove(value); } }
		// A new subscriber hears the destination's current state at once.
		public event MessageSinkControllerNotifyDestinationStatusHandler OnNotifyDestinationStatus
		{
			add
			{
				mDestinationStatus.Add(value);
				bool? available;
				lock (mLock)
					available = mDestinationAvailable;
				if (available.HasValue)
					EventList<MessageSinkControllerNotifyDestinationStatusHandler>.RaiseTo(mEngine.Events, value, this, DestinationArgs(available.Value), mDestinationStatus);
			}
			remove { mDestinationStatus.Remove(value); }
		}
		public event MessageSinkControllerNotifyUserHandler OnNotifyUser { add { mNotifyUser.Add(value); } remove { mNotifyUser.Remove(value); } }

		public UserInterventionHud HUD { get { return mHud; } }
		public Guid GetMessageSinkId() { return mId; }
		public string GetName() { lock (mLock) return mName; }
		public string GetProviderType() { lock (mLock) return mProviderType; }
		public string PathToSettings() { lock (mLock) return mPath; }
		public IProvider GetProvider() { lock (mLock) return mProvider; }
		public string GetCurrentProgress() { lock (mLock) return mProgress; }

		internal string Destination { get { return ((FolderBackupProvider)GetProvider()).Destination; } }

		// While the engine is paused every plan shows Paused, keeping its error and intervention marks.
		public StatusCode GetStatus()
		{
			lock (mLock)
				return mEnginePaused ? StatusCode.Paused | StatusCode.PausedMask | (mStatus & (StatusCode.ErrDestSpaceFull | StatusCode.ErrLocalSpaceFull | StatusCode.UIRMask | StatusCode.FatalMask)) : mStatus;
		}

		void ChangeStatus(Action change)
		{
			StatusCode before, after;
			lock (mLock)
			{
				before = GetStatus();
				change();
				after = GetStatus();
			}
			if (before != after)
				mStatusChanged.Raise(mEngine.Events, this, new EngineControllerStatusChangedEventArgs(after));
		}

		internal void SetEnginePaused(bool paused) { ChangeStatus(() => mEnginePaused = paused); }

		// Ends a pause of this plan (one that waited on the user, whose tasks are then done); the engine's own pause stays.
		public void Resume()
		{
			ChangeStatus(() =>
			{
				if ((mStatus & StatusCode.PausedMask) != 0)
					mStatus = StatusCode.Idle | StatusCode.IdleMask;
			});
			foreach (IUserInterventionTask task in mHud.GetUserInterventionTasks())
				mHud.RemoveUserInterventionTask(task);
			mEngine.RequestPass(this);
		}

		public QueueStats GetPendingQueueStats()
		{
			QueueStats stats = new QueueStats();
			lock (mQueue)
				foreach (QueueElement element in mQueue)
					if (!element.IsError())
					{
						stats.count++;
						stats.bytes += (ulong)element.Size;
					}
			return stats;
		}

		public int GetBackedUpCount() { Measure(); lock (mLock) return mStoredCount; }
		public ulong GetUsedSpace() { Measure(); lock (mLock) return mStoredBytes; }

		public ulong GetFreeSpace()
		{
			string dest = Destination;
			return Directory.Exists(dest) ? FreeBytes(dest) : 0;
		}

		public int GetFileErrorCount()
		{
			int errors, warnings;
			mErrors.CountErrors(out errors, out warnings);
			return errors;
		}

		public int GetFileWarningCount()
		{
			int errors, warnings;
			mErrors.CountErrors(out errors, out warnings);
			return warnings;
		}

		// Counts the files stored in the destination and their bytes, at most every 5 seconds.
		void Measure()
		{
			lock (mLock)
				if (DateTime.UtcNow - mMeasured < TimeSpan.FromSeconds(5))
					return;
			int count = 0;
			ulong bytes = 0;
			string dest = Destination;
			if (Directory.Exists(dest))
				AddUp(new DirectoryInfo(dest), ref count, ref bytes);
			lock (mLock)
			{
				mStoredCount = count;
				mStoredBytes = bytes;
				mMeasured = DateTime.UtcNow;
			}
		}

		static void AddUp(DirectoryInfo dir, ref int count, ref ulong bytes)
		{
			try
			{
				foreach (FileInfo file in dir.GetFiles())
				{
					count++;
					bytes += (ulong)file.Length;
				}
				foreach (DirectoryInfo sub in dir.GetDirectories())
					AddUp(sub, ref count, ref bytes);
			}
			catch (Exception e) when (e is UnauthorizedAccessException || e is IOException)
			{
				DBG.WARNING("Cannot count " + dir.FullName + ": " + e.Message);
			}
		}

		// Free bytes for a user on the volume that holds path.
		internal static ulong FreeBytes(string path)
		{
			Statvfs stat;
			return Syscall.statvfs(path, out stat) == 0 ? stat.f_bavail * stat.f_frsize : 0;
		}

		internal void CheckDestination()
		{
			string dest = Destination;
			bool available = dest.Length > 0 && Directory.Exists(dest);
			lock (mLock)
			{
				if (mDestinationAvailable == available)
					return;
				mDestinationAvailable = available;
				mMeasured = DateTime.MinValue;
			}
			DBG.INFO("Plan " + mId + ": destination " + dest + (available ? " is available" : " is not available"));
			mDestinationStatus.Raise(mEngine.Events, this, DestinationArgs(available));
			if (available)
				mEngine.RequestPass(this);
		}

		static NotifyDestinationStatusEventArgs DestinationArgs(bool available)
		{
			return new NotifyDestinationStatusEventArgs(available ? NotifyDestinationStatusEventArgs.State.Available : NotifyDestinationStatusEventArgs.State.NotAvailable);
		}

		internal void Request() { Interlocked.Exchange(ref mRequested, 1); }
		internal bool TakeRequest() { return Interlocked.Exchange(ref mRequested, 0) == 1; }

		bool Halted() { lock (mLock) return mGone || mEnginePaused || (mStatus & StatusCode.PausedMask) != 0; }

		void SetState(StatusCode status, string progress) { ChangeStatus(() => { mStatus = status; mProgress = progress; }); }

		// One backup pass: copies into the destination the files the plan's rules name that are new or changed
		// since their stored copy (or since their copy was purged). Status: InProgress|CatchingUp|CheckingMask while
		// it looks, InProgress|Processing|TransferringMask per file, Idle|RunningMask|CompleteMask once files were
		// copied, then Idle|IdleMask (Paused|PausedMask|ErrDestSpaceFull|UIRMask when the destination is full).
		// While the trial has expired (TimeBomb under Gartelix.RegistryBase) the files only wait in the queue.
		internal void Pass()
		{
			FolderBackupProvider provider = (FolderBackupProvider)GetProvider();
			string dest = provider.Destination;
			if (dest.Length == 0 || !Directory.Exists(dest) || Halted())
				return;
			SqlManifest manifest = provider.Manifest;
			List<FileInfo> files = Changed(provider, manifest.PurgedFiles());
			lock (mQueue)
			{
				mQueue.Clear();
				foreach (FileInfo file in files)
					mQueue.Add(new QueueElement(file.FullName, file.Length, null));
			}
			if (TimeBomb.Expired(ConfigurationManager.AppSettings["Gartelix.RegistryBase"]))
			{
				Track(files.Count);
				manifest.MarkDeleted();
				return;
			}
			int copied = 0;
			bool halted = false, full = false;
			FileInfo noRoom = null;
			foreach (FileInfo file in files)
			{
				if (halted = Halted())
					break;
				SetState(StatusCode.InProgress | StatusCode.Processing | StatusCode.TransferringMask, file.FullName);
				mBegin.Raise(mEngine.Events, this, new ProcessingEventArgs(file.FullName, ResultCode.Success));
				if (FreeBytes(dest) < (ulong)file.Length && manifest.Purgeable().Count > 0)
				{
					DBG.INFO("Plan " + mId + ": no room for " + file.FullName + "; deleting the copies marked purgeable");
					provider.Cleanup();
				}
				ResultCode result = Copy(provider, manifest, file, ref full);
				lock (mQueue)
					mQueue.RemoveAt(0);
				mFinish.Raise(mEngine.Events, this, new ProcessingEventArgs(file.FullName, result));
				if (result == ResultCode.Success)
					copied++;
				if (full)
				{
					noRoom = file;
					break;
				}
			}
			lock (mQueue)
				mQueue.Clear();
			if (!halted)
				manifest.MarkDeleted();
			if (copied > 0)
			{
				PlanFile.Set(PathToSettings(), "Instance", "LastUpdateTime", DateTime.Now.ToString(CultureInfo.InvariantCulture));
				SetState(StatusCode.Idle | StatusCode.RunningMask | StatusCode.CompleteMask, "");
			}
			if (noRoom != null)
				OutOfSpace(noRoom);
			else
				SetState(StatusCode.Idle | StatusCode.IdleMask, "");
		}

		// The trial has expired: the pass copies nothing and the files it found wait (the pending count) until a
		// trial or registration is in force.
		private void Track(int pending)
		{
			DBG.WARNING("Plan " + mId + ": the trial has expired, so nothing is backed up; " + pending + " files wait to be backed up");
			if (pending > 0)
				SetState(StatusCode.InProgress | StatusCode.HavePendingFiles | StatusCode.IdleMask, "Your free trial has ended: files are not backed up");
			else
				SetState(StatusCode.Idle | StatusCode.IdleMask, "");
		}

		// The files the enabled Include rules name, less those of Exclude rules, the blacklist, the destination and
		// the app data folder, that are new or changed.
		List<FileInfo> Changed(FolderBackupProvider provider, Dictionary<string, long> purged)
		{
			ProcessingRules all = new ProcessingRules();
			string rulesPath = ProcessingRulesManager.PathToRules ?? ConfigManager.Instance.AppDataPath("BackupRules.xml");
			if (File.Exists(rulesPath))
				all.ReadXml(rulesPath);
			ProcessingRules rules = ProcessingRulesHelper.FilterByProviderID(all, mId.ToString(), false);
			ProcessingRulesHelper.ReplaceVirtualDirsWithRealOnes(rules);
			string[] skip = { provider.Destination, Path.GetDirectoryName(ConfigManager.Instance.AppDataPath("BackupRules.xml")) };
			SortedDictionary<string, FileInfo> found = new SortedDictionary<string, FileInfo>(StringComparer.Ordinal);
			List<ProcessingRules.ProcessingRuleRow> excludes = new List<ProcessingRules.ProcessingRuleRow>();
			foreach (ProcessingRules.ProcessingRuleRow rule in rules.ProcessingRule)
				if (String.Equals(rule.Action, "Exclude", StringComparison.OrdinalIgnoreCase))
					excludes.Add(rule);
				else
					foreach (ProcessingRules.PathRow path in rule.GetPathRows())
					{
						SetState(StatusCode.InProgress | StatusCode.CatchingUp | StatusCode.CheckingMask, "Scanning " + path.Path_text);
						Collect(path.Path_text, ProcessingRulesHelper.GetFilters(rule), skip, found);
					}
			string blacklistPath = ConfigManager.Instance.PathToConfig("config/blacklist.txt");
			string[] blacklist = File.Exists(blacklistPath) ? Blacklist.LoadFromFile(blacklistPath) : new string[0];
			List<FileInfo> changed = new List<FileInfo>();
			foreach (FileInfo file in found.Values)
			{
				if (Array.Exists(blacklist, name => Glob(name, file.Name)) || excludes.Exists(rule => Excludes(rule, file)))
					continue;
				FileInfo copy = new FileInfo(provider.StoredPath(file.FullName));
				long purgedAt;
				bool same = copy.Exists && copy.Length == file.Length && Math.Abs((copy.LastWriteTimeUtc - file.LastWriteTimeUtc).Ticks) < TimeSpan.TicksPerMillisecond;
				if (!same && !(purged.TryGetValue(file.FullName, out purgedAt) && file.LastWriteTimeUtc.ToFileTimeUtc() <= purgedAt))
					changed.Add(file);
			}
			return changed;
		}

		static void Collect(string path, string[] masks, string[] skip, SortedDictionary<string, FileInfo> found)
		{
			if (Array.Exists(skip, dir => Under(path, dir)))
				return;
			if (File.Exists(path))
			{
				if (Matches(Path.GetFileName(path), masks))
					found[path] = new FileInfo(path);
				return;
			}
			if (!Directory.Exists(path))
				return;
			try
			{
				foreach (string file in Directory.GetFiles(path))
					Collect(file, masks, skip, found);
				foreach (string dir in Directory.GetDirectories(path))
					Collect(dir, masks, skip, found);
			}
			catch (Exception e) when (e is UnauthorizedAccessException || e is IOException)
			{
				DBG.WARNING("Cannot look into " + path + ": " + e.Message);
			}
		}

		// An Exclude rule without paths applies to the whole plan.
		static bool Excludes(ProcessingRules.ProcessingRuleRow rule, FileInfo file)
		{
			ProcessingRules.PathRow[] paths = rule.GetPathRows();
			return (paths.Length == 0 || Array.Exists(paths, path => Under(file.FullName, path.Path_text))) && Matches(file.Name, ProcessingRulesHelper.GetFilters(rule));
		}

		static bool Under(string path, string dir)
		{
			dir = dir.TrimEnd('/', '\\');
			return dir.Length > 0 && (path == dir || path.StartsWith(dir + Path.DirectorySeparatorChar));
		}

		static bool Matches(string name, string[] masks) { return masks.Length == 0 || Array.Exists(masks, mask => Glob(mask, name)); }

		static bool Glob(string mask, string name)
		{
			return Regex.IsMatch(name, "^" + Regex.Escape(mask).Replace(@"\*", ".*").Replace(@"\?", ".") + "$", RegexOptions.IgnoreCase);
		}

		// Copies one file beside its stored copy and then puts it in place in one step, so a failed copy keeps the old one
		// and a reader finds either the old copy or the new one.
		// A file that cannot be copied is recorded in the plan's errors; full tells that the destination had no room.
		ResultCode Copy(FolderBackupProvider provider, SqlManifest manifest, FileInfo file, ref bool full)
		{
			string dest = provider.Destination, stored = provider.StoredPath(file.FullName), temp = stored + ".partial";
			bool reading = false;
			ErrorDefinitions.FileErrorResultCode error;
			Exception failure = null;
			try
			{
				if (FreeBytes(dest) < (ulong)file.Length)
					throw new IOException("There is no room for " + file.Length + " bytes in " + dest);
				Directory.CreateDirectory(Path.GetDirectoryName(stored));
				reading = true;
				using (FileStream input = new FileStream(file.FullName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
				{
					reading = false;
					using (FileStream output = new FileStream(temp, FileMode.Create, FileAccess.Write))
					{
						byte[] buffer = new byte[65536];
						long done = 0;
						int n;
						while ((n = Read(input, buffer, ref reading)) > 0)
						{
							output.Write(buffer, 0, n);
							done += n;
							mProgressed.Raise(mEngine.Events, this, new ProcessingProgressEventArgs(file.FullName, (int)Math.Min(100, done * 100 / Math.Max(1, file.Length))));
						}
					}
				}
				File.SetLastWriteTimeUtc(temp, file.LastWriteTimeUtc);
				if (File.Exists(stored))
					File.Replace(temp, stored, null);
				else
					File.Move(temp, stored);
				manifest.Stored(file.FullName, stored);
				mErrors.Remove(file.FullName);
				return ResultCode.Success;
			}
			catch (Exception e) when ((e is FileNotFoundException || e is DirectoryNotFoundException) && reading)
			{
				return ResultCode.Skipped;
			}
			catch (UnauthorizedAccessException e)
			{
				failure = e;
				error = reading ? ErrorDefinitions.FileErrorResultCode.AccessDenied : ErrorDefinitions.FileErrorResultCode.WriteError;
			}
			catch (PathTooLongException e)
			{
				failure = e;
				error = ErrorDefinitions.FileErrorResultCode.PathTooLong;
			}
			catch (IOException e)
			{
				failure = e;
				full = !reading && FreeBytes(dest) < (ulong)file.Length;
				error = reading ? ErrorDefinitions.FileErrorResultCode.ReadError : full ? ErrorDefinitions.FileErrorResultCode.DestinationFull : ErrorDefinitions.FileErrorResultCode.WriteError;
			}
			finally
			{
				if (File.Exists(temp))
					File.Delete(temp);
			}
			DBG.WARNING("Plan " + mId + " could not back up " + file.FullName + ": " + failure.Message);
			mErrors.Add(file.FullName, error, failure.Message);
			return ResultCode.Failed;
		}

		static int Read(FileStream input, byte[] buffer, ref bool reading)
		{
			reading = true;
			int n = input.Read(buffer, 0, buffer.Length);
			reading = false;
			return n;
		}

		// Pauses the plan until the user makes room (the program's out-of-space handling, from the panel or the balloon).
		void OutOfSpace(FileInfo file)
		{
			mHud.AddUserInterventionTask(new OutOfSpaceUserInterventionTask((ulong)file.Length));
			SetState(StatusCode.Paused | StatusCode.PausedMask | StatusCode.ErrDestSpaceFull | StatusCode.UIRMask, "");
			mNotifyUser.Raise(mEngine.Events, this, new NotifyUserEventArgs(NotifyUserEventArgs.NotifyUserFlag.SilentClickOKActWithStatus, "The backup destination is full",
				String.Format("There is no room for {0} at the destination of {1}. Click here to make room.", file.Name, GetName()), null));
		}

		public void Dispose()
		{
			mGone = true;
			foreach (MarshalByRefObject published in new MarshalByRefObject[] { this, mHud, mProvider })
				try { RemotingServices.Disconnect(published); }
				catch (Exception e) { DBG.VERBOSE(e.Message); }
		}
	}
}
