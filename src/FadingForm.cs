using System;
using System.Windows.Forms;

namespace Galvilix.BMU.Tools
{
	// Where an alert's first link leads; NONE only hides the alert.
	public enum LinkType
	{
		NONE,
		GOTO_DASHBOARD,
		GOTO_CONFIGUREWIZARD
	}

	// An alert window that starts transparent and is shown without taking the focus. FadeIn brings it up; after
	// WindowLifetime milliseconds (0: no limit) it fades out and closes, unless Persist keeps it fully shown.
	public class FadingForm : Form
	{
		private Timer mFadeTimer = new Timer();
		private Timer mLifetimeTimer = new Timer();
		private double mTargetOpacity;
		private bool mPersist;
		private int mWindowLifetime;
		private LinkType mLink1Type;

		public FadingForm()
		{
			Opacity = 0;
			mFadeTimer.Interval = 40;
			mFadeTimer.Tick += new EventHandler(mFadeTimer_Tick);
			mLifetimeTimer.Tick += new EventHandler(mLifetimeTimer_Tick);
		}

		public int WindowLifetime
		{
			get { return mWindowLifetime; }
			set { mWindowLifetime = value; }
		}

		public LinkType Link1Type
		{
			get { return mLink1Type; }
			set { mLink1Type = value; }
		}

		protected override bool ShowWithoutActivation
		{
			get { return true; }
		}

		public void FadeIn()
		{
			FadeTo(1);
		}

		public void Persist()
		{
			mPersist = true;
			mLifetimeTimer.Stop();
			mFadeTimer.Stop();
			Opacity = 1;
		}

		private void FadeTo(double opacity)
		{
			mTargetOpacity = opacity;
			mFadeTimer.Start();
		}

		private void mFadeTimer_Tick(object sender, EventArgs e)
		{
			Opacity = mTargetOpacity > Opacity ? Math.Min(mTargetOpacity, Opacity + 0.1) : Math.Max(mTargetOpacity, Opacity - 0.1);
			if (Opacity != mTargetOpacity)
				return;
			mFadeTimer.Stop();
			if (mTargetOpacity == 0)
				Close();
			else if (!mPersist && WindowLifetime > 0)
			{
				mLifetimeTimer.Interval = WindowLifetime;
				mLifetimeTimer.Start();
			}
		}

		private void mLifetimeTimer_Tick(object sender, EventArgs e)
		{
			mLifetimeTimer.Stop();
			FadeTo(0);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				mFadeTimer.Dispose();
				mLifetimeTimer.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}
