// Stand-in for the Microsoft DPAPI sample library (not available here), written from the program's calls; hands on to ProtectedData.
using System;
using System.Security.Cryptography;
using System.Text;

namespace Microsoft.Samples.DPAPI
{
	public class DataProtection
	{
		/// <summary>flags: 1 = machine store (else the user's); the name is the optional entropy.</summary>
		public static string ProtectData(string data, string name, int flags)
		{
			DataProtectionScope scope = (flags & 1) != 0 ? DataProtectionScope.LocalMachine : DataProtectionScope.CurrentUser;
			byte[] entropy = name == null ? null : Encoding.UTF8.GetBytes(name);
			return Convert.ToBase64String(ProtectedData.Protect(Encoding.UTF8.GetBytes(data), entropy, scope));
		}
	}
}
