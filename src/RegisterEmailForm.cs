using System;
using System.Windows.Forms;

namespace Galvilix.BMU.Tools
{
	public class RegisterEmailForm : Form
	{
		public RegisterEmailForm(string pubKey) { throw new NotImplementedException("issue 5"); }
		public string SerialNumber { get { throw new NotImplementedException("issue 5"); } }
		public string Email { get { throw new NotImplementedException("issue 5"); } }
		public bool PersonalUseChecked { get { throw new NotImplementedException("issue 5"); } }
		public bool BusinessUseChecked { get { throw new NotImplementedException("issue 5"); } }
		public bool UpdateChecked { get { throw new NotImplementedException("issue 5"); } }
	}
}
