// Stand-in for the maker's Galvilix.DataClad engine library (not available here), written from the program's calls.
// The program's side of the engine: a proxy to the engine in the service (over the pipe channel), or to one in-process.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Remoting;
using System.Threading;
using Galvilix.DataClad.Providers;
using Galvilix.DataClad.Utility;
using Galvilix.Utility;
using Microsoft.Samples.Runtime.Remoting.Channels.Pipe;

namespace Galvilix.DataClad
{
	public class ProxyEngineControllerFactory
	{
		static readonly ProxyEngineControllerFactory sInstance = new ProxyEngineControllerFactory();
		public static ProxyEngineControllerFactory Instance { get { return sInstance; } }

		public IEngineController GetEngineController(string url) { return new ProxyEngineController(url, null); }
	}

	public class DummyEngineControllerFactory
	{
		static readonly DummyEngineControllerFactory sInstance = new DummyEngineControllerFactory();
		public static DummyEngineControllerFactory Instance { get { return sInstance; } }

		// An engine in this process, on the plans in the install folder's instances/.
		public IEngineController GetEngineController()
		{
			LocalEngineController engine = new LocalEngineController(ConfigManager.Instance.InstanceDir);
			engine.Start();
			return new ProxyEngineController(null, engine);
		}
	}

	// Receives the engine's events in the program (a remote engine calls it back through the program's own channel)
	// and hands them on by name.
	public class EventRelay : MarshalByRefObject
	{
		readonly Action<string, EventArgs> mTarget;
		public EventRelay(Action<string, EventArgs> target) { mTarget = target; }
		public override object InitializeLifetimeService() { return null; }

		public void StatusChanged(object sender, EngineControllerStatusChangedEventArgs args) { mTarget("StatusChanged", args); }
		public void SinkAdded(object sender, MessageSinksChangedEventArgs args) { mTarget("SinkAdded", args); }
		public void SinkDeleted(object sender, MessageSinksChangedEventArgs args) { mTarget("SinkDeleted", args); }
		public void ProcessingBegin(object sender, ProcessingEventArgs args) { mTarget("ProcessingBegin", args); }
		public void ProcessingProgress(object sender, ProcessingProgressEventArgs args) { mTarget("ProcessingProgress", args); }
		public void ProcessingFinish(object sender, ProcessingEventArgs args) { mTarget("ProcessingFinish", args); }
		public void NotifyDestinationStatus(object sender, NotifyDestinationStatusEventArgs args) { mTarget("NotifyDestinationStatus", args); }
		public void NotifyUser(object sender, NotifyUserEventArgs args) { mTarget("NotifyUser", args); }

		internal static void Withdraw(EventRelay relay)
		{
			try { RemotingServices.Disconnect(relay); }
			catch (Exception e) { DBG.VERBOSE(e.Message); }
		}

		internal static void Fire(Delegate handler, object sender, EventArgs args)
		{
			if (handler != null)
				try { handler.DynamicInvoke(sender, args); }
				catch (Exception e) { DBG.ERROR("An event handler failed: " + e); }
		}
	}

	// Connects on first use and after the service was gone or restarted; while the service cannot be reached,
	// GetStatus answers NotResponding and the other calls throw PipeIOException. Plans that appear or go away across
	// a reconnect are announced through OnMessageSinkAdded/OnMessageSinkDeleted once the program has listed them.
	public class ProxyEngineController : IEngineController, IDisposable
	{
		readonly string mUrl;
		readonly LocalEngineController mInProcess;
		readonly object mLock = new object();
		readonly EventRelay mRelay;
		readonly List<ProxyMessageSinkController> mSinks = new List<ProxyMessageSinkController>();
		LocalEngineController mEngine;
		Guid mSession;
		bool mListed, mDisposed;

		public event EngineControllerStatusChangedHandler OnStatusChanged;
		public event MessageSinksChangedHandler OnMessageSinkAdded;
		public event MessageSinksChangedHandler OnMessageSinkDeleted;

		internal ProxyEngineController(string url, LocalEngineController inProcess)
		{
			mUrl = url;
			mInProcess = inProcess;
			mRelay = new EventRelay(Relay);
		}

		LocalEngineController Engine()
		{
			List<ProxyMessageSinkController> added = new List<ProxyMessageSinkController>(), deleted = new List<ProxyMessageSinkController>();
			LocalEngineController engine;
			lock (mLock)
			{
				if (mDisposed)
					throw new ObjectDisposedException("ProxyEngineController");
				if (mEngine != null)
					return mEngine;
				engine = mInProcess ?? (LocalEngineController)Activator.GetObject(typeof(LocalEngineController), mUrl);
				try
				{
					mSession = engine.SessionId;
					engine.OnStatusChanged += mRelay.StatusChanged;
					engine.OnMessageSinkAdded += mRelay.SinkAdded;
					engine.OnMessageSinkDeleted += mRelay.SinkDeleted;
					List<ProxyMessageSinkController> gone = new List<ProxyMessageSinkController>(mSinks);
					foreach (LocalMessageSinkController sink in engine.EnumMessageSinkControllers())
						gone.Remove(Track(sink, sink.GetMessageSinkId(), added));
					foreach (ProxyMessageSinkController sink in gone)
						Forget(sink, deleted);
				}
				catch (Exception e) when (Transport.IsUnreachable(e))
				{
					throw new PipeIOException("The engine at " + mUrl + " cannot be reached: " + e.Message, e);
				}
				mEngine = engine;
				DBG.INFO("Attached to the engine at " + (mUrl ?? "this process") + ", " + mSinks.Count + " plan(s)");
			}
			Announce(added, deleted);
			return engine;
		}

		// Must hold mLock. Returns the program's proxy for the plan, attached to the engine's plan.
		ProxyMessageSinkController Track(LocalMessageSinkController remote, Guid id, List<ProxyMessageSinkController> added)
		{
			ProxyMessageSinkController proxy = mSinks.Find(s => s.GetMessageSinkId() == id);
			if (proxy == null)
			{
				proxy = new ProxyMessageSinkController(this, id);
				mSinks.Add(proxy);
				added.Add(proxy);
			}
			proxy.Attach(remote);
			return proxy;
		}

		// Must hold mLock.
		void Forget(ProxyMessageSinkController proxy, List<ProxyMessageSinkController> deleted)
		{
			if (mSinks.Remove(proxy))
				deleted.Add(proxy);
			proxy.Detach(true);
		}

		// Never fires while this thread holds mLock (a handler may wait on the UI thread, which may wait on mLock).
		void Announce(List<ProxyMessageSinkController> added, List<ProxyMessageSinkController> deleted)
		{
			lock (mLock)
				if (!mListed || added.Count + deleted.Count == 0)
					return;
			if (Monitor.IsEntered(mLock))
			{
				ThreadPool.QueueUserWorkItem(state => Announce(added, deleted));
				return;
			}
			foreach (ProxyMessageSinkController sink in deleted)
				EventRelay.Fire(OnMessageSinkDeleted, this, new MessageSinksChangedEventArgs(sink.GetMessageSinkId()));
			foreach (ProxyMessageSinkController sink in added)
				EventRelay.Fire(OnMessageSinkAdded, this, new MessageSinksChangedEventArgs(sink.GetMessageSinkId()));
		}

		void Drop(Exception e)
		{
			lock (mLock)
			{
				if (mEngine != null)
					DBG.WARNING("Lost the engine at " + mUrl + (e == null ? "" : ": " + e.Message));
				mEngine = null;
				foreach (ProxyMessageSinkController sink in mSinks)
					sink.Detach(false);
			}
		}

		internal T Call<T>(Func<LocalEngineController, T> call)
		{
			LocalEngineController engine = Engine();
			try { return call(engine); }
			catch (Exception e) when (Transport.IsUnreachable(e))
			{
				Drop(e);
				throw new PipeIOException("Lost the engine at " + mUrl + ": " + e.Message, e);
			}
		}

		void Call(Action<LocalEngineController> call) { Call(engine => { call(engine); return true; }); }

		void Relay(string name, EventArgs args)
		{
			if (name == "StatusChanged")
				EventRelay.Fire(OnStatusChanged, this, args);
			else if (name == "SinkAdded")
				try { Refresh(((MessageSinksChangedEventArgs)args).MessageSinkId); }
				catch (PipeIOException e) { DBG.WARNING("A new plan could not be fetched: " + e.Message); }
			else if (name == "SinkDeleted")
			{
				List<ProxyMessageSinkController> deleted = new List<ProxyMessageSinkController>();
				Guid id = ((MessageSinksChangedEventArgs)args).MessageSinkId;
				lock (mLock)
				{
					ProxyMessageSinkController proxy = mSinks.Find(s => s.GetMessageSinkId() == id);
					if (proxy != null)
						Forget(proxy, deleted);
				}
				Announce(new List<ProxyMessageSinkController>(), deleted);
			}
		}

		// Makes sure the program knows the engine's plan id (announcing it when new); null if the engine has none.
		// The plan is fetched under the lock: Mono's remoting fails when two threads unmarshal a new plan at once.
		ProxyMessageSinkController Refresh(Guid id)
		{
			List<ProxyMessageSinkController> added = new List<ProxyMessageSinkController>();
			ProxyMessageSinkController proxy;
			lock (mLock)
			{
				LocalMessageSinkController remote = (LocalMessageSinkController)Call(engine => engine.GetMessageSinkControllerById(id));
				proxy = mSinks.Find(s => s.GetMessageSinkId() == id);
				if (remote == null || (proxy != null && proxy.IsAttached))
					return proxy;
				proxy = Track(remote, id, added);
			}
			Announce(added, new List<ProxyMessageSinkController>());
			return proxy;
		}

		public StatusCode GetStatus()
		{
			try
			{
				LocalEngineController engine = Engine();
				if (engine.SessionId != mSession)
				{
					Drop(null);
					engine = Engine();
				}
				return engine.GetStatus();
			}
			catch (PipeIOException) { return StatusCode.NotResponding; }
			catch (Exception e) when (Transport.IsUnreachable(e))
			{
				Drop(e);
				return StatusCode.NotResponding;
			}
		}

		// The plans known so far when the engine cannot be reached.
		public IMessageSinkController[] EnumMessageSinkControllers()
		{
			try { Engine(); }
			catch (PipeIOException e) { DBG.VERBOSE(e.Message); }
			lock (mLock)
			{
				mListed = true;
				return mSinks.ToArray();
			}
		}

		public IMessageSinkController GetMessageSinkControllerById(Guid id)
		{
			lock (mLock)
			{
				ProxyMessageSinkController known = mSinks.Find(s => s.GetMessageSinkId() == id);
				if (known != null)
					return known;
			}
			try { return Refresh(id); }
			catch (PipeIOException) { return null; }
		}

		public void ConfigMessageSink(Guid id)
		{
			Call(engine => engine.ConfigMessageSink(id));
			Refresh(id);
		}

		public void DeleteMessageSink(Guid id)
		{
			Call(engine => engine.DeleteMessageSink(id));
			Relay("SinkDeleted", new MessageSinksChangedEventArgs(id));
		}

		public void VerifyAllMessageSinks() { Call(engine => engine.VerifyAllMessageSinks()); }
		public void HandleDeviceEvent(Galvilix.Interop.DeviceEventArgs e) { Call(engine => engine.HandleDeviceEvent(e)); }
		public void Pause() { Call(engine => engine.Pause()); }
		public void Resume() { Call(engine => engine.Resume()); }

		public void Dispose()
		{
			LocalEngineController engine;
			ProxyMessageSinkController[] sinks;
			lock (mLock)
			{
				if (mDisposed)
					return;
				mDisposed = true;
				engine = mEngine;
				mEngine = null;
				sinks = mSinks.ToArray();
			}
			try
			{
				if (engine != null)
				{
					engine.OnStatusChanged -= mRelay.StatusChanged;
					engine.OnMessageSinkAdded -= mRelay.SinkAdded;
					engine.OnMessageSinkDeleted -= mRelay.SinkDeleted;
				}
				foreach (ProxyMessageSinkController sink in sinks)
					sink.Detach(true);
			}
			catch (Exception e) { DBG.VERBOSE("Leaving the engine: " + e.Message); }
			EventRelay.Withdraw(mRelay);
			if (mInProcess != null)
				mInProcess.Dispose();
		}
	}

	// The program's handle on one plan of the engine. Its id is kept here; everything else is asked of the engine.
	// Once the engine has dropped the plan, calls throw ObjectDisposedException.
	public class ProxyMessageSinkController : IMessageSinkController
	{
		readonly ProxyEngineController mOwner;
		readonly Guid mId;
		readonly EventRelay mRelay;
		readonly ProxyBackupProvider mProvider;
		LocalMessageSinkController mRemote;
		bool mDeleted;

		public event ProcessingEventHandler OnProcessingBegin;
		public event ProcessingProgressEventHandler OnProcessingProgress;
		public event ProcessingEventHandler OnProcessingFinish;
		public event EngineControllerStatusChangedHandler OnStatusChanged;
		public event MessageSinkControllerNotifyDestinationStatusHandler OnNotifyDestinationStatus;
		public event MessageSinkControllerNotifyUserHandler OnNotifyUser;

		internal ProxyMessageSinkController(ProxyEngineController owner, Guid id)
		{
			mOwner = owner;
			mId = id;
			mRelay = new EventRelay(Relay);
			mProvider = new ProxyBackupProvider(this);
		}

		internal bool IsAttached { get { return mRemote != null; } }

		internal void Attach(LocalMessageSinkController remote)
		{
			remote.OnProcessingBegin += mRelay.ProcessingBegin;
			remote.OnProcessingProgress += mRelay.ProcessingProgress;
			remote.OnProcessingFinish += mRelay.ProcessingFinish;
			remote.OnStatusChanged += mRelay.StatusChanged;
			remote.OnNotifyDestinationStatus += mRelay.NotifyDestinationStatus;
			remote.OnNotifyUser += mRelay.NotifyUser;
			mRemote = remote;
			mDeleted = false;
		}

		internal void Detach(bool deleted)
		{
			LocalMessageSinkController remote = mRemote;
			mRemote = null;
			if (!deleted)
				return;
			mDeleted = true;
			if (remote != null)
				try
				{
					remote.OnProcessingBegin -= mRelay.ProcessingBegin;
					remote.OnProcessingProgress -= mRelay.ProcessingProgress;
					remote.OnProcessingFinish -= mRelay.ProcessingFinish;
					remote.OnStatusChanged -= mRelay.StatusChanged;
					remote.OnNotifyDestinationStatus -= mRelay.NotifyDestinationStatus;
					remote.OnNotifyUser -= mRelay.NotifyUser;
				}
				catch (Exception e) { DBG.VERBOSE("Leaving plan " + mId + ": " + e.Message); }
			EventRelay.Withdraw(mRelay);
		}

		void Relay(string name, EventArgs args)
		{
			switch (name)
			{
				case "ProcessingBegin": EventRelay.Fire(OnProcessingBegin, this, args); break;
				case "ProcessingProgress": EventRelay.Fire(OnProcessingProgress, this, args); break;
				case "ProcessingFinish": EventRelay.Fire(OnProcessingFinish, this, args); break;
				case "StatusChanged": EventRelay.Fire(OnStatusChanged, this, args); break;
				case "NotifyDestinationStatus": EventRelay.Fire(OnNotifyDestinationStatus, this, args); break;
				case "NotifyUser": EventRelay.Fire(OnNotifyUser, this, args); break;
			}
		}

		internal T Call<T>(Func<LocalMessageSinkController, T> call)
		{
			return mOwner.Call(engine =>
			{
				LocalMessageSinkController remote = mRemote;
				if (mDeleted)
					throw new ObjectDisposedException("Plan " + mId, "The engine no longer has this plan.");
				if (remote == null)
					throw new PipeIOException("Plan " + mId + " is not attached to the engine.");
				return call(remote);
			});
		}

		public UserInterventionHud HUD { get { return Call(sink => sink.HUD); } }
		public Guid GetMessageSinkId() { return mId; }
		public string GetName() { return Call(sink => sink.GetName()); }
		public IProvider GetProvider() { return mProvider; }
		public string GetProviderType() { return Call(sink => sink.GetProviderType()); }
		public string PathToSettings() { return Call(sink => sink.PathToSettings()); }
		public StatusCode GetStatus() { return Call(sink => sink.GetStatus()); }
		public QueueStats GetPendingQueueStats() { return Call(sink => sink.GetPendingQueueStats()); }
		public int GetBackedUpCount() { return Call(sink => sink.GetBackedUpCount()); }
		public ulong GetUsedSpace() { return Call(sink => sink.GetUsedSpace()); }
		public ulong GetFreeSpace() { return Call(sink => sink.GetFreeSpace()); }
		public int GetFileErrorCount() { return Call(sink => sink.GetFileErrorCount()); }
		public int GetFileWarningCount() { return Call(sink => sink.GetFileWarningCount()); }
		public string GetCurrentProgress() { return Call(sink => sink.GetCurrentProgress()); }
		public void Resume() { Call(sink => { sink.Resume(); return true; }); }
	}

	// The plan's provider as the program sees it: images come over as copies.
	internal class ProxyBackupProvider : IBackupProvider
	{
		readonly ProxyMessageSinkController mSink;
		public ProxyBackupProvider(ProxyMessageSinkController sink) { mSink = sink; }

		T Call<T>(Func<IBackupProvider, T> call) { return mSink.Call(sink => call((IBackupProvider)sink.GetProvider())); }

		static Stream Copy(Stream stream)
		{
			if (stream == null)
				return null;
			MemoryStream memory = stream as MemoryStream;
			if (memory != null)
				return new MemoryStream(memory.ToArray());
			MemoryStream copy = new MemoryStream();
			stream.CopyTo(copy);
			copy.Position = 0;
			return copy;
		}

		public Stream GetImageStream() { return Call(provider => Copy(provider.GetImageStream())); }
		public Stream GetGrayImageStream() { return Call(provider => Copy(provider.GetGrayImageStream())); }
		public IDictionary GetConfig() { return Call(provider => provider.GetConfig()); }
		public void ChangePassword(string oldPassword, string newPassword) { Call(provider => { provider.ChangePassword(oldPassword, newPassword); return true; }); }
		public void MarkPurgeable(FileInstance instance) { Call(provider => { provider.MarkPurgeable(instance); return true; }); }
		public void Cleanup() { Call(provider => { provider.Cleanup(); return true; }); }
		public string StoredPath(string sourcePath) { return Call(provider => provider.StoredPath(sourcePath)); }
	}
}
