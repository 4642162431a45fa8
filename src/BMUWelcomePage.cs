/*
 * A fixed-size Windows Forms welcome window whose four buttons each forward a click to the shell
 * object given to the constructor. A summary area above the buttons shows a heading and a
 * description for whichever button the pointer last hovered over. Control layout and properties
 * load from the form's own localized resources in InitializeComponent, while the summary texts
 * come from a separate FormStrings resource table. Closing the window calls the shell's DoClose.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Galvilix.BMU.Tools;
using DataCladFramework;
using Galvilix.Util;

namespace Galvilix.BMU.Tools
{
	/// <summary>
	/// A new page that appears on the tool when double-clicking the shortcut icon.
	/// </summary>
	public class BMUWelcomePage : System.Windows.Forms.Form
	{
		/// A reference to the main shell to refer to.
		private BMUMonitorShell mShell;
		/// <summary>
		/// The top panel holds the two logos, the bottom panel holds the summary and menu panels,
		/// and the menu panel holds the four buttons.
		/// </summary>
		private System.Windows.Forms.Panel mTopPanel;
		private System.Windows.Forms.Panel mBottomPanel;
		private System.Windows.Forms.Panel mSummaryPanel;
		private System.Windows.Forms.Panel mMenuPanel;
		private System.Windows.Forms.PictureBox mGartelixLogo;
		private System.Windows.Forms.PictureBox mPartnerLogo;
		private System.Windows.Forms.Label mSummaryDesc;
		private System.Windows.Forms.Label mSummaryLabel;
		private System.Windows.Forms.Button mBackupButton;
		private System.Windows.Forms.Button mControlPanelButton;
		private System.Windows.Forms.Button mCatalogButton;
		private System.Windows.Forms.Button mRestoreButton;
        /// <summary>
        /// Looks up the summary texts by key in the executing assembly's FormStrings table, using
        /// the thread's UI culture at each lookup.
        /// </summary>
        private System.Resources.ResourceManager resourcesFormStrings = new System.Resources.ResourceManager(
            "Galvilix.BMU.Tools.FormStrings", System.Reflection.Assembly.GetExecutingAssembly());

		/// <summary>
		/// Never assigned in the code shown, so the null check in Dispose skips it.
		/// </summary>
		private System.ComponentModel.Container components = null;
		public BMUWelcomePage(BMUMonitorShell shell)
		{
			//
			// Required for Windows Form Designer support
			//
            System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(System.Configuration.ConfigurationSettings.AppSettings["CurrentUICulture"]);
            // Runs only after the UI culture is set on the line above, so the designer resources
            // load for the configured culture; reversing the two steps would load them for the
            // previous culture.
            InitializeComponent();

            // Starts with the backup texts, the same keys the backup hover handler uses, so the
            // summary is filled before any hover.
            mSummaryLabel.Text = resourcesFormStrings.GetString("mBackupSummaryLabel.Text");
            mSummaryDesc.Text = resourcesFormStrings.GetString("mBackupSummaryDesc.Text");
			// Every click handler and the Closed handler call through this reference, so a null
			// shell fails only when one of them fires.
			mShell = shell;
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(BMUWelcomePage));
			this.mTopPanel = new System.Windows.Forms.Panel();
			this.mPartnerLogo = new System.Windows.Forms.PictureBox();
			this.mGartelixLogo = new System.Windows.Forms.PictureBox();
			this.mBottomPanel = new System.Windows.Forms.Panel();
			this.mSummaryPanel = new System.Windows.Forms.Panel();
			this.mSummaryLabel = new System.Windows.Forms.Label();
			this.mSummaryDesc = new System.Windows.Forms.Label();
			this.mMenuPanel = new System.Windows.Forms.Panel();
			this.mCatalogButton = new System.Windows.Forms.Button();
			this.mControlPanelButton = new System.Windows.Forms.Button();
			this.mRestoreButton = new System.Windows.Forms.Button();
			this.mBackupButton = new System.Windows.Forms.Button();
			this.mTopPanel.SuspendLayout();
			this.mBottomPanel.SuspendLayout();
			this.mSummaryPanel.SuspendLayout();
			this.mMenuPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// mTopPanel
			// 
			this.mTopPanel.AccessibleDescription = resources.GetString("mTopPanel.AccessibleDescription");
			this.mTopPanel.AccessibleName = resources.GetString("mTopPanel.AccessibleName");
			this.mTopPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("mTopPanel.Anchor")));
			this.mTopPanel.AutoScroll = ((bool)(resources.GetObject("mTopPanel.AutoScroll")));
			this.mTopPanel.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("mTopPanel.AutoScrollMargin")));
			this.mTopPanel.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("mTopPanel.AutoScrollMinSize")));
			this.mTopPanel.BackColor = System.Drawing.Color.Transparent;
			this.mTopPanel.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("mTopPanel.BackgroundImage")));
			this.mTopPanel.Controls.Add(this.mPartnerLogo);
			this.mTopPanel.Controls.Add(this.mGartelixLogo);
			this.mTopPanel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("mTopPanel.Dock")));
			this.mTopPanel.Enabled = ((bool)(resources.GetObject("mTopPanel.Enabled")));
			this.mTopPanel.Font = ((System.Drawing.Font)(resources.GetObject("mTopPanel.Font")));
			this.mTopPanel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("mTopPanel.ImeMode")));
			this.mTopPanel.Location = ((System.Drawing.Point)(resources.GetObject("mTopPanel.Location")));
			this.mTopPanel.Name = "mTopPanel";
			this.mTopPanel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("mTopPanel.RightToLeft")));
			this.mTopPanel.Size = ((System.Drawing.Size)(resources.GetObject("mTopPanel.Size")));
			this.mTopPanel.TabIndex = ((int)(resources.GetObject("mTopPanel.TabIndex")));
			this.mTopPanel.Text = resources.GetString("mTopPanel.Text");
			this.mTopPanel.Visible = ((bool)(resources.GetObject("mTopPanel.Visible")));
			// 
			// mPartnerLogo
			// 
			this.mPartnerLogo.AccessibleDescription = resources.GetString("mPartnerLogo.AccessibleDescription");
			this.mPartnerLogo.AccessibleName = resources.GetString("mPartnerLogo.AccessibleName");
			this.mPartnerLogo.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("mPartnerLogo.Anchor")));
			this.mPartnerLogo.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("mPartnerLogo.BackgroundImage")));
			this.mPartnerLogo.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("mPartnerLogo.Dock")));
			this.mPartnerLogo.Enabled = ((bool)(resources.GetObject("mPartnerLogo.Enabled")));
			this.mPartnerLogo.Font = ((System.Drawing.Font)(resources.GetObject("mPartnerLogo.Font")));
			this.mPartnerLogo.Image = ((System.Drawing.Image)(resources.GetObject("mPartnerLogo.Image")));
			this.mPartnerLogo.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("mPartnerLogo.ImeMode")));
			this.mPartnerLogo.Location = ((System.Drawing.Point)(resources.GetObject("mPartnerLogo.Location")));
			this.mPartnerLogo.Name = "mPartnerLogo";
			this.mPartnerLogo.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("mPartnerLogo.RightToLeft")));
			this.mPartnerLogo.Size = ((System.Drawing.Size)(resources.GetObject("mPartnerLogo.Size")));
			this.mPartnerLogo.SizeMode = ((System.Windows.Forms.PictureBoxSizeMode)(resources.GetObject("mPartnerLogo.SizeMode")));
			this.mPartnerLogo.TabIndex = ((int)(resources.GetObject("mPartnerLogo.TabIndex")));
			this.mPartnerLogo.TabStop = false;
			this.mPartnerLogo.Text = resources.GetString("mPartnerLogo.Text");
			this.mPartnerLogo.Visible = ((bool)(resources.GetObject("mPartnerLogo.Visible")));
			// 
			// mGartelixLogo
			// 
			this.mGartelixLogo.AccessibleDescription = resources.GetString("mGartelixLogo.AccessibleDescription");
			this.mGartelixLogo.AccessibleName = resources.GetString("mGartelixLogo.AccessibleName");
			this.mGartelixLogo.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("mGartelixLogo.Anchor")));
			this.mGartelixLogo.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("mGartelixLogo.BackgroundImage")));
			this.mGartelixLogo.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("mGartelixLogo.Dock")));
			this.mGartelixLogo.Enabled = ((bool)(resources.GetObject("mGartelixLogo.Enabled")));
			this.mGartelixLogo.Font = ((System.Drawing.Font)(resources.GetObject("mGartelixLogo.Font")));
			this.mGartelixLogo.Image = ((System.Drawing.Image)(resources.GetObject("mGartelixLogo.Image")));
			this.mGartelixLogo.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("mGartelixLogo.ImeMode")));
			this.mGartelixLogo.Location = ((System.Drawing.Point)(resources.GetObject("mGartelixLogo.Location")));
			this.mGartelixLogo.Name = "mGartelixLogo";
			this.mGartelixLogo.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("mGartelixLogo.RightToLeft")));
			this.mGartelixLogo.Size = ((System.Drawing.Size)(resources.GetObject("mGartelixLogo.Size")));
			this.mGartelixLogo.SizeMode = ((System.Windows.Forms.PictureBoxSizeMode)(resources.GetObject("mGartelixLogo.SizeMode")));
			this.mGartelixLogo.TabIndex = ((int)(resources.GetObject("mGartelixLogo.TabIndex")));
			this.mGartelixLogo.TabStop = false;
			this.mGartelixLogo.Text = resources.GetString("mGartelixLogo.Text");
			this.mGartelixLogo.Visible = ((bool)(resources.GetObject("mGartelixLogo.Visible")));
			// 
			// mBottomPanel
			// 
			this.mBottomPanel.AccessibleDescription = resources.GetString("mBottomPanel.AccessibleDescription");
			this.mBottomPanel.AccessibleName = resources.GetString("mBottomPanel.AccessibleName");
			this.mBottomPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("mBottomPanel.Anchor")));
			this.mBottomPanel.AutoScroll = ((bool)(resources.GetObject("mBottomPanel.AutoScroll")));
			this.mBottomPanel.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("mBottomPanel.AutoScrollMargin")));
			this.mBottomPanel.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("mBottomPanel.AutoScrollMinSize")));
			this.mBottomPanel.BackColor = System.Drawing.Color.Transparent;
			this.mBottomPanel.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("mBottomPanel.BackgroundImage")));
			this.mBottomPanel.Controls.Add(this.mSummaryPanel);
			this.mBottomPanel.Controls.Add(this.mMenuPanel);
			this.mBottomPanel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("mBottomPanel.Dock")));
			this.mBottomPanel.Enabled = ((bool)(resources.GetObject("mBottomPanel.Enabled")));
			this.mBottomPanel.Font = ((System.Drawing.Font)(resources.GetObject("mBottomPanel.Font")));
			this.mBottomPanel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("mBottomPanel.ImeMode")));
			this.mBottomPanel.Location = ((System.Drawing.Point)(resources.GetObject("mBottomPanel.Location")));
			this.mBottomPanel.Name = "mBottomPanel";
			this.mBottomPanel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("mBottomPanel.RightToLeft")));
			this.mBottomPanel.Size = ((System.Drawing.Size)(resources.GetObject("mBottomPanel.Size")));
			this.mBottomPanel.TabIndex = ((int)(resources.GetObject("mBottomPanel.TabIndex")));
			this.mBottomPanel.Text = resources.GetString("mBottomPanel.Text");
			this.mBottomPanel.Visible = ((bool)(resources.GetObject("mBottomPanel.Visible")));
			// 
			// mSummaryPanel
			// 
			this.mSummaryPanel.AccessibleDescription = resources.GetString("mSummaryPanel.AccessibleDescription");
			this.mSummaryPanel.AccessibleName = resources.GetString("mSummaryPanel.AccessibleName");
			this.mSummaryPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("mSummaryPanel.Anchor")));
			this.mSummaryPanel.AutoScroll = ((bool)(resources.GetObject("mSummaryPanel.AutoScroll")));
			this.mSummaryPanel.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("mSummaryPanel.AutoScrollMargin")));
			this.mSummaryPanel.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("mSummaryPanel.AutoScrollMinSize")));
			this.mSummaryPanel.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("mSummaryPanel.BackgroundImage")));
			this.mSummaryPanel.Controls.Add(this.mSummaryLabel);
			this.mSummaryPanel.Controls.Add(this.mSummaryDesc);
			this.mSummaryPanel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("mSummaryPanel.Dock")));
			this.mSummaryPanel.Enabled = ((bool)(resources.GetObject("mSummaryPanel.Enabled")));
			this.mSummaryPanel.Font = ((System.Drawing.Font)(resources.GetObject("mSummaryPanel.Font")));
			this.mSummaryPanel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("mSummaryPanel.ImeMode")));
			this.mSummaryPanel.Location = ((System.Drawing.Point)(resources.GetObject("mSummaryPanel.Location")));
			this.mSummaryPanel.Name = "mSummaryPanel";
			this.mSummaryPanel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("mSummaryPanel.RightToLeft")));
			this.mSummaryPanel.Size = ((System.Drawing.Size)(resources.GetObject("mSummaryPanel.Size")));
			this.mSummaryPanel.TabIndex = ((int)(resources.GetObject("mSummaryPanel.TabIndex")));
			this.mSummaryPanel.Text = resources.GetString("mSummaryPanel.Text");
			this.mSummaryPanel.Visible = ((bool)(resources.GetObject("mSummaryPanel.Visible")));
			// 
			// mSummaryLabel
			// 
			this.mSummaryLabel.AccessibleDescription = resources.GetString("mSummaryLabel.AccessibleDescription");
			this.mSummaryLabel.AccessibleName = resources.GetString("mSummaryLabel.AccessibleName");
			this.mSummaryLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("mSummaryLabel.Anchor")));
			this.mSummaryLabel.AutoSize = ((bool)(resources.GetObject("mSummaryLabel.AutoSize")));
			this.mSummaryLabel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("mSummaryLabel.Dock")));
			this.mSummaryLabel.Enabled = ((bool)(resources.GetObject("mSummaryLabel.Enabled")));
			this.mSummaryLabel.Font = ((System.Drawing.Font)(resources.GetObject("mSummaryLabel.Font")));
			this.mSummaryLabel.Image = ((System.Drawing.Image)(resources.GetObject("mSummaryLabel.Image")));
			this.mSummaryLabel.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("mSummaryLabel.ImageAlign")));
			this.mSummaryLabel.ImageIndex = ((int)(resources.GetObject("mSummaryLabel.ImageIndex")));
			this.mSummaryLabel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("mSummaryLabel.ImeMode")));
			this.mSummaryLabel.Location = ((System.Drawing.Point)(resources.GetObject("mSummaryLabel.Location")));
			this.mSummaryLabel.Name = "mSummaryLabel";
			this.mSummaryLabel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("mSummaryLabel.RightToLeft")));
			this.mSummaryLabel.Size = ((System.Drawing.Size)(resources.GetObject("mSummaryLabel.Size")));
			this.mSummaryLabel.TabIndex = ((int)(resources.GetObject("mSummaryLabel.TabIndex")));
			this.mSummaryLabel.Text = resources.GetString("mSummaryLabel.Text");
			this.mSummaryLabel.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("mSummaryLabel.TextAlign")));
			this.mSummaryLabel.Visible = ((bool)(resources.GetObject("mSummaryLabel.Visible")));
			// 
			// mSummaryDesc
			// 
			this.mSummaryDesc.AccessibleDescription = resources.GetString("mSummaryDesc.AccessibleDescription");
			this.mSummaryDesc.AccessibleName = resources.GetString("mSummaryDesc.AccessibleName");
			this.mSummaryDesc.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("mSummaryDesc.Anchor")));
			this.mSummaryDesc.AutoSize = ((bool)(resources.GetObject("mSummaryDesc.AutoSize")));
			this.mSummaryDesc.BackColor = System.Drawing.Color.White;
			this.mSummaryDesc.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("mSummaryDesc.Dock")));
			this.mSummaryDesc.Enabled = ((bool)(resources.GetObject("mSummaryDesc.Enabled")));
			this.mSummaryDesc.Font = ((System.Drawing.Font)(resources.GetObject("mSummaryDesc.Font")));
			this.mSummaryDesc.Image = ((System.Drawing.Image)(resources.GetObject("mSummaryDesc.Image")));
			this.mSummaryDesc.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("mSummaryDesc.ImageAlign")));
			this.mSummaryDesc.ImageIndex = ((int)(resources.GetObject("mSummaryDesc.ImageIndex")));
			this.mSummaryDesc.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("mSummaryDesc.ImeMode")));
			this.mSummaryDesc.Location = ((System.Drawing.Point)(resources.GetObject("mSummaryDesc.Location")));
			this.mSummaryDesc.Name = "mSummaryDesc";
			this.mSummaryDesc.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("mSummaryDesc.RightToLeft")));
			this.mSummaryDesc.Size = ((System.Drawing.Size)(resources.GetObject("mSummaryDesc.Size")));
			this.mSummaryDesc.TabIndex = ((int)(resources.GetObject("mSummaryDesc.TabIndex")));
			this.mSummaryDesc.Text = resources.GetString("mSummaryDesc.Text");
			this.mSummaryDesc.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("mSummaryDesc.TextAlign")));
			this.mSummaryDesc.Visible = ((bool)(resources.GetObject("mSummaryDesc.Visible")));
			// 
			// mMenuPanel
			// 
			this.mMenuPanel.AccessibleDescription = resources.GetString("mMenuPanel.AccessibleDescription");
			this.mMenuPanel.AccessibleName = resources.GetString("mMenuPanel.AccessibleName");
			this.mMenuPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("mMenuPanel.Anchor")));
			this.mMenuPanel.AutoScroll = ((bool)(resources.GetObject("mMenuPanel.AutoScroll")));
			this.mMenuPanel.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("mMenuPanel.AutoScrollMargin")));
			this.mMenuPanel.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("mMenuPanel.AutoScrollMinSize")));
			this.mMenuPanel.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("mMenuPanel.BackgroundImage")));
			this.mMenuPanel.Controls.Add(this.mCatalogButton);
			this.mMenuPanel.Controls.Add(this.mControlPanelButton);
			this.mMenuPanel.Controls.Add(this.mRestoreButton);
			this.mMenuPanel.Controls.Add(this.mBackupButton);
			this.mMenuPanel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("mMenuPanel.Dock")));
			this.mMenuPanel.Enabled = ((bool)(resources.GetObject("mMenuPanel.Enabled")));
			this.mMenuPanel.Font = ((System.Drawing.Font)(resources.GetObject("mMenuPanel.Font")));
			this.mMenuPanel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("mMenuPanel.ImeMode")));
			this.mMenuPanel.Location = ((System.Drawing.Point)(resources.GetObject("mMenuPanel.Location")));
			this.mMenuPanel.Name = "mMenuPanel";
			this.mMenuPanel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("mMenuPanel.RightToLeft")));
			this.mMenuPanel.Size = ((System.Drawing.Size)(resources.GetObject("mMenuPanel.Size")));
			this.mMenuPanel.TabIndex = ((int)(resources.GetObject("mMenuPanel.TabIndex")));
			this.mMenuPanel.Text = resources.GetString("mMenuPanel.Text");
			this.mMenuPanel.Visible = ((bool)(resources.GetObject("mMenuPanel.Visible")));
			// 
			// mCatalogButton
			// 
			this.mCatalogButton.AccessibleDescription = resources.GetString("mCatalogButton.AccessibleDescription");
			this.mCatalogButton.AccessibleName = resources.GetString("mCatalogButton.AccessibleName");
			this.mCatalogButton.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("mCatalogButton.Anchor")));
			this.mCatalogButton.BackColor = System.Drawing.Color.Gainsboro;
			this.mCatalogButton.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("mCatalogButton.BackgroundImage")));
			this.mCatalogButton.Cursor = System.Windows.Forms.Cursors.Hand;
			this.mCatalogButton.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("mCatalogButton.Dock")));
			this.mCatalogButton.Enabled = ((bool)(resources.GetObject("mCatalogButton.Enabled")));
			this.mCatalogButton.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("mCatalogButton.FlatStyle")));
			this.mCatalogButton.Font = ((System.Drawing.Font)(resources.GetObject("mCatalogButton.Font")));
			this.mCatalogButton.ForeColor = System.Drawing.SystemColors.ControlText;
			this.mCatalogButton.Image = ((System.Drawing.Image)(resources.GetObject("mCatalogButton.Image")));
			this.mCatalogButton.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("mCatalogButton.ImageAlign")));
			this.mCatalogButton.ImageIndex = ((int)(resources.GetObject("mCatalogButton.ImageIndex")));
			this.mCatalogButton.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("mCatalogButton.ImeMode")));
			this.mCatalogButton.Location = ((System.Drawing.Point)(resources.GetObject("mCatalogButton.Location")));
			this.mCatalogButton.Name = "mCatalogButton";
			this.mCatalogButton.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("mCatalogButton.RightToLeft")));
			this.mCatalogButton.Size = ((System.Drawing.Size)(resources.GetObject("mCatalogButton.Size")));
			this.mCatalogButton.TabIndex = ((int)(resources.GetObject("mCatalogButton.TabIndex")));
			this.mCatalogButton.TabStop = false;
			this.mCatalogButton.Text = resources.GetString("mCatalogButton.Text");
			this.mCatalogButton.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("mCatalogButton.TextAlign")));
			this.mCatalogButton.Visible = ((bool)(resources.GetObject("mCatalogButton.Visible")));
			this.mCatalogButton.Click += new System.EventHandler(this.mCatalogButton_Click);
			this.mCatalogButton.MouseHover += new System.EventHandler(this.mCatalogButton_MouseHover);
			// 
			// mControlPanelButton
			// 
			this.mControlPanelButton.AccessibleDescription = resources.GetString("mControlPanelButton.AccessibleDescription");
			this.mControlPanelButton.AccessibleName = resources.GetString("mControlPanelButton.AccessibleName");
			this.mControlPanelButton.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("mControlPanelButton.Anchor")));
			this.mControlPanelButton.BackColor = System.Drawing.Color.Gainsboro;
			this.mControlPanelButton.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("mControlPanelButton.BackgroundImage")));
			this.mControlPanelButton.Cursor = System.Windows.Forms.Cursors.Hand;
			this.mControlPanelButton.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("mControlPanelButton.Dock")));
			this.mControlPanelButton.Enabled = ((bool)(resources.GetObject("mControlPanelButton.Enabled")));
			this.mControlPanelButton.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("mControlPanelButton.FlatStyle")));
			this.mControlPanelButton.Font = ((System.Drawing.Font)(resources.GetObject("mControlPanelButton.Font")));
			this.mControlPanelButton.ForeColor = System.Drawing.SystemColors.ControlText;
			this.mControlPanelButton.Image = ((System.Drawing.Image)(resources.GetObject("mControlPanelButton.Image")));
			this.mControlPanelButton.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("mControlPanelButton.ImageAlign")));
			this.mControlPanelButton.ImageIndex = ((int)(resources.GetObject("mControlPanelButton.ImageIndex")));
			this.mControlPanelButton.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("mControlPanelButton.ImeMode")));
			this.mControlPanelButton.Location = ((System.Drawing.Point)(resources.GetObject("mControlPanelButton.Location")));
			this.mControlPanelButton.Name = "mControlPanelButton";
			this.mControlPanelButton.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("mControlPanelButton.RightToLeft")));
			this.mControlPanelButton.Size = ((System.Drawing.Size)(resources.GetObject("mControlPanelButton.Size")));
			this.mControlPanelButton.TabIndex = ((int)(resources.GetObject("mControlPanelButton.TabIndex")));
			this.mControlPanelButton.TabStop = false;
			this.mControlPanelButton.Text = resources.GetString("mControlPanelButton.Text");
			this.mControlPanelButton.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("mControlPanelButton.TextAlign")));
			this.mControlPanelButton.Visible = ((bool)(resources.GetObject("mControlPanelButton.Visible")));
			this.mControlPanelButton.Click += new System.EventHandler(this.mControlPanelButton_Click);
			this.mControlPanelButton.MouseHover += new System.EventHandler(this.mControlPanelButton_MouseHover);
			// 
			// mRestoreButton
			// 
			this.mRestoreButton.AccessibleDescription = resources.GetString("mRestoreButton.AccessibleDescription");
			this.mRestoreButton.AccessibleName = resources.GetString("mRestoreButton.AccessibleName");
			this.mRestoreButton.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("mRestoreButton.Anchor")));
			this.mRestoreButton.BackColor = System.Drawing.Color.Gainsboro;
			this.mRestoreButton.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("mRestoreButton.BackgroundImage")));
			this.mRestoreButton.Cursor = System.Windows.Forms.Cursors.Hand;
			this.mRestoreButton.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("mRestoreButton.Dock")));
			this.mRestoreButton.Enabled = ((bool)(resources.GetObject("mRestoreButton.Enabled")));
			this.mRestoreButton.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("mRestoreButton.FlatStyle")));
			this.mRestoreButton.Font = ((System.Drawing.Font)(resources.GetObject("mRestoreButton.Font")));
			this.mRestoreButton.ForeColor = System.Drawing.SystemColors.ControlText;
			this.mRestoreButton.Image = ((System.Drawing.Image)(resources.GetObject("mRestoreButton.Image")));
			this.mRestoreButton.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("mRestoreButton.ImageAlign")));
			this.mRestoreButton.ImageIndex = ((int)(resources.GetObject("mRestoreButton.ImageIndex")));
			this.mRestoreButton.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("mRestoreButton.ImeMode")));
			this.mRestoreButton.Location = ((System.Drawing.Point)(resources.GetObject("mRestoreButton.Location")));
			this.mRestoreButton.Name = "mRestoreButton";
			this.mRestoreButton.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("mRestoreButton.RightToLeft")));
			this.mRestoreButton.Size = ((System.Drawing.Size)(resources.GetObject("mRestoreButton.Size")));
			this.mRestoreButton.TabIndex = ((int)(resources.GetObject("mRestoreButton.TabIndex")));
			this.mRestoreButton.TabStop = false;
			this.mRestoreButton.Text = resources.GetString("mRestoreButton.Text");
			this.mRestoreButton.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("mRestoreButton.TextAlign")));
			this.mRestoreButton.Visible = ((bool)(resources.GetObject("mRestoreButton.Visible")));
			this.mRestoreButton.Click += new System.EventHandler(this.mRestoreButton_Click);
			this.mRestoreButton.MouseHover += new System.EventHandler(this.mRestoreButton_MouseHover);
			// 
			// mBackupButton
			// 
			this.mBackupButton.AccessibleDescription = resources.GetString("mBackupButton.AccessibleDescription");
			this.mBackupButton.AccessibleName = resources.GetString("mBackupButton.AccessibleName");
			this.mBackupButton.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("mBackupButton.Anchor")));
			this.mBackupButton.BackColor = System.Drawing.Color.Gainsboro;
			this.mBackupButton.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("mBackupButton.BackgroundImage")));
			this.mBackupButton.Cursor = System.Windows.Forms.Cursors.Hand;
			this.mBackupButton.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("mBackupButton.Dock")));
			this.mBackupButton.Enabled = ((bool)(resources.GetObject("mBackupButton.Enabled")));
			this.mBackupButton.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("mBackupButton.FlatStyle")));
			this.mBackupButton.Font = ((System.Drawing.Font)(resources.GetObject("mBackupButton.Font")));
			this.mBackupButton.ForeColor = System.Drawing.SystemColors.ControlText;
			this.mBackupButton.Image = ((System.Drawing.Image)(resources.GetObject("mBackupButton.Image")));
			this.mBackupButton.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("mBackupButton.ImageAlign")));
			this.mBackupButton.ImageIndex = ((int)(resources.GetObject("mBackupButton.ImageIndex")));
			this.mBackupButton.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("mBackupButton.ImeMode")));
			this.mBackupButton.Location = ((System.Drawing.Point)(resources.GetObject("mBackupButton.Location")));
			this.mBackupButton.Name = "mBackupButton";
			this.mBackupButton.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("mBackupButton.RightToLeft")));
			this.mBackupButton.Size = ((System.Drawing.Size)(resources.GetObject("mBackupButton.Size")));
			this.mBackupButton.TabIndex = ((int)(resources.GetObject("mBackupButton.TabIndex")));
			this.mBackupButton.TabStop = false;
			this.mBackupButton.Text = resources.GetString("mBackupButton.Text");
			this.mBackupButton.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("mBackupButton.TextAlign")));
			this.mBackupButton.Visible = ((bool)(resources.GetObject("mBackupButton.Visible")));
			this.mBackupButton.Click += new System.EventHandler(this.mBackupButton_Click);
			this.mBackupButton.MouseHover += new System.EventHandler(this.mBackupButton_MouseHover);
			// 
			// BMUWelcomePage
			// 
			this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
			this.AccessibleName = resources.GetString("$this.AccessibleName");
			this.AutoScaleBaseSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScaleBaseSize")));
			this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
			this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
			this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
			this.BackColor = System.Drawing.Color.WhiteSmoke;
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.ClientSize = ((System.Drawing.Size)(resources.GetObject("$this.ClientSize")));
			this.Controls.Add(this.mBottomPanel);
			this.Controls.Add(this.mTopPanel);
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
			this.Name = "BMUWelcomePage";
			this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
			this.StartPosition = ((System.Windows.Forms.FormStartPosition)(resources.GetObject("$this.StartPosition")));
			this.Text = resources.GetString("$this.Text");
			this.Closed += new System.EventHandler(this.BMUWelcomePage_Closed);
			this.mTopPanel.ResumeLayout(false);
			this.mBottomPanel.ResumeLayout(false);
			this.mSummaryPanel.ResumeLayout(false);
			this.mMenuPanel.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// The check is true only for an explicit Dispose call, so managed components are
			// released only on that path.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			// The base Form releases its child controls and window handle.
			base.Dispose( disposing );
		}

		#region Event handlers

		/// <summary>
		/// Close the window when the form calls Close().
		/// </summary>
		private void BMUWelcomePage_Closed(object sender, EventArgs e)
		{
			// Tells the shell that this window has closed.
			mShell.DoClose();
		}

		#region Click handlers

		/// <summary>
		/// Call the BMUMonitorShell's action when the button is clicked.
		/// </summary>
		/// <param name="sender">The object that throws the event.</param>
		/// <param name="e">The event arguments.</param>
		private void mBackupButton_Click(object sender, System.EventArgs e)
		{
			// Backup starts the shell's ConfigNewProvider with false.
			mShell.ConfigNewProvider( false );
		}

		/// <summary>
		/// Call the BMUMonitorShell's action when the button is clicked.
		/// </summary>
		/// <param name="sender">The object that throws the event.</param>
		/// <param name="e">The event arguments.</param>
		private void mRestoreButton_Click(object sender, System.EventArgs e)
		{
			// Restore goes straight to the shell's DoRestore.
			mShell.DoRestore();
			
		}

		/// <summary>
		/// Call the BMUMonitorShell's action when the button is clicked.
		/// </summary>
		/// <param name="sender">The object that throws the event.</param>
		/// <param name="e">The event arguments.</param>
		private void mControlPanelButton_Click(object sender, System.EventArgs e)
		{
			// Opens the shell's backup monitor.
			mShell.ShowBackupMonitor();
		}

		/// <summary>
		/// Call the BMUMonitorShell's action when the button is clicked.
		/// </summary>
		/// <param name="sender">The object that throws the event.</param>
		/// <param name="e">The event arguments.</param>
		private void mCatalogButton_Click(object sender, System.EventArgs e)
		{
			// The catalog button is wired to the shell's DoHelp.
			mShell.DoHelp();
		}
		#endregion

		#region MouseHover handlers

		/// <summary>
		/// Give the user a basic description of their mouse target.
		/// </summary>
		/// <param name="sender">The object that throws the event.</param>
		/// <param name="e">The event arguments.</param>
		private void mBackupButton_MouseHover(object sender, System.EventArgs e)
		{
			// Nothing resets these texts when the pointer leaves, so they stay until another
			// button is hovered.
			mSummaryLabel.Text = resourcesFormStrings.GetString("mBackupSummaryLabel.Text");
			mSummaryDesc.Text = resourcesFormStrings.GetString("mBackupSummaryDesc.Text");
		}

		/// <summary>
		/// Give the user a basic description of their mouse target.
		/// </summary>
		/// <param name="sender">The object that throws the event.</param>
		/// <param name="e">The event arguments.</param>
		private void mRestoreButton_MouseHover(object sender, System.EventArgs e)
		{
			// Same pattern as the backup handler, using the restore key pair.
			mSummaryLabel.Text = resourcesFormStrings.GetString("mRestoreSummaryLabel.Text");
			mSummaryDesc.Text = resourcesFormStrings.GetString("mRestoreSummaryDesc.Text");
		}

		/// <summary>
		/// Give the user a basic description of their mouse target.
		/// </summary>
		/// <param name="sender">The object that throws the event.</param>
		/// <param name="e">The event arguments.</param>
		private void mControlPanelButton_MouseHover(object sender, System.EventArgs e)
		{
			// Uses the control panel key pair.
			mSummaryLabel.Text = resourcesFormStrings.GetString("mControlPanelSummaryLabel.Text");
			mSummaryDesc.Text = resourcesFormStrings.GetString("mControlPanelSummaryDesc.Text");
		}

		/// <summary>
		/// Give the user a basic description of their mouse target.
		/// </summary>
		/// <param name="sender">The object that throws the event.</param>
		/// <param name="e">The event arguments.</param>
		private void mCatalogButton_MouseHover(object sender, System.EventArgs e)
		{
			// Uses the catalog key pair.
			mSummaryLabel.Text = resourcesFormStrings.GetString("mCatalogSummaryLabel.Text");
			mSummaryDesc.Text = resourcesFormStrings.GetString("mCatalogSummaryDesc.Text");
		}

		#endregion
		#endregion

	}
}
