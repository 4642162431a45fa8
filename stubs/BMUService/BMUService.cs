// Stand-in for the maker's backup service Galvilix.BMU.BMUService (not available here), written from the program's calls.
using System;
using System.Collections;
using System.Configuration;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Serialization.Formatters;
using System.ServiceProcess;
using Galvilix.DataClad;
using Galvilix.Utility;
using Microsoft.Win32;
using Microsoft.Samples.Runtime.Remoting.Channels.Pipe;

namespace Galvilix.BMU
{
	// Runs the engine and publishes it at the app setting Gartelix.Client.GartelixEngineUrl (ipc://<pipe>/<object>).
	public class BMUService : ServiceBase
	{
		LocalEngineController mEngine;
		IChannel mChannel;

		public BMUService()
		{
			ServiceName = "BMUService";
		}

		protected override void OnStart(string[] args) { DoOnStart(); }
		protected override void OnStop() { DoOnStop(); }

		public void DoOnStart()
		{
			if (mEngine != null)
				return;
			string url = ConfigurationManager.AppSettings["Gartelix.Client.GartelixEngineUrl"];
			if (url == null || !url.StartsWith("ipc://") || url.IndexOf('/', 6) < 0)
				throw new ConfigurationErrorsException("Gartelix.Client.GartelixEngineUrl must be ipc://<pipe>/<object>, not \"" + url + "\"");
			string pipe = url.Substring(6, url.IndexOf('/', 6) - 6), objectUri = url.Substring(url.IndexOf('/', 6) + 1);

			mChannel = ChannelServices.GetChannel(pipe);
			if (mChannel == null)
			{
				BinaryServerFormatterSinkProvider serverProvider = new BinaryServerFormatterSinkProvider();
				serverProvider.TypeFilterLevel = TypeFilterLevel.Full;
				IDictionary props = new Hashtable();
				props["name"] = pipe;
				props["pipe"] = pipe;
				mChannel = new PipeChannel(props, new BinaryClientFormatterSinkProvider(), serverProvider);
				ChannelServices.RegisterChannel(mChannel, false);
			}
			else
				mChannel = null;

			// The installed service has the product's key (the program writes BackOffUntil into it).
			Registry.LocalMachine.CreateSubKey(ConfigurationManager.AppSettings["Gartelix.RegistryBase"]).Close();
			mEngine = new LocalEngineController(ConfigManager.Instance.InstanceDir);
			mEngine.Start();
			RemotingServices.Marshal(mEngine, objectUri, typeof(LocalEngineController));
			DBG.INFO("BMUService: engine published at " + url);
		}

		public void DoOnStop()
		{
			if (mEngine == null)
				return;
			RemotingServices.Disconnect(mEngine);
			mEngine.Dispose();
			mEngine = null;
			if (mChannel != null)
				ChannelServices.UnregisterChannel(mChannel);
			mChannel = null;
			DBG.INFO("BMUService: engine stopped");
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				DoOnStop();
			base.Dispose(disposing);
		}
	}
}
