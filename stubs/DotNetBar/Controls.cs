// Stand-in for DevComponents DotNetBar (a third-party library that can't be had here), written from the program's calls: ButtonX and the sliding, self-closing Balloon form.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
	public class ButtonX : Button
	{
		readonly ColorScheme mColorScheme = new ColorScheme();
		eImagePosition mImagePosition;

		public ButtonX()
		{
			SetStyle(ControlStyles.SupportsTransparentBackColor, true);
			FlatStyle = FlatStyle.Flat;
			FlatAppearance.BorderSize = 0;
		}

		public ColorScheme ColorScheme { get { return mColorScheme; } }
		/// <summary>
		/// In this stub ColorTable, FadeEffect and Tooltip are only stored and change nothing on
		/// screen, unlike DotNetBar's ButtonX, which uses them to pick the button's colors, fade it
		/// on hover and show a tooltip.
		/// </summary>
		public eButtonColor ColorTable { get; set; }
		public string CustomColorName { get; set; }
		public bool FadeEffect { get; set; }
		public string Tooltip { get; set; }

		public eImagePosition ImagePosition
		{
			get { return mImagePosition; }
			set
			{
				mImagePosition = value;
				TextImageRelation = value == eImagePosition.Right ? TextImageRelation.TextBeforeImage : TextImageRelation.ImageBeforeText;
			}
		}
	}

	// A borderless pop-up form: Show(false) shows it without taking the focus, slides it up from below its
	// Location over AlertAnimationDuration ms, and closes it after AutoCloseTimeOut seconds when AutoClose is set.
	public class Balloon : Form
	{
		Timer mSlideTimer, mCloseTimer;
		bool mActivate = true;
		Point mTarget;
		DateTime mSlideStart;

		public Balloon()
		{
			FormBorderStyle = FormBorderStyle.None;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.Manual;
			TopMost = true;
		}

		public bool AutoClose { get; set; }
		public int AutoCloseTimeOut { get; set; }
		public eAlertAnimation AlertAnimation { get; set; }
		public int AlertAnimationDuration { get; set; }

		protected override bool ShowWithoutActivation { get { return !mActivate; } }

		public void Show(bool activate)
		{
			mActivate = activate;
			mTarget = Location;
			if (AlertAnimation == eAlertAnimation.BottomToTop && AlertAnimationDuration > 0)
			{
				Location = new Point(mTarget.X, mTarget.Y + Height);
				mSlideStart = DateTime.Now;
				mSlideTimer = new Timer();
				mSlideTimer.Interval = 15;
				mSlideTimer.Tick += delegate { Slide(); };
				mSlideTimer.Start();
			}
			if (AutoClose && AutoCloseTimeOut > 0)
			{
				mCloseTimer = new Timer();
				mCloseTimer.Interval = AutoCloseTimeOut * 1000;
				mCloseTimer.Tick += delegate { StopTimers(); Close(); };
				mCloseTimer.Start();
			}
			Show();
		}

		void Slide()
		{
			double t = (DateTime.Now - mSlideStart).TotalMilliseconds / AlertAnimationDuration;
			if (t >= 1)
			{
				t = 1;
				mSlideTimer.Stop();
			}
			Location = new Point(mTarget.X, mTarget.Y + (int)(Height * (1 - t)));
		}

		void StopTimers()
		{
			if (mSlideTimer != null) mSlideTimer.Dispose();
			if (mCloseTimer != null) mCloseTimer.Dispose();
			mSlideTimer = mCloseTimer = null;
		}

		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			StopTimers();
			base.OnFormClosed(e);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				StopTimers();
			base.Dispose(disposing);
		}
	}
}
