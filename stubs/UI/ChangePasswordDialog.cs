// Stand-in for the maker's Galvilix.DataClad.UI control library (not available here), written from the program's calls.
using System;
using System.Windows.Forms;

namespace Galvilix.DataClad.UI
{
	public class ChangePasswordDialog : Form
	{
		public ChangePasswordDialog() { throw new NotImplementedException("issue 4"); }
		public TextBox OldPassword { get { return null; } }
		public TextBox NewPassword { get { return null; } }
	}
}
