// Stand-in for the third-party XMLSettings library (not available here), written from the program's calls.
// A settings file is plain XML: <settings><section name="..."><entry key="..." value="..."/></section></settings>.
using System;
using System.IO;
using System.Xml;

namespace XMLSettings
{
	public class Settings
	{
		readonly string mFileName;

		public Settings(string name, string xmlPath)
		{
			mFileName = xmlPath.Replace('\\', '/');
		}

		public string XMLFileName { get { return mFileName; } }

		public string GetSettingStr(string section, string key, string defaultValue)
		{
			XmlElement entry = Find(Load(), section, key);
			return entry == null ? defaultValue : entry.GetAttribute("value");
		}

		public int GetSettingInt(string section, string key, int defaultValue)
		{
			string value = GetSettingStr(section, key, null);
			return value == null ? defaultValue : Int32.Parse(value);
		}

		public void SaveSettingStr(string section, string key, string value)
		{
			XmlDocument doc = Load();
			XmlElement entry = Find(doc, section, key);
			if (entry == null)
			{
				XmlElement sec = (XmlElement)doc.DocumentElement.SelectSingleNode(String.Format("section[@name='{0}']", section));
				if (sec == null)
				{
					sec = doc.CreateElement("section");
					sec.SetAttribute("name", section);
					doc.DocumentElement.AppendChild(sec);
				}
				entry = doc.CreateElement("entry");
				entry.SetAttribute("key", key);
				sec.AppendChild(entry);
			}
			entry.SetAttribute("value", value);
			doc.Save(mFileName);
		}

		XmlDocument Load()
		{
			XmlDocument doc = new XmlDocument();
			if (File.Exists(mFileName))
				doc.Load(mFileName);
			else
				doc.AppendChild(doc.CreateElement("settings"));
			return doc;
		}

		static XmlElement Find(XmlDocument doc, string section, string key)
		{
			foreach (XmlElement sec in doc.DocumentElement.GetElementsByTagName("section"))
				if (sec.GetAttribute("name") == section)
					foreach (XmlElement entry in sec.GetElementsByTagName("entry"))
						if (entry.GetAttribute("key") == key)
							return entry;
			return null;
		}
	}
}
