// Stand-in for DevComponents DotNetBar (a third-party library that can't be had here), written from the program's calls: enums, event args, style holders, collections.
using System;
using System.Collections;
using System.Drawing;

namespace DevComponents.DotNetBar
{
	/// <summary>
	/// Each enum here holds only the values the program uses, while DotNetBar's own enums have
	/// more, such as further eDotNetBarStyle styles like Office2003.
	/// </summary>
	public enum eShortcut { F1, CtrlA, CtrlC, CtrlV, CtrlX, CtrlZ, Del, Ins }
	public enum eMenuDropShadow { Show }
	public enum eDotNetBarStyle { OfficeXP }
	public enum eButtonColor { Blue, BlueWithBackground }
	public enum eImagePosition { Left, Right }
	public enum eButtonStyle { ImageAndText }
	public enum eHotTrackingStyle { Image }
	public enum ePopupSide { Left }
	public enum eExplorerBarStockStyle { SilverSpecial }
	public enum eCornerType { Rounded }
	public enum eStyleBorderType { None, Solid }
	public enum eDockSide { Bottom, Top }
	public enum eOrientation { Vertical }
	public enum eAlertAnimation { BottomToTop }

	public class AutoHideDisplayEventArgs : EventArgs
	{
		public Rectangle DisplayRectangle;
	}

	public class BarClosingEventArgs : EventArgs
	{
		public bool Cancel;
	}

	/// <summary>
	/// These colors are stored but never read in this stub, so they change nothing on screen,
	/// unlike DotNetBar, which paints its bars and menus with its ColorScheme.
	/// </summary>
	public class ColorScheme
	{
		public int DockSiteBackColorGradientAngle, ItemBackgroundGradientAngle;
		public Color BarBackground, BarBackground2, BarCaptionBackground, BarCaptionBackground2, BarCaptionText,
			BarDockedBorder, BarFloatingBorder, BarPopupBackground, BarPopupBorder,
			CustomizeBackground, CustomizeBackground2, CustomizeText, DockSiteBackColor, DockSiteBackColor2,
			ExplorerBarBackground, ExplorerBarBackground2, ItemBackground, ItemBackground2,
			ItemCheckedBackground, ItemCheckedBackground2, ItemCheckedBorder, ItemCheckedText, ItemDisabledText,
			ItemExpandedBackground, ItemExpandedBackground2, ItemExpandedBorder, ItemExpandedText,
			ItemHotBackground, ItemHotBackground2, ItemHotBorder, ItemHotText,
			ItemPressedBackground, ItemPressedBackground2, ItemPressedBorder, ItemPressedText,
			ItemSeparator, ItemSeparatorShade, ItemText, MenuBackground, MenuBackground2,
			MenuBarBackground, MenuBarBackground2, MenuSide, MenuSide2, PanelBackground, PanelBackground2;
	}

	public class ElementStyle
	{
		public Color BackColor, BackColor2, BorderColor, TextColor;
		public int BackColorGradientAngle, CornerDiameter;
		public byte BackgroundImageAlpha;
		public eCornerType CornerType;
		public eStyleBorderType BorderBottom, BorderLeft, BorderRight, BorderTop;
		public int BorderBottomWidth, BorderLeftWidth, BorderRightWidth, BorderTopWidth;
		public int PaddingBottom, PaddingLeft, PaddingRight, PaddingTop;

		internal void DrawBorder(Graphics g, Rectangle r)
		{
			if (BorderColor.IsEmpty)
				return;
			using (SolidBrush b = new SolidBrush(BorderColor))
			{
				if (BorderTop != eStyleBorderType.None) g.FillRectangle(b, r.Left, r.Top, r.Width, BorderTopWidth);
				if (BorderBottom != eStyleBorderType.None) g.FillRectangle(b, r.Left, r.Bottom - BorderBottomWidth, r.Width, BorderBottomWidth);
				if (BorderLeft != eStyleBorderType.None) g.FillRectangle(b, r.Left, r.Top, BorderLeftWidth, r.Height);
				if (BorderRight != eStyleBorderType.None) g.FillRectangle(b, r.Right - BorderRightWidth, r.Top, BorderRightWidth, r.Height);
			}
		}
	}

	public class ShortcutsCollection : CollectionBase
	{
		public int Add(eShortcut shortcut) { return List.Add(shortcut); }
	}

	// Holds sub items, explorer bar groups and item panel entries; tells its owner when an entry changes.
	public class SubItemsCollection : CollectionBase
	{
		readonly BaseItem mParent;
		internal EventHandler ListChanged;

		internal SubItemsCollection(BaseItem parent) { mParent = parent; }

		public BaseItem this[int index] { get { return (BaseItem)List[index]; } }
		public int Add(BaseItem item) { return List.Add(item); }
		public void AddRange(BaseItem[] items) { foreach (BaseItem item in items) List.Add(item); }
		public void Remove(BaseItem item) { List.Remove(item); }

		internal void OnItemChanged(BaseItem item)
		{
			if (ListChanged != null) ListChanged(item, EventArgs.Empty);
			if (mParent != null) mParent.OnChanged();
		}

		protected override void OnInsertComplete(int index, object value)
		{
			((BaseItem)value).Owner = this;
			OnItemChanged((BaseItem)value);
		}

		protected override void OnRemoveComplete(int index, object value)
		{
			((BaseItem)value).Owner = null;
			OnItemChanged((BaseItem)value);
		}

		protected override void OnClear()
		{
			foreach (BaseItem item in InnerList) item.Owner = null;
		}

		protected override void OnClearComplete() { OnItemChanged(null); }
	}
}
