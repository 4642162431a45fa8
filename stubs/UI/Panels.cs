// Stand-in for the maker's Galvilix.DataClad.UI control library (not available here), written from the program's calls.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Galvilix.DataClad.UI
{
	/// <summary>A scrolling list of panels stacked top to bottom; a click selects a panel and frames it.</summary>
	public class PanelListBox : Panel
	{
		public delegate void SelectionChangedEventHandler(object sender, EventArgs args);
		public event SelectionChangedEventHandler SelectionChanged;

		Control mSelected;

		public bool DrawBorder { get; set; }
		public bool FillPanel { get; set; }
		public Color SelectColor { get; set; }

		public void AddPanel(Control panel)
		{
			panel.Dock = DockStyle.Top;
			Controls.Add(panel);
			Controls.SetChildIndex(panel, 0);
			HookClicks(panel, panel);
		}

		public void RemovePanel(Control panel)
		{
			Controls.Remove(panel);
			if (mSelected == panel)
				Select(Controls.Count > 0 ? Controls[Controls.Count - 1] : null);
		}

		public void SelectPanel(Control panel) { Select(panel); }

		public void SelectPanelAtIndex(int index)
		{
			if (index < Controls.Count)
				Select(Controls[Controls.Count - 1 - index]);
		}

		public Control GetSelectedPanel() { return mSelected; }

		public int GetCount() { return Controls.Count; }

		void HookClicks(Control target, Control panel)
		{
			target.MouseDown += delegate { Select(panel); };
			foreach (Control child in target.Controls)
				HookClicks(child, panel);
		}

		void Select(Control panel)
		{
			if (panel == mSelected)
				return;
			mSelected = panel;
			foreach (Control c in Controls)
				c.Invalidate(true);
			Invalidate();
			if (SelectionChanged != null)
				SelectionChanged(this, EventArgs.Empty);
		}

		protected override void OnControlAdded(ControlEventArgs e)
		{
			base.OnControlAdded(e);
			e.Control.Paint += PaintFrame;
		}

		void PaintFrame(object sender, PaintEventArgs e)
		{
			if (sender == mSelected && DrawBorder)
				using (Pen pen = new Pen(SelectColor, 2))
					e.Graphics.DrawRectangle(pen, 1, 1, ((Control)sender).Width - 2, ((Control)sender).Height - 2);
		}
	}

	/// <summary>A panel filled with a vertical gradient from Color1 to Color2.</summary>
	public class GradientPanel : Panel
	{
		public Color Color1 { get; set; }
		public Color Color2 { get; set; }

		protected override void OnPaintBackground(PaintEventArgs e)
		{
			if (Width <= 0 || Height <= 0)
				return;
			using (LinearGradientBrush brush = new LinearGradientBrush(ClientRectangle, Color1, Color2, LinearGradientMode.Vertical))
				e.Graphics.FillRectangle(brush, ClientRectangle);
		}
	}
}
