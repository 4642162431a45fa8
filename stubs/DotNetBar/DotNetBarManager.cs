// Stand-in for DevComponents DotNetBar (a third-party library that can't be had here), written from the program's calls: the bar manager, which builds the form's menu bar from an embedded XML definition.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;

namespace DevComponents.DotNetBar
{
	public class Bar : Control
	{
		public eDockSide AutoHideSide { get; set; }
	}

	public class DockSite : Panel
	{
		public Color BackColor2 { get; set; }
		public int BackColorGradientAngle { get; set; }
		public bool NeedsLayout { get; set; }
	}

	// Definition format: <menubar><item name="..." text="..."> nested <item/> ... </item></menubar>.
	// Top-level items become the form's MainMenu entries, nested ones their drop-down entries.
	public class DotNetBarManager : Component
	{
		public delegate void BarClosingEventHandler(object sender, BarClosingEventArgs e);
		public delegate void AutoHideDisplayEventHandler(object sender, AutoHideDisplayEventArgs e);

		/// <summary>
		/// Shortcuts added to AutoDispatchShortcuts are kept but never acted on in this stub,
		/// unlike DotNetBar, which dispatches these keys.
		/// </summary>
		readonly ShortcutsCollection mShortcuts = new ShortcutsCollection();
		readonly ColorScheme mColorScheme = new ColorScheme();
		readonly Dictionary<string, BaseItem> mItems = new Dictionary<string, BaseItem>();
		string mDefinitionName;
		Form mParentForm;

		public DotNetBarManager(IContainer container)
		{
			container.Add(this);
		}

		/// <summary>
		/// Neither BarClosing nor AutoHideDisplay is ever raised in this stub, unlike DotNetBar,
		/// which raises them when a bar is closing or an auto-hidden bar is shown.
		/// </summary>
		public event BarClosingEventHandler BarClosing;
		public event EventHandler ItemClick;
		public event AutoHideDisplayEventHandler AutoHideDisplay;

		public ShortcutsCollection AutoDispatchShortcuts { get { return mShortcuts; } }
		public ColorScheme ColorScheme { get { return mColorScheme; } }
		public DockSite BottomDockSite { get; set; }
		public DockSite LeftDockSite { get; set; }
		public DockSite RightDockSite { get; set; }
		public DockSite TopDockSite { get; set; }
		public string LicenseKey { get; set; }
		public eMenuDropShadow MenuDropShadow { get; set; }
		public bool ShowCustomizeContextMenu { get; set; }
		public eDotNetBarStyle Style { get; set; }
		public bool ThemeAware { get; set; }

		public string DefinitionName
		{
			get { return mDefinitionName; }
			set { mDefinitionName = value; LoadDefinition(); }
		}

		public Form ParentForm
		{
			get { return mParentForm; }
			set { mParentForm = value; LoadDefinition(); }
		}

		public BaseItem GetItem(string name)
		{
			BaseItem item;
			return name != null && mItems.TryGetValue(name, out item) ? item : null;
		}

		void LoadDefinition()
		{
			if (mParentForm == null || string.IsNullOrEmpty(mDefinitionName))
				return;
			Type formType = mParentForm.GetType();
			Assembly asm = formType.Assembly;
			Stream stream = asm.GetManifestResourceStream(mDefinitionName);
			if (stream == null && formType.Namespace != null)
				stream = asm.GetManifestResourceStream(formType.Namespace + "." + mDefinitionName);
			if (stream == null)
			{
				Trace.WriteLine("DotNetBarManager: no embedded definition named " + mDefinitionName);
				return;
			}
			XmlDocument doc = new XmlDocument();
			using (stream)
				doc.Load(stream);
			mItems.Clear();
			// The stub builds a plain WinForms MainMenu for the form, unlike DotNetBar, which
			// creates and draws its own bars.
			MainMenu menu = new MainMenu();
			foreach (XmlNode node in doc.DocumentElement.SelectNodes("item"))
				menu.MenuItems.Add(BuildItem((XmlElement)node, null));
			mParentForm.Menu = menu;
		}

		MenuItem BuildItem(XmlElement node, ButtonItem parent)
		{
			ButtonItem item = new ButtonItem(node.GetAttribute("name"), node.GetAttribute("text"));
			MenuItem mi = new MenuItem(item.Text);
			mItems[item.Name] = item;
			if (parent != null)
				parent.SubItems.Add(item);
			foreach (XmlNode child in node.SelectNodes("item"))
				mi.MenuItems.Add(BuildItem((XmlElement)child, item));
			if (mi.MenuItems.Count == 0)
				mi.Click += delegate
				{
					item.RaiseClick();
					if (ItemClick != null) ItemClick(item, EventArgs.Empty);
				};
			item.Changed += delegate
			{
				mi.Text = item.Text;
				mi.Visible = item.Visible;
				mi.Enabled = item.Enabled;
				mi.Checked = item.Checked;
			};
			return mi;
		}
	}
}
