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
		public enum EventType { Progress, Message, Error, Complete, Cancelled }

		public ProgressEventArgs(EventType type, string message)
		{
			Type = type;
			Message = message;
		}

		public EventType Type { get; private set; }
		public string Message { get; private set; }
	}

	public class RestoreProgressEventArgs : ProgressEventArgs
	{
		public RestoreProgressEventArgs(EventType type, string fileName, ResultCode result, string message) : base(type, message)
		{
			FileName = fileName;
			Result = result;
		}

		public string FileName { get; private set; }
		public ResultCode Result { get; private set; }
	}

	// A file to put back at FileName from the stored copy of Instance.
	public class RestoreItem
	{
		public RestoreItem(IBackupProvider provider, string fileName, FileInstance instance)
		{
			Provider = provider;
			FileName = fileName;
			Instance = instance;
		}

		public IBackupProvider Provider { get; private set; }
		public string FileName { get; private set; }
		public FileInstance Instance { get; private set; }
	}

	// Copies the items' stored copies back on a thread of its own. An existing file is kept: the copy goes beside it.
	// Losing the engine cancels the rest.
	public class RestoreCommand
	{
		readonly ArrayList mItems;
		readonly IBackupProvider mProvider;
		readonly ResourceManager mStrings = new ResourceManager("Galvilix.BMU.Tools.FormStrings", Assembly.GetExecutingAssembly());

		public event ProgressEventHandler Notify;

		public RestoreCommand(ArrayList items, IBackupProvider provider)
		{
			mItems = items;
			mProvider = provider;
		}

		public void Run()
		{
			new Thread(Restore) { IsBackground = true }.Start();
		}

		void Restore()
		{
			foreach (RestoreItem item in mItems)
			{
				string target = item.FileName;
				try
				{
					string stored = (item.Provider ?? mProvider).StoredPath(item.Instance.Name);
					if (File.Exists(target))
					{
						string kept = target;
						for (int n = 1; File.Exists(target); n++)
							target = Path.Combine(Path.GetDirectoryName(kept), Path.GetFileNameWithoutExtension(kept) + " (" + n + ")" + Path.GetExtension(kept));
						Raise(new RestoreProgressEventArgs(ProgressEventArgs.EventType.Message, kept, ResultCode.Success, string.Format(mStrings.GetString("RestoredBeside.Text"), kept, target)));
					}
					Directory.CreateDirectory(Path.GetDirectoryName(target));
					File.Copy(stored, target);
					File.SetLastWriteTimeUtc(target, File.GetLastWriteTimeUtc(stored));
					Raise(new RestoreProgressEventArgs(ProgressEventArgs.EventType.Progress, target, ResultCode.Success, ""));
				}
				catch (PipeIOException e)
				{
					Raise(new ProgressEventArgs(ProgressEventArgs.EventType.Cancelled, e.Message));
					return;
				}
				catch (Exception e)
				{
					Raise(new RestoreProgressEventArgs(ProgressEventArgs.EventType.Error, target, ResultCode.Failed, e.Message));
				}
			}
			Raise(new ProgressEventArgs(ProgressEventArgs.EventType.Complete, ""));
		}

		void Raise(ProgressEventArgs args)
		{
			if (Notify != null)
				Notify(this, args);
		}
	}
}
