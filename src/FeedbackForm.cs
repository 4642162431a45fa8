using System;
using System.Windows.Forms;
using Galvilix.Utility;

namespace Galvilix.BMU.Tools
{
	public class FeedbackForm : Form
	{
		public FeedbackForm() { throw new NotImplementedException("issue 6"); }
		public ErrorReport Report { get { throw new NotImplementedException("issue 6"); } }
		public void AddInfo(string title, string text) { throw new NotImplementedException("issue 6"); }
	}
}
