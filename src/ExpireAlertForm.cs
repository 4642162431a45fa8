/*
 * Shows a topmost alert in the bottom-right corner of the working area under the mouse cursor,
 * telling the user how many files are affected and offering follow-up actions that it hands to the
 * shell. The constructor sets the UI culture from configuration, builds the controls, and fills
 * the description with the file count, or a fixed text when the count is zero or less. It then
 * shows or hides the offer link, applies branding and positions the window. Each click handler
 * hides the form, calls the shell, then closes it.
 */
using System;
using System.Drawing;
using System.Resources;
using System.Reflection;
using System.Threading;
using System.ComponentModel;
using System.Windows.Forms;

using Galvilix.Utility;

using System.Globalization;
using System.Configuration;

namespace Galvilix.BMU.Tools
{
	/// <summary>
	/// Summary description for ExpireAlert.
	/// </summary>
	public class ExpireAlertForm : FadingForm
	{
        ResourceManager resourcesFormStrings = new ResourceManager("Galvilix.BMU.Tools.FormStrings", Assembly.GetExecutingAssembly());
        /// <summary>
        /// A field initializer, so the culture is built before the constructor body runs and sets
        /// it on the thread.
        /// </summary>
        CultureInfo ci = new CultureInfo(ConfigurationManager.AppSettings["CurrentUICulture"]);

		private BMUMonitorShell mShell;

		private Label mDesc;
		private Button mMoreInfoButton;
		private LinkLabel mRemindLaterLinkLabel;
		private Label mBoldLabel;
		private LinkLabel mOfferLinkLabel;
		private Label mDesc2;
		private PictureBox mLogoPic;

		private System.ComponentModel.Container components = null;

		public ExpireAlertForm(BMUMonitorShell shell, int files, bool bOffer)
		{
			// Must come before InitializeComponent, because ApplyResources reads localized texts
			// for the thread's current UI culture.
			Thread.CurrentThread.CurrentUICulture = ci;
			InitializeComponent();

			mShell = shell;

			// update the label
			if (files > 0)
				mDesc.Text = String.Format(mDesc.Text, files);
			else
				mDesc.Text = FormStrings.FilesNotProtected_Text;
				
			// make an offer
			if (bOffer)
			{
				mOfferLinkLabel.Visible = true;
			}
			else
			{
				mOfferLinkLabel.Visible = false;
			}

			DoBranding();
			// Runs last so the position uses the form's size after the designer and branding
			// setup.
			UpdateLocation();

			// set the window to automatically dispose after a while
			WindowLifetime = 10 * 1000;
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			
			// A failure in the base dispose is logged and swallowed, so it never reaches the
			// caller.
			try
			{
				base.Dispose( disposing );
			}
			catch(Exception ex)
			{
				DBG.ERROR("### ExpireAlertForm::Dispose() - " + ex.ToString());
			}
		}

		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ExpireAlertForm));
			this.mDesc = new System.Windows.Forms.Label();
			this.mLogoPic = new System.Windows.Forms.PictureBox();
			this.mMoreInfoButton = new System.Windows.Forms.Button();
			this.mRemindLaterLinkLabel = new System.Windows.Forms.LinkLabel();
			this.mBoldLabel = new System.Windows.Forms.Label();
			this.mOfferLinkLabel = new System.Windows.Forms.LinkLabel();
			this.mDesc2 = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.mLogoPic)).BeginInit();
			this.SuspendLayout();
			// 
			// mDesc
			// 
			this.mDesc.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.mDesc, "mDesc");
			this.mDesc.ForeColor = System.Drawing.Color.Red;
			this.mDesc.Name = "mDesc";
			// 
			// mLogoPic
			// 
			this.mLogoPic.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.mLogoPic, "mLogoPic");
			this.mLogoPic.Name = "mLogoPic";
			this.mLogoPic.TabStop = false;
			// 
			// mMoreInfoButton
			// 
			this.mMoreInfoButton.BackColor = System.Drawing.SystemColors.Control;
			this.mMoreInfoButton.Cursor = System.Windows.Forms.Cursors.Hand;
			resources.ApplyResources(this.mMoreInfoButton, "mMoreInfoButton");
			this.mMoreInfoButton.ForeColor = System.Drawing.Color.Black;
			this.mMoreInfoButton.Name = "mMoreInfoButton";
			this.mMoreInfoButton.UseVisualStyleBackColor = false;
			this.mMoreInfoButton.Click += new System.EventHandler(this.mMoreInfoButton_Click);
			// 
			// mRemindLaterLinkLabel
			// 
			this.mRemindLaterLinkLabel.ActiveLinkColor = System.Drawing.Color.Black;
			this.mRemindLaterLinkLabel.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.mRemindLaterLinkLabel, "mRemindLaterLinkLabel");
			this.mRemindLaterLinkLabel.LinkColor = System.Drawing.Color.Black;
			this.mRemindLaterLinkLabel.Name = "mRemindLaterLinkLabel";
			this.mRemindLaterLinkLabel.TabStop = true;
			this.mRemindLaterLinkLabel.UseCompatibleTextRendering = true;
			this.mRemindLaterLinkLabel.VisitedLinkColor = System.Drawing.Color.Black;
			this.mRemindLaterLinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.mRemindLaterLinkLabel_LinkClicked);
			// 
			// mBoldLabel
			// 
			this.mBoldLabel.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.mBoldLabel, "mBoldLabel");
			this.mBoldLabel.ForeColor = System.Drawing.Color.Black;
			this.mBoldLabel.Name = "mBoldLabel";
			// 
			// mOfferLinkLabel
			// 
			this.mOfferLinkLabel.ActiveLinkColor = System.Drawing.Color.Blue;
			this.mOfferLinkLabel.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.mOfferLinkLabel, "mOfferLinkLabel");
			this.mOfferLinkLabel.ForeColor = System.Drawing.Color.Blue;
			this.mOfferLinkLabel.LinkColor = System.Drawing.Color.Blue;
			this.mOfferLinkLabel.Name = "mOfferLinkLabel";
			this.mOfferLinkLabel.TabStop = true;
			this.mOfferLinkLabel.UseCompatibleTextRendering = true;
			this.mOfferLinkLabel.VisitedLinkColor = System.Drawing.Color.Blue;
			this.mOfferLinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.mOfferLinkLabel_LinkClicked);
			// 
			// mDesc2
			// 
			this.mDesc2.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.mDesc2, "mDesc2");
			this.mDesc2.ForeColor = System.Drawing.Color.Black;
			this.mDesc2.Name = "mDesc2";
			// 
			// ExpireAlertForm
			// 
			this.AccessibleRole = System.Windows.Forms.AccessibleRole.Alert;
			resources.ApplyResources(this, "$this");
			this.BackColor = System.Drawing.Color.White;
			this.Controls.Add(this.mDesc2);
			this.Controls.Add(this.mOfferLinkLabel);
			this.Controls.Add(this.mBoldLabel);
			this.Controls.Add(this.mRemindLaterLinkLabel);
			this.Controls.Add(this.mMoreInfoButton);
			this.Controls.Add(this.mLogoPic);
			this.Controls.Add(this.mDesc);
			this.DoubleBuffered = true;
			this.ForeColor = System.Drawing.Color.FromArgb(102, 114, 196);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ExpireAlertForm";
			this.Opacity = 0;
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.TopMost = true;
			((System.ComponentModel.ISupportInitialize)(this.mLogoPic)).EndInit();
			this.ResumeLayout(false);
		}

		#endregion

		#region Branding
		
		private void DoBranding()
		{
			Branding branding = Branding.Instance;
			Color color;

			// apply branding 
			branding.SetFont(this);
			branding.SetWindowIcon(this);
			// The returned flag decides whether label and link colors are overridden to suit the
			// branded background.
			bool bImg = branding.SetWindowBackground(this);

			// If a new background image is used, then set all the text colors 
			if (bImg)
			{
				branding.SetRegularTextColor(mBoldLabel);				
				branding.SetRegularTextColor(mDesc2);				

				// set up the hyperlink colors
				color = branding.GetColor(Branding.ColorType.ALERT_LINK_COLOR);
				// When GetColor returns Color.Empty, the designer's link colors stay.
				if (color != Color.Empty)
				{
					mRemindLaterLinkLabel.LinkColor = mOfferLinkLabel.LinkColor = color;
				}
			}

			string sName = branding.GetName(Branding.NameType.NAME_LONG);
			this.Text = sName;
			// mDesc2's resource text carries a placeholder filled with the long product name,
			// which also becomes the window title.
			mDesc2.Text = String.Format(mDesc2.Text, sName);

			branding.SetImage(mLogoPic);
			branding.SetButton(mMoreInfoButton);
		}

		#endregion

		/// <summary>
		/// Repositions the location of the window
		/// </summary>
		private void UpdateLocation()
		{
			// anchor at the Bottom-right corner of the current workspace (e.g, not lapping over the taskbar, etc.).
			Rectangle rect = Screen.GetWorkingArea(Cursor.Position);
			// With a working area whose right edge is 1920 and bottom is 1040, a 300x150 form
			// lands at (1620, 890), touching both edges.
			this.SetDesktopLocation(rect.Right - this.Width, rect.Bottom - this.Height);
		}

		// method Window calls, to Show the form
		public void Display()
		{
			// the Alert box, since it is mostly invisible, and is unlikely to take formal focus away,
			// needs to be shown explicitly (since blocking ShowActivated in FadingForm results in not being shown at all, ever!
			Show();

			this.Persist();			
		}

		private void mMoreInfoButton_Click(object sender, System.EventArgs e)
		{
			try
			{
				// Hiding first makes the alert disappear before the shell opens its own windows;
				// Close then ends the form.
				Hide();
				mShell.ShowBackupMonitor();
				mShell.ShowEvalForm();
				Close();
			}
			catch(Exception ex)
			{
				DBG.ERROR("### ExpireAlertForm::mMoreInfoButton_Click() - " + ex.ToString());
			}
		}

		private void mRemindLaterLinkLabel_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{            
			try
			{
				Hide();
				mShell.DoRemindLater();
				Close();
			}
			catch(Exception ex)
			{
				DBG.ERROR("### ExpireAlertForm::mRemindLaterButton_Click() - " + ex.ToString());
			}
		}

		private void mOfferLinkLabel_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			Hide();
			mShell.DoPurchase();
			Close();
		}
	}
}
