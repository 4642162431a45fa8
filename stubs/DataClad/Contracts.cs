// Stand-in for the maker's Galvilix.DataClad engine library (not available here), written from the program's calls.
// What the engine and its plans (message sinks) offer; everything that crosses to the program is [Serializable].
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;
using Galvilix.DataClad.Providers;
using Galvilix.DataClad.Utility;

namespace Galvilix.DataClad
{
	public delegate void EngineControllerStatusChangedHandler(object sender, EngineControllerStatusChangedEventArgs args);
	public delegate void MessageSinksChangedHandler(object sender, MessageSinksChangedEventArgs args);
	public delegate void ProcessingEventHandler(object sender, ProcessingEventArgs args);
	public delegate void ProcessingProgressEventHandler(object sender, ProcessingProgressEventArgs args);
	public delegate void MessageSinkControllerNotifyUserHandler(object sender, NotifyUserEventArgs args);
	public delegate void MessageSinkControllerNotifyDestinationStatusHandler(object sender, NotifyDestinationStatusEventArgs e);

	public interface IEngineController
	{
		event EngineControllerStatusChangedHandler OnStatusChanged;
		event MessageSinksChangedHandler OnMessageSinkAdded;
		event MessageSinksChangedHandler OnMessageSinkDeleted;
		IMessageSinkController[] EnumMessageSinkControllers();
		StatusCode GetStatus();
		IMessageSinkController GetMessageSinkControllerById(Guid id);
		void ConfigMessageSink(Guid id);
		void DeleteMessageSink(Guid id);
		void VerifyAllMessageSinks();
		void HandleDeviceEvent(Galvilix.Interop.DeviceEventArgs e);
		void Pause();
		void Resume();
	}

	public interface IMessageSinkController
	{
		event ProcessingEventHandler OnProcessingBegin;
		event ProcessingProgressEventHandler OnProcessingProgress;
		event ProcessingEventHandler OnProcessingFinish;
		event EngineControllerStatusChangedHandler OnStatusChanged;
		event MessageSinkControllerNotifyDestinationStatusHandler OnNotifyDestinationStatus;
		event MessageSinkControllerNotifyUserHandler OnNotifyUser;
		Guid GetMessageSinkId();
		string GetName();
		IProvider GetProvider();
		string GetProviderType();
		string PathToSettings();
		StatusCode GetStatus();
		QueueStats GetPendingQueueStats();
		int GetBackedUpCount();
		ulong GetUsedSpace();
		ulong GetFreeSpace();
		int GetFileErrorCount();
		int GetFileWarningCount();
		string GetCurrentProgress();
		void Resume();
	}

	[Serializable]
	public class EngineControllerStatusChangedEventArgs : EventArgs
	{
		readonly StatusCode mStatus;
		public EngineControllerStatusChangedEventArgs(StatusCode status) { mStatus = status; }
		public StatusCode Status { get { return mStatus; } }
	}

	[Serializable]
	public class MessageSinksChangedEventArgs : EventArgs
	{
		readonly Guid mId;
		public MessageSinksChangedEventArgs(Guid messageSinkId) { mId = messageSinkId; }
		public Guid MessageSinkId { get { return mId; } }
	}

	[Serializable]
	public class ProcessingEventArgs : EventArgs
	{
		readonly string mFile;
		readonly ResultCode mResult;
		public ProcessingEventArgs(string file, ResultCode result) { mFile = file; mResult = result; }
		public string File { get { return mFile; } }
		public ResultCode Result { get { return mResult; } }
	}

	[Serializable]
	public class ProcessingProgressEventArgs : EventArgs
	{
		readonly string mFile;
		readonly int mProgress;
		public ProcessingProgressEventArgs(string file, int progress) { mFile = file; mProgress = progress; }
		public string File { get { return mFile; } }
		public int Progress { get { return mProgress; } }
	}

	[Serializable]
	public class NotifyUserEventArgs : EventArgs
	{
		public enum NotifyUserFlag { Info, UserActionRequired, SilentClickOK, SilentClickOKActWithStatus }

		readonly NotifyUserFlag mFlag;
		readonly string mCaption, mMessage, mUrl;

		public NotifyUserEventArgs(NotifyUserFlag flag, string caption, string message, string url)
		{
			mFlag = flag;
			mCaption = caption;
			mMessage = message;
			mUrl = url ?? "";
		}

		public NotifyUserFlag Flag { get { return mFlag; } }
		public string Caption { get { return mCaption; } }
		public string Message { get { return mMessage; } }
		public string Url { get { return mUrl; } }
	}

	[Serializable]
	public struct QueueStats
	{
		public long count;
		public ulong bytes;
	}

	// A file waiting in a plan's queue (or one that failed).
	[Serializable]
	public class QueueElement
	{
		readonly string mFile, mError;
		readonly long mSize;

		public QueueElement(string file, long size, string error)
		{
			mFile = file;
			mSize = size;
			mError = error;
		}

		public string File { get { return mFile; } }
		public long Size { get { return mSize; } }
		public bool IsError() { return mError != null; }
		public override string ToString() { return mError == null ? mFile : mFile + ": " + mError; }
	}

	// A stored copy of a file; InstanceID tells copies of the same file apart (here: the copy's write time).
	[Serializable]
	public class FileInstance
	{
		readonly string mName, mInstanceId;
		public FileInstance(string name, string instanceId) { mName = name; mInstanceId = instanceId; }
		public string Name { get { return mName; } }
		public string InstanceID { get { return mInstanceId; } }
		public override string ToString() { return mName + " (" + mInstanceId + ")"; }
	}

	public static class JobActivity
	{
		// A span counted back from now (UTC): "<n><unit>", unit s, m, h, d (default), w, M (months) or y.
		// start = now, end = the moment the span reaches back to.
		public static void FromString(string spec, out DateTime start, out DateTime end)
		{
			spec = (spec ?? "").Trim();
			int digits = 0;
			while (digits < spec.Length && Char.IsDigit(spec[digits]))
				digits++;
			string unit = spec.Substring(digits);
			if (digits == 0 || unit.Length > 1)
				throw new FormatException("Not an activity span: \"" + spec + "\"");
			int n = Int32.Parse(spec.Substring(0, digits), CultureInfo.InvariantCulture);
			start = DateTime.Now.ToUniversalTime();
			switch (unit)
			{
				case "s": end = start.AddSeconds(-n); break;
				case "m": end = start.AddMinutes(-n); break;
				case "h": end = start.AddHours(-n); break;
				case "": case "d": end = start.AddDays(-n); break;
				case "w": end = start.AddDays(-7 * n); break;
				case "M": end = start.AddMonths(-n); break;
				case "y": end = start.AddYears(-n); break;
				default: throw new FormatException("Unknown unit in activity span: \"" + spec + "\"");
			}
		}
	}

	public interface IUserInterventionTask
	{
		// True when the task is done (the user's action is no longer needed).
		bool Run(Form owner, IMessageSinkController controller);
	}

	[Serializable]
	public abstract class UserInterventionTask : IUserInterventionTask
	{
		readonly Guid mId = Guid.NewGuid();
		public Guid TaskId { get { return mId; } }
		public abstract bool Run(Form owner, IMessageSinkController controller);
	}

	// The destination had no room for a file of the given size; done once it has.
	[Serializable]
	public class OutOfSpaceUserInterventionTask : UserInterventionTask
	{
		readonly ulong mRequired;
		public OutOfSpaceUserInterventionTask(ulong requiredBytes) { mRequired = requiredBytes; }
		public override bool Run(Form owner, IMessageSinkController controller) { return controller.GetFreeSpace() >= mRequired; }
	}

	// The local disk had no room for the engine's work. The program tells it apart by its type only; this engine
	// raises none.
	[Serializable]
	public abstract class OutOfLocalSpaceUserInterventionTask : UserInterventionTask
	{
	}

	// The tasks a plan waits on the user for; kept by the engine's plan, read by the program through the proxy.
	public class UserInterventionHud : MarshalByRefObject
	{
		readonly List<UserInterventionTask> mTasks = new List<UserInterventionTask>();

		public override object InitializeLifetimeService() { return null; }

		public IUserInterventionTask[] GetUserInterventionTasks()
		{
			lock (mTasks)
				return mTasks.ToArray();
		}

		public void AddUserInterventionTask(UserInterventionTask task)
		{
			lock (mTasks)
				mTasks.Add(task);
		}

		public void RemoveUserInterventionTask(IUserInterventionTask task)
		{
			UserInterventionTask known = task as UserInterventionTask;
			lock (mTasks)
				mTasks.RemoveAll(t => known != null && t.TaskId == known.TaskId);
		}
	}
}
