// Stand-in for the maker's Galvilix.DataClad engine library (not available here), written from the program's calls.
// The engine itself, as it runs in the service (or in-process): one plan (message sink) per instances/*.xml.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.Remoting;
using System.Threading;
using Galvilix.DataClad.Providers;
using Galvilix.DataClad.Utility;
using Galvilix.Utility;
using XMLSettings;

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
		StatusCode mStatus = StatusCode.Disconnected;
		Timer mWatch;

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
			string text = new Settings("", file).GetSettingStr("Instance", "ID", "");
			if (!Guid.TryParse(text, out id))
			{
				DBG.ERROR("Plan " + file + " has no valid Instance/ID (\"" + text + "\"); skipped");
				return;
			}
			LocalMessageSinkController sink = Find(id);
			if (sink != null)
			{
				sink.Load(file);
				return;
			}
			sink = new LocalMessageSinkController(this, id, file);
			sink.SetEnginePaused(GetStatus() == StatusCode.Paused);
			lock (mSinks)
				mSinks.Add(sink);
			DBG.INFO("Loaded plan " + id + " \"" + sink.GetName() + "\" from " + file);
			if (announce)
				mAdded.Raise(Events, this, new MessageSinksChangedEventArgs(id));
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
					if (Guid.TryParse(new Settings("", candidate).GetSettingStr("Instance", "ID", ""), out found) && found == id)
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
				sink.SetEnginePaused(false);
		}

		public void VerifyAllMessageSinks() { throw new NotImplementedException("issue 4"); }

		public void HandleDeviceEvent(Galvilix.Interop.DeviceEventArgs e) { throw new NotImplementedException("issue 8"); }

		public void Dispose()
		{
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
			Settings settings = new Settings("", settingsPath);
			lock (mLock)
			{
				mProviderType = settings.GetSettingStr("Instance", "Name", "");
				mName = settings.GetSettingStr("Instance", "User Name", mProviderType);
				if (mProvider == null || mPath != settingsPath)
					mProvider = new FolderBackupProvider(settingsPath);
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

		string Destination { get { return ((FolderBackupProvider)GetProvider()).Destination; } }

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

		// Ends a pause of this plan (one that waited on the user); the engine's own pause stays.
		public void Resume()
		{
			ChangeStatus(() =>
			{
				if ((mStatus & StatusCode.PausedMask) != 0)
					mStatus = StatusCode.Idle | StatusCode.IdleMask;
			});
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

		// Free bytes on the volume that holds path (the mount with the longest matching root).
		internal static ulong FreeBytes(string path)
		{
			string full = Path.GetFullPath(path);
			StringComparison comparison = Path.DirectorySeparatorChar == '\\' ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
			System.IO.DriveInfo best = null;
			foreach (System.IO.DriveInfo drive in System.IO.DriveInfo.GetDrives())
			{
				string root = drive.Name.TrimEnd('/', '\\');
				bool holds = root.Length == 0 || full.Equals(root, comparison) || full.StartsWith(root + Path.DirectorySeparatorChar, comparison);
				if (holds && (best == null || drive.Name.Length > best.Name.Length))
					best = drive;
			}
			try { return best == null ? 0 : (ulong)best.AvailableFreeSpace; }
			catch (IOException) { return 0; }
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
		}

		static NotifyDestinationStatusEventArgs DestinationArgs(bool available)
		{
			return new NotifyDestinationStatusEventArgs(available ? NotifyDestinationStatusEventArgs.State.Available : NotifyDestinationStatusEventArgs.State.NotAvailable);
		}

		public void Dispose()
		{
			foreach (MarshalByRefObject published in new MarshalByRefObject[] { this, mHud, mProvider })
				try { RemotingServices.Disconnect(published); }
				catch (Exception e) { DBG.VERBOSE(e.Message); }
		}
	}
}
