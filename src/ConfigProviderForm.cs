using System;
using System.Windows.Forms;

namespace Galvilix.BMU.Tools
{
	public class ConfigProviderForm : Form
	{
		public ConfigProviderForm(XMLSettings.Settings settings) { throw new NotImplementedException("issue 4"); }
		public XMLSettings.Settings GetSettingsResult() { throw new NotImplementedException("issue 4"); }
	}
}
