// Stand-in for the maker's Galvilix.DataClad engine library (not available here), written from the program's calls.
using System;
using System.IO;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using Galvilix.Utility;
using Microsoft.Samples.Runtime.Remoting.Channels.Pipe;

namespace Galvilix.DataClad.IO
{
	// The file system as the signed-in user sees it (mapped drives, the user's own folders), for the engine in the
	// service to reach through the program.
	public class FSStore2Proxy : MarshalByRefObject
	{
		public override object InitializeLifetimeService() { return null; }
		public bool DirectoryExists(string path) { return Directory.Exists(path); }
		public ulong GetFreeSpace(string path) { return Directory.Exists(path) ? LocalMessageSinkController.FreeBytes(path) : 0; }
	}

	// Publishes the program's FSStore2Proxy as FSStore2.rem on the program's pipe channel; Dispose withdraws it.
	public class FSStore2ProxyRegistrar : IDisposable
	{
		public const string ObjectUri = "FSStore2.rem";
		readonly FSStore2Proxy mStore = new FSStore2Proxy();

		public FSStore2ProxyRegistrar()
		{
			IChannelReceiver channel = null;
			foreach (IChannel registered in ChannelServices.RegisteredChannels)
				channel = channel ?? registered as IChannelReceiver;
			if (channel == null)
				throw new PipeIOException("No pipe channel is open to publish the file-system store on.");
			try { RemotingServices.Marshal(mStore, ObjectUri); }
			catch (RemotingException e) { throw new PipeIOException("The file-system store is already published: " + e.Message, e); }
			DBG.INFO("Published the file-system store at " + String.Join(", ", channel.GetUrlsForUri(ObjectUri)));
		}

		public void Dispose()
		{
			RemotingServices.Disconnect(mStore);
		}
	}
}
