/*
 * Lists one job's file errors from a per-job SQLite file, lets the user delete checked rows or all
 * rows from both the view and the database, and offers a restore link and a saved "hide transient
 * errors" setting. The constructor builds the database path from the job id, and the database
 * object is only created when the load handler first reads it. LoadErrors fills the list and only
 * then attaches the column sorter. Each row keeps its error record in Tag for the description
 * pane, and its fifth column holds the full path used as the deletion key.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

using Galvilix.Utility;
using Galvilix.DataClad.Utility;

namespace Galvilix.BMU.Tools
{
	public class ErrorLogDlg : System.Windows.Forms.Form
	{
		private ListViewItemHover mListView;
		private System.Windows.Forms.ColumnHeader mErrorColumm;
		private System.Windows.Forms.ColumnHeader mErrorDescriptionColumn;
		private System.Windows.Forms.ColumnHeader mFilePathColumn;
		private System.Windows.Forms.ImageList mErrorImageList;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.ColumnHeader mFileNameColumn;
		private System.Windows.Forms.Button mCloseButton;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Button mClearCheckedButton;
		private System.Windows.Forms.Button mClearAllButton;
		/// <summary>
		/// Supplies the message box texts shown when the hide-transient option is turned on.
		/// </summary>
		private System.Resources.ResourceManager resourcesFormStrings = new System.Resources.ResourceManager("Galvilix.BMU.Tools.FormStrings", System.Reflection.Assembly.GetExecutingAssembly());
		
		/// <summary>
		/// Shared between loading, column clicks and Clear All, which detaches and reattaches it.
		/// </summary>
		private ErrorLogColumnSorter lvwColumnSorter = null;
		private SQLiteFileError mFileErrorDB = null;

		private string mJobId = string.Empty;
		private string mJobIdPath = string.Empty;

		private BMUMonitorShell mShell = null;
		/// <summary>
		/// True only while the constructor sets the checkbox from the saved setting, so that change
		/// neither shows the message nor saves the setting again.
		/// </summary>
		private bool mIgnoreCheck = false;

        private System.Windows.Forms.ToolTip mListViewToolTip;
        private System.Windows.Forms.ColumnHeader mErrorTimeColumn;
        private System.Windows.Forms.TextBox mLongDescriptionLabel;
        private System.Windows.Forms.LinkLabel linkLabel1;
        private System.Windows.Forms.PictureBox mLogoPic;
        private System.Windows.Forms.CheckBox mHideTransientCheckBox;

		private System.ComponentModel.IContainer components;

		public ErrorLogDlg(BMUMonitorShell shell, string jobId, string jobName)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// Must run after InitializeComponent, because linkLabel1 does not exist before then.
			FixClickHereLink();

			mShell = shell;
			mJobId =  jobId;
			mJobIdPath = ConfigManager.Instance.AppDataPath(jobId);
			// The suffix is appended directly, so the file is the AppDataPath result followed by
			// "-errors.db3".
			mJobIdPath += "-errors.db3";

			// The resource title is a format string whose {0} receives the job name.
			this.Text = string.Format(this.Text, jobName);

			lvwColumnSorter = new ErrorLogColumnSorter();

			mIgnoreCheck = true;
            // Convert.ToBoolean throws FormatException if the stored string is not a boolean
            // literal.
            mHideTransientCheckBox.Checked = Convert.ToBoolean(mShell.UserSettings.GetSettingStr("Behavior", "HideTransientErrors", bool.TrueString));
			mIgnoreCheck = false;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ErrorLogDlg));
			this.mListView = new Galvilix.Utility.ListViewItemHover();
			this.mErrorColumm = new System.Windows.Forms.ColumnHeader();
			this.mErrorTimeColumn = new System.Windows.Forms.ColumnHeader();
			this.mErrorDescriptionColumn = new System.Windows.Forms.ColumnHeader();
			this.mFileNameColumn = new System.Windows.Forms.ColumnHeader();
			this.mFilePathColumn = new System.Windows.Forms.ColumnHeader();
			this.mErrorImageList = new System.Windows.Forms.ImageList(this.components);
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.mLongDescriptionLabel = new System.Windows.Forms.TextBox();
			this.mCloseButton = new System.Windows.Forms.Button();
			this.mClearCheckedButton = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this.mClearAllButton = new System.Windows.Forms.Button();
			this.mListViewToolTip = new System.Windows.Forms.ToolTip(this.components);
			this.linkLabel1 = new System.Windows.Forms.LinkLabel();
			this.mLogoPic = new System.Windows.Forms.PictureBox();
			this.mHideTransientCheckBox = new System.Windows.Forms.CheckBox();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// mListView
			// 
			this.mListView.AccessibleDescription = resources.GetString("mListView.AccessibleDescription");
			this.mListView.AccessibleName = resources.GetString("mListView.AccessibleName");
			this.mListView.Alignment = ((System.Windows.Forms.ListViewAlignment)(resources.GetObject("mListView.Alignment")));
			this.mListView.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("mListView.Anchor")));
			this.mListView.AutoArrange = false;
			this.mListView.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("mListView.BackgroundImage")));
			this.mListView.CheckBoxes = true;
			this.mListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																						this.mErrorColumm,
																						this.mErrorTimeColumn,
																						this.mErrorDescriptionColumn,
																						this.mFileNameColumn,
																						this.mFilePathColumn});
			this.mListView.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("mListView.Dock")));
			this.mListView.Enabled = ((bool)(resources.GetObject("mListView.Enabled")));
			this.mListView.Font = ((System.Drawing.Font)(resources.GetObject("mListView.Font")));
			this.mListView.FullRowSelect = true;
			this.mListView.HideSelection = false;
			this.mListView.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("mListView.ImeMode")));
			this.mListView.LabelWrap = ((bool)(resources.GetObject("mListView.LabelWrap")));
			this.mListView.Location = ((System.Drawing.Point)(resources.GetObject("mListView.Location")));
			this.mListView.MultiSelect = false;
			this.mListView.Name = "mListView";
			this.mListView.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("mListView.RightToLeft")));
			this.mListView.Size = ((System.Drawing.Size)(resources.GetObject("mListView.Size")));
			this.mListView.SmallImageList = this.mErrorImageList;
			this.mListView.TabIndex = ((int)(resources.GetObject("mListView.TabIndex")));
			this.mListView.Text = resources.GetString("mListView.Text");
			this.mListViewToolTip.SetToolTip(this.mListView, resources.GetString("mListView.ToolTip"));
			this.mListView.View = System.Windows.Forms.View.Details;
			this.mListView.Visible = ((bool)(resources.GetObject("mListView.Visible")));
			this.mListView.Resize += new System.EventHandler(this.mListView_Resize);
			this.mListView.ItemHover += new Galvilix.Utility.ListViewItemHover.ItemHoverEventHandler(this.mListView_ItemHover);
			this.mListView.SelectedIndexChanged += new System.EventHandler(this.mListView_SelectedIndexChanged);
			this.mListView.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.mListView_ColumnClick);
			// 
			// mErrorColumm
			// 
			this.mErrorColumm.Text = resources.GetString("mErrorColumm.Text");
			this.mErrorColumm.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("mErrorColumm.TextAlign")));
			this.mErrorColumm.Width = ((int)(resources.GetObject("mErrorColumm.Width")));
			// 
			// mErrorTimeColumn
			// 
			this.mErrorTimeColumn.Text = resources.GetString("mErrorTimeColumn.Text");
			this.mErrorTimeColumn.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("mErrorTimeColumn.TextAlign")));
			this.mErrorTimeColumn.Width = ((int)(resources.GetObject("mErrorTimeColumn.Width")));
			// 
			// mErrorDescriptionColumn
			// 
			this.mErrorDescriptionColumn.Text = resources.GetString("mErrorDescriptionColumn.Text");
			this.mErrorDescriptionColumn.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("mErrorDescriptionColumn.TextAlign")));
			this.mErrorDescriptionColumn.Width = ((int)(resources.GetObject("mErrorDescriptionColumn.Width")));
			// 
			// mFileNameColumn
			// 
			this.mFileNameColumn.Text = resources.GetString("mFileNameColumn.Text");
			this.mFileNameColumn.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("mFileNameColumn.TextAlign")));
			this.mFileNameColumn.Width = ((int)(resources.GetObject("mFileNameColumn.Width")));
			// 
			// mFilePathColumn
			// 
			this.mFilePathColumn.Text = resources.GetString("mFilePathColumn.Text");
			this.mFilePathColumn.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("mFilePathColumn.TextAlign")));
			this.mFilePathColumn.Width = ((int)(resources.GetObject("mFilePathColumn.Width")));
			// 
			// mErrorImageList
			// 
			this.mErrorImageList.ImageSize = ((System.Drawing.Size)(resources.GetObject("mErrorImageList.ImageSize")));
			this.mErrorImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("mErrorImageList.ImageStream")));
			this.mErrorImageList.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// groupBox1
			// 
			this.groupBox1.AccessibleDescription = resources.GetString("groupBox1.AccessibleDescription");
			this.groupBox1.AccessibleName = resources.GetString("groupBox1.AccessibleName");
			this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("groupBox1.Anchor")));
			this.groupBox1.BackColor = System.Drawing.Color.Transparent;
			this.groupBox1.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("groupBox1.BackgroundImage")));
			this.groupBox1.Controls.Add(this.mLongDescriptionLabel);
			this.groupBox1.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("groupBox1.Dock")));
			this.groupBox1.Enabled = ((bool)(resources.GetObject("groupBox1.Enabled")));
			this.groupBox1.Font = ((System.Drawing.Font)(resources.GetObject("groupBox1.Font")));
			this.groupBox1.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("groupBox1.ImeMode")));
			this.groupBox1.Location = ((System.Drawing.Point)(resources.GetObject("groupBox1.Location")));
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("groupBox1.RightToLeft")));
			this.groupBox1.Size = ((System.Drawing.Size)(resources.GetObject("groupBox1.Size")));
			this.groupBox1.TabIndex = ((int)(resources.GetObject("groupBox1.TabIndex")));
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = resources.GetString("groupBox1.Text");
			this.mListViewToolTip.SetToolTip(this.groupBox1, resources.GetString("groupBox1.ToolTip"));
			this.groupBox1.Visible = ((bool)(resources.GetObject("groupBox1.Visible")));
			// 
			// mLongDescriptionLabel
			// 
			this.mLongDescriptionLabel.AcceptsReturn = true;
			this.mLongDescriptionLabel.AccessibleDescription = resources.GetString("mLongDescriptionLabel.AccessibleDescription");
			this.mLongDescriptionLabel.AccessibleName = resources.GetString("mLongDescriptionLabel.AccessibleName");
			this.mLongDescriptionLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("mLongDescriptionLabel.Anchor")));
			this.mLongDescriptionLabel.AutoSize = ((bool)(resources.GetObject("mLongDescriptionLabel.AutoSize")));
			this.mLongDescriptionLabel.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("mLongDescriptionLabel.BackgroundImage")));
			this.mLongDescriptionLabel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("mLongDescriptionLabel.Dock")));
			this.mLongDescriptionLabel.Enabled = ((bool)(resources.GetObject("mLongDescriptionLabel.Enabled")));
			this.mLongDescriptionLabel.Font = ((System.Drawing.Font)(resources.GetObject("mLongDescriptionLabel.Font")));
			this.mLongDescriptionLabel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("mLongDescriptionLabel.ImeMode")));
			this.mLongDescriptionLabel.Location = ((System.Drawing.Point)(resources.GetObject("mLongDescriptionLabel.Location")));
			this.mLongDescriptionLabel.MaxLength = ((int)(resources.GetObject("mLongDescriptionLabel.MaxLength")));
			this.mLongDescriptionLabel.Multiline = ((bool)(resources.GetObject("mLongDescriptionLabel.Multiline")));
			this.mLongDescriptionLabel.Name = "mLongDescriptionLabel";
			this.mLongDescriptionLabel.PasswordChar = ((char)(resources.GetObject("mLongDescriptionLabel.PasswordChar")));
			this.mLongDescriptionLabel.ReadOnly = true;
			this.mLongDescriptionLabel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("mLongDescriptionLabel.RightToLeft")));
			this.mLongDescriptionLabel.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("mLongDescriptionLabel.ScrollBars")));
			this.mLongDescriptionLabel.Size = ((System.Drawing.Size)(resources.GetObject("mLongDescriptionLabel.Size")));
			this.mLongDescriptionLabel.TabIndex = ((int)(resources.GetObject("mLongDescriptionLabel.TabIndex")));
			this.mLongDescriptionLabel.Text = resources.GetString("mLongDescriptionLabel.Text");
			this.mLongDescriptionLabel.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("mLongDescriptionLabel.TextAlign")));
			this.mListViewToolTip.SetToolTip(this.mLongDescriptionLabel, resources.GetString("mLongDescriptionLabel.ToolTip"));
			this.mLongDescriptionLabel.Visible = ((bool)(resources.GetObject("mLongDescriptionLabel.Visible")));
			this.mLongDescriptionLabel.WordWrap = ((bool)(resources.GetObject("mLongDescriptionLabel.WordWrap")));
			// 
			// mCloseButton
			// 
			this.mCloseButton.AccessibleDescription = resources.GetString("mCloseButton.AccessibleDescription");
			this.mCloseButton.AccessibleName = resources.GetString("mCloseButton.AccessibleName");
			this.mCloseButton.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("mCloseButton.Anchor")));
			this.mCloseButton.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("mCloseButton.BackgroundImage")));
			this.mCloseButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.mCloseButton.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("mCloseButton.Dock")));
			this.mCloseButton.Enabled = ((bool)(resources.GetObject("mCloseButton.Enabled")));
			this.mCloseButton.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("mCloseButton.FlatStyle")));
			this.mCloseButton.Font = ((System.Drawing.Font)(resources.GetObject("mCloseButton.Font")));
			this.mCloseButton.Image = ((System.Drawing.Image)(resources.GetObject("mCloseButton.Image")));
			this.mCloseButton.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("mCloseButton.ImageAlign")));
			this.mCloseButton.ImageIndex = ((int)(resources.GetObject("mCloseButton.ImageIndex")));
			this.mCloseButton.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("mCloseButton.ImeMode")));
			this.mCloseButton.Location = ((System.Drawing.Point)(resources.GetObject("mCloseButton.Location")));
			this.mCloseButton.Name = "mCloseButton";
			this.mCloseButton.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("mCloseButton.RightToLeft")));
			this.mCloseButton.Size = ((System.Drawing.Size)(resources.GetObject("mCloseButton.Size")));
			this.mCloseButton.TabIndex = ((int)(resources.GetObject("mCloseButton.TabIndex")));
			this.mCloseButton.Text = resources.GetString("mCloseButton.Text");
			this.mCloseButton.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("mCloseButton.TextAlign")));
			this.mListViewToolTip.SetToolTip(this.mCloseButton, resources.GetString("mCloseButton.ToolTip"));
			this.mCloseButton.Visible = ((bool)(resources.GetObject("mCloseButton.Visible")));
			// 
			// mClearCheckedButton
			// 
			this.mClearCheckedButton.AccessibleDescription = resources.GetString("mClearCheckedButton.AccessibleDescription");
			this.mClearCheckedButton.AccessibleName = resources.GetString("mClearCheckedButton.AccessibleName");
			this.mClearCheckedButton.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("mClearCheckedButton.Anchor")));
			this.mClearCheckedButton.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("mClearCheckedButton.BackgroundImage")));
			this.mClearCheckedButton.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("mClearCheckedButton.Dock")));
			this.mClearCheckedButton.Enabled = ((bool)(resources.GetObject("mClearCheckedButton.Enabled")));
			this.mClearCheckedButton.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("mClearCheckedButton.FlatStyle")));
			this.mClearCheckedButton.Font = ((System.Drawing.Font)(resources.GetObject("mClearCheckedButton.Font")));
			this.mClearCheckedButton.Image = ((System.Drawing.Image)(resources.GetObject("mClearCheckedButton.Image")));
			this.mClearCheckedButton.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("mClearCheckedButton.ImageAlign")));
			this.mClearCheckedButton.ImageIndex = ((int)(resources.GetObject("mClearCheckedButton.ImageIndex")));
			this.mClearCheckedButton.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("mClearCheckedButton.ImeMode")));
			this.mClearCheckedButton.Location = ((System.Drawing.Point)(resources.GetObject("mClearCheckedButton.Location")));
			this.mClearCheckedButton.Name = "mClearCheckedButton";
			this.mClearCheckedButton.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("mClearCheckedButton.RightToLeft")));
			this.mClearCheckedButton.Size = ((System.Drawing.Size)(resources.GetObject("mClearCheckedButton.Size")));
			this.mClearCheckedButton.TabIndex = ((int)(resources.GetObject("mClearCheckedButton.TabIndex")));
			this.mClearCheckedButton.Text = resources.GetString("mClearCheckedButton.Text");
			this.mClearCheckedButton.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("mClearCheckedButton.TextAlign")));
			this.mListViewToolTip.SetToolTip(this.mClearCheckedButton, resources.GetString("mClearCheckedButton.ToolTip"));
			this.mClearCheckedButton.Visible = ((bool)(resources.GetObject("mClearCheckedButton.Visible")));
			this.mClearCheckedButton.Click += new System.EventHandler(this.mClearButton_Click);
			// 
			// label1
			// 
			this.label1.AccessibleDescription = resources.GetString("label1.AccessibleDescription");
			this.label1.AccessibleName = resources.GetString("label1.AccessibleName");
			this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("label1.Anchor")));
			this.label1.AutoSize = ((bool)(resources.GetObject("label1.AutoSize")));
			this.label1.BackColor = System.Drawing.Color.Transparent;
			this.label1.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("label1.Dock")));
			this.label1.Enabled = ((bool)(resources.GetObject("label1.Enabled")));
			this.label1.Font = ((System.Drawing.Font)(resources.GetObject("label1.Font")));
			this.label1.Image = ((System.Drawing.Image)(resources.GetObject("label1.Image")));
			this.label1.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("label1.ImageAlign")));
			this.label1.ImageIndex = ((int)(resources.GetObject("label1.ImageIndex")));
			this.label1.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("label1.ImeMode")));
			this.label1.Location = ((System.Drawing.Point)(resources.GetObject("label1.Location")));
			this.label1.Name = "label1";
			this.label1.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("label1.RightToLeft")));
			this.label1.Size = ((System.Drawing.Size)(resources.GetObject("label1.Size")));
			this.label1.TabIndex = ((int)(resources.GetObject("label1.TabIndex")));
			this.label1.Text = resources.GetString("label1.Text");
			this.label1.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("label1.TextAlign")));
			this.mListViewToolTip.SetToolTip(this.label1, resources.GetString("label1.ToolTip"));
			this.label1.Visible = ((bool)(resources.GetObject("label1.Visible")));
			// 
			// mClearAllButton
			// 
			this.mClearAllButton.AccessibleDescription = resources.GetString("mClearAllButton.AccessibleDescription");
			this.mClearAllButton.AccessibleName = resources.GetString("mClearAllButton.AccessibleName");
			this.mClearAllButton.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("mClearAllButton.Anchor")));
			this.mClearAllButton.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("mClearAllButton.BackgroundImage")));
			this.mClearAllButton.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("mClearAllButton.Dock")));
			this.mClearAllButton.Enabled = ((bool)(resources.GetObject("mClearAllButton.Enabled")));
			this.mClearAllButton.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("mClearAllButton.FlatStyle")));
			this.mClearAllButton.Font = ((System.Drawing.Font)(resources.GetObject("mClearAllButton.Font")));
			this.mClearAllButton.Image = ((System.Drawing.Image)(resources.GetObject("mClearAllButton.Image")));
			this.mClearAllButton.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("mClearAllButton.ImageAlign")));
			this.mClearAllButton.ImageIndex = ((int)(resources.GetObject("mClearAllButton.ImageIndex")));
			this.mClearAllButton.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("mClearAllButton.ImeMode")));
			this.mClearAllButton.Location = ((System.Drawing.Point)(resources.GetObject("mClearAllButton.Location")));
			this.mClearAllButton.Name = "mClearAllButton";
			this.mClearAllButton.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("mClearAllButton.RightToLeft")));
			this.mClearAllButton.Size = ((System.Drawing.Size)(resources.GetObject("mClearAllButton.Size")));
			this.mClearAllButton.TabIndex = ((int)(resources.GetObject("mClearAllButton.TabIndex")));
			this.mClearAllButton.Text = resources.GetString("mClearAllButton.Text");
			this.mClearAllButton.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("mClearAllButton.TextAlign")));
			this.mListViewToolTip.SetToolTip(this.mClearAllButton, resources.GetString("mClearAllButton.ToolTip"));
			this.mClearAllButton.Visible = ((bool)(resources.GetObject("mClearAllButton.Visible")));
			this.mClearAllButton.Click += new System.EventHandler(this.mClearAllButton_Click);
			// 
			// mListViewToolTip
			// 
			this.mListViewToolTip.AutoPopDelay = 5000;
			this.mListViewToolTip.InitialDelay = 1000;
			this.mListViewToolTip.ReshowDelay = 500;
			// 
			// linkLabel1
			// 
			this.linkLabel1.AccessibleDescription = resources.GetString("linkLabel1.AccessibleDescription");
			this.linkLabel1.AccessibleName = resources.GetString("linkLabel1.AccessibleName");
			this.linkLabel1.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("linkLabel1.Anchor")));
			this.linkLabel1.AutoSize = ((bool)(resources.GetObject("linkLabel1.AutoSize")));
			this.linkLabel1.BackColor = System.Drawing.Color.Transparent;
			this.linkLabel1.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("linkLabel1.Dock")));
			this.linkLabel1.Enabled = ((bool)(resources.GetObject("linkLabel1.Enabled")));
			this.linkLabel1.Font = ((System.Drawing.Font)(resources.GetObject("linkLabel1.Font")));
			this.linkLabel1.Image = ((System.Drawing.Image)(resources.GetObject("linkLabel1.Image")));
			this.linkLabel1.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("linkLabel1.ImageAlign")));
			this.linkLabel1.ImageIndex = ((int)(resources.GetObject("linkLabel1.ImageIndex")));
			this.linkLabel1.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("linkLabel1.ImeMode")));
			this.linkLabel1.LinkArea = ((System.Windows.Forms.LinkArea)(resources.GetObject("linkLabel1.LinkArea")));
			this.linkLabel1.Location = ((System.Drawing.Point)(resources.GetObject("linkLabel1.Location")));
			this.linkLabel1.Name = "linkLabel1";
			this.linkLabel1.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("linkLabel1.RightToLeft")));
			this.linkLabel1.Size = ((System.Drawing.Size)(resources.GetObject("linkLabel1.Size")));
			this.linkLabel1.TabIndex = ((int)(resources.GetObject("linkLabel1.TabIndex")));
			this.linkLabel1.TabStop = true;
			this.linkLabel1.Text = resources.GetString("linkLabel1.Text");
			this.linkLabel1.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("linkLabel1.TextAlign")));
			this.mListViewToolTip.SetToolTip(this.linkLabel1, resources.GetString("linkLabel1.ToolTip"));
			this.linkLabel1.Visible = ((bool)(resources.GetObject("linkLabel1.Visible")));
			this.linkLabel1.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel1_LinkClicked);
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
			this.mListViewToolTip.SetToolTip(this.mLogoPic, resources.GetString("mLogoPic.ToolTip"));
			this.mLogoPic.Visible = ((bool)(resources.GetObject("mLogoPic.Visible")));
			// 
			// mHideTransientCheckBox
			// 
			this.mHideTransientCheckBox.AccessibleDescription = resources.GetString("mHideTransientCheckBox.AccessibleDescription");
			this.mHideTransientCheckBox.AccessibleName = resources.GetString("mHideTransientCheckBox.AccessibleName");
			this.mHideTransientCheckBox.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("mHideTransientCheckBox.Anchor")));
			this.mHideTransientCheckBox.Appearance = ((System.Windows.Forms.Appearance)(resources.GetObject("mHideTransientCheckBox.Appearance")));
			this.mHideTransientCheckBox.BackColor = System.Drawing.Color.Transparent;
			this.mHideTransientCheckBox.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("mHideTransientCheckBox.BackgroundImage")));
			this.mHideTransientCheckBox.CheckAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("mHideTransientCheckBox.CheckAlign")));
			this.mHideTransientCheckBox.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("mHideTransientCheckBox.Dock")));
			this.mHideTransientCheckBox.Enabled = ((bool)(resources.GetObject("mHideTransientCheckBox.Enabled")));
			this.mHideTransientCheckBox.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("mHideTransientCheckBox.FlatStyle")));
			this.mHideTransientCheckBox.Font = ((System.Drawing.Font)(resources.GetObject("mHideTransientCheckBox.Font")));
			this.mHideTransientCheckBox.Image = ((System.Drawing.Image)(resources.GetObject("mHideTransientCheckBox.Image")));
			this.mHideTransientCheckBox.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("mHideTransientCheckBox.ImageAlign")));
			this.mHideTransientCheckBox.ImageIndex = ((int)(resources.GetObject("mHideTransientCheckBox.ImageIndex")));
			this.mHideTransientCheckBox.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("mHideTransientCheckBox.ImeMode")));
			this.mHideTransientCheckBox.Location = ((System.Drawing.Point)(resources.GetObject("mHideTransientCheckBox.Location")));
			this.mHideTransientCheckBox.Name = "mHideTransientCheckBox";
			this.mHideTransientCheckBox.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("mHideTransientCheckBox.RightToLeft")));
			this.mHideTransientCheckBox.Size = ((System.Drawing.Size)(resources.GetObject("mHideTransientCheckBox.Size")));
			this.mHideTransientCheckBox.TabIndex = ((int)(resources.GetObject("mHideTransientCheckBox.TabIndex")));
			this.mHideTransientCheckBox.Text = resources.GetString("mHideTransientCheckBox.Text");
			this.mHideTransientCheckBox.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("mHideTransientCheckBox.TextAlign")));
			this.mListViewToolTip.SetToolTip(this.mHideTransientCheckBox, resources.GetString("mHideTransientCheckBox.ToolTip"));
			this.mHideTransientCheckBox.Visible = ((bool)(resources.GetObject("mHideTransientCheckBox.Visible")));
			this.mHideTransientCheckBox.CheckedChanged += new System.EventHandler(this.mHideTransientCheckBox_CheckedChanged);
			// 
			// ErrorLogDlg
			// 
			this.AcceptButton = this.mCloseButton;
			this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
			this.AccessibleName = resources.GetString("$this.AccessibleName");
			this.AutoScaleBaseSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScaleBaseSize")));
			this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
			this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
			this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.ClientSize = ((System.Drawing.Size)(resources.GetObject("$this.ClientSize")));
			this.Controls.Add(this.mHideTransientCheckBox);
			this.Controls.Add(this.mLogoPic);
			this.Controls.Add(this.linkLabel1);
			this.Controls.Add(this.mClearAllButton);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.mClearCheckedButton);
			this.Controls.Add(this.mCloseButton);
			this.Controls.Add(this.mListView);
			this.Controls.Add(this.groupBox1);
			this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
			this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
			this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
			this.MaximumSize = ((System.Drawing.Size)(resources.GetObject("$this.MaximumSize")));
			this.MinimumSize = ((System.Drawing.Size)(resources.GetObject("$this.MinimumSize")));
			this.Name = "ErrorLogDlg";
			this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
			this.StartPosition = ((System.Windows.Forms.FormStartPosition)(resources.GetObject("$this.StartPosition")));
			this.Text = resources.GetString("$this.Text");
			this.mListViewToolTip.SetToolTip(this, resources.GetString("$this.ToolTip"));
			this.Load += new System.EventHandler(this.ErrorLogDlg_Load);
			this.groupBox1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private SQLiteFileError FileErrorDB
		{
			get 
			{ 
				// Opened lazily and then reused for the dialog's lifetime.
				if(mFileErrorDB == null)
					mFileErrorDB = new Galvilix.DataClad.Utility.SQLiteFileError(mJobIdPath); 
				return mFileErrorDB;
			}
		}

		private void LoadErrors()
		{
			mListView.BeginUpdate();
			mListView.Items.Clear();
			ArrayList itemList = FileErrorDB.GetAll();
	
			foreach(AutoBackupErrorItem item in itemList)
				AddItemToListView(item);
	
			// Set after the rows are added, because assigning a sorter sorts the whole list once
			// rather than on every insert.
			mListView.ListViewItemSorter = lvwColumnSorter;

			mListView.EndUpdate();
		}

		private void AddItemToListView(AutoBackupErrorItem item)
		{
			string[]		viewItems = new string[5];
			System.Data.DataRow			errorItem = null;

			//find the error image, but pack it with the ListViewItem
			errorItem = ErrorDefinitions.Instance.Select(item.ErrorID.ToString());
			ErrorDefinitions.FileErrorResultCode	errorResult	= (ErrorDefinitions.FileErrorResultCode)item.ErrorID;

			viewItems[0] = "";
			viewItems[1] = item.FileTimeStamp.ToString();
			// Column 1 of the definition row is the icon index and column 2 the short text, giving
			// e.g. "Text (5)" for error 5; without a definition the enum name of the id is shown.
			if(errorItem != null && errorItem[1] != System.DBNull.Value)
				viewItems[2] = string.Format("{0} ({1})", ((string)errorItem[2]), item.ErrorID);
			else
				viewItems[2] = errorResult.ToString();
			// Column 3 shows only the file name; column 4 keeps the full path that the clear
			// handlers delete by.
			viewItems[3] = System.IO.Path.GetFileName(item.FileName);
			viewItems[4] = item.FileName;

			// An image index of -1 leaves the row without an icon.
			ListViewItem listItem = new ListViewItem(viewItems, (errorItem != null && errorItem[1] != System.DBNull.Value) ? (int)errorItem[1] : -1);
			listItem.Tag = item;

			mListView.Items.Add(listItem);
		}
		
		#region UI events
		private void ErrorLogDlg_Load(object sender, System.EventArgs e)
		{
			LoadErrors();
			// Selecting the first row fires SelectedIndexChanged, which fills the description
			// pane.
			if(mListView.Items.Count > 0)
				mListView.Items[0].Selected = true;
		}

		private void mListView_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Cleared first, so it stays empty when nothing is selected or no definition is found.
			mLongDescriptionLabel.Text = string.Empty;

			ListView lv = (ListView)sender;
			if(lv.SelectedItems.Count > 0)
			{
				System.Data.DataRow		errorItem = null;
				AutoBackupErrorItem item = (AutoBackupErrorItem)lv.SelectedItems[0].Tag;
				if(item != null)
				{
					errorItem = ErrorDefinitions.Instance.Select(item.ErrorID.ToString());
					if(errorItem != null)
					{
						// Column 3 of the definition row is the long description; DBNull becomes
						// an empty string.
						string longDesc = (errorItem[3] != System.DBNull.Value) ? errorItem[3].ToString() : string.Empty;

						mLongDescriptionLabel.Text = string.Format("{0}\r\n\r\n{1}", item.ToString(), longDesc);
					}
				}
			}
		}
		
		private void mListView_ColumnClick(object sender, ColumnClickEventArgs e)
		{
			// A click on the current column flips the order; a click on any other column starts
			// ascending.
			if (e.Column == lvwColumnSorter.SortColumn)
				if (lvwColumnSorter.Order == SortOrder.Ascending) lvwColumnSorter.Order = SortOrder.Descending;
				else lvwColumnSorter.Order = SortOrder.Ascending;
			else
			{
				lvwColumnSorter.SortColumn = e.Column;
				lvwColumnSorter.Order = SortOrder.Ascending;
			}
			mListView.Sort();
		}

		private void mListView_ItemHover(object sender, ListViewItemHover.ItemHoverEventArgs e)
		{
			// The tooltip shows a cell's text only when that text is cut off; otherwise it is
			// cleared.
			if(e.ItemTextInvisible)
			{
				string text = mListView.Items[e.Item].SubItems[e.SubItem].Text;
				mListViewToolTip.SetToolTip(mListView, text);
			}
			else
				mListViewToolTip.SetToolTip(mListView, string.Empty);
		}

		private void mListView_Resize(object sender, System.EventArgs e)
		{
			Control ctrl = (Control)sender;

			Form f = ctrl.FindForm(); 
			// A width of -2 sizes each column to fill, but columns with width 0 are left hidden.
			if(f.WindowState == FormWindowState.Maximized)
			{
				//don't want columns with a width of 0 to appear on screen
				for(int i = 0; i < mListView.Columns.Count; i++)
					if(mListView.Columns[i].Width > 0)
						mListView.Columns[i].Width = -2;
			}
			else
			{
				// Example: a 1000-pixel list with a 50-pixel icon column leaves 950, giving 237
				// for time, 142 for description, 285 for name, and the rest to the path column.
				int	width = mListView.Width - mErrorColumm.Width; 
				
				mErrorTimeColumn.Width = (int)(width * 0.25);
				mErrorDescriptionColumn.Width = (int)(width * 0.15);
				mFileNameColumn.Width = (int)(width * 0.30);
				mFilePathColumn.Width = -2;
			}
		}

		private void mClearButton_Click(object sender, System.EventArgs e)
		{
			if(mListView.CheckedItems.Count > 0)
			{
				foreach(ListViewItem item in mListView.CheckedItems)
				{
					// Each checked row is removed from the database by its full path, then from
					// the view.
					FileErrorDB.Remove(item.SubItems[4].Text);
					mListView.Items.Remove(item);
				}
			}
		}

		private void mClearAllButton_Click(object sender, System.EventArgs e)
		{
			try
			{
				this.Cursor = Cursors.WaitCursor;

				// Detached so removals do not trigger resorting while the list empties.
				mListView.ListViewItemSorter = null;
				mListView.BeginUpdate();

				foreach(ListViewItem item in mListView.Items)
				{
					FileErrorDB.Remove(item.SubItems[4].Text);
					mListView.Items.Remove(item);
				}
			}
			finally
			{
				// Runs even if a removal throws, restoring drawing, the sorter and the cursor.
				mListView.EndUpdate();
				mListView.ListViewItemSorter = lvwColumnSorter;
				this.Cursor = Cursors.Default;
			}
		}
		#endregion

		private void linkLabel1_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			// Hands the job id to the shell's restore for this job.
			mShell.DoRestore(mJobId); 	
		}

		private void mHideTransientCheckBox_CheckedChanged(object sender, System.EventArgs e)
		{
			if(!mIgnoreCheck)
			{
				// The explanation appears only when the option is turned on, but the setting is
				// saved either way.
				if(mHideTransientCheckBox.Checked)
					MessageBox.Show(this, resourcesFormStrings.GetString("HideTransientErrorsMsg.Text"), resourcesFormStrings.GetString("HideTransientErrorsCaption.Text"), MessageBoxButtons.OK, MessageBoxIcon.Information);
				
                mShell.UserSettings.SaveSettingStr("Behavior", "HideTransientErrors", mHideTransientCheckBox.Checked.ToString());
			}
		}

		private void FixClickHereLink()
		{
			System.Resources.ResourceManager resource = new System.Resources.ResourceManager(typeof(ErrorLogDlg));
			string text = resource.GetString("linkLabel1.Text");
			if(text != null)
			{
				// The link starts after the last comma; with no comma LastIndexOf gives -1, so the
				// start becomes 0 and the link begins at the first character.
				int startIndex = text.LastIndexOf(',');
				startIndex += 1;
				linkLabel1.LinkArea = new System.Windows.Forms.LinkArea(startIndex, text.Length);
			}
		}
	}
}
