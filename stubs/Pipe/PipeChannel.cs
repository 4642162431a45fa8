// Stand-in for Microsoft's named-pipe remoting channel sample (not available here): hands on to the framework's IpcChannel.
using System;
using System.Collections;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Runtime.Serialization;

namespace Microsoft.Samples.Runtime.Remoting.Channels.Pipe
{
	// props["pipe"] is the pipe's name (IpcChannel's portName); the other properties (name, priority, ...) pass on.
	public class PipeChannel : IpcChannel
	{
		public PipeChannel(IDictionary properties, IClientChannelSinkProvider clientSinkProvider, IServerChannelSinkProvider serverSinkProvider)
			: base(ToIpcProperties(properties), clientSinkProvider, serverSinkProvider) { }

		static IDictionary ToIpcProperties(IDictionary properties)
		{
			Hashtable ipc = new Hashtable();
			foreach (DictionaryEntry entry in properties)
				ipc[(string)entry.Key == "pipe" ? "portName" : entry.Key] = entry.Value;
			return ipc;
		}
	}

	[Serializable]
	public class PipeIOException : Exception
	{
		public PipeIOException(string message) : base(message) { }
		public PipeIOException(string message, Exception inner) : base(message, inner) { }
		protected PipeIOException(SerializationInfo info, StreamingContext context) : base(info, context) { }
	}
}
