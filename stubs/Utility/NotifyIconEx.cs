// Stand-in for the maker's Galvilix.Utility library (not available here), written from the program's calls.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Galvilix.Utility
{
	public delegate void NotifyUserHandler(object sender, NotifyIconExOnClickBalloonArgs e);

	public class NotifyIconExOnClickBalloonArgs : EventArgs
	{
		readonly Guid mEventId;
		public NotifyIconExOnClickBalloonArgs(Guid eventId) { mEventId = eventId; }
		public Guid EventId { get { return mEventId; } }
	}

	/// <summary>The tray icon, with balloons that carry an event id back to their click.</summary>
	public class NotifyIconEx : IDisposable
	{
		public enum NotifyInfoFlags { None, Info, Warning, Error }

		readonly NotifyIcon mIcon = new NotifyIcon();
		Guid mBalloonEventId = Guid.Empty;

		public event EventHandler DoubleClick;
		public event NotifyUserHandler BalloonClick;

		public NotifyIconEx()
		{
			mIcon.DoubleClick += delegate(object s, EventArgs e) { if (DoubleClick != null) DoubleClick(this, e); };
			mIcon.BalloonTipClicked += delegate(object s, EventArgs e)
			{
				if (BalloonClick != null) BalloonClick(this, new NotifyIconExOnClickBalloonArgs(mBalloonEventId));
			};
		}

		public string Text { get { return mIcon.Text; } set { mIcon.Text = value.Length > 63 ? value.Substring(0, 63) : value; } }
		public bool Visible { get { return mIcon.Visible; } set { mIcon.Visible = value; } }
		public ContextMenu ContextMenu { get { return mIcon.ContextMenu; } set { mIcon.ContextMenu = value; } }
		public Icon Icon { get { return mIcon.Icon; } set { mIcon.Icon = value; } }

		public void ShowBalloon(string title, string text, NotifyInfoFlags flags, int timeoutMs, Guid eventId)
		{
			DBG.INFO("Balloon: " + title + ": " + text);
			mBalloonEventId = eventId;
			ToolTipIcon icon = flags == NotifyInfoFlags.Info ? ToolTipIcon.Info : flags == NotifyInfoFlags.Warning ? ToolTipIcon.Warning : flags == NotifyInfoFlags.Error ? ToolTipIcon.Error : ToolTipIcon.None;
			mIcon.ShowBalloonTip(timeoutMs, title, text, icon);
		}

		public void Dispose()
		{
			mIcon.Visible = false;
			mIcon.Dispose();
		}
	}
}
