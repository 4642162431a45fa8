// Stand-in for DevComponents DotNetBar (a third-party library that can't be had here), written from the program's calls: menu, explorer bar and panel items.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
	public class BaseItem
	{
		string mText = "";
		bool mVisible = true, mEnabled = true;
		Image mImage;
		SubItemsCollection mSubItems;
		internal SubItemsCollection Owner;
		internal event EventHandler Changed;

		public string Name { get; set; }
		public object Tag { get; set; }
		public string Tooltip { get; set; }
		public string Text { get { return mText; } set { mText = value ?? ""; OnChanged(); } }
		public bool Visible { get { return mVisible; } set { mVisible = value; OnChanged(); } }
		public bool Enabled { get { return mEnabled; } set { mEnabled = value; OnChanged(); } }
		public Image Image { get { return mImage; } set { mImage = value; OnChanged(); } }

		public SubItemsCollection SubItems
		{
			get { return mSubItems ?? (mSubItems = new SubItemsCollection(this)); }
		}

		internal void OnChanged()
		{
			if (Changed != null) Changed(this, EventArgs.Empty);
			if (Owner != null) Owner.OnItemChanged(this);
		}
	}

	public class ButtonItem : BaseItem
	{
		bool mChecked;

		public ButtonItem() { }

		public ButtonItem(string name, string text)
		{
			Name = name;
			Text = text;
		}

		public event EventHandler Click;
		public event EventHandler CheckedChanged;

		public eButtonStyle ButtonStyle { get; set; }
		public eButtonColor ColorTable { get; set; }
		public Cursor Cursor { get; set; }
		public Color ForeColor { get; set; }
		public Color HotForeColor { get; set; }
		public bool HotFontUnderline { get; set; }
		public eHotTrackingStyle HotTrackingStyle { get; set; }
		public ePopupSide PopupSide { get; set; }
		public eImagePosition ImagePosition { get; set; }
		public string OptionGroup { get; set; }

		// Checking an item of an option group unchecks the other items of that group in the same list.
		public bool Checked
		{
			get { return mChecked; }
			set
			{
				if (mChecked == value)
					return;
				mChecked = value;
				if (value && !string.IsNullOrEmpty(OptionGroup) && Owner != null)
				{
					foreach (BaseItem other in Owner)
					{
						ButtonItem b = other as ButtonItem;
						if (b != null && b != this && b.Checked && b.OptionGroup == OptionGroup)
							b.Checked = false;
					}
				}
				OnChanged();
				if (CheckedChanged != null) CheckedChanged(this, EventArgs.Empty);
			}
		}

		internal void RaiseClick()
		{
			if (Click != null) Click(this, EventArgs.Empty);
		}
	}

	public class ExplorerBarGroupItem : BaseItem
	{
		bool mExpanded;
		readonly ElementStyle mBackStyle = new ElementStyle(), mTitleStyle = new ElementStyle(), mTitleHotStyle = new ElementStyle();

		public bool Expanded { get { return mExpanded; } set { mExpanded = value; OnChanged(); } }
		public bool CanCustomize { get; set; }
		public Color ExpandBorderColor { get; set; }
		public Color ExpandForeColor { get; set; }
		public Color ExpandHotBorderColor { get; set; }
		public Color ExpandHotForeColor { get; set; }
		public ElementStyle BackStyle { get { return mBackStyle; } }
		public ElementStyle TitleStyle { get { return mTitleStyle; } }
		public ElementStyle TitleHotStyle { get { return mTitleHotStyle; } }
	}
}
