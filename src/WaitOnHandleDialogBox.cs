/*
 * Shows a modal dialog that stays open until a given wait handle is signalled or the user
 * dismisses it. Show creates the window handle, starts a worker thread running ThreadProc, then
 * blocks in ShowDialog. The worker waits on the handle, clears the cancelled flag and posts Close
 * back to the UI thread. When the dialog ends, Show interrupts and joins the worker before
 * returning the result. Buttons ask the shell to restart the service or send feedback, and Message
 * replaces the label text from any thread.
 */
#region Using Directives

using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using System.Globalization;
using System.Configuration;
using System.Reflection;
using System.Resources;
using Galvilix.Utility;

#endregion

namespace Galvilix.BMU.Tools
{
	#region Public Classes

	public class WaitOnHandleDialogBox : Form
	{
		#region Private/Protected Fields of Galvilix.BMU.Tools.WaitOnHandleDialogBox
		private BMUMonitorShell mShell;
		private System.Threading.WaitHandle mHandle;
		/// <summary>
		/// Starts true and is cleared only by the worker after the handle is signalled, so a dialog
		/// closed any other way reports cancelled.
		/// </summary>
		private bool mCancelled = true;

		private DialogResult mDialogResult;
		/// <summary>
		/// Carries text from the Message setter to UpdateMessage, which applies it on the UI
		/// thread.
		/// </summary>
		private string mMessage;

		private System.Windows.Forms.Button mCancelButton;
		private System.Windows.Forms.Label mWaitForServiceLabel;
		private System.Windows.Forms.Label mRestartServiceLabel;
		private System.Windows.Forms.Button mRestartServiceBtn;
		private System.Windows.Forms.PictureBox mLogoPic;
		private System.Windows.Forms.Button mSendFeedbackBtn;
		private System.Windows.Forms.Label mSendFeedbackLabel;


		//This is Resource manager object
		ResourceManager resourcesFormStrings = new ResourceManager("Galvilix.BMU.Tools.FormStrings", Assembly.GetExecutingAssembly());

		private System.ComponentModel.Container components = null;

		#endregion

		#region Galvilix.BMU.Tools.WaitOnHandleDialogBox Constructors
		public WaitOnHandleDialogBox(BMUMonitorShell shell, WaitHandle handle, string waitMessage, bool showCancel)
		{
			//Set the current culture if the setting exist in the configuration file
			string culture = ConfigurationSettings.AppSettings["CurrentUICulture"];
			// Set before InitializeComponent so resource lookups for control text use this
			// culture; an absent or empty setting keeps the thread's culture.
			if (culture != null && culture.Length > 0)
				Thread.CurrentThread.CurrentUICulture = new CultureInfo(culture);
			
			InitializeComponent();

			mShell = shell;
			mHandle = handle;

			mWaitForServiceLabel.Text = waitMessage;
			if (!showCancel)
				mCancelButton.Hide();
		}

		#endregion

		#region Protected Methods of Galvilix.BMU.Tools.WaitOnHandleDialogBox
		protected void ThreadProc()
		{
			if (IsDisposed)
				throw new ObjectDisposedException("WaitOnHandleDialogBox");

			try
			{
				// If the dialog closes first, Show interrupts this wait and the resulting
				// ThreadInterruptedException lands in the general catch, leaving mCancelled true.
				mHandle.WaitOne();

				// mDialogResult is assigned only after ShowDialog returns, so while the dialog is
				// open it holds its default and a signal here clears the flag.
				if (mDialogResult != DialogResult.Cancel)
					mCancelled = false;
				// The form is closed on its own (UI) thread.
				BeginInvoke(new MethodInvoker(Close));
			}
			catch (ThreadAbortException te)
			{
				DBG.INFO(te.ToString());
			}
			catch (Exception e)
			{
				DBG.ERROR(e.ToString());
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (!IsDisposed)
			{
				try
				{
					if (disposing)
					{
						if (components != null)
							components.Dispose();
					}
				}
				finally
				{
					try
					{
						// In finally so the base form is disposed even if disposing components
						// throws; its own exceptions are logged, not rethrown.
						base.Dispose(disposing);
					}
					catch (Exception ue)
					{
						DBG.ERROR(ue.ToString());
					}
				}
			}
		}
		#endregion

		#region Public Fields of Galvilix.BMU.Tools.WaitOnHandleDialogBox

		public bool Cancelled
		{ 
			get 
			{
				if (IsDisposed)
					throw new ObjectDisposedException("WaitOnHandleDialogBox");

				return mCancelled;
			}
		}

		public string Message
		{
			set
			{
				if (IsDisposed)
					throw new ObjectDisposedException("WaitOnHandleDialogBox");

				mMessage = value;
				// BeginInvoke needs the window handle, which exists only once Show has called
				// CreateHandle.
				BeginInvoke(new MethodInvoker(UpdateMessage));
			}
		}

		#endregion

		#region Public Methods of Galvilix.BMU.Tools.WaitOnHandleDialogBox
		public DialogResult Show(IWin32Window owner)
		{
			if (IsDisposed)
				throw new ObjectDisposedException("WaitOnHandleDialogBox");

			Thread t = new Thread(new ThreadStart(ThreadProc));

			// The handle exists before the worker starts, so a handle already signalled can
			// post its close; the dialog's loop then runs it.
			CreateHandle();
			t.Start();
			mDialogResult = ShowDialog(owner);
			try
			{
				// The worker may still be blocked in WaitOne after a cancel; Interrupt wakes it
				// and Join waits for it to exit.
				t.Interrupt();
				t.Join();
			}
			catch (Exception e)
			{
				DBG.ERROR(e.ToString());
			}

			return mDialogResult;
		}

		public void SetWaiting()
		{
			if (IsDisposed)
				throw new ObjectDisposedException("WaitOnHandleDialogBox");

			mWaitForServiceLabel.Text = resourcesFormStrings.GetString("WaitingForService.Text");

			mRestartServiceBtn.Enabled = true;
			// Repaints now because the one-second Sleep below blocks this thread, holding off
			// queued paints when it is the UI thread.
			this.Refresh();
			System.Threading.Thread.Sleep(1000);
		}

		public void SetRestarting()
		{
			if (IsDisposed)
				throw new ObjectDisposedException("WaitOnHandleDialogBox");

			mWaitForServiceLabel.Text = resourcesFormStrings.GetString("RestartingService.Text");

			mRestartServiceBtn.Enabled = false;
			this.Refresh();
			System.Threading.Thread.Sleep(1000);
		}
		#endregion

		#region Private Methods of Galvilix.BMU.Tools.WaitOnHandleDialogBox
		private void UpdateMessage()
		{
			// On a non-UI thread it logs and leaves the label unchanged.
			if (InvokeRequired)
				DBG.ERROR("UpdateMessage called on non-UI thread.");
			else
				mWaitForServiceLabel.Text = mMessage;
		}
		#endregion


		#region Windows Forms Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(WaitOnHandleDialogBox));
			this.mCancelButton = new System.Windows.Forms.Button();
			this.mWaitForServiceLabel = new System.Windows.Forms.Label();
			this.mLogoPic = new System.Windows.Forms.PictureBox();
			this.mRestartServiceLabel = new System.Windows.Forms.Label();
			this.mRestartServiceBtn = new System.Windows.Forms.Button();
			this.mSendFeedbackBtn = new System.Windows.Forms.Button();
			this.mSendFeedbackLabel = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// mCancelButton
			// 
			this.mCancelButton.AccessibleDescription = resources.GetString("mCancelButton.AccessibleDescription");
			this.mCancelButton.AccessibleName = resources.GetString("mCancelButton.AccessibleName");
			this.mCancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("mCancelButton.Anchor")));
			this.mCancelButton.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("mCancelButton.BackgroundImage")));
			this.mCancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.mCancelButton.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("mCancelButton.Dock")));
			this.mCancelButton.Enabled = ((bool)(resources.GetObject("mCancelButton.Enabled")));
			this.mCancelButton.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("mCancelButton.FlatStyle")));
			this.mCancelButton.Font = ((System.Drawing.Font)(resources.GetObject("mCancelButton.Font")));
			this.mCancelButton.Image = ((System.Drawing.Image)(resources.GetObject("mCancelButton.Image")));
			this.mCancelButton.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("mCancelButton.ImageAlign")));
			this.mCancelButton.ImageIndex = ((int)(resources.GetObject("mCancelButton.ImageIndex")));
			this.mCancelButton.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("mCancelButton.ImeMode")));
			this.mCancelButton.Location = ((System.Drawing.Point)(resources.GetObject("mCancelButton.Location")));
			this.mCancelButton.Name = "mCancelButton";
			this.mCancelButton.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("mCancelButton.RightToLeft")));
			this.mCancelButton.Size = ((System.Drawing.Size)(resources.GetObject("mCancelButton.Size")));
			this.mCancelButton.TabIndex = ((int)(resources.GetObject("mCancelButton.TabIndex")));
			this.mCancelButton.Text = resources.GetString("mCancelButton.Text");
			this.mCancelButton.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("mCancelButton.TextAlign")));
			this.mCancelButton.Visible = ((bool)(resources.GetObject("mCancelButton.Visible")));
			// 
			// mWaitForServiceLabel
			// 
			this.mWaitForServiceLabel.AccessibleDescription = resources.GetString("mWaitForServiceLabel.AccessibleDescription");
			this.mWaitForServiceLabel.AccessibleName = resources.GetString("mWaitForServiceLabel.AccessibleName");
			this.mWaitForServiceLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("mWaitForServiceLabel.Anchor")));
			this.mWaitForServiceLabel.AutoSize = ((bool)(resources.GetObject("mWaitForServiceLabel.AutoSize")));
			this.mWaitForServiceLabel.BackColor = System.Drawing.Color.Transparent;
			this.mWaitForServiceLabel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("mWaitForServiceLabel.Dock")));
			this.mWaitForServiceLabel.Enabled = ((bool)(resources.GetObject("mWaitForServiceLabel.Enabled")));
			this.mWaitForServiceLabel.Font = ((System.Drawing.Font)(resources.GetObject("mWaitForServiceLabel.Font")));
			this.mWaitForServiceLabel.Image = ((System.Drawing.Image)(resources.GetObject("mWaitForServiceLabel.Image")));
			this.mWaitForServiceLabel.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("mWaitForServiceLabel.ImageAlign")));
			this.mWaitForServiceLabel.ImageIndex = ((int)(resources.GetObject("mWaitForServiceLabel.ImageIndex")));
			this.mWaitForServiceLabel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("mWaitForServiceLabel.ImeMode")));
			this.mWaitForServiceLabel.Location = ((System.Drawing.Point)(resources.GetObject("mWaitForServiceLabel.Location")));
			this.mWaitForServiceLabel.Name = "mWaitForServiceLabel";
			this.mWaitForServiceLabel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("mWaitForServiceLabel.RightToLeft")));
			this.mWaitForServiceLabel.Size = ((System.Drawing.Size)(resources.GetObject("mWaitForServiceLabel.Size")));
			this.mWaitForServiceLabel.TabIndex = ((int)(resources.GetObject("mWaitForServiceLabel.TabIndex")));
			this.mWaitForServiceLabel.Text = resources.GetString("mWaitForServiceLabel.Text");
			this.mWaitForServiceLabel.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("mWaitForServiceLabel.TextAlign")));
			this.mWaitForServiceLabel.Visible = ((bool)(resources.GetObject("mWaitForServiceLabel.Visible")));
			// 
			// mLogoPic
			// 
			this.mLogoPic.AccessibleDescription = resources.GetString("mLogoPic.AccessibleDescription");
			this.mLogoPic.AccessibleName = resources.GetString("mLogoPic.AccessibleName");
			this.mLogoPic.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("mLogoPic.Anchor")));
			this.mLogoPic.BackColor = System.Drawing.Color.Transparent;
			this.mLogoPic.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("mLogoPic.BackgroundImage")));
			this.mLogoPic.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("mLogoPic.Dock")));
			this.mLogoPic.Enabled = ((bool)(resources.GetObject("mLogoPic.Enabled")));
			this.mLogoPic.Font = ((System.Drawing.Font)(resources.GetObject("mLogoPic.Font")));
			this.mLogoPic.Image = ((System.Drawing.Image)(resources.GetObject("mLogoPic.Image")));
			this.mLogoPic.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("mLogoPic.ImeMode")));
			this.mLogoPic.Location = ((System.Drawing.Point)(resources.GetObject("mLogoPic.Location")));
			this.mLogoPic.Name = "mLogoPic";
			this.mLogoPic.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("mLogoPic.RightToLeft")));
			this.mLogoPic.Size = ((System.Drawing.Size)(resources.GetObject("mLogoPic.Size")));
			this.mLogoPic.SizeMode = ((System.Windows.Forms.PictureBoxSizeMode)(resources.GetObject("mLogoPic.SizeMode")));
			this.mLogoPic.TabIndex = ((int)(resources.GetObject("mLogoPic.TabIndex")));
			this.mLogoPic.TabStop = false;
			this.mLogoPic.Text = resources.GetString("mLogoPic.Text");
			this.mLogoPic.Visible = ((bool)(resources.GetObject("mLogoPic.Visible")));
			// 
			// mRestartServiceLabel
			// 
			this.mRestartServiceLabel.AccessibleDescription = resources.GetString("mRestartServiceLabel.AccessibleDescription");
			this.mRestartServiceLabel.AccessibleName = resources.GetString("mRestartServiceLabel.AccessibleName");
			this.mRestartServiceLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("mRestartServiceLabel.Anchor")));
			this.mRestartServiceLabel.AutoSize = ((bool)(resources.GetObject("mRestartServiceLabel.AutoSize")));
			this.mRestartServiceLabel.BackColor = System.Drawing.Color.Transparent;
			this.mRestartServiceLabel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("mRestartServiceLabel.Dock")));
			this.mRestartServiceLabel.Enabled = ((bool)(resources.GetObject("mRestartServiceLabel.Enabled")));
			this.mRestartServiceLabel.Font = ((System.Drawing.Font)(resources.GetObject("mRestartServiceLabel.Font")));
			this.mRestartServiceLabel.Image = ((System.Drawing.Image)(resources.GetObject("mRestartServiceLabel.Image")));
			this.mRestartServiceLabel.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("mRestartServiceLabel.ImageAlign")));
			this.mRestartServiceLabel.ImageIndex = ((int)(resources.GetObject("mRestartServiceLabel.ImageIndex")));
			this.mRestartServiceLabel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("mRestartServiceLabel.ImeMode")));
			this.mRestartServiceLabel.Location = ((System.Drawing.Point)(resources.GetObject("mRestartServiceLabel.Location")));
			this.mRestartServiceLabel.Name = "mRestartServiceLabel";
			this.mRestartServiceLabel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("mRestartServiceLabel.RightToLeft")));
			this.mRestartServiceLabel.Size = ((System.Drawing.Size)(resources.GetObject("mRestartServiceLabel.Size")));
			this.mRestartServiceLabel.TabIndex = ((int)(resources.GetObject("mRestartServiceLabel.TabIndex")));
			this.mRestartServiceLabel.Text = resources.GetString("mRestartServiceLabel.Text");
			this.mRestartServiceLabel.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("mRestartServiceLabel.TextAlign")));
			this.mRestartServiceLabel.Visible = ((bool)(resources.GetObject("mRestartServiceLabel.Visible")));
			// 
			// mRestartServiceBtn
			// 
			this.mRestartServiceBtn.AccessibleDescription = resources.GetString("mRestartServiceBtn.AccessibleDescription");
			this.mRestartServiceBtn.AccessibleName = resources.GetString("mRestartServiceBtn.AccessibleName");
			this.mRestartServiceBtn.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("mRestartServiceBtn.Anchor")));
			this.mRestartServiceBtn.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("mRestartServiceBtn.BackgroundImage")));
			this.mRestartServiceBtn.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("mRestartServiceBtn.Dock")));
			this.mRestartServiceBtn.Enabled = ((bool)(resources.GetObject("mRestartServiceBtn.Enabled")));
			this.mRestartServiceBtn.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("mRestartServiceBtn.FlatStyle")));
			this.mRestartServiceBtn.Font = ((System.Drawing.Font)(resources.GetObject("mRestartServiceBtn.Font")));
			this.mRestartServiceBtn.Image = ((System.Drawing.Image)(resources.GetObject("mRestartServiceBtn.Image")));
			this.mRestartServiceBtn.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("mRestartServiceBtn.ImageAlign")));
			this.mRestartServiceBtn.ImageIndex = ((int)(resources.GetObject("mRestartServiceBtn.ImageIndex")));
			this.mRestartServiceBtn.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("mRestartServiceBtn.ImeMode")));
			this.mRestartServiceBtn.Location = ((System.Drawing.Point)(resources.GetObject("mRestartServiceBtn.Location")));
			this.mRestartServiceBtn.Name = "mRestartServiceBtn";
			this.mRestartServiceBtn.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("mRestartServiceBtn.RightToLeft")));
			this.mRestartServiceBtn.Size = ((System.Drawing.Size)(resources.GetObject("mRestartServiceBtn.Size")));
			this.mRestartServiceBtn.TabIndex = ((int)(resources.GetObject("mRestartServiceBtn.TabIndex")));
			this.mRestartServiceBtn.Text = resources.GetString("mRestartServiceBtn.Text");
			this.mRestartServiceBtn.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("mRestartServiceBtn.TextAlign")));
			this.mRestartServiceBtn.Visible = ((bool)(resources.GetObject("mRestartServiceBtn.Visible")));
			this.mRestartServiceBtn.Click += new System.EventHandler(this.mRestartServiceBtn_Click);
			// 
			// mSendFeedbackBtn
			// 
			this.mSendFeedbackBtn.AccessibleDescription = resources.GetString("mSendFeedbackBtn.AccessibleDescription");
			this.mSendFeedbackBtn.AccessibleName = resources.GetString("mSendFeedbackBtn.AccessibleName");
			this.mSendFeedbackBtn.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("mSendFeedbackBtn.Anchor")));
			this.mSendFeedbackBtn.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("mSendFeedbackBtn.BackgroundImage")));
			this.mSendFeedbackBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.mSendFeedbackBtn.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("mSendFeedbackBtn.Dock")));
			this.mSendFeedbackBtn.Enabled = ((bool)(resources.GetObject("mSendFeedbackBtn.Enabled")));
			this.mSendFeedbackBtn.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("mSendFeedbackBtn.FlatStyle")));
			this.mSendFeedbackBtn.Font = ((System.Drawing.Font)(resources.GetObject("mSendFeedbackBtn.Font")));
			this.mSendFeedbackBtn.Image = ((System.Drawing.Image)(resources.GetObject("mSendFeedbackBtn.Image")));
			this.mSendFeedbackBtn.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("mSendFeedbackBtn.ImageAlign")));
			this.mSendFeedbackBtn.ImageIndex = ((int)(resources.GetObject("mSendFeedbackBtn.ImageIndex")));
			this.mSendFeedbackBtn.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("mSendFeedbackBtn.ImeMode")));
			this.mSendFeedbackBtn.Location = ((System.Drawing.Point)(resources.GetObject("mSendFeedbackBtn.Location")));
			this.mSendFeedbackBtn.Name = "mSendFeedbackBtn";
			this.mSendFeedbackBtn.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("mSendFeedbackBtn.RightToLeft")));
			this.mSendFeedbackBtn.Size = ((System.Drawing.Size)(resources.GetObject("mSendFeedbackBtn.Size")));
			this.mSendFeedbackBtn.TabIndex = ((int)(resources.GetObject("mSendFeedbackBtn.TabIndex")));
			this.mSendFeedbackBtn.Text = resources.GetString("mSendFeedbackBtn.Text");
			this.mSendFeedbackBtn.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("mSendFeedbackBtn.TextAlign")));
			this.mSendFeedbackBtn.Visible = ((bool)(resources.GetObject("mSendFeedbackBtn.Visible")));
			this.mSendFeedbackBtn.Click += new System.EventHandler(this.mSendFeedbackBtn_Click);
			// 
			// mSendFeedbackLabel
			// 
			this.mSendFeedbackLabel.AccessibleDescription = resources.GetString("mSendFeedbackLabel.AccessibleDescription");
			this.mSendFeedbackLabel.AccessibleName = resources.GetString("mSendFeedbackLabel.AccessibleName");
			this.mSendFeedbackLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("mSendFeedbackLabel.Anchor")));
			this.mSendFeedbackLabel.AutoSize = ((bool)(resources.GetObject("mSendFeedbackLabel.AutoSize")));
			this.mSendFeedbackLabel.BackColor = System.Drawing.Color.Transparent;
			this.mSendFeedbackLabel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("mSendFeedbackLabel.Dock")));
			this.mSendFeedbackLabel.Enabled = ((bool)(resources.GetObject("mSendFeedbackLabel.Enabled")));
			this.mSendFeedbackLabel.Font = ((System.Drawing.Font)(resources.GetObject("mSendFeedbackLabel.Font")));
			this.mSendFeedbackLabel.Image = ((System.Drawing.Image)(resources.GetObject("mSendFeedbackLabel.Image")));
			this.mSendFeedbackLabel.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("mSendFeedbackLabel.ImageAlign")));
			this.mSendFeedbackLabel.ImageIndex = ((int)(resources.GetObject("mSendFeedbackLabel.ImageIndex")));
			this.mSendFeedbackLabel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("mSendFeedbackLabel.ImeMode")));
			this.mSendFeedbackLabel.Location = ((System.Drawing.Point)(resources.GetObject("mSendFeedbackLabel.Location")));
			this.mSendFeedbackLabel.Name = "mSendFeedbackLabel";
			this.mSendFeedbackLabel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("mSendFeedbackLabel.RightToLeft")));
			this.mSendFeedbackLabel.Size = ((System.Drawing.Size)(resources.GetObject("mSendFeedbackLabel.Size")));
			this.mSendFeedbackLabel.TabIndex = ((int)(resources.GetObject("mSendFeedbackLabel.TabIndex")));
			this.mSendFeedbackLabel.Text = resources.GetString("mSendFeedbackLabel.Text");
			this.mSendFeedbackLabel.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("mSendFeedbackLabel.TextAlign")));
			this.mSendFeedbackLabel.Visible = ((bool)(resources.GetObject("mSendFeedbackLabel.Visible")));
			// 
			// WaitOnHandleDialogBox
			// 
			this.AcceptButton = this.mRestartServiceBtn;
			this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
			this.AccessibleName = resources.GetString("$this.AccessibleName");
			this.AutoScaleBaseSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScaleBaseSize")));
			this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
			this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
			this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
			this.BackColor = System.Drawing.SystemColors.Control;
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.CancelButton = this.mCancelButton;
			this.ClientSize = ((System.Drawing.Size)(resources.GetObject("$this.ClientSize")));
			this.Controls.Add(this.mSendFeedbackLabel);
			this.Controls.Add(this.mSendFeedbackBtn);
			this.Controls.Add(this.mRestartServiceBtn);
			this.Controls.Add(this.mRestartServiceLabel);
			this.Controls.Add(this.mLogoPic);
			this.Controls.Add(this.mWaitForServiceLabel);
			this.Controls.Add(this.mCancelButton);
			this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
			this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
			this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
			this.MaximizeBox = false;
			this.MaximumSize = ((System.Drawing.Size)(resources.GetObject("$this.MaximumSize")));
			this.MinimizeBox = false;
			this.MinimumSize = ((System.Drawing.Size)(resources.GetObject("$this.MinimumSize")));
			this.Name = "WaitOnHandleDialogBox";
			this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
			this.ShowInTaskbar = false;
			this.StartPosition = ((System.Windows.Forms.FormStartPosition)(resources.GetObject("$this.StartPosition")));
			this.Text = resources.GetString("$this.Text");
			this.ResumeLayout(false);

		}
		#endregion

		#region Public Event Subscribers - Referenced by Galvilix.BMU Designer
		/// <summary>
		///		Referenced by the Galvilix.BMU Designer, 
		///		this is a declarative link to a method.
		/// </summary>
		private void mRestartServiceBtn_Click(object sender, System.EventArgs e)
		{
			DBG.INFO("WaitOnHandleDialogBox() - User clicked on Restart Service");

			SetRestarting();

			// A false result returns the dialog to the waiting state with the restart button
			// enabled again.
			if (!mShell.DoRestartService())
				SetWaiting();
		}
		/// <summary>
		///		Referenced by the Galvilix.BMU Designer, 
		///		this is a declarative link to a method.
		/// </summary>
		private void mSendFeedbackBtn_Click(object sender, System.EventArgs e)
		{ 
			DBG.INFO("WaitOnHandleDialogBox() - User clicked on Send Feedback");

			// The designer gives this button a Cancel DialogResult, so ShowDialog reports Cancel
			// after this Close.
			mShell.DoSendFeedback(); 

			Close();
		}
		#endregion
	}
	#endregion
}
