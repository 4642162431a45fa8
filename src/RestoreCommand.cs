/*
 * Runs a restore off the calling thread and reports it through one event. Callers build
 * RestoreItem objects pairing a stored FileInstance with a target path and an optional provider,
 * and pass them with a fallback provider to RestoreCommand. They then subscribe to Notify and call
 * Run. Restore works through the items in list order, raising Progress or Error per item, Message
 * when a name clash forces a new name, and finally Complete or Cancelled.
 */
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Threading;

using Galvilix.DataClad;
using Galvilix.DataClad.Providers;
using Galvilix.DataClad.Utility;
using Microsoft.Samples.Runtime.Remoting.Channels.Pipe;

namespace Galvilix.BMU.BusinessLogic
{
	public delegate void ProgressEventHandler(object sender, ProgressEventArgs args);

	public class ProgressEventArgs : EventArgs
	{
		// Progress: one item done.
		public enum EventType
		{
			Progress,
			/// <summary>
			/// An informational note on one item, such as a file restored under a new name.
			/// </summary>
			Message,
			/// <summary>
			/// One item failed; the run goes on with the next item.
			/// </summary>
			Error,
			/// <summary>
			/// Raised once after the last item when the run was not cancelled.
			/// </summary>
			Complete,
			/// <summary>
			/// Raised instead of Complete when the pipe link fails; no later items are tried.
			/// </summary>
			Cancelled
		}

		private EventType mType;
		private string mMessage;

		public ProgressEventArgs(EventType type, string message)
		{
			mType = type;
			mMessage = message;
		}

		public EventType Type
		{
			get { return mType; }
		}

		public string Message
		{
			get { return mMessage; }
		}
	}

	public class RestoreProgressEventArgs : ProgressEventArgs
	{
		private string mFileName;
		private ResultCode mResult;

		public RestoreProgressEventArgs(EventType type, string fileName, ResultCode result, string message) : base(type, message)
		{
			mFileName = fileName;
			mResult = result;
		}

		public string FileName
		{
			get { return mFileName; }
		}

		public ResultCode Result
		{
			get { return mResult; }
		}
	}

	// A file to put back at FileName from the stored copy of Instance.
	public class RestoreItem
	{
		private IBackupProvider mProvider;
		private string mFileName;
		private FileInstance mInstance;

		public RestoreItem(IBackupProvider provider, string fileName, FileInstance instance)
		{
			mProvider = provider;
			mFileName = fileName;
			mInstance = instance;
		}

		public IBackupProvider Provider
		{
			get { return mProvider; }
		}

		public string FileName
		{
			get { return mFileName; }
		}

		public FileInstance Instance
		{
			get { return mInstance; }
		}
	}

	// Copies the items' stored copies back on a thread of its own. An existing file is kept: the copy goes beside it.
	// Losing the engine cancels the rest.
	public class RestoreCommand
	{
		private readonly ArrayList mItems;
		/// <summary>
		/// Fallback used for items whose own Provider is null.
		/// </summary>
		private readonly IBackupProvider mProvider;
		private readonly ResourceManager mStrings = new ResourceManager("Galvilix.BMU.Tools.FormStrings", Assembly.GetExecutingAssembly());

		public event ProgressEventHandler Notify;

		public RestoreCommand(ArrayList items, IBackupProvider provider)
		{
			mItems = items;
			mProvider = provider;
		}

		/// <summary>
		/// Returns at once; events arrive only through Notify, raised on the new background thread,
		/// so form handlers have to marshal to the UI thread themselves.
		/// </summary>
		public void Run()
		{
			Thread thread = new Thread(new ThreadStart(Restore));
			thread.IsBackground = true;
			thread.Start();
		}

		private void Restore()
		{
			foreach (RestoreItem item in mItems)
			{
				string target = item.FileName;
				try
				{
					// The stored copy is located through the provider by the instance's Name, not
					// by the target path.
					string stored = (item.Provider ?? mProvider).StoredPath(item.Instance.Name);
					if (File.Exists(target))
					{
						// Numbered names are tried from 1 upward beside the original, e.g.
						// report.doc, then report (1).doc, report (2).doc, until one is free; the
						// Message event names both the original and the chosen path.
						string kept = target;
						for (int n = 1; File.Exists(target); n++)
							target = Path.Combine(Path.GetDirectoryName(kept), Path.GetFileNameWithoutExtension(kept) + " (" + n + ")" + Path.GetExtension(kept));
						Raise(new RestoreProgressEventArgs(ProgressEventArgs.EventType.Message, kept, ResultCode.Success, string.Format(mStrings.GetString("RestoredBeside.Text"), kept, target)));
					}
					// Missing folders for the target are created; File.Copy without overwrite
					// throws if a file appeared at the target in the meantime, which is then
					// reported as an Error.
					Directory.CreateDirectory(Path.GetDirectoryName(target));
					File.Copy(stored, target);
					// The restored file gets the stored copy's last-write time, not the time of
					// the copy.
					File.SetLastWriteTimeUtc(target, File.GetLastWriteTimeUtc(stored));
					Raise(new RestoreProgressEventArgs(ProgressEventArgs.EventType.Progress, target, ResultCode.Success, ""));
				}
				catch (PipeIOException e)
				{
					// Returning here skips the remaining items and the Complete event.
					Raise(new ProgressEventArgs(ProgressEventArgs.EventType.Cancelled, e.Message));
					return;
				}
				catch (Exception e)
				{
					// Reported against the current target, which may already be the numbered name;
					// the loop then continues with the next item.
					Raise(new RestoreProgressEventArgs(ProgressEventArgs.EventType.Error, target, ResultCode.Failed, e.Message));
				}
			}
			Raise(new ProgressEventArgs(ProgressEventArgs.EventType.Complete, ""));
		}

		/// <summary>
		/// With no subscriber the event is dropped without notice.
		/// </summary>
		private void Raise(ProgressEventArgs args)
		{
			if (Notify != null)
				Notify(this, args);
		}
	}
}
