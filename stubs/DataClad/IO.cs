// Stand-in for the maker's Galvilix.DataClad engine library (not available here), written from the program's calls.
using System;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using Galvilix.Utility;
using Microsoft.Samples.Runtime.Remoting.Channels.Pipe;

namespace Galvilix.DataClad.IO
{
	// The object the program publishes as FSStore2.rem; it lives as long as the program (no lease).
	public class FSStore2Proxy : MarshalByRefObject
	{
		public override object InitializeLifetimeService() { return null; }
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
