using System;
using System.Windows.Forms;
using Galvilix.DataClad;

namespace Galvilix.BMU.Tools
{
	public class PruneBackupsForm : Form
	{
		public PruneBackupsForm(IMessageSinkController controller) { throw new NotImplementedException("issue 4"); }
		public FileInstance[] SelectedInstances { get { throw new NotImplementedException("issue 4"); } }
	}
}
