using System;

namespace Galvilix.BMU.Tools
{
	public class UpdateAlertForm : DevComponents.DotNetBar.Balloon
	{
		public UpdateAlertForm() { throw new NotImplementedException("issue 5"); }
		public string Description { set { throw new NotImplementedException("issue 5"); } }
		public string URL { set { throw new NotImplementedException("issue 5"); } }
		public string Version { set { throw new NotImplementedException("issue 5"); } }
	}
}
