namespace Galvilix.BMU.Tools
{
	partial class GartelixMain
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		private DevComponents.DotNetBar.DockSite barLeftDockSite;
		private DevComponents.DotNetBar.DockSite barRightDockSite;
		private DevComponents.DotNetBar.DockSite barTopDockSite;
		private DevComponents.DotNetBar.DockSite barBottomDockSite;
		private DevComponents.DotNetBar.DotNetBarManager mDotNetBarManager;
		private System.Windows.Forms.Splitter splitter1;
		private System.Windows.Forms.Timer mCloseReminderTimer;
		private DevComponents.DotNetBar.ButtonX mFreeTrialExpiredButton;
		private System.Windows.Forms.Panel mTopPanel;
		private DevComponents.DotNetBar.ButtonItem mInternetDiskButton;
		private System.Windows.Forms.Panel mFreeTrialExpiredPanel;
		private System.Windows.Forms.PictureBox mGartelixPictureBox;
		private System.Windows.Forms.Panel mMiddlePanel;
		private System.Windows.Forms.Panel mLeftMenuPanel;
		private System.Windows.Forms.Panel mDestinationPanel;
		private Galvilix.DataClad.UI.PanelListBox mMessageSinkPanelListBox;
		private DevComponents.DotNetBar.ExplorerBar mExplorerBar;
		private DevComponents.DotNetBar.ExplorerBar mExplorerBarMenu;
		private DevComponents.DotNetBar.ExplorerBarGroupItem mBackupRestoreGroup;
		private DevComponents.DotNetBar.ButtonItem mRestoreButtonItem;
		private DevComponents.DotNetBar.ButtonItem mCreateBackupButtonItem;
		private DevComponents.DotNetBar.ButtonItem mPauseBackupsButtonItem;
		private DevComponents.DotNetBar.ExplorerBarGroupItem mProviderInstanceGroup;
		private DevComponents.DotNetBar.ButtonItem mChangeSelectedFilesButtonItem;
		private DevComponents.DotNetBar.ButtonItem mChangeSelectedSettingsButtonItem;
		private DevComponents.DotNetBar.ButtonItem mChangePasswordButtonItem;
		private DevComponents.DotNetBar.ButtonItem mRemoveBackupButtonItem;
		private DevComponents.DotNetBar.ButtonItem mLogButtonItem;
		private DevComponents.DotNetBar.ExplorerBarGroupItem mOtherToolsGroup;
		private DevComponents.DotNetBar.ButtonItem mAutoSyncButtonItem;
		private DevComponents.DotNetBar.ButtonItem mInternetDiskButtonItem;
		private DevComponents.DotNetBar.ButtonItem mSharePhotosButtonItem;

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(GartelixMain));
            this.mDotNetBarManager = new DevComponents.DotNetBar.DotNetBarManager(this.components);
            this.barBottomDockSite = new DevComponents.DotNetBar.DockSite();
            this.barLeftDockSite = new DevComponents.DotNetBar.DockSite();
            this.barRightDockSite = new DevComponents.DotNetBar.DockSite();
            this.barTopDockSite = new DevComponents.DotNetBar.DockSite();
            this.splitter1 = new System.Windows.Forms.Splitter();
            this.mCloseReminderTimer = new System.Windows.Forms.Timer(this.components);
            this.mFreeTrialExpiredButton = new DevComponents.DotNetBar.ButtonX();
            this.mFreeTrialExpiredPanel = new System.Windows.Forms.Panel();
            this.mGartelixPictureBox = new System.Windows.Forms.PictureBox();
            this.mTopPanel = new System.Windows.Forms.Panel();
            this.mInternetDiskButton = new DevComponents.DotNetBar.ButtonItem();
            this.mMiddlePanel = new System.Windows.Forms.Panel();
            this.mDestinationPanel = new System.Windows.Forms.Panel();
            this.mMessageSinkPanelListBox = new Galvilix.DataClad.UI.PanelListBox();
            this.mLeftMenuPanel = new System.Windows.Forms.Panel();
            this.mExplorerBar = new DevComponents.DotNetBar.ExplorerBar();
            this.mExplorerBarMenu = new DevComponents.DotNetBar.ExplorerBar();
            this.mBackupRestoreGroup = new DevComponents.DotNetBar.ExplorerBarGroupItem();
            this.mRestoreButtonItem = new DevComponents.DotNetBar.ButtonItem();
            this.mCreateBackupButtonItem = new DevComponents.DotNetBar.ButtonItem();
            this.mPauseBackupsButtonItem = new DevComponents.DotNetBar.ButtonItem();
            this.mProviderInstanceGroup = new DevComponents.DotNetBar.ExplorerBarGroupItem();
            this.mChangeSelectedFilesButtonItem = new DevComponents.DotNetBar.ButtonItem();
            this.mChangeSelectedSettingsButtonItem = new DevComponents.DotNetBar.ButtonItem();
            this.mChangePasswordButtonItem = new DevComponents.DotNetBar.ButtonItem();
            this.mRemoveBackupButtonItem = new DevComponents.DotNetBar.ButtonItem();
            this.mLogButtonItem = new DevComponents.DotNetBar.ButtonItem();
            this.mOtherToolsGroup = new DevComponents.DotNetBar.ExplorerBarGroupItem();
            this.mAutoSyncButtonItem = new DevComponents.DotNetBar.ButtonItem();
            this.mInternetDiskButtonItem = new DevComponents.DotNetBar.ButtonItem();
            this.mSharePhotosButtonItem = new DevComponents.DotNetBar.ButtonItem();
            this.mFreeTrialExpiredPanel.SuspendLayout();
            this.mTopPanel.SuspendLayout();
            this.mMiddlePanel.SuspendLayout();
            this.mDestinationPanel.SuspendLayout();
            this.mLeftMenuPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.mExplorerBar)).BeginInit();
            this.mExplorerBar.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.mExplorerBarMenu)).BeginInit();
            this.SuspendLayout();
            // 
            // mDotNetBarManager
            // 
            this.mDotNetBarManager.AutoDispatchShortcuts.Add(DevComponents.DotNetBar.eShortcut.F1);
            this.mDotNetBarManager.AutoDispatchShortcuts.Add(DevComponents.DotNetBar.eShortcut.CtrlC);
            this.mDotNetBarManager.AutoDispatchShortcuts.Add(DevComponents.DotNetBar.eShortcut.CtrlA);
            this.mDotNetBarManager.AutoDispatchShortcuts.Add(DevComponents.DotNetBar.eShortcut.CtrlV);
            this.mDotNetBarManager.AutoDispatchShortcuts.Add(DevComponents.DotNetBar.eShortcut.CtrlX);
            this.mDotNetBarManager.AutoDispatchShortcuts.Add(DevComponents.DotNetBar.eShortcut.CtrlZ);
            this.mDotNetBarManager.AutoDispatchShortcuts.Add(DevComponents.DotNetBar.eShortcut.Del);
            this.mDotNetBarManager.AutoDispatchShortcuts.Add(DevComponents.DotNetBar.eShortcut.Ins);
            this.mDotNetBarManager.BottomDockSite = this.barBottomDockSite;
            this.mDotNetBarManager.ColorScheme.DockSiteBackColorGradientAngle = 0;
            this.mDotNetBarManager.ColorScheme.ExplorerBarBackground = System.Drawing.Color.Silver;
            this.mDotNetBarManager.ColorScheme.ExplorerBarBackground2 = System.Drawing.Color.WhiteSmoke;
            this.mDotNetBarManager.ColorScheme.ItemCheckedBackground = System.Drawing.Color.FromArgb(((int)(((byte)(220)))), ((int)(((byte)(220)))), ((int)(((byte)(220)))));
            this.mDotNetBarManager.ColorScheme.ItemHotBackground = System.Drawing.Color.FromArgb(((int)(((byte)(176)))), ((int)(((byte)(196)))), ((int)(((byte)(222)))));
            this.mDotNetBarManager.ColorScheme.ItemHotBackground2 = System.Drawing.Color.FromArgb(((int)(((byte)(245)))), ((int)(((byte)(245)))), ((int)(((byte)(245)))));
            this.mDotNetBarManager.ColorScheme.ItemPressedBackground = System.Drawing.Color.FromArgb(((int)(((byte)(176)))), ((int)(((byte)(196)))), ((int)(((byte)(222)))));
            this.mDotNetBarManager.ColorScheme.MenuSide = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(192)))), ((int)(((byte)(192)))));
            this.mDotNetBarManager.ColorScheme.MenuSide2 = System.Drawing.Color.WhiteSmoke;
            this.mDotNetBarManager.DefinitionName = "GartelixMain.mDotNetBarManager.xml";
            this.mDotNetBarManager.LeftDockSite = this.barLeftDockSite;
            this.mDotNetBarManager.LicenseKey = "YOUR-DOTNETBAR-LICENSE-KEY";
            this.mDotNetBarManager.MenuDropShadow = DevComponents.DotNetBar.eMenuDropShadow.Show;
            this.mDotNetBarManager.ParentForm = this;
            this.mDotNetBarManager.RightDockSite = this.barRightDockSite;
            this.mDotNetBarManager.ShowCustomizeContextMenu = false;
            this.mDotNetBarManager.Style = DevComponents.DotNetBar.eDotNetBarStyle.OfficeXP;
            this.mDotNetBarManager.ThemeAware = false;
            this.mDotNetBarManager.TopDockSite = this.barTopDockSite;
            this.mDotNetBarManager.BarClosing += new DevComponents.DotNetBar.DotNetBarManager.BarClosingEventHandler(this.mDotNetBarManager_BarClosing);
            this.mDotNetBarManager.ItemClick += new System.EventHandler(this.mDotNetBarManager_ItemClick);
            this.mDotNetBarManager.AutoHideDisplay += new DevComponents.DotNetBar.DotNetBarManager.AutoHideDisplayEventHandler(this.mDotNetBarManager_AutoHideDisplay);
            // 
            // barBottomDockSite
            // 
            this.barBottomDockSite.AccessibleDescription = resources.GetString("barBottomDockSite.AccessibleDescription");
            this.barBottomDockSite.AccessibleName = resources.GetString("barBottomDockSite.AccessibleName");
            this.barBottomDockSite.AccessibleRole = System.Windows.Forms.AccessibleRole.Window;
            this.barBottomDockSite.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("barBottomDockSite.Anchor")));
            this.barBottomDockSite.BackColor2 = System.Drawing.Color.Transparent;
            this.barBottomDockSite.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("barBottomDockSite.BackgroundImage")));
            this.barBottomDockSite.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("barBottomDockSite.Dock")));
            this.barBottomDockSite.Enabled = ((bool)(resources.GetObject("barBottomDockSite.Enabled")));
            this.barBottomDockSite.Font = ((System.Drawing.Font)(resources.GetObject("barBottomDockSite.Font")));
            this.barBottomDockSite.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("barBottomDockSite.ImeMode")));
            this.barBottomDockSite.Location = ((System.Drawing.Point)(resources.GetObject("barBottomDockSite.Location")));
            this.barBottomDockSite.Name = "barBottomDockSite";
            this.barBottomDockSite.NeedsLayout = false;
            this.barBottomDockSite.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("barBottomDockSite.RightToLeft")));
            this.barBottomDockSite.Size = ((System.Drawing.Size)(resources.GetObject("barBottomDockSite.Size")));
            this.barBottomDockSite.TabIndex = ((int)(resources.GetObject("barBottomDockSite.TabIndex")));
            this.barBottomDockSite.TabStop = false;
            this.barBottomDockSite.Text = resources.GetString("barBottomDockSite.Text");
            this.barBottomDockSite.Visible = ((bool)(resources.GetObject("barBottomDockSite.Visible")));
            // 
            // barLeftDockSite
            // 
            this.barLeftDockSite.AccessibleDescription = resources.GetString("barLeftDockSite.AccessibleDescription");
            this.barLeftDockSite.AccessibleName = resources.GetString("barLeftDockSite.AccessibleName");
            this.barLeftDockSite.AccessibleRole = System.Windows.Forms.AccessibleRole.Window;
            this.barLeftDockSite.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("barLeftDockSite.Anchor")));
            this.barLeftDockSite.BackColor2 = System.Drawing.Color.Transparent;
            this.barLeftDockSite.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("barLeftDockSite.BackgroundImage")));
            this.barLeftDockSite.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("barLeftDockSite.Dock")));
            this.barLeftDockSite.Enabled = ((bool)(resources.GetObject("barLeftDockSite.Enabled")));
            this.barLeftDockSite.Font = ((System.Drawing.Font)(resources.GetObject("barLeftDockSite.Font")));
            this.barLeftDockSite.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("barLeftDockSite.ImeMode")));
            this.barLeftDockSite.Location = ((System.Drawing.Point)(resources.GetObject("barLeftDockSite.Location")));
            this.barLeftDockSite.Name = "barLeftDockSite";
            this.barLeftDockSite.NeedsLayout = false;
            this.barLeftDockSite.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("barLeftDockSite.RightToLeft")));
            this.barLeftDockSite.Size = ((System.Drawing.Size)(resources.GetObject("barLeftDockSite.Size")));
            this.barLeftDockSite.TabIndex = ((int)(resources.GetObject("barLeftDockSite.TabIndex")));
            this.barLeftDockSite.TabStop = false;
            this.barLeftDockSite.Text = resources.GetString("barLeftDockSite.Text");
            this.barLeftDockSite.Visible = ((bool)(resources.GetObject("barLeftDockSite.Visible")));
            // 
            // barRightDockSite
            // 
            this.barRightDockSite.AccessibleDescription = resources.GetString("barRightDockSite.AccessibleDescription");
            this.barRightDockSite.AccessibleName = resources.GetString("barRightDockSite.AccessibleName");
            this.barRightDockSite.AccessibleRole = System.Windows.Forms.AccessibleRole.Window;
            this.barRightDockSite.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("barRightDockSite.Anchor")));
            this.barRightDockSite.BackColor2 = System.Drawing.Color.Transparent;
            this.barRightDockSite.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("barRightDockSite.BackgroundImage")));
            this.barRightDockSite.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("barRightDockSite.Dock")));
            this.barRightDockSite.Enabled = ((bool)(resources.GetObject("barRightDockSite.Enabled")));
            this.barRightDockSite.Font = ((System.Drawing.Font)(resources.GetObject("barRightDockSite.Font")));
            this.barRightDockSite.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("barRightDockSite.ImeMode")));
            this.barRightDockSite.Location = ((System.Drawing.Point)(resources.GetObject("barRightDockSite.Location")));
            this.barRightDockSite.Name = "barRightDockSite";
            this.barRightDockSite.NeedsLayout = false;
            this.barRightDockSite.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("barRightDockSite.RightToLeft")));
            this.barRightDockSite.Size = ((System.Drawing.Size)(resources.GetObject("barRightDockSite.Size")));
            this.barRightDockSite.TabIndex = ((int)(resources.GetObject("barRightDockSite.TabIndex")));
            this.barRightDockSite.TabStop = false;
            this.barRightDockSite.Text = resources.GetString("barRightDockSite.Text");
            this.barRightDockSite.Visible = ((bool)(resources.GetObject("barRightDockSite.Visible")));
            // 
            // barTopDockSite
            // 
            this.barTopDockSite.AccessibleDescription = resources.GetString("barTopDockSite.AccessibleDescription");
            this.barTopDockSite.AccessibleName = resources.GetString("barTopDockSite.AccessibleName");
            this.barTopDockSite.AccessibleRole = System.Windows.Forms.AccessibleRole.Window;
            this.barTopDockSite.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("barTopDockSite.Anchor")));
            this.barTopDockSite.BackColor2 = System.Drawing.Color.Transparent;
            this.barTopDockSite.BackColorGradientAngle = 0;
            this.barTopDockSite.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("barTopDockSite.BackgroundImage")));
            this.barTopDockSite.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("barTopDockSite.Dock")));
            this.barTopDockSite.Enabled = ((bool)(resources.GetObject("barTopDockSite.Enabled")));
            this.barTopDockSite.Font = ((System.Drawing.Font)(resources.GetObject("barTopDockSite.Font")));
            this.barTopDockSite.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("barTopDockSite.ImeMode")));
            this.barTopDockSite.Location = ((System.Drawing.Point)(resources.GetObject("barTopDockSite.Location")));
            this.barTopDockSite.Name = "barTopDockSite";
            this.barTopDockSite.NeedsLayout = false;
            this.barTopDockSite.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("barTopDockSite.RightToLeft")));
            this.barTopDockSite.Size = ((System.Drawing.Size)(resources.GetObject("barTopDockSite.Size")));
            this.barTopDockSite.TabIndex = ((int)(resources.GetObject("barTopDockSite.TabIndex")));
            this.barTopDockSite.TabStop = false;
            this.barTopDockSite.Text = resources.GetString("barTopDockSite.Text");
            this.barTopDockSite.Visible = ((bool)(resources.GetObject("barTopDockSite.Visible")));
            // 
            // splitter1
            // 
            this.splitter1.AccessibleDescription = resources.GetString("splitter1.AccessibleDescription");
            this.splitter1.AccessibleName = resources.GetString("splitter1.AccessibleName");
            this.splitter1.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("splitter1.Anchor")));
            this.splitter1.BackColor = System.Drawing.SystemColors.Control;
            this.splitter1.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("splitter1.BackgroundImage")));
            this.splitter1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.splitter1.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("splitter1.Dock")));
            this.splitter1.Enabled = ((bool)(resources.GetObject("splitter1.Enabled")));
            this.splitter1.Font = ((System.Drawing.Font)(resources.GetObject("splitter1.Font")));
            this.splitter1.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("splitter1.ImeMode")));
            this.splitter1.Location = ((System.Drawing.Point)(resources.GetObject("splitter1.Location")));
            this.splitter1.MinExtra = ((int)(resources.GetObject("splitter1.MinExtra")));
            this.splitter1.MinSize = ((int)(resources.GetObject("splitter1.MinSize")));
            this.splitter1.Name = "splitter1";
            this.splitter1.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("splitter1.RightToLeft")));
            this.splitter1.Size = ((System.Drawing.Size)(resources.GetObject("splitter1.Size")));
            this.splitter1.TabIndex = ((int)(resources.GetObject("splitter1.TabIndex")));
            this.splitter1.TabStop = false;
            this.splitter1.Visible = ((bool)(resources.GetObject("splitter1.Visible")));
            // 
            // mCloseReminderTimer
            // 
            this.mCloseReminderTimer.Enabled = true;
            this.mCloseReminderTimer.Interval = 300000;
            this.mCloseReminderTimer.Tick += new System.EventHandler(this.mCloseReminderTimer_Tick);
            // 
            // mFreeTrialExpiredButton
            // 
            this.mFreeTrialExpiredButton.AccessibleDescription = resources.GetString("mFreeTrialExpiredButton.AccessibleDescription");
            this.mFreeTrialExpiredButton.AccessibleName = resources.GetString("mFreeTrialExpiredButton.AccessibleName");
            this.mFreeTrialExpiredButton.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("mFreeTrialExpiredButton.Anchor")));
            this.mFreeTrialExpiredButton.BackColor = System.Drawing.Color.Transparent;
            this.mFreeTrialExpiredButton.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("mFreeTrialExpiredButton.BackgroundImage")));
            this.mFreeTrialExpiredButton.ColorScheme.DockSiteBackColorGradientAngle = 0;
            this.mFreeTrialExpiredButton.ColorTable = DevComponents.DotNetBar.eButtonColor.Blue;
            this.mFreeTrialExpiredButton.Cursor = System.Windows.Forms.Cursors.Hand;
            this.mFreeTrialExpiredButton.CustomColorName = "CustomColors";
            this.mFreeTrialExpiredButton.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("mFreeTrialExpiredButton.Dock")));
            this.mFreeTrialExpiredButton.Enabled = ((bool)(resources.GetObject("mFreeTrialExpiredButton.Enabled")));
            this.mFreeTrialExpiredButton.FadeEffect = false;
            this.mFreeTrialExpiredButton.Font = ((System.Drawing.Font)(resources.GetObject("mFreeTrialExpiredButton.Font")));
            this.mFreeTrialExpiredButton.ForeColor = System.Drawing.SystemColors.ControlText;
            this.mFreeTrialExpiredButton.Image = ((System.Drawing.Image)(resources.GetObject("mFreeTrialExpiredButton.Image")));
            this.mFreeTrialExpiredButton.ImagePosition = DevComponents.DotNetBar.eImagePosition.Right;
            this.mFreeTrialExpiredButton.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("mFreeTrialExpiredButton.ImeMode")));
            this.mFreeTrialExpiredButton.Location = ((System.Drawing.Point)(resources.GetObject("mFreeTrialExpiredButton.Location")));
            this.mFreeTrialExpiredButton.Name = "mFreeTrialExpiredButton";
            this.mFreeTrialExpiredButton.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("mFreeTrialExpiredButton.RightToLeft")));
            this.mFreeTrialExpiredButton.Size = ((System.Drawing.Size)(resources.GetObject("mFreeTrialExpiredButton.Size")));
            this.mFreeTrialExpiredButton.TabIndex = ((int)(resources.GetObject("mFreeTrialExpiredButton.TabIndex")));
            this.mFreeTrialExpiredButton.TabStop = false;
            this.mFreeTrialExpiredButton.Text = resources.GetString("mFreeTrialExpiredButton.Text");
            this.mFreeTrialExpiredButton.Tooltip = resources.GetString("mFreeTrialExpiredButton.Tooltip");
            this.mFreeTrialExpiredButton.Visible = ((bool)(resources.GetObject("mFreeTrialExpiredButton.Visible")));
            this.mFreeTrialExpiredButton.Click += new System.EventHandler(this.mBuyNowButtonItem_Click);
            // 
            // mFreeTrialExpiredPanel
            // 
            this.mFreeTrialExpiredPanel.AccessibleDescription = resources.GetString("mFreeTrialExpiredPanel.AccessibleDescription");
            this.mFreeTrialExpiredPanel.AccessibleName = resources.GetString("mFreeTrialExpiredPanel.AccessibleName");
            this.mFreeTrialExpiredPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("mFreeTrialExpiredPanel.Anchor")));
            this.mFreeTrialExpiredPanel.AutoScroll = ((bool)(resources.GetObject("mFreeTrialExpiredPanel.AutoScroll")));
            this.mFreeTrialExpiredPanel.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("mFreeTrialExpiredPanel.AutoScrollMargin")));
            this.mFreeTrialExpiredPanel.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("mFreeTrialExpiredPanel.AutoScrollMinSize")));
            this.mFreeTrialExpiredPanel.BackColor = System.Drawing.Color.Transparent;
            this.mFreeTrialExpiredPanel.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("mFreeTrialExpiredPanel.BackgroundImage")));
            this.mFreeTrialExpiredPanel.Controls.Add(this.mFreeTrialExpiredButton);
            this.mFreeTrialExpiredPanel.Cursor = System.Windows.Forms.Cursors.Hand;
            this.mFreeTrialExpiredPanel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("mFreeTrialExpiredPanel.Dock")));
            this.mFreeTrialExpiredPanel.Enabled = ((bool)(resources.GetObject("mFreeTrialExpiredPanel.Enabled")));
            this.mFreeTrialExpiredPanel.Font = ((System.Drawing.Font)(resources.GetObject("mFreeTrialExpiredPanel.Font")));
            this.mFreeTrialExpiredPanel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("mFreeTrialExpiredPanel.ImeMode")));
            this.mFreeTrialExpiredPanel.Location = ((System.Drawing.Point)(resources.GetObject("mFreeTrialExpiredPanel.Location")));
            this.mFreeTrialExpiredPanel.Name = "mFreeTrialExpiredPanel";
            this.mFreeTrialExpiredPanel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("mFreeTrialExpiredPanel.RightToLeft")));
            this.mFreeTrialExpiredPanel.Size = ((System.Drawing.Size)(resources.GetObject("mFreeTrialExpiredPanel.Size")));
            this.mFreeTrialExpiredPanel.TabIndex = ((int)(resources.GetObject("mFreeTrialExpiredPanel.TabIndex")));
            this.mFreeTrialExpiredPanel.Text = resources.GetString("mFreeTrialExpiredPanel.Text");
            this.mFreeTrialExpiredPanel.Visible = ((bool)(resources.GetObject("mFreeTrialExpiredPanel.Visible")));
            // 
            // mGartelixPictureBox
            // 
            this.mGartelixPictureBox.AccessibleDescription = resources.GetString("mGartelixPictureBox.AccessibleDescription");
            this.mGartelixPictureBox.AccessibleName = resources.GetString("mGartelixPictureBox.AccessibleName");
            this.mGartelixPictureBox.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("mGartelixPictureBox.Anchor")));
            this.mGartelixPictureBox.BackColor = System.Drawing.Color.Transparent;
            this.mGartelixPictureBox.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("mGartelixPictureBox.BackgroundImage")));
            this.mGartelixPictureBox.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("mGartelixPictureBox.Dock")));
            this.mGartelixPictureBox.Enabled = ((bool)(resources.GetObject("mGartelixPictureBox.Enabled")));
            this.mGartelixPictureBox.Font = ((System.Drawing.Font)(resources.GetObject("mGartelixPictureBox.Font")));
            this.mGartelixPictureBox.Image = ((System.Drawing.Image)(resources.GetObject("mGartelixPictureBox.Image")));
            this.mGartelixPictureBox.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("mGartelixPictureBox.ImeMode")));
            this.mGartelixPictureBox.Location = ((System.Drawing.Point)(resources.GetObject("mGartelixPictureBox.Location")));
            this.mGartelixPictureBox.Name = "mGartelixPictureBox";
            this.mGartelixPictureBox.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("mGartelixPictureBox.RightToLeft")));
            this.mGartelixPictureBox.Size = ((System.Drawing.Size)(resources.GetObject("mGartelixPictureBox.Size")));
            this.mGartelixPictureBox.SizeMode = ((System.Windows.Forms.PictureBoxSizeMode)(resources.GetObject("mGartelixPictureBox.SizeMode")));
            this.mGartelixPictureBox.TabIndex = ((int)(resources.GetObject("mGartelixPictureBox.TabIndex")));
            this.mGartelixPictureBox.TabStop = false;
            this.mGartelixPictureBox.Text = resources.GetString("mGartelixPictureBox.Text");
            this.mGartelixPictureBox.Visible = ((bool)(resources.GetObject("mGartelixPictureBox.Visible")));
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
            this.mTopPanel.Controls.Add(this.mGartelixPictureBox);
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
            // mInternetDiskButton
            // 
            this.mInternetDiskButton.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.mInternetDiskButton.Cursor = System.Windows.Forms.Cursors.Hand;
            this.mInternetDiskButton.ForeColor = System.Drawing.SystemColors.ControlText;
            this.mInternetDiskButton.HotFontUnderline = true;
            this.mInternetDiskButton.HotForeColor = System.Drawing.SystemColors.ControlDark;
            this.mInternetDiskButton.HotTrackingStyle = DevComponents.DotNetBar.eHotTrackingStyle.Image;
            this.mInternetDiskButton.Name = "mInternetDiskButton";
            this.mInternetDiskButton.Tag = resources.GetString("mInternetDiskButton.Tag");
            this.mInternetDiskButton.Text = resources.GetString("mInternetDiskButton.Text");
            this.mInternetDiskButton.Tooltip = resources.GetString("mInternetDiskButton.Tooltip");
            // 
            // mMiddlePanel
            // 
            this.mMiddlePanel.AccessibleDescription = resources.GetString("mMiddlePanel.AccessibleDescription");
            this.mMiddlePanel.AccessibleName = resources.GetString("mMiddlePanel.AccessibleName");
            this.mMiddlePanel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("mMiddlePanel.Anchor")));
            this.mMiddlePanel.AutoScroll = ((bool)(resources.GetObject("mMiddlePanel.AutoScroll")));
            this.mMiddlePanel.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("mMiddlePanel.AutoScrollMargin")));
            this.mMiddlePanel.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("mMiddlePanel.AutoScrollMinSize")));
            this.mMiddlePanel.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("mMiddlePanel.BackgroundImage")));
            this.mMiddlePanel.Controls.Add(this.mDestinationPanel);
            this.mMiddlePanel.Controls.Add(this.mLeftMenuPanel);
            this.mMiddlePanel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("mMiddlePanel.Dock")));
            this.mMiddlePanel.Enabled = ((bool)(resources.GetObject("mMiddlePanel.Enabled")));
            this.mMiddlePanel.Font = ((System.Drawing.Font)(resources.GetObject("mMiddlePanel.Font")));
            this.mMiddlePanel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("mMiddlePanel.ImeMode")));
            this.mMiddlePanel.Location = ((System.Drawing.Point)(resources.GetObject("mMiddlePanel.Location")));
            this.mMiddlePanel.Name = "mMiddlePanel";
            this.mMiddlePanel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("mMiddlePanel.RightToLeft")));
            this.mMiddlePanel.Size = ((System.Drawing.Size)(resources.GetObject("mMiddlePanel.Size")));
            this.mMiddlePanel.TabIndex = ((int)(resources.GetObject("mMiddlePanel.TabIndex")));
            this.mMiddlePanel.Text = resources.GetString("mMiddlePanel.Text");
            this.mMiddlePanel.Visible = ((bool)(resources.GetObject("mMiddlePanel.Visible")));
            // 
            // mDestinationPanel
            // 
            this.mDestinationPanel.AccessibleDescription = resources.GetString("mDestinationPanel.AccessibleDescription");
            this.mDestinationPanel.AccessibleName = resources.GetString("mDestinationPanel.AccessibleName");
            this.mDestinationPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("mDestinationPanel.Anchor")));
            this.mDestinationPanel.AutoScroll = ((bool)(resources.GetObject("mDestinationPanel.AutoScroll")));
            this.mDestinationPanel.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("mDestinationPanel.AutoScrollMargin")));
            this.mDestinationPanel.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("mDestinationPanel.AutoScrollMinSize")));
            this.mDestinationPanel.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("mDestinationPanel.BackgroundImage")));
            this.mDestinationPanel.Controls.Add(this.mMessageSinkPanelListBox);
            this.mDestinationPanel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("mDestinationPanel.Dock")));
            this.mDestinationPanel.Enabled = ((bool)(resources.GetObject("mDestinationPanel.Enabled")));
            this.mDestinationPanel.Font = ((System.Drawing.Font)(resources.GetObject("mDestinationPanel.Font")));
            this.mDestinationPanel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("mDestinationPanel.ImeMode")));
            this.mDestinationPanel.Location = ((System.Drawing.Point)(resources.GetObject("mDestinationPanel.Location")));
            this.mDestinationPanel.Name = "mDestinationPanel";
            this.mDestinationPanel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("mDestinationPanel.RightToLeft")));
            this.mDestinationPanel.Size = ((System.Drawing.Size)(resources.GetObject("mDestinationPanel.Size")));
            this.mDestinationPanel.TabIndex = ((int)(resources.GetObject("mDestinationPanel.TabIndex")));
            this.mDestinationPanel.Text = resources.GetString("mDestinationPanel.Text");
            this.mDestinationPanel.Visible = ((bool)(resources.GetObject("mDestinationPanel.Visible")));
            // 
            // mMessageSinkPanelListBox
            // 
            this.mMessageSinkPanelListBox.AccessibleDescription = resources.GetString("mMessageSinkPanelListBox.AccessibleDescription");
            this.mMessageSinkPanelListBox.AccessibleName = resources.GetString("mMessageSinkPanelListBox.AccessibleName");
            this.mMessageSinkPanelListBox.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("mMessageSinkPanelListBox.Anchor")));
            this.mMessageSinkPanelListBox.AutoScroll = ((bool)(resources.GetObject("mMessageSinkPanelListBox.AutoScroll")));
            this.mMessageSinkPanelListBox.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("mMessageSinkPanelListBox.AutoScrollMargin")));
            this.mMessageSinkPanelListBox.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("mMessageSinkPanelListBox.AutoScrollMinSize")));
            this.mMessageSinkPanelListBox.BackColor = System.Drawing.Color.White;
            this.mMessageSinkPanelListBox.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("mMessageSinkPanelListBox.BackgroundImage")));
            this.mMessageSinkPanelListBox.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.mMessageSinkPanelListBox.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("mMessageSinkPanelListBox.Dock")));
            this.mMessageSinkPanelListBox.DrawBorder = true;
            this.mMessageSinkPanelListBox.Enabled = ((bool)(resources.GetObject("mMessageSinkPanelListBox.Enabled")));
            this.mMessageSinkPanelListBox.FillPanel = false;
            this.mMessageSinkPanelListBox.Font = ((System.Drawing.Font)(resources.GetObject("mMessageSinkPanelListBox.Font")));
            this.mMessageSinkPanelListBox.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("mMessageSinkPanelListBox.ImeMode")));
            this.mMessageSinkPanelListBox.Location = ((System.Drawing.Point)(resources.GetObject("mMessageSinkPanelListBox.Location")));
            this.mMessageSinkPanelListBox.Name = "mMessageSinkPanelListBox";
            this.mMessageSinkPanelListBox.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("mMessageSinkPanelListBox.RightToLeft")));
            this.mMessageSinkPanelListBox.SelectColor = System.Drawing.Color.Black;
            this.mMessageSinkPanelListBox.Size = ((System.Drawing.Size)(resources.GetObject("mMessageSinkPanelListBox.Size")));
            this.mMessageSinkPanelListBox.TabIndex = ((int)(resources.GetObject("mMessageSinkPanelListBox.TabIndex")));
            this.mMessageSinkPanelListBox.Text = resources.GetString("mMessageSinkPanelListBox.Text");
            this.mMessageSinkPanelListBox.Visible = ((bool)(resources.GetObject("mMessageSinkPanelListBox.Visible")));
            this.mMessageSinkPanelListBox.SelectionChanged += new Galvilix.DataClad.UI.PanelListBox.SelectionChangedEventHandler(this.mMessageSinkPanelListBox_SelectionChanged);
            // 
            // mLeftMenuPanel
            // 
            this.mLeftMenuPanel.AccessibleDescription = resources.GetString("mLeftMenuPanel.AccessibleDescription");
            this.mLeftMenuPanel.AccessibleName = resources.GetString("mLeftMenuPanel.AccessibleName");
            this.mLeftMenuPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("mLeftMenuPanel.Anchor")));
            this.mLeftMenuPanel.AutoScroll = ((bool)(resources.GetObject("mLeftMenuPanel.AutoScroll")));
            this.mLeftMenuPanel.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("mLeftMenuPanel.AutoScrollMargin")));
            this.mLeftMenuPanel.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("mLeftMenuPanel.AutoScrollMinSize")));
            this.mLeftMenuPanel.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("mLeftMenuPanel.BackgroundImage")));
            this.mLeftMenuPanel.Controls.Add(this.mExplorerBar);
            this.mLeftMenuPanel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("mLeftMenuPanel.Dock")));
            this.mLeftMenuPanel.Enabled = ((bool)(resources.GetObject("mLeftMenuPanel.Enabled")));
            this.mLeftMenuPanel.Font = ((System.Drawing.Font)(resources.GetObject("mLeftMenuPanel.Font")));
            this.mLeftMenuPanel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("mLeftMenuPanel.ImeMode")));
            this.mLeftMenuPanel.Location = ((System.Drawing.Point)(resources.GetObject("mLeftMenuPanel.Location")));
            this.mLeftMenuPanel.Name = "mLeftMenuPanel";
            this.mLeftMenuPanel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("mLeftMenuPanel.RightToLeft")));
            this.mLeftMenuPanel.Size = ((System.Drawing.Size)(resources.GetObject("mLeftMenuPanel.Size")));
            this.mLeftMenuPanel.TabIndex = ((int)(resources.GetObject("mLeftMenuPanel.TabIndex")));
            this.mLeftMenuPanel.Text = resources.GetString("mLeftMenuPanel.Text");
            this.mLeftMenuPanel.Visible = ((bool)(resources.GetObject("mLeftMenuPanel.Visible")));
            // 
            // mExplorerBar
            // 
            this.mExplorerBar.AccessibleDescription = resources.GetString("mExplorerBar.AccessibleDescription");
            this.mExplorerBar.AccessibleName = resources.GetString("mExplorerBar.AccessibleName");
            this.mExplorerBar.AccessibleRole = System.Windows.Forms.AccessibleRole.ToolBar;
            this.mExplorerBar.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("mExplorerBar.Anchor")));
            this.mExplorerBar.BackColor = System.Drawing.Color.Transparent;
            this.mExplorerBar.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("mExplorerBar.BackgroundImage")));
            this.mExplorerBar.BackStyle.BackColor = System.Drawing.Color.Transparent;
            this.mExplorerBar.BackStyle.BackColor2 = System.Drawing.Color.Transparent;
            this.mExplorerBar.BackStyle.BackColorGradientAngle = 90;
            this.mExplorerBar.BackStyle.BackgroundImageAlpha = ((byte)(150));
            this.mExplorerBar.ColorScheme.DockSiteBackColorGradientAngle = 0;
            this.mExplorerBar.ColorScheme.ItemCheckedBackground = System.Drawing.Color.LightSteelBlue;
            this.mExplorerBar.ColorScheme.ItemCheckedBackground2 = System.Drawing.Color.WhiteSmoke;
            this.mExplorerBar.Controls.Add(this.mExplorerBarMenu);
            this.mExplorerBar.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("mExplorerBar.Dock")));
            this.mExplorerBar.Enabled = ((bool)(resources.GetObject("mExplorerBar.Enabled")));
            this.mExplorerBar.Font = ((System.Drawing.Font)(resources.GetObject("mExplorerBar.Font")));
            this.mExplorerBar.GroupImages = null;
            this.mExplorerBar.Images = null;
            this.mExplorerBar.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("mExplorerBar.ImeMode")));
            this.mExplorerBar.Location = ((System.Drawing.Point)(resources.GetObject("mExplorerBar.Location")));
            this.mExplorerBar.Name = "mExplorerBar";
            this.mExplorerBar.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("mExplorerBar.RightToLeft")));
            this.mExplorerBar.Size = ((System.Drawing.Size)(resources.GetObject("mExplorerBar.Size")));
            this.mExplorerBar.StockStyle = DevComponents.DotNetBar.eExplorerBarStockStyle.SilverSpecial;
            this.mExplorerBar.TabIndex = ((int)(resources.GetObject("mExplorerBar.TabIndex")));
            this.mExplorerBar.Text = resources.GetString("mExplorerBar.Text");
            this.mExplorerBar.ThemeAware = true;
            this.mExplorerBar.Visible = ((bool)(resources.GetObject("mExplorerBar.Visible")));
            // 
            // mExplorerBarMenu
            // 
            this.mExplorerBarMenu.AccessibleDescription = resources.GetString("mExplorerBarMenu.AccessibleDescription");
            this.mExplorerBarMenu.AccessibleName = resources.GetString("mExplorerBarMenu.AccessibleName");
            this.mExplorerBarMenu.AccessibleRole = System.Windows.Forms.AccessibleRole.ToolBar;
            this.mExplorerBarMenu.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("mExplorerBarMenu.Anchor")));
            this.mExplorerBarMenu.BackColor = System.Drawing.Color.Transparent;
            this.mExplorerBarMenu.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("mExplorerBarMenu.BackgroundImage")));
            this.mExplorerBarMenu.BackStyle.BackColor = System.Drawing.Color.Transparent;
            this.mExplorerBarMenu.BackStyle.BackColor2 = System.Drawing.Color.Transparent;
            this.mExplorerBarMenu.BackStyle.BackColorGradientAngle = 45;
            this.mExplorerBarMenu.BackStyle.BackgroundImageAlpha = ((byte)(150));
            this.mExplorerBarMenu.BackStyle.CornerType = DevComponents.DotNetBar.eCornerType.Rounded;
            this.mExplorerBarMenu.ColorScheme.BarBackground = System.Drawing.Color.Silver;
            this.mExplorerBarMenu.ColorScheme.BarBackground2 = System.Drawing.Color.White;
            this.mExplorerBarMenu.ColorScheme.BarCaptionBackground = System.Drawing.Color.White;
            this.mExplorerBarMenu.ColorScheme.BarCaptionBackground2 = System.Drawing.Color.Silver;
            this.mExplorerBarMenu.ColorScheme.BarCaptionText = System.Drawing.Color.Black;
            this.mExplorerBarMenu.ColorScheme.BarDockedBorder = System.Drawing.Color.Transparent;
            this.mExplorerBarMenu.ColorScheme.BarFloatingBorder = System.Drawing.Color.Transparent;
            this.mExplorerBarMenu.ColorScheme.BarPopupBackground = System.Drawing.Color.White;
            this.mExplorerBarMenu.ColorScheme.BarPopupBorder = System.Drawing.Color.Silver;
            this.mExplorerBarMenu.ColorScheme.CustomizeBackground = System.Drawing.Color.Transparent;
            this.mExplorerBarMenu.ColorScheme.CustomizeBackground2 = System.Drawing.Color.Transparent;
            this.mExplorerBarMenu.ColorScheme.CustomizeText = System.Drawing.Color.Black;
            this.mExplorerBarMenu.ColorScheme.DockSiteBackColor = System.Drawing.Color.Transparent;
            this.mExplorerBarMenu.ColorScheme.DockSiteBackColor2 = System.Drawing.Color.Transparent;
            this.mExplorerBarMenu.ColorScheme.DockSiteBackColorGradientAngle = 0;
            this.mExplorerBarMenu.ColorScheme.ExplorerBarBackground = System.Drawing.Color.Transparent;
            this.mExplorerBarMenu.ColorScheme.ExplorerBarBackground2 = System.Drawing.Color.Transparent;
            this.mExplorerBarMenu.ColorScheme.ItemBackground = System.Drawing.Color.Silver;
            this.mExplorerBarMenu.ColorScheme.ItemBackground2 = System.Drawing.Color.White;
            this.mExplorerBarMenu.ColorScheme.ItemBackgroundGradientAngle = 50;
            this.mExplorerBarMenu.ColorScheme.ItemCheckedBackground = System.Drawing.Color.LightSteelBlue;
            this.mExplorerBarMenu.ColorScheme.ItemCheckedBackground2 = System.Drawing.Color.White;
            this.mExplorerBarMenu.ColorScheme.ItemCheckedBorder = System.Drawing.Color.Silver;
            this.mExplorerBarMenu.ColorScheme.ItemCheckedText = System.Drawing.Color.Black;
            this.mExplorerBarMenu.ColorScheme.ItemDisabledText = System.Drawing.Color.Gray;
            this.mExplorerBarMenu.ColorScheme.ItemExpandedBackground = System.Drawing.Color.LightSteelBlue;
            this.mExplorerBarMenu.ColorScheme.ItemExpandedBackground2 = System.Drawing.Color.White;
            this.mExplorerBarMenu.ColorScheme.ItemExpandedBorder = System.Drawing.Color.Silver;
            this.mExplorerBarMenu.ColorScheme.ItemExpandedText = System.Drawing.Color.Black;
            this.mExplorerBarMenu.ColorScheme.ItemHotBackground = System.Drawing.Color.LightSteelBlue;
            this.mExplorerBarMenu.ColorScheme.ItemHotBackground2 = System.Drawing.Color.White;
            this.mExplorerBarMenu.ColorScheme.ItemHotBorder = System.Drawing.Color.Silver;
            this.mExplorerBarMenu.ColorScheme.ItemHotText = System.Drawing.Color.Black;
            this.mExplorerBarMenu.ColorScheme.ItemPressedBackground = System.Drawing.Color.LightSteelBlue;
            this.mExplorerBarMenu.ColorScheme.ItemPressedBackground2 = System.Drawing.Color.White;
            this.mExplorerBarMenu.ColorScheme.ItemPressedBorder = System.Drawing.Color.Silver;
            this.mExplorerBarMenu.ColorScheme.ItemPressedText = System.Drawing.Color.Black;
            this.mExplorerBarMenu.ColorScheme.ItemSeparator = System.Drawing.Color.Silver;
            this.mExplorerBarMenu.ColorScheme.ItemSeparatorShade = System.Drawing.Color.Empty;
            this.mExplorerBarMenu.ColorScheme.ItemText = System.Drawing.Color.Black;
            this.mExplorerBarMenu.ColorScheme.MenuBackground = System.Drawing.Color.Silver;
            this.mExplorerBarMenu.ColorScheme.MenuBackground2 = System.Drawing.Color.White;
            this.mExplorerBarMenu.ColorScheme.MenuBarBackground = System.Drawing.Color.Silver;
            this.mExplorerBarMenu.ColorScheme.MenuBarBackground2 = System.Drawing.Color.White;
            this.mExplorerBarMenu.ColorScheme.MenuSide = System.Drawing.Color.Silver;
            this.mExplorerBarMenu.ColorScheme.MenuSide2 = System.Drawing.Color.Silver;
            this.mExplorerBarMenu.ColorScheme.PanelBackground = System.Drawing.Color.Transparent;
            this.mExplorerBarMenu.ColorScheme.PanelBackground2 = System.Drawing.Color.Transparent;
            this.mExplorerBarMenu.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("mExplorerBarMenu.Dock")));
            this.mExplorerBarMenu.Enabled = ((bool)(resources.GetObject("mExplorerBarMenu.Enabled")));
            this.mExplorerBarMenu.Font = ((System.Drawing.Font)(resources.GetObject("mExplorerBarMenu.Font")));
            this.mExplorerBarMenu.GroupImages = null;
            this.mExplorerBarMenu.Groups.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.mBackupRestoreGroup,
            this.mProviderInstanceGroup,
            this.mOtherToolsGroup});
            this.mExplorerBarMenu.Images = null;
            this.mExplorerBarMenu.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("mExplorerBarMenu.ImeMode")));
            this.mExplorerBarMenu.Location = ((System.Drawing.Point)(resources.GetObject("mExplorerBarMenu.Location")));
            this.mExplorerBarMenu.Name = "mExplorerBarMenu";
            this.mExplorerBarMenu.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("mExplorerBarMenu.RightToLeft")));
            this.mExplorerBarMenu.Size = ((System.Drawing.Size)(resources.GetObject("mExplorerBarMenu.Size")));
            this.mExplorerBarMenu.TabIndex = ((int)(resources.GetObject("mExplorerBarMenu.TabIndex")));
            this.mExplorerBarMenu.Text = resources.GetString("mExplorerBarMenu.Text");
            this.mExplorerBarMenu.Visible = ((bool)(resources.GetObject("mExplorerBarMenu.Visible")));
            // 
            // mBackupRestoreGroup
            // 
            this.mBackupRestoreGroup.BackStyle.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(241)))), ((int)(((byte)(245)))));
            this.mBackupRestoreGroup.BackStyle.BorderBottom = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.mBackupRestoreGroup.BackStyle.BorderBottomWidth = 1;
            this.mBackupRestoreGroup.BackStyle.BorderColor = System.Drawing.Color.White;
            this.mBackupRestoreGroup.BackStyle.BorderLeft = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.mBackupRestoreGroup.BackStyle.BorderLeftWidth = 1;
            this.mBackupRestoreGroup.BackStyle.BorderRight = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.mBackupRestoreGroup.BackStyle.BorderRightWidth = 1;
            this.mBackupRestoreGroup.CanCustomize = false;
            this.mBackupRestoreGroup.ExpandBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(188)))), ((int)(((byte)(189)))), ((int)(((byte)(203)))));
            this.mBackupRestoreGroup.Expanded = true;
            this.mBackupRestoreGroup.ExpandForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(49)))), ((int)(((byte)(68)))), ((int)(((byte)(115)))));
            this.mBackupRestoreGroup.ExpandHotBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(194)))), ((int)(((byte)(195)))), ((int)(((byte)(208)))));
            this.mBackupRestoreGroup.ExpandHotForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(126)))), ((int)(((byte)(124)))), ((int)(((byte)(124)))));
            this.mBackupRestoreGroup.Name = "mBackupRestoreGroup";
            this.mBackupRestoreGroup.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.mRestoreButtonItem,
            this.mCreateBackupButtonItem,
            this.mPauseBackupsButtonItem});
            this.mBackupRestoreGroup.Tag = resources.GetString("mBackupRestoreGroup.Tag");
            this.mBackupRestoreGroup.Text = resources.GetString("mBackupRestoreGroup.Text");
            this.mBackupRestoreGroup.TitleHotStyle.BackColor = System.Drawing.Color.LightSteelBlue;
            this.mBackupRestoreGroup.TitleHotStyle.BackColor2 = System.Drawing.Color.LightSteelBlue;
            this.mBackupRestoreGroup.TitleHotStyle.CornerDiameter = 3;
            this.mBackupRestoreGroup.TitleHotStyle.TextColor = System.Drawing.Color.Black;
            this.mBackupRestoreGroup.TitleStyle.BackColor = System.Drawing.Color.White;
            this.mBackupRestoreGroup.TitleStyle.BackColor2 = System.Drawing.Color.LightSteelBlue;
            this.mBackupRestoreGroup.TitleStyle.CornerDiameter = 3;
            this.mBackupRestoreGroup.TitleStyle.TextColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.mBackupRestoreGroup.Tooltip = resources.GetString("mBackupRestoreGroup.Tooltip");
            // 
            // mRestoreButtonItem
            // 
            this.mRestoreButtonItem.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.mRestoreButtonItem.ColorTable = DevComponents.DotNetBar.eButtonColor.BlueWithBackground;
            this.mRestoreButtonItem.Cursor = System.Windows.Forms.Cursors.Hand;
            this.mRestoreButtonItem.ForeColor = System.Drawing.Color.Black;
            this.mRestoreButtonItem.HotForeColor = System.Drawing.Color.Black;
            this.mRestoreButtonItem.Image = ((System.Drawing.Image)(resources.GetObject("mRestoreButtonItem.Image")));
            this.mRestoreButtonItem.Name = "mRestoreButtonItem";
            this.mRestoreButtonItem.PopupSide = DevComponents.DotNetBar.ePopupSide.Left;
            this.mRestoreButtonItem.Tag = resources.GetString("mRestoreButtonItem.Tag");
            this.mRestoreButtonItem.Text = resources.GetString("mRestoreButtonItem.Text");
            this.mRestoreButtonItem.Tooltip = resources.GetString("mRestoreButtonItem.Tooltip");
            this.mRestoreButtonItem.Click += new System.EventHandler(this.mRestoreButtonItem_Click);
            // 
            // mCreateBackupButtonItem
            // 
            this.mCreateBackupButtonItem.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.mCreateBackupButtonItem.ColorTable = DevComponents.DotNetBar.eButtonColor.BlueWithBackground;
            this.mCreateBackupButtonItem.Cursor = System.Windows.Forms.Cursors.Hand;
            this.mCreateBackupButtonItem.ForeColor = System.Drawing.Color.Black;
            this.mCreateBackupButtonItem.HotForeColor = System.Drawing.Color.Black;
            this.mCreateBackupButtonItem.Image = ((System.Drawing.Image)(resources.GetObject("mCreateBackupButtonItem.Image")));
            this.mCreateBackupButtonItem.Name = "mCreateBackupButtonItem";
            this.mCreateBackupButtonItem.PopupSide = DevComponents.DotNetBar.ePopupSide.Left;
            this.mCreateBackupButtonItem.Tag = resources.GetString("mCreateBackupButtonItem.Tag");
            this.mCreateBackupButtonItem.Text = resources.GetString("mCreateBackupButtonItem.Text");
            this.mCreateBackupButtonItem.Tooltip = resources.GetString("mCreateBackupButtonItem.Tooltip");
            this.mCreateBackupButtonItem.Click += new System.EventHandler(this.mCreateBackupButtonItem_Click);
            // 
            // mPauseBackupsButtonItem
            // 
            this.mPauseBackupsButtonItem.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.mPauseBackupsButtonItem.ColorTable = DevComponents.DotNetBar.eButtonColor.BlueWithBackground;
            this.mPauseBackupsButtonItem.Cursor = System.Windows.Forms.Cursors.Hand;
            this.mPauseBackupsButtonItem.ForeColor = System.Drawing.Color.Black;
            this.mPauseBackupsButtonItem.HotForeColor = System.Drawing.Color.Black;
            this.mPauseBackupsButtonItem.Image = ((System.Drawing.Image)(resources.GetObject("mPauseBackupsButtonItem.Image")));
            this.mPauseBackupsButtonItem.Name = "mPauseBackupsButtonItem";
            this.mPauseBackupsButtonItem.PopupSide = DevComponents.DotNetBar.ePopupSide.Left;
            this.mPauseBackupsButtonItem.Tag = resources.GetString("mPauseBackupsButtonItem.Tag");
            this.mPauseBackupsButtonItem.Text = resources.GetString("mPauseBackupsButtonItem.Text");
            this.mPauseBackupsButtonItem.Tooltip = resources.GetString("mPauseBackupsButtonItem.Tooltip");
            this.mPauseBackupsButtonItem.Click += new System.EventHandler(this.mPauseBackupsButtonItem_Click);
            // 
            // mProviderInstanceGroup
            // 
            this.mProviderInstanceGroup.BackStyle.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(241)))), ((int)(((byte)(245)))));
            this.mProviderInstanceGroup.BackStyle.BorderBottom = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.mProviderInstanceGroup.BackStyle.BorderBottomWidth = 1;
            this.mProviderInstanceGroup.BackStyle.BorderColor = System.Drawing.Color.White;
            this.mProviderInstanceGroup.BackStyle.BorderLeft = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.mProviderInstanceGroup.BackStyle.BorderLeftWidth = 1;
            this.mProviderInstanceGroup.BackStyle.BorderRight = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.mProviderInstanceGroup.BackStyle.BorderRightWidth = 1;
            this.mProviderInstanceGroup.CanCustomize = false;
            this.mProviderInstanceGroup.ExpandBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(188)))), ((int)(((byte)(189)))), ((int)(((byte)(203)))));
            this.mProviderInstanceGroup.Expanded = true;
            this.mProviderInstanceGroup.ExpandForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(49)))), ((int)(((byte)(68)))), ((int)(((byte)(115)))));
            this.mProviderInstanceGroup.ExpandHotBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(194)))), ((int)(((byte)(195)))), ((int)(((byte)(208)))));
            this.mProviderInstanceGroup.ExpandHotForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(126)))), ((int)(((byte)(124)))), ((int)(((byte)(124)))));
            this.mProviderInstanceGroup.Image = ((System.Drawing.Image)(resources.GetObject("mProviderInstanceGroup.Image")));
            this.mProviderInstanceGroup.Name = "mProviderInstanceGroup";
            this.mProviderInstanceGroup.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.mChangeSelectedFilesButtonItem,
            this.mChangeSelectedSettingsButtonItem,
            this.mChangePasswordButtonItem,
            this.mRemoveBackupButtonItem,
            this.mLogButtonItem});
            this.mProviderInstanceGroup.Tag = resources.GetString("mProviderInstanceGroup.Tag");
            this.mProviderInstanceGroup.Text = resources.GetString("mProviderInstanceGroup.Text");
            this.mProviderInstanceGroup.TitleHotStyle.BackColor = System.Drawing.Color.LightSteelBlue;
            this.mProviderInstanceGroup.TitleHotStyle.BackColor2 = System.Drawing.Color.LightSteelBlue;
            this.mProviderInstanceGroup.TitleHotStyle.CornerDiameter = 3;
            this.mProviderInstanceGroup.TitleHotStyle.TextColor = System.Drawing.Color.Black;
            this.mProviderInstanceGroup.TitleStyle.BackColor = System.Drawing.Color.White;
            this.mProviderInstanceGroup.TitleStyle.BackColor2 = System.Drawing.Color.LightSteelBlue;
            this.mProviderInstanceGroup.TitleStyle.CornerDiameter = 3;
            this.mProviderInstanceGroup.TitleStyle.TextColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.mProviderInstanceGroup.Tooltip = resources.GetString("mProviderInstanceGroup.Tooltip");
            this.mProviderInstanceGroup.Visible = false;
            // 
            // mChangeSelectedFilesButtonItem
            // 
            this.mChangeSelectedFilesButtonItem.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.mChangeSelectedFilesButtonItem.ColorTable = DevComponents.DotNetBar.eButtonColor.BlueWithBackground;
            this.mChangeSelectedFilesButtonItem.Cursor = System.Windows.Forms.Cursors.Hand;
            this.mChangeSelectedFilesButtonItem.ForeColor = System.Drawing.Color.Black;
            this.mChangeSelectedFilesButtonItem.HotForeColor = System.Drawing.Color.Black;
            this.mChangeSelectedFilesButtonItem.Image = ((System.Drawing.Image)(resources.GetObject("mChangeSelectedFilesButtonItem.Image")));
            this.mChangeSelectedFilesButtonItem.Name = "mChangeSelectedFilesButtonItem";
            this.mChangeSelectedFilesButtonItem.PopupSide = DevComponents.DotNetBar.ePopupSide.Left;
            this.mChangeSelectedFilesButtonItem.Tag = resources.GetString("mChangeSelectedFilesButtonItem.Tag");
            this.mChangeSelectedFilesButtonItem.Text = resources.GetString("mChangeSelectedFilesButtonItem.Text");
            this.mChangeSelectedFilesButtonItem.Tooltip = resources.GetString("mChangeSelectedFilesButtonItem.Tooltip");
            this.mChangeSelectedFilesButtonItem.Click += new System.EventHandler(this.mChangeSelectedFilesButtonItem_Click);
            // 
            // mChangeSelectedSettingsButtonItem
            // 
            this.mChangeSelectedSettingsButtonItem.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.mChangeSelectedSettingsButtonItem.ColorTable = DevComponents.DotNetBar.eButtonColor.BlueWithBackground;
            this.mChangeSelectedSettingsButtonItem.Cursor = System.Windows.Forms.Cursors.Hand;
            this.mChangeSelectedSettingsButtonItem.ForeColor = System.Drawing.Color.Black;
            this.mChangeSelectedSettingsButtonItem.HotForeColor = System.Drawing.Color.Black;
            this.mChangeSelectedSettingsButtonItem.Image = ((System.Drawing.Image)(resources.GetObject("mChangeSelectedSettingsButtonItem.Image")));
            this.mChangeSelectedSettingsButtonItem.Name = "mChangeSelectedSettingsButtonItem";
            this.mChangeSelectedSettingsButtonItem.PopupSide = DevComponents.DotNetBar.ePopupSide.Left;
            this.mChangeSelectedSettingsButtonItem.Tag = resources.GetString("mChangeSelectedSettingsButtonItem.Tag");
            this.mChangeSelectedSettingsButtonItem.Text = resources.GetString("mChangeSelectedSettingsButtonItem.Text");
            this.mChangeSelectedSettingsButtonItem.Tooltip = resources.GetString("mChangeSelectedSettingsButtonItem.Tooltip");
            this.mChangeSelectedSettingsButtonItem.Click += new System.EventHandler(this.mChangeSelectedSettingsButtonItem_Click);
            // 
            // mChangePasswordButtonItem
            // 
            this.mChangePasswordButtonItem.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.mChangePasswordButtonItem.ColorTable = DevComponents.DotNetBar.eButtonColor.BlueWithBackground;
            this.mChangePasswordButtonItem.Cursor = System.Windows.Forms.Cursors.Hand;
            this.mChangePasswordButtonItem.ForeColor = System.Drawing.Color.Black;
            this.mChangePasswordButtonItem.HotForeColor = System.Drawing.Color.Black;
            this.mChangePasswordButtonItem.Image = ((System.Drawing.Image)(resources.GetObject("mChangePasswordButtonItem.Image")));
            this.mChangePasswordButtonItem.Name = "mChangePasswordButtonItem";
            this.mChangePasswordButtonItem.PopupSide = DevComponents.DotNetBar.ePopupSide.Left;
            this.mChangePasswordButtonItem.Tag = resources.GetString("mChangePasswordButtonItem.Tag");
            this.mChangePasswordButtonItem.Text = resources.GetString("mChangePasswordButtonItem.Text");
            this.mChangePasswordButtonItem.Tooltip = resources.GetString("mChangePasswordButtonItem.Tooltip");
            this.mChangePasswordButtonItem.Click += new System.EventHandler(this.mChangePasswordButtonItem_Click);
            // 
            // mRemoveBackupButtonItem
            // 
            this.mRemoveBackupButtonItem.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.mRemoveBackupButtonItem.ColorTable = DevComponents.DotNetBar.eButtonColor.BlueWithBackground;
            this.mRemoveBackupButtonItem.Cursor = System.Windows.Forms.Cursors.Hand;
            this.mRemoveBackupButtonItem.ForeColor = System.Drawing.Color.Black;
            this.mRemoveBackupButtonItem.HotForeColor = System.Drawing.Color.Black;
            this.mRemoveBackupButtonItem.Image = ((System.Drawing.Image)(resources.GetObject("mRemoveBackupButtonItem.Image")));
            this.mRemoveBackupButtonItem.Name = "mRemoveBackupButtonItem";
            this.mRemoveBackupButtonItem.PopupSide = DevComponents.DotNetBar.ePopupSide.Left;
            this.mRemoveBackupButtonItem.Tag = resources.GetString("mRemoveBackupButtonItem.Tag");
            this.mRemoveBackupButtonItem.Text = resources.GetString("mRemoveBackupButtonItem.Text");
            this.mRemoveBackupButtonItem.Tooltip = resources.GetString("mRemoveBackupButtonItem.Tooltip");
            this.mRemoveBackupButtonItem.Click += new System.EventHandler(this.mRemoveBackupButtonItem_Click);
            // 
            // mLogButtonItem
            // 
            this.mLogButtonItem.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.mLogButtonItem.ColorTable = DevComponents.DotNetBar.eButtonColor.BlueWithBackground;
            this.mLogButtonItem.Cursor = System.Windows.Forms.Cursors.Hand;
            this.mLogButtonItem.ForeColor = System.Drawing.Color.Black;
            this.mLogButtonItem.HotForeColor = System.Drawing.Color.Black;
            this.mLogButtonItem.Image = ((System.Drawing.Image)(resources.GetObject("mLogButtonItem.Image")));
            this.mLogButtonItem.Name = "mLogButtonItem";
            this.mLogButtonItem.PopupSide = DevComponents.DotNetBar.ePopupSide.Left;
            this.mLogButtonItem.Tag = resources.GetString("mLogButtonItem.Tag");
            this.mLogButtonItem.Text = resources.GetString("mLogButtonItem.Text");
            this.mLogButtonItem.Tooltip = resources.GetString("mLogButtonItem.Tooltip");
            this.mLogButtonItem.Click += new System.EventHandler(this.mLogButtonItem_Click);
            // 
            // mOtherToolsGroup
            // 
            this.mOtherToolsGroup.BackStyle.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(241)))), ((int)(((byte)(245)))));
            this.mOtherToolsGroup.BackStyle.BorderBottom = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.mOtherToolsGroup.BackStyle.BorderBottomWidth = 1;
            this.mOtherToolsGroup.BackStyle.BorderColor = System.Drawing.Color.White;
            this.mOtherToolsGroup.BackStyle.BorderLeft = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.mOtherToolsGroup.BackStyle.BorderLeftWidth = 1;
            this.mOtherToolsGroup.BackStyle.BorderRight = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.mOtherToolsGroup.BackStyle.BorderRightWidth = 1;
            this.mOtherToolsGroup.ExpandBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(188)))), ((int)(((byte)(189)))), ((int)(((byte)(203)))));
            this.mOtherToolsGroup.Expanded = true;
            this.mOtherToolsGroup.ExpandForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(49)))), ((int)(((byte)(68)))), ((int)(((byte)(115)))));
            this.mOtherToolsGroup.ExpandHotBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(194)))), ((int)(((byte)(195)))), ((int)(((byte)(208)))));
            this.mOtherToolsGroup.ExpandHotForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(126)))), ((int)(((byte)(124)))), ((int)(((byte)(124)))));
            this.mOtherToolsGroup.Name = "mOtherToolsGroup";
            this.mOtherToolsGroup.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.mAutoSyncButtonItem,
            this.mInternetDiskButtonItem,
            this.mSharePhotosButtonItem});
            this.mOtherToolsGroup.Tag = resources.GetString("mOtherToolsGroup.Tag");
            this.mOtherToolsGroup.Text = resources.GetString("mOtherToolsGroup.Text");
            this.mOtherToolsGroup.TitleHotStyle.BackColor = System.Drawing.Color.LightSteelBlue;
            this.mOtherToolsGroup.TitleHotStyle.BackColor2 = System.Drawing.Color.LightSteelBlue;
            this.mOtherToolsGroup.TitleHotStyle.CornerDiameter = 3;
            this.mOtherToolsGroup.TitleHotStyle.TextColor = System.Drawing.Color.Black;
            this.mOtherToolsGroup.TitleStyle.BackColor = System.Drawing.Color.White;
            this.mOtherToolsGroup.TitleStyle.BackColor2 = System.Drawing.Color.LightSteelBlue;
            this.mOtherToolsGroup.TitleStyle.CornerDiameter = 3;
            this.mOtherToolsGroup.TitleStyle.TextColor = System.Drawing.Color.Black;
            this.mOtherToolsGroup.Tooltip = resources.GetString("mOtherToolsGroup.Tooltip");
            // 
            // mAutoSyncButtonItem
            // 
            this.mAutoSyncButtonItem.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.mAutoSyncButtonItem.ColorTable = DevComponents.DotNetBar.eButtonColor.BlueWithBackground;
            this.mAutoSyncButtonItem.Cursor = System.Windows.Forms.Cursors.Hand;
            this.mAutoSyncButtonItem.ForeColor = System.Drawing.Color.Black;
            this.mAutoSyncButtonItem.HotForeColor = System.Drawing.Color.Black;
            this.mAutoSyncButtonItem.Image = ((System.Drawing.Image)(resources.GetObject("mAutoSyncButtonItem.Image")));
            this.mAutoSyncButtonItem.Name = "mAutoSyncButtonItem";
            this.mAutoSyncButtonItem.PopupSide = DevComponents.DotNetBar.ePopupSide.Left;
            this.mAutoSyncButtonItem.Tag = resources.GetString("mAutoSyncButtonItem.Tag");
            this.mAutoSyncButtonItem.Text = resources.GetString("mAutoSyncButtonItem.Text");
            this.mAutoSyncButtonItem.Tooltip = resources.GetString("mAutoSyncButtonItem.Tooltip");
            this.mAutoSyncButtonItem.Click += new System.EventHandler(this.mAutoSyncButtonItem_Click);
            // 
            // mInternetDiskButtonItem
            // 
            this.mInternetDiskButtonItem.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.mInternetDiskButtonItem.ColorTable = DevComponents.DotNetBar.eButtonColor.BlueWithBackground;
            this.mInternetDiskButtonItem.Cursor = System.Windows.Forms.Cursors.Hand;
            this.mInternetDiskButtonItem.ForeColor = System.Drawing.Color.Black;
            this.mInternetDiskButtonItem.HotForeColor = System.Drawing.Color.Black;
            this.mInternetDiskButtonItem.Image = ((System.Drawing.Image)(resources.GetObject("mInternetDiskButtonItem.Image")));
            this.mInternetDiskButtonItem.Name = "mInternetDiskButtonItem";
            this.mInternetDiskButtonItem.PopupSide = DevComponents.DotNetBar.ePopupSide.Left;
            this.mInternetDiskButtonItem.Tag = resources.GetString("mInternetDiskButtonItem.Tag");
            this.mInternetDiskButtonItem.Text = resources.GetString("mInternetDiskButtonItem.Text");
            this.mInternetDiskButtonItem.Tooltip = resources.GetString("mInternetDiskButtonItem.Tooltip");
            this.mInternetDiskButtonItem.Click += new System.EventHandler(this.mInternetDiskButtonItem_Click);
            // 
            // mSharePhotosButtonItem
            // 
            this.mSharePhotosButtonItem.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.mSharePhotosButtonItem.ColorTable = DevComponents.DotNetBar.eButtonColor.BlueWithBackground;
            this.mSharePhotosButtonItem.Cursor = System.Windows.Forms.Cursors.Hand;
            this.mSharePhotosButtonItem.ForeColor = System.Drawing.Color.Black;
            this.mSharePhotosButtonItem.HotForeColor = System.Drawing.Color.Black;
            this.mSharePhotosButtonItem.Image = ((System.Drawing.Image)(resources.GetObject("mSharePhotosButtonItem.Image")));
            this.mSharePhotosButtonItem.Name = "mSharePhotosButtonItem";
            this.mSharePhotosButtonItem.PopupSide = DevComponents.DotNetBar.ePopupSide.Left;
            this.mSharePhotosButtonItem.Tag = resources.GetString("mSharePhotosButtonItem.Tag");
            this.mSharePhotosButtonItem.Text = resources.GetString("mSharePhotosButtonItem.Text");
            this.mSharePhotosButtonItem.Tooltip = resources.GetString("mSharePhotosButtonItem.Tooltip");
            this.mSharePhotosButtonItem.Click += new System.EventHandler(this.mSharePhotosButtonItem_Click);
            // 
            // GartelixMain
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
            this.Controls.Add(this.mMiddlePanel);
            this.Controls.Add(this.mTopPanel);
            this.Controls.Add(this.mFreeTrialExpiredPanel);
            this.Controls.Add(this.barBottomDockSite);
            this.Controls.Add(this.splitter1);
            this.Controls.Add(this.barLeftDockSite);
            this.Controls.Add(this.barRightDockSite);
            this.Controls.Add(this.barTopDockSite);
            this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
            this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
            this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
            this.MaximizeBox = false;
            this.MaximumSize = ((System.Drawing.Size)(resources.GetObject("$this.MaximumSize")));
            this.MinimizeBox = false;
            this.MinimumSize = ((System.Drawing.Size)(resources.GetObject("$this.MinimumSize")));
            this.Name = "GartelixMain";
            this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
            this.StartPosition = ((System.Windows.Forms.FormStartPosition)(resources.GetObject("$this.StartPosition")));
            this.Text = resources.GetString("$this.Text");
            this.Load += new System.EventHandler(this.GartelixMain_Load);
            this.Closed += new System.EventHandler(this.GartelixMain_Closed);
            this.Activated += new System.EventHandler(this.GartelixMain_Activated);
            this.Deactivate += new System.EventHandler(this.GartelixMain_Deactivate);
            this.mFreeTrialExpiredPanel.ResumeLayout(false);
            this.mTopPanel.ResumeLayout(false);
            this.mMiddlePanel.ResumeLayout(false);
            this.mDestinationPanel.ResumeLayout(false);
            this.mLeftMenuPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.mExplorerBar)).EndInit();
            this.mExplorerBar.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.mExplorerBarMenu)).EndInit();
            this.ResumeLayout(false);

		}
		#endregion
	}
}
