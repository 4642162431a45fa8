/*
 * Wraps a backup provider with its id and display name so it can sit in a combo box. ToString
 * supplies the shown text, equality compares all three fields, and the id also names the
 * provider's folder under the instance directory.
 */
using System.Windows.Forms;

using Galvilix.Utility;
using Galvilix.DataClad;
using Galvilix.DataClad.Providers;


namespace Galvilix.BMU.Tools
{
	/// <summary>
	/// Wrapper around a Provider, to encapsulate its Id and Name (the encapsulating by ComboBox's own template)
	/// </summary>
	public class ProviderComboBoxItem
	{
		private string mId;
		private string mName;
		private IBackupProvider mProvider;

		public ProviderComboBoxItem(string id, string name, IBackupProvider provider)
		{
			mId = id;
			mName = name;
			mProvider = provider;
		}

		public string GetManifestPath()
		{
			// infer the manifest DB path from the Provider folder
			string sInstanceDir = ConfigManager.Instance.InstanceDir;
			// For id "p1", the result is the instance directory joined with "p1" and then
			// "manifest.db3".
			string sInstanceFilesDir = System.IO.Path.Combine(sInstanceDir, mId);
			string sDb3 = System.IO.Path.Combine(sInstanceFilesDir, "manifest.db3");

			return sDb3;
		}

		public string Name
		{
			get { return mName; }
		}

		public string Id
		{
			get { return mId; }
		}

		public IBackupProvider Provider
		{
			get { return mProvider; }
		}

		public override string ToString()
		{
			return mName;
		}

		public override bool Equals(object obj)
		{
			// Delegates to the == operator, so two separate items with equal fields count as
			// equal.
			if (obj is ProviderComboBoxItem)
				return (this == (ProviderComboBoxItem)obj);
			else
				return false;
		}

		public override int GetHashCode()
		{
			// Combines the same three fields that == compares, so equal items give equal hashes; a
			// null field throws here.
			return mId.GetHashCode() ^ mName.GetHashCode() ^ mProvider.GetHashCode(); 
		}

		public static bool operator ==(ProviderComboBoxItem x, ProviderComboBoxItem y)
		{
			if (ReferenceEquals(x, y))
				return true;
			if (ReferenceEquals(x, null) || ReferenceEquals(y, null))
				return false;

			// Strings compare by value, while the provider compares by reference through its
			// interface type.
			return	x.mId == y.mId &&
					x.mName == y.mName &&
					x.mProvider == y.mProvider;
		}

		public static bool operator !=(ProviderComboBoxItem x, ProviderComboBoxItem y)
		{
			return !(x == y);
		}
	}

}
