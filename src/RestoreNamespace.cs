/*
 * Shows the files deleted under one folder (mPath) and its subfolders, and restores the checked
 * ones through a backup provider. On load it lists the providers of enabled Include rules that
 * match the path. The manifest of the chosen provider is opened, and every day with deletions is
 * gathered into date buttons and bolded calendar days. Picking a day fills the list view with that
 * day's files, shown as icons or thumbnails. Restore builds items from each checked file's latest
 * manifest instance and runs a RestoreCommand. Its notifications are collected and shown on a
 * result page where the two buttons become Back and Exit.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.IO;
using System.Windows.Forms;
using System.Resources;
using System.Reflection;
using System.Globalization;
using System.Configuration;
using System.Runtime.InteropServices;

using Galvilix.DataClad;
using Galvilix.DataClad.UI;
using Galvilix.DataClad.DataAccess;
using Galvilix.DataClad.Providers;
using Galvilix.Interop;
using Galvilix.Utility;
using Galvilix.BMU.BusinessLogic;
using DevComponents.DotNetBar;

namespace Galvilix.BMU.Tools
{
	public class RestoreNamespace : System.Windows.Forms.Form
	{

		

		//custom strings loaded from the resource file, by locale language
		private ResourceManager resourcesFormStrings = new ResourceManager
			("Galvilix.BMU.Tools.FormStrings", Assembly.GetExecutingAssembly());
		
		/// <summary>
		/// Culture named by the CurrentCulture appSettings entry; passing false means the user's
		/// regional overrides are not applied to it.
		/// </summary>
		private CultureInfo ci = new CultureInfo(ConfigurationManager.AppSettings["CurrentCulture"], false);
        
		/// <summary>
		/// Filled by DoBranding and used as the caption of message boxes.
		/// </summary>
		private string mProductName = string.Empty;
		/// <summary>
		/// Root folder of every search and the text made into a link in the description label.
		/// </summary>
		private string mPath = string.Empty;
		/// <summary>
		/// Set by SetProviderInformation from the selected provider; GetDeletedDateEntries opens
		/// the manifest at this path, so it must be set first.
		/// </summary>
		private string mManifestPath = string.Empty;
		/// <summary>
		/// Null until GetDeletedDateEntries opens it; the provider combo box handler treats null as
		/// "nothing loaded yet".
		/// </summary>
		private IManifest mManifest = null;
		/// <summary>
		/// The "thumbs" folder beside the manifest, holding one subfolder per directory id.
		/// </summary>
		private string mThumbsPath = string.Empty;
		/// <summary>
		/// Entries are compared as "*" plus an upper-case extension, for example "*.JPG".
		/// </summary>
		private ArrayList mImageFileExtensions = new ArrayList();
		
		/// <summary>
		/// Button captions; the click handlers choose their action by comparing the button's
		/// current text with these, so SetButtons must keep them in step.
		/// </summary>
		private string mCancelText = string.Empty;
		private string mRestoreText = string.Empty;
		private string mBackText = string.Empty;
		private string mExitText = string.Empty;
		/// <summary>
		/// Designer text of the description label, used as a format string whose {0} receives
		/// mPath.
		/// </summary>
		private string mOriginalDesc = string.Empty;
		
		private View mCurrentView = View.LargeIcon;
		/// <summary>
		/// Image counts present before any file was listed; RefreshFileList removes images back
		/// down to these counts, so the designer's own images keep their indexes.
		/// </summary>
		private int mImageListCount = 0;
		private int mThumbnailsCount = 0;

		/// <summary>
		/// No day is selected when this is MinValue or mSelectedDateStr is empty; the two are set
		/// together.
		/// </summary>
		private DateTime mSelectedDate = DateTime.MinValue;
		private string mSelectedDateStr = string.Empty;

		private BMUMonitorShell mShell = null;

		/// <summary>
		/// Unique short date strings, sorted from earliest to latest by GetDeletedDateEntries.
		/// </summary>
		private ArrayList mDeletionDates = new ArrayList();
		/// <summary>
		/// Keys are FSItems with full paths, values are the short deletion time shown in the third
		/// column.
		/// </summary>
		private Hashtable mDeletedFileList = new Hashtable();
		/// <summary>
		/// Maps a date string to the index of its button in the date panel.
		/// </summary>
		private Hashtable mDateToItemMap = new Hashtable();
		private long mFolderId = 0;
		private IBackupProvider mProvider = null;
		private Galvilix.DataClad.IMessageSinkController[] mMessageSinkControllers = null;
		/// <summary>
		/// Index of the provider whose manifest is loaded, so reselecting the same entry does no
		/// reload.
		/// </summary>
		private int mProviderComboBoxCurrentIndex = 0;
		/// <summary>
		/// Stays false until Load has built the provider list; SetProviderInformation reloads dates
		/// only once it is true.
		/// </summary>
		private bool mIsLoaded = false;

		/// <summary>
		/// Used with the "explore" verb to open mPath in a shell window.
		/// </summary>
		[DllImport("shell32.dll", EntryPoint = "ShellExecute")]
		public static extern int ShellExecuteA(int hwnd, string lpOperation, string lpFile, string lpParameters, string lpDirectory, int nShowCmd);
		
		private const int SW_SHOWNORMAL = 1;
	
		/// <summary>
		/// Error and message notifications from a restore, kept until the result page shows them
		/// and then cleared.
		/// </summary>
		private ArrayList mRestoreErrors = new ArrayList();
		private ArrayList mRestoreInfo = new ArrayList();
		/// <summary>
		/// Counts notifications of any type other than Complete, Cancelled, Error or Message; above
		/// zero it adds the "restored to folder" line.
		/// </summary>
		private int mRestoreCount = 0;

		public RestoreNamespace(BMUMonitorShell shell, string path, DateTime deletedDate,
			Galvilix.DataClad.IMessageSinkController[] messageSinkControllers)
		{
			mIsLoaded = false;

			InitializeComponent();

			// This static property turns off cross-thread call checks for every control in the
			// process, not only this form.
			System.Windows.Forms.Control.CheckForIllegalCrossThreadCalls = false;

			mShell = shell;
			mPath = path;
			// Only the date is set, with mSelectedDateStr left empty, so GetDeletedDateEntries
			// treats this as no selection and picks the earliest deletion day.
			mSelectedDate = deletedDate;

			mImageFileExtensions = KnownApplicationsHelper.Instance.ImageFileExtensions;
			// Captured before any text changes, so later comparisons and ShowDescLabel work from
			// the designer values.
			mOriginalDesc = mDescLinkLabel.Text;
			mCancelText = mButton1.Text;
			mRestoreText = mButton2.Text;
			mBackText = resourcesFormStrings.GetString("Back.Text");
			mExitText = resourcesFormStrings.GetString("Exit.Text");
			mImageListCount = mImageList.Images.Count;
			mThumbnailsCount = mThumbnails.Images.Count;

			mMessageSinkControllers = messageSinkControllers;
			DoBranding();
		}

	
		/// <summary>
		/// Disposing the designer container also disposes the image lists and tooltip created with
		/// it.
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
		
		private System.Windows.Forms.ImageList mThumbnails;
		private System.Windows.Forms.MonthCalendar mMonthCalendar;
		private System.Windows.Forms.ListView mListView;
		private System.Windows.Forms.ColumnHeader mNameColumn;
		private System.Windows.Forms.ColumnHeader mDeletedTimeColumn;
		private System.Windows.Forms.ImageList mImageList;
		private System.Windows.Forms.TextBox mRestoreMsgDetails;
		private System.Windows.Forms.Label mRestoreMsgLabel;
		private System.Windows.Forms.ListView mRestoreMsgList;
		private System.Windows.Forms.ColumnHeader mFileColumn;
		private System.Windows.Forms.ColumnHeader mMsgColumn;
		private DevComponents.DotNetBar.ItemPanel mDeletedDatesPanel;
		private System.Windows.Forms.Panel mMainPanel;
		private System.Windows.Forms.Label mDeletedListLabel;
		private System.Windows.Forms.Label mDeleteDatesLabel;
		private System.Windows.Forms.Button mButton2;
		private System.Windows.Forms.PictureBox mLogoPic;
		private System.Windows.Forms.LinkLabel mDescLinkLabel;
		private System.Windows.Forms.Button mButton1;
		private System.ComponentModel.IContainer components;

		[System.Diagnostics.DebuggerStepThrough()]
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RestoreNamespace));
			this.mThumbnails = new System.Windows.Forms.ImageList(this.components);
			this.mMonthCalendar = new System.Windows.Forms.MonthCalendar();
			this.mListView = new System.Windows.Forms.ListView();
			this.mNameColumn = new System.Windows.Forms.ColumnHeader();
			this.mLocationColumn = new System.Windows.Forms.ColumnHeader();
			this.mDeletedTimeColumn = new System.Windows.Forms.ColumnHeader();
			this.mImageList = new System.Windows.Forms.ImageList(this.components);
			this.mDeletedDatesPanel = new DevComponents.DotNetBar.ItemPanel();
			this.mRestoreMsgDetails = new System.Windows.Forms.TextBox();
			this.mRestoreMsgLabel = new System.Windows.Forms.Label();
			this.mRestoreMsgList = new System.Windows.Forms.ListView();
			this.mFileColumn = new System.Windows.Forms.ColumnHeader();
			this.mMsgColumn = new System.Windows.Forms.ColumnHeader();
			this.mMainPanel = new System.Windows.Forms.Panel();
			this.mProviderComboBox = new System.Windows.Forms.ComboBox();
			this.mSelectNoneLinkLabel = new System.Windows.Forms.LinkLabel();
			this.mSelectAllLinkLabel = new System.Windows.Forms.LinkLabel();
			this.mViewTypeComboBox = new System.Windows.Forms.ComboBox();
			this.mLogoPic = new System.Windows.Forms.PictureBox();
			this.mDescLinkLabel = new System.Windows.Forms.LinkLabel();
			this.mButton2 = new System.Windows.Forms.Button();
			this.mButton1 = new System.Windows.Forms.Button();
			this.mDeleteDatesLabel = new System.Windows.Forms.Label();
			this.mViewTypeLabel = new System.Windows.Forms.Label();
			this.mDeletedListLabel = new System.Windows.Forms.Label();
			this.mToolTip = new System.Windows.Forms.ToolTip(this.components);
			this.mCalImageList = new System.Windows.Forms.ImageList(this.components);
			this.mMainPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.mLogoPic)).BeginInit();
			this.SuspendLayout();
			// 
			// mThumbnails
			// 
			this.mThumbnails.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
			resources.ApplyResources(this.mThumbnails, "mThumbnails");
			this.mThumbnails.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// mMonthCalendar
			// 
			this.mMonthCalendar.ForeColor = System.Drawing.Color.Black;
			resources.ApplyResources(this.mMonthCalendar, "mMonthCalendar");
			this.mMonthCalendar.MaxSelectionCount = 1;
			this.mMonthCalendar.Name = "mMonthCalendar";
			this.mMonthCalendar.ShowTodayCircle = false;
			this.mMonthCalendar.TitleBackColor = System.Drawing.Color.LightSteelBlue;
			this.mMonthCalendar.TitleForeColor = System.Drawing.Color.Black;
			this.mMonthCalendar.TrailingForeColor = System.Drawing.Color.DarkGray;
			this.mMonthCalendar.DateSelected += new System.Windows.Forms.DateRangeEventHandler(this.mMonthCalendar_DateSelected);
			// 
			// mListView
			// 
			resources.ApplyResources(this.mListView, "mListView");
			this.mListView.CheckBoxes = true;
			this.mListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.mNameColumn,
            this.mLocationColumn,
            this.mDeletedTimeColumn});
			this.mListView.FullRowSelect = true;
			this.mListView.HideSelection = false;
			this.mListView.LargeImageList = this.mThumbnails;
			this.mListView.Name = "mListView";
			this.mListView.ShowItemToolTips = true;
			this.mListView.SmallImageList = this.mImageList;
			this.mListView.Sorting = System.Windows.Forms.SortOrder.Ascending;
			this.mListView.UseCompatibleStateImageBehavior = false;
			this.mListView.MouseMove += new System.Windows.Forms.MouseEventHandler(this.mListView_MouseMove);
			this.mListView.MouseLeave += new System.EventHandler(this.mListView_MouseLeave);
			// 
			// mNameColumn
			// 
			resources.ApplyResources(this.mNameColumn, "mNameColumn");
			// 
			// mLocationColumn
			// 
			resources.ApplyResources(this.mLocationColumn, "mLocationColumn");
			// 
			// mDeletedTimeColumn
			// 
			resources.ApplyResources(this.mDeletedTimeColumn, "mDeletedTimeColumn");
			// 
			// mImageList
			// 
			this.mImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("mImageList.ImageStream")));
			this.mImageList.TransparentColor = System.Drawing.Color.Transparent;
			this.mImageList.Images.SetKeyName(0, "cal.bmp");
			this.mImageList.Images.SetKeyName(1, "FolderClosed.ico");
			// 
			// mDeletedDatesPanel
			// 
			this.mDeletedDatesPanel.BackgroundStyle.BackColor = System.Drawing.Color.White;
			this.mDeletedDatesPanel.BackgroundStyle.BorderBottom = DevComponents.DotNetBar.eStyleBorderType.Solid;
			this.mDeletedDatesPanel.BackgroundStyle.BorderBottomWidth = 1;
			this.mDeletedDatesPanel.BackgroundStyle.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(127)))), ((int)(((byte)(157)))), ((int)(((byte)(185)))));
			this.mDeletedDatesPanel.BackgroundStyle.BorderLeft = DevComponents.DotNetBar.eStyleBorderType.Solid;
			this.mDeletedDatesPanel.BackgroundStyle.BorderLeftWidth = 1;
			this.mDeletedDatesPanel.BackgroundStyle.BorderRight = DevComponents.DotNetBar.eStyleBorderType.Solid;
			this.mDeletedDatesPanel.BackgroundStyle.BorderRightWidth = 1;
			this.mDeletedDatesPanel.BackgroundStyle.BorderTop = DevComponents.DotNetBar.eStyleBorderType.Solid;
			this.mDeletedDatesPanel.BackgroundStyle.BorderTopWidth = 1;
			this.mDeletedDatesPanel.BackgroundStyle.PaddingBottom = 1;
			this.mDeletedDatesPanel.BackgroundStyle.PaddingLeft = 1;
			this.mDeletedDatesPanel.BackgroundStyle.PaddingRight = 1;
			this.mDeletedDatesPanel.BackgroundStyle.PaddingTop = 1;
			resources.ApplyResources(this.mDeletedDatesPanel, "mDeletedDatesPanel");
			this.mDeletedDatesPanel.ForeColor = System.Drawing.Color.Black;
			this.mDeletedDatesPanel.LayoutOrientation = DevComponents.DotNetBar.eOrientation.Vertical;
			this.mDeletedDatesPanel.LicenseKey = "YOUR-DOTNETBAR-LICENSE-KEY";
			this.mDeletedDatesPanel.Name = "mDeletedDatesPanel";
			this.mDeletedDatesPanel.Style = DevComponents.DotNetBar.eDotNetBarStyle.OfficeXP;
			// 
			// mRestoreMsgDetails
			// 
			resources.ApplyResources(this.mRestoreMsgDetails, "mRestoreMsgDetails");
			this.mRestoreMsgDetails.BackColor = System.Drawing.Color.White;
			this.mRestoreMsgDetails.Name = "mRestoreMsgDetails";
			this.mRestoreMsgDetails.ReadOnly = true;
			// 
			// mRestoreMsgLabel
			// 
			this.mRestoreMsgLabel.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.mRestoreMsgLabel, "mRestoreMsgLabel");
			this.mRestoreMsgLabel.Name = "mRestoreMsgLabel";
			// 
			// mRestoreMsgList
			// 
			this.mRestoreMsgList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.mFileColumn,
            this.mMsgColumn});
			resources.ApplyResources(this.mRestoreMsgList, "mRestoreMsgList");
			this.mRestoreMsgList.FullRowSelect = true;
			this.mRestoreMsgList.MultiSelect = false;
			this.mRestoreMsgList.Name = "mRestoreMsgList";
			this.mRestoreMsgList.UseCompatibleStateImageBehavior = false;
			this.mRestoreMsgList.View = System.Windows.Forms.View.Details;
			this.mRestoreMsgList.SelectedIndexChanged += new System.EventHandler(this.mRestoreMsgList_SelectedIndexChanged);
			// 
			// mFileColumn
			// 
			resources.ApplyResources(this.mFileColumn, "mFileColumn");
			// 
			// mMsgColumn
			// 
			resources.ApplyResources(this.mMsgColumn, "mMsgColumn");
			// 
			// mMainPanel
			// 
			this.mMainPanel.BackColor = System.Drawing.Color.Transparent;
			this.mMainPanel.Controls.Add(this.mProviderComboBox);
			this.mMainPanel.Controls.Add(this.mSelectNoneLinkLabel);
			this.mMainPanel.Controls.Add(this.mSelectAllLinkLabel);
			this.mMainPanel.Controls.Add(this.mViewTypeComboBox);
			this.mMainPanel.Controls.Add(this.mLogoPic);
			this.mMainPanel.Controls.Add(this.mDescLinkLabel);
			this.mMainPanel.Controls.Add(this.mButton2);
			this.mMainPanel.Controls.Add(this.mButton1);
			this.mMainPanel.Controls.Add(this.mDeleteDatesLabel);
			this.mMainPanel.Controls.Add(this.mDeletedDatesPanel);
			this.mMainPanel.Controls.Add(this.mMonthCalendar);
			this.mMainPanel.Controls.Add(this.mListView);
			this.mMainPanel.Controls.Add(this.mViewTypeLabel);
			this.mMainPanel.Controls.Add(this.mDeletedListLabel);
			this.mMainPanel.Controls.Add(this.mRestoreMsgDetails);
			this.mMainPanel.Controls.Add(this.mRestoreMsgLabel);
			this.mMainPanel.Controls.Add(this.mRestoreMsgList);
			resources.ApplyResources(this.mMainPanel, "mMainPanel");
			this.mMainPanel.Name = "mMainPanel";
			// 
			// mProviderComboBox
			// 
			this.mProviderComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.mProviderComboBox.FormattingEnabled = true;
			resources.ApplyResources(this.mProviderComboBox, "mProviderComboBox");
			this.mProviderComboBox.Name = "mProviderComboBox";
			this.mProviderComboBox.SelectedIndexChanged += new System.EventHandler(this.mProviderComboBox_SelectedIndexChanged);
			// 
			// mSelectNoneLinkLabel
			// 
			this.mSelectNoneLinkLabel.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.mSelectNoneLinkLabel, "mSelectNoneLinkLabel");
			this.mSelectNoneLinkLabel.ForeColor = System.Drawing.SystemColors.WindowText;
			this.mSelectNoneLinkLabel.Name = "mSelectNoneLinkLabel";
			this.mSelectNoneLinkLabel.TabStop = true;
			this.mSelectNoneLinkLabel.UseCompatibleTextRendering = true;
			this.mSelectNoneLinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.mSelectNoneLinkLabel_LinkClicked);
			// 
			// mSelectAllLinkLabel
			// 
			this.mSelectAllLinkLabel.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.mSelectAllLinkLabel, "mSelectAllLinkLabel");
			this.mSelectAllLinkLabel.ForeColor = System.Drawing.SystemColors.WindowText;
			this.mSelectAllLinkLabel.Name = "mSelectAllLinkLabel";
			this.mSelectAllLinkLabel.TabStop = true;
			this.mSelectAllLinkLabel.UseCompatibleTextRendering = true;
			this.mSelectAllLinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.mSelectAllLinkLabel_LinkClicked);
			// 
			// mViewTypeComboBox
			// 
			this.mViewTypeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.mViewTypeComboBox.FormattingEnabled = true;
			this.mViewTypeComboBox.Items.AddRange(new object[] {
            resources.GetString("mViewTypeComboBox.Items"),
            resources.GetString("mViewTypeComboBox.Items1")});
			resources.ApplyResources(this.mViewTypeComboBox, "mViewTypeComboBox");
			this.mViewTypeComboBox.Name = "mViewTypeComboBox";
			this.mViewTypeComboBox.SelectedIndexChanged += new System.EventHandler(this.mViewTypeComboBox_SelectedIndexChanged);
			// 
			// mLogoPic
			// 
			resources.ApplyResources(this.mLogoPic, "mLogoPic");
			this.mLogoPic.Name = "mLogoPic";
			this.mLogoPic.TabStop = false;
			// 
			// mDescLinkLabel
			// 
			resources.ApplyResources(this.mDescLinkLabel, "mDescLinkLabel");
			this.mDescLinkLabel.Name = "mDescLinkLabel";
			this.mDescLinkLabel.TabStop = true;
			this.mDescLinkLabel.UseCompatibleTextRendering = true;
			this.mDescLinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.mDescLinkLabel_LinkClicked);
			// 
			// mButton2
			// 
			resources.ApplyResources(this.mButton2, "mButton2");
			this.mButton2.BackColor = System.Drawing.SystemColors.Control;
			this.mButton2.Cursor = System.Windows.Forms.Cursors.Hand;
			this.mButton2.FlatAppearance.BorderSize = 0;
			this.mButton2.Name = "mButton2";
			this.mButton2.UseVisualStyleBackColor = false;
			this.mButton2.Click += new System.EventHandler(this.mButton2_Click);
			// 
			// mButton1
			// 
			resources.ApplyResources(this.mButton1, "mButton1");
			this.mButton1.BackColor = System.Drawing.SystemColors.Control;
			this.mButton1.Cursor = System.Windows.Forms.Cursors.Hand;
			this.mButton1.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.mButton1.FlatAppearance.BorderSize = 0;
			this.mButton1.Name = "mButton1";
			this.mButton1.UseVisualStyleBackColor = false;
			this.mButton1.Click += new System.EventHandler(this.mButton1_Click);
			// 
			// mDeleteDatesLabel
			// 
			resources.ApplyResources(this.mDeleteDatesLabel, "mDeleteDatesLabel");
			this.mDeleteDatesLabel.Name = "mDeleteDatesLabel";
			// 
			// mViewTypeLabel
			// 
			resources.ApplyResources(this.mViewTypeLabel, "mViewTypeLabel");
			this.mViewTypeLabel.Name = "mViewTypeLabel";
			// 
			// mDeletedListLabel
			// 
			resources.ApplyResources(this.mDeletedListLabel, "mDeletedListLabel");
			this.mDeletedListLabel.Name = "mDeletedListLabel";
			// 
			// mToolTip
			// 
			this.mToolTip.AutoPopDelay = 5000;
			this.mToolTip.InitialDelay = 1000;
			this.mToolTip.ReshowDelay = 500;
			// 
			// mCalImageList
			// 
			this.mCalImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("mCalImageList.ImageStream")));
			this.mCalImageList.TransparentColor = System.Drawing.Color.Transparent;
			this.mCalImageList.Images.SetKeyName(0, "cal.ico");
			this.mCalImageList.Images.SetKeyName(1, "Highlight.bmp");
			// 
			// RestoreNamespace
			// 
			resources.ApplyResources(this, "$this");
			this.BackColor = System.Drawing.Color.WhiteSmoke;
			this.Controls.Add(this.mMainPanel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "RestoreNamespace";
			this.Load += new System.EventHandler(this.RestoreNamespace_Load);
			this.mMainPanel.ResumeLayout(false);
			this.mMainPanel.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.mLogoPic)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Applies font, icon, background, logo and button styling, and reads the product name used
		/// in message boxes.
		/// </summary>
		private void DoBranding()
		{
			Galvilix.Utility.Branding branding = Galvilix.Utility.Branding.Instance;
			branding.SetFont(this);
			branding.SetWindowIcon(this, Galvilix.Utility.Branding.IconType.Application);
			bool bBackgroundIsImageGradient = branding.SetWindowBackground(this);

			// On a gradient image background the labels are switched to the branding's regular
			// text colour.
			if (bBackgroundIsImageGradient)
			{
				branding.SetRegularTextColor(mDescLinkLabel);
				branding.SetRegularTextColor(mDeleteDatesLabel);
				branding.SetRegularTextColor(mDeletedListLabel);
				branding.SetRegularTextColor(mRestoreMsgLabel);
			}

			branding.SetImage(mLogoPic, Galvilix.Utility.Branding.ImageType.Logo);
			branding.SetButton(mButton1);
			branding.SetButton(mButton2);
			mProductName = branding.GetName(Galvilix.Utility.Branding.NameType.Product);
		}

		private void RestoreNamespace_Load(object sender, System.EventArgs e)
		{
			// Double buffering with opaque, all-in-WM_PAINT drawing reduces flicker when the list
			// repaints.
			SetStyle(ControlStyles.Opaque | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);

			mDescLinkLabel.Text = string.Format(mOriginalDesc, mPath);
			// Only the path inside the text is clickable; for instance "Files in {0}" with
			// "C:\Docs" makes a link of 7 characters starting at index 9.
			mDescLinkLabel.LinkArea = new LinkArea(mDescLinkLabel.Text.IndexOf(mPath),
				mPath.Length);

			mViewTypeComboBox.Text = mViewTypeComboBox.Items[0].ToString();

			mProviderComboBox.Items.Clear();
			ArrayList list = new ArrayList();
			ProcessingRules rules = ProcessingRulesManager.Instance.Rules;
			foreach (ProcessingRules.PathRow path in rules.Path)
			{
				// An enabled Include rule whose path equals mPath, with or without a trailing
				// backslash, or is not a drive root and occurs anywhere inside mPath.
				if (path.ProcessingRuleRow.Enabled && 
					path.ProcessingRuleRow.Action == "Include" && 
					(path.Path_text.Equals(mPath) || path.Path_text.Equals(mPath + "\\") ||
					(!path.Path_text.EndsWith(":\\") && mPath.Contains(path.Path_text))))
				{
					// The provider is matched by id without regard to case; with no match the
					// entry is still added, with an empty name and a null provider.
					string providerId = path.ProcessingRuleRow.ProviderID;
					string providerName = string.Empty;
					IBackupProvider provider = null;
					foreach (IMessageSinkController msc in mMessageSinkControllers)
					{
						if (msc.GetMessageSinkId().ToString().ToUpper() == providerId.ToUpper())
						{
							providerName = msc.GetName();
							provider = (Galvilix.DataClad.Providers.IBackupProvider)msc.GetProvider();
							break;
						}
					}
					ProviderComboBoxItem pcbi = new ProviderComboBoxItem(providerId, providerName, provider);
					// Several rules can point at one provider; duplicates are skipped as far as
					// ProviderComboBoxItem's equality treats them as equal.
					if (!list.Contains(pcbi))
					{
						list.Add(pcbi);
						DBG.INFO("RestoreNamespace::RestoreNamespace_Load() - Added backup:  " + providerName + ", " + providerId);
					}
				}
			}
			
			// Set before binding so that, if binding raises the selection handler,
			// SetProviderInformation goes on to load the deletion dates.
			mIsLoaded = true;
			mProviderComboBox.DataSource = list;
			mProviderComboBox.DisplayMember = "Name";

			if (mProviderComboBox.Items.Count > 0)
			{
				mProviderComboBox.SelectedIndex = 0;
			}
			else
			{
				// With no matching plan there is nothing to restore from, so the user is warned
				// and the form closes.
				MessageBox.Show(resourcesFormStrings.GetString("NoPlansForPathMsg.Text"), mProductName, 
					MessageBoxButtons.OK, MessageBoxIcon.Warning);
				Close();
				return;
			}
			// GetDeletedDateEntries reads mManifestPath, which only SetProviderInformation sets,
			// so this relies on the provider selection above having run the change handler.
			GetDeletedDateEntries();
			Activate();
			Focus();
		}

		private void mDescLinkLabel_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			ShellExecuteA(0, "explore", mPath, null, null, SW_SHOWNORMAL);
		}
 
		/// <summary>
		/// Every date button shares an option group, so both the button being unchecked and the one
		/// being checked raise this; only the checked one counts, and reselecting the current day
		/// does nothing.
		/// </summary>
		private void mSelectedDate_SelectionChanged(object sender, System.EventArgs e)
		{
			ButtonItem bitem = sender as ButtonItem;
			if (bitem.Checked)
			{
				string strDate = bitem.Text;
				if (mSelectedDateStr == strDate)
				{
					return;
				}
				mSelectedDateStr = strDate;
				// The text came from ToShortDateString, so parsing it with the same current
				// culture gives back that day.
				mSelectedDate = DateTime.Parse(strDate);
				mMonthCalendar.SetDate(mSelectedDate);
				RefreshDeletionList();
				RefreshFileList();
			}

		}

		/// <summary>
		/// Keeps the date panel in step with the calendar: a day with deletions checks its button
		/// and loads its files, any other day clears the list and the selection.
		/// </summary>
		private void mMonthCalendar_DateSelected(object sender, System.Windows.Forms.DateRangeEventArgs e)
		{
			string oldDate = string.Empty;						
			ButtonItem checkedEntry = mDeletedDatesPanel.GetChecked();
			if (checkedEntry != null)
			{
				checkedEntry.Checked = false;
				oldDate = checkedEntry.Text;
			}
			// The calendar date is turned into the same short date string form that mDeletionDates
			// holds, so the lookup can match.
			int index = mDeletionDates.IndexOf(e.Start.ToShortDateString());
			if (index == -1)
			{
				mListView.Items.Clear();
				mSelectedDate = DateTime.MinValue;
				mSelectedDateStr = string.Empty;
				mDeletedFileList.Clear();
				RemoveSelectedDate();
			}
			else
			{
				string curDate = (string)mDeletionDates[index];
				checkedEntry = mDeletedDatesPanel.GetItem(curDate) as ButtonItem;
				checkedEntry.Checked = true;
				// Files are reloaded when the list is empty or the day differs from the button
				// that was checked before.
				if (mListView.Items.Count == 0 || oldDate != curDate)
				{
					RefreshDeletionList();
					RefreshFileList();
				}
			}
		}

		
		private void mRestoreMsgList_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			ListView lv = (ListView)sender;
			if (lv.SelectedItems.Count > 0)
			{
				// The third subitem is the full message text; the list shows file and result, the
				// box below shows the message.
				mRestoreMsgDetails.Text = lv.SelectedItems[0].SubItems[2].Text;
			}
			else
			{
				mRestoreMsgDetails.Text = string.Empty;
			}
		}

		private void mButton1_Click(object sender, System.EventArgs e)
		{
			// While the list is shown this button reads Cancel; on the result page it reads Back,
			// and refreshing makes the list visible again, which resets both captions.
			if (mButton1.Text == mCancelText)
			{
				Close();
			}
			else
			{
				RefreshDeletionList();
				RefreshFileList();
				mRestoreCount = 0;
			}
		}

		private void mButton2_Click(object sender, System.EventArgs e)
		{
			// On the result page this button reads Exit, otherwise Restore.
			if (mButton2.Text == mExitText)
			{
				Close();
			}
			else if (mListView.CheckedItems.Count == 0)
			{
				MessageBox.Show(this, resourcesFormStrings.GetString("NoRestoreItemsSelectedMsg.Text"),
					resourcesFormStrings.GetString("NoRestoreItemsSelectedCaption.Text"), MessageBoxButtons.OK,
					MessageBoxIcon.Error);
			}
			else
			{
				ArrayList errorItems = new ArrayList();
				ArrayList items = new ArrayList();
				foreach (ListViewItem item in mListView.CheckedItems)
				{
					string sFile = string.Empty;
					try
					{
						// The tooltip holds the file's full path, set in RefreshFileList, which
						// the manifest lookup needs.
						sFile = item.ToolTipText;
						FileInstance fileInstance = mManifest.GetLatestInstance(sFile);						
						RestoreItem restoreItem = new RestoreItem(mProvider, fileInstance.Name, fileInstance);
						items.Add(restoreItem);
					}
					catch (System.Exception ex)
					{
						DBG.ERROR("### RestoreNamespace::mButton2_Click() - " + ex.ToString());
						errorItems.Add(item.Text);
					}
				}
				if (errorItems.Count > 0)
				{
					// Each failed name goes on its own line after a blank line, and a blank line
					// follows the list.
					string sErrorItems = "\r\n";
					foreach (string item in errorItems.ToArray(typeof(System.String)))
					{
						sErrorItems += "\r\n" + item;
					}
					sErrorItems += "\r\n\r\n";
					MessageBox.Show(this, string.Format(resourcesFormStrings.GetString("GetFileInfoErrorMsg.Text"), 
						sErrorItems, mProductName),
						resourcesFormStrings.GetString("GetFileInfoErrorCaption.Text"),
						MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
				if (items.Count > 0)
				{
					RestoreCommand command = new RestoreCommand(items, mProvider);
					// The handler may be called off the UI thread; it hands Complete and Cancelled
					// to the UI thread with BeginInvoke.
					command.Notify += new ProgressEventHandler(RestoreCommand_Notify);
					command.Run();
				}
				// When a restore runs, this stays disabled until SetButtons runs after it reports
				// completion or cancellation.
				mButton2.Enabled = items.Count == 0;
			}
		}

		private void mSelectAllLinkLabel_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			foreach(ListViewItem item in mListView.Items)
			{
				item.Checked = true;
			}
		}

		private void mSelectNoneLinkLabel_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			foreach(ListViewItem item in mListView.Items)
			{
				item.Checked = false;
			}
		}

		/// <summary>
		/// The manifest is reloaded only on the first load or when a different provider is chosen.
		/// </summary>
		private void mProviderComboBox_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			ProviderComboBoxItem pcbi = (ProviderComboBoxItem)mProviderComboBox.Items[mProviderComboBox.SelectedIndex];
			if (mManifest == null || mProviderComboBoxCurrentIndex != mProviderComboBox.SelectedIndex)
			{
				mProviderComboBoxCurrentIndex = mProviderComboBox.SelectedIndex;
				SetProviderInformation(pcbi);
			}
		}

		#region "Show List methods"
		/// <summary>
		/// Fills mDeletedFileList with the files deleted under path and every subfolder within
		/// [startDate, endDate], both given as file times.
		/// </summary>
		private void GetAllDeletedFiles(string path, long startDate, long endDate)
		{
			mDeletedFileList.Clear();
			FSItem[] fsItems = GetDeletedFilesForFolder(path, startDate, endDate);
			foreach (FSItem item in fsItems)
			{
				AddDeletedFileToList(item, path);
			}

			ArrayList dirs = new ArrayList(mManifest.EnumDirectoriesForDirectory(path));
			// Deleted files are gathered from mPath and every level below it, as GetDeletionDates
			// finds their dates: each folder's subfolders join the list when it is read.
			for (int i = 0; i < dirs.Count; i++)
			{
				// dirs holds paths relative to path: for C:\A with subfolder B holding C, dirs
				// grows from "B" to "B", "B\C", and each is combined with C:\A here.
				string dirPath = Path.Combine(path, (string)dirs[i]);
				fsItems = GetDeletedFilesForFolder(dirPath, startDate, endDate);
				foreach (FSItem item in fsItems)
				{
					AddDeletedFileToList(item, dirPath);
				}
				foreach (string dir in mManifest.EnumDirectoriesForDirectory(dirPath))
				{
					dirs.Add(Path.Combine((string)dirs[i], dir));
				}
			}
		}

		/// <summary>
		/// Turns the item's name into a full path and stores its deletion time, read from ParentId
		/// as a file time, as a short time string.
		/// </summary>
		private void AddDeletedFileToList(FSItem item, string path)
		{
			if (null == item)
			{
				return;
			}

			try
			{
				item.Name = Path.Combine(path, item.Name);
				string deltime = DateTime.FromFileTime(item.ParentId).ToShortTimeString();
				// If Add throws, for example for a key already present, the item is logged and
				// skipped.
				mDeletedFileList.Add(item, deltime);
			}
			catch (Exception e)
			{
				DBG.WARNING("*** RestoreNamespace::AddDeletedFileToList() - " + e.ToString());
			}
		}

		private FSItem[] GetDeletedFilesForFolder(string path, long startDate, long endDate)
		{
			return mManifest.EnumDeletedFileItemsForDirectory(path, startDate, endDate);
		}

		/// <summary>
		/// Rebuilds the list view from mDeletedFileList, using icons in Details view and thumbnails
		/// otherwise.
		/// </summary>
		private void RefreshFileList()
		{
			if (mListView.Visible == false)
			{
				ShowDeletedList(true);
			}

			mListView.Items.Clear();

			mListView.BeginUpdate();
			// Images added by earlier refreshes are dropped so new indexes start right after the
			// designer's images.
			while (mImageList.Images.Count > mImageListCount)
			{
				mImageList.Images.RemoveAt(mImageListCount);
			}

			while (mThumbnails.Images.Count > mThumbnailsCount)
			{
				mThumbnails.Images.RemoveAt(mThumbnailsCount);
			}
	
			if (mDeletedFileList.Count == 0)
			{
				// A day that yields no files is removed from the date panel and calendar.
				RemoveSelectedDate();
				mListView.EndUpdate();
			}
			else
			{
				foreach (FSItem item in mDeletedFileList.Keys)
				{
					int nImageListIndex = 0;
					if (mCurrentView == View.Details)
					{
						nImageListIndex = AddIcon(item);
					}
					else
					{
						nImageListIndex = AddThumbnail(item);
					}

					ListViewItem fItem = 
						new ListViewItem(Path.GetFileName(item.Name), nImageListIndex);
					fItem.SubItems.Add(Path.GetDirectoryName(item.Name));
					fItem.SubItems.Add(mDeletedFileList[item].ToString());
					// Tag keeps the manifest id; the tooltip keeps the full path used by Restore
					// and shown on hover.
					fItem.Tag = item.Id;
					fItem.ToolTipText = item.Name;
					mListView.Items.Add(fItem);
				}
				mListView.EndUpdate();
			}
		}

		#endregion
	
		#region "Image methods"
		/// <summary>
		/// Returns the index of the new icon; the image list scales it to its own ImageSize.
		/// </summary>
		private int AddIcon(FSItem item)
		{
			Icon icon = ExtractIcon.GetFileIcon(item.Name, ExtractIcon.IconSize.Large, false);
			mImageList.Images.Add(icon);
			return mImageList.Images.Count - 1;
		}

		/// <summary>
		/// For image files this loads the saved thumbnail of the latest instance; otherwise, or on
		/// any failure, the file's small icon is used, and either result is scaled to the thumbnail
		/// width.
		/// </summary>
		private int AddThumbnail(FSItem item)
		{
			Image image = null;
			int width = mThumbnails.ImageSize.Width;

			ImageViewer iv = new ImageViewer();

			string extension = Path.GetExtension(item.Name);
			if (mImageFileExtensions.Contains("*" + extension.ToUpper()))
			{
				try
				{
					string fileName = Path.GetFileNameWithoutExtension(item.Name);
					FileInstance current = mManifest.GetLatestInstance(item.Name);
					// For example C:\Pics\cat.jpg with instance 12 in directory id 7 gives
					// thumbs\7\cat.12.jpg.
					string search = fileName + "." + current.InstanceID + extension;
					long folderId = mManifest.GetDirectoryId(Path.GetDirectoryName(item.Name));
					string thumbPath = Path.Combine(mThumbsPath, folderId.ToString());
					string actualPath = Path.Combine(thumbPath, search);
					image = Image.FromFile(actualPath);
				}
				catch
				{
					DBG.VERBOSE("RestoreNamespace::AddThumbnail() - Error getting thumbnail for file " + item.Name);
				}
			}
			
			if (image == null)
			{
				Icon icon = ExtractIcon.GetFileIcon(item.Name, ExtractIcon.IconSize.Small, false);
				image = icon.ToBitmap();
			}

			Image thumbnail = iv.ScaleImage(image, width);
			// The source image is released once scaled, which also frees the file Image.FromFile
			// keeps open.
			image.Dispose();
			mThumbnails.Images.Add(thumbnail);
			return mThumbnails.Images.Count - 1;
		}
		#endregion

		/// <summary>
		/// Switches to another provider's manifest and, once the form is loaded, reloads the dates
		/// and the files of the selected day.
		/// </summary>
		private void SetProviderInformation(ProviderComboBoxItem pcbi)
		{
			mManifestPath = pcbi.GetManifestPath();
			mThumbsPath = Path.Combine(Path.GetDirectoryName(mManifestPath), "thumbs");
			mProvider = pcbi.Provider;

			if (mIsLoaded)
			{
				GetDeletedDateEntries();
				if (mSelectedDate != DateTime.MinValue)
				{
					RefreshDeletionList();
					RefreshFileList();
				}
			}
		}

		#region "Deletion methods"
		
		/// <summary>
		/// Opens the current manifest, collects every deletion day under mPath, and rebuilds the
		/// date buttons and bolded calendar days from them.
		/// </summary>
		private void GetDeletedDateEntries()
		{
			((CollectionBase)mDeletedDatesPanel.Items).Clear();
			mDateToItemMap.Clear();
			mMonthCalendar.RemoveAllBoldedDates();
			mManifest = SqlManifestFactory.Instance.GetManifest(mManifestPath, "sqlite", false);
			mFolderId = mManifest.GetDirectoryId(mPath);
			mDeletionDates.Clear();
			GetDeletionDates(mPath);
			// The short date strings are compared as the dates they name, so the panel runs from
			// the earliest day to the latest.
			mDeletionDates.Sort(new DeletionDateComparer());

			((CollectionBase)mDeletedDatesPanel.Items).Clear();
			// Stays 0 unless the selected day is found, so the earliest day's button is checked by
			// default.
			int pos = 0;
			foreach (string date in mDeletionDates)
			{
				ButtonItem bItem = new ButtonItem(date, date);
				bItem.ButtonStyle = eButtonStyle.ImageAndText;
				bItem.Image = mCalImageList.Images[0];
				bItem.ImagePosition = eImagePosition.Left;
				// The shared option group makes the date buttons act like radio buttons.
				bItem.CheckedChanged += new System.EventHandler(this.mSelectedDate_SelectionChanged);
				bItem.OptionGroup = "dates";
				int itemNum = mDeletedDatesPanel.Items.Add(bItem);
				if (!mDateToItemMap.Contains(date))
				{
					mDateToItemMap.Add(date, itemNum);
				}
				if (mSelectedDateStr == date)
				{
					pos = itemNum;
				}
				mMonthCalendar.AddBoldedDate(DateTime.Parse(date));
			}

			if (mDeletionDates.Count > 0)
			{
				// With no selection the earliest day is chosen; a selected day missing from this
				// manifest is dropped.
				if (mSelectedDate == DateTime.MinValue || mSelectedDateStr == string.Empty)
				{
					mSelectedDateStr = mDeletionDates[0].ToString();
					mSelectedDate = DateTime.Parse(mSelectedDateStr);
				}
				else if (!mDeletionDates.Contains(mSelectedDateStr))
				{
					mSelectedDateStr = string.Empty;
					mSelectedDate = DateTime.MinValue;
				}
			}
			mMonthCalendar.UpdateBoldedDates();

			if (((CollectionBase)mDeletedDatesPanel.Items).Count > 0)
			{
				// Checking raises mSelectedDate_SelectionChanged, which returns early when the
				// text already equals mSelectedDateStr, so callers such as SetProviderInformation
				// load the files themselves.
				ButtonItem btnItem = (ButtonItem)mDeletedDatesPanel.Items[pos];
				btnItem.Checked = true;
			}

			mDeletedDatesPanel.Refresh();
		}

		/// <summary>
		/// Recursively adds the local short date of each deletion under path; the manifest gives
		/// each deletion time as a file time in a string.
		/// </summary>
		private void GetDeletionDates(string path)
		{
			string[] deletedDates = mManifest.EnumDeletedDatesForDirectory(path);
			foreach (string deletedDate in deletedDates)
			{
				string shortDate = DateTime.FromFileTime(Convert.ToInt64(deletedDate)).ToShortDateString();
				if (!mDeletionDates.Contains(shortDate))
				{
					mDeletionDates.Add(shortDate);
				}
			}	
			
			string[] dirs = mManifest.EnumDirectoriesForDirectory(path);
			foreach (string dir in dirs)
			{
				GetDeletionDates(Path.Combine(path, dir));
			}
		}

		/// <summary>
		/// Removes the selected day from the panel, the date list and the calendar, when one is
		/// selected.
		/// </summary>
		private void RemoveSelectedDate()
		{
			if (mSelectedDate == DateTime.MinValue ||
				mSelectedDateStr == string.Empty)
			{
				return;
			}
			ButtonItem checkedEntry = mDeletedDatesPanel.GetChecked();
			if (checkedEntry != null)
			{
				mDeletedDatesPanel.Items.Remove(checkedEntry);
			}
			mDeletionDates.Remove(mSelectedDateStr);
			mMonthCalendar.RemoveBoldedDate(mSelectedDate);
			mMonthCalendar.UpdateBoldedDates();
		}


		/// <summary>
		/// Loads the files deleted on the selected day into mDeletedFileList, or empties it when no
		/// day is selected.
		/// </summary>
		private void RefreshDeletionList()
		{
			try
			{
				if (mSelectedDateStr == string.Empty || mSelectedDate == DateTime.MinValue)
				{
					mDeletedFileList.Clear();
					return;
				}

				mMonthCalendar.SetDate(mSelectedDate);
				DateTime datesBegin = new DateTime(mSelectedDate.Year, mSelectedDate.Month, 
					mSelectedDate.Day); 
				// The day runs from local midnight to the next midnight; for 5 March that is 5
				// March 00:00 to 6 March 00:00, both turned into UTC file times.
				DateTime datesEnd = datesBegin.AddDays(1);
				GetAllDeletedFiles(mPath, datesBegin.ToFileTime(), datesEnd.ToFileTime());
			}
			catch (Exception e)
			{
				DBG.ERROR("RestoreNamespace - unable to retrieve deletion information: " + e.ToString());
			}
		}

		/// <summary>
		/// Orders short date strings by the dates they name, parsed with the current culture that
		/// wrote them.
		/// </summary>
		private class DeletionDateComparer : IComparer
		{
			public int Compare(object x, object y)
			{
				return DateTime.Parse((string)x).CompareTo(DateTime.Parse((string)y));
			}
		}

		#endregion

		#region Restore callback

		/// <summary>
		/// Complete and Cancelled are marshalled to the UI thread to show results; errors and
		/// messages are stored until then, and any other type counts one step.
		/// </summary>
		private void RestoreCommand_Notify(object sender, ProgressEventArgs args)
		{
			switch (args.Type)
			{
				case ProgressEventArgs.EventType.Complete:
					DBG.INFO("RestoreNameSpace::command_Notify() - Restore done");
					this.BeginInvoke(new MethodInvoker(ShowRestoreComplete));
					break;
				case ProgressEventArgs.EventType.Cancelled:
					DBG.INFO("RestoreNameSpace::command_Notify() - Restore cancelled");
					this.BeginInvoke(new MethodInvoker(ShowRestoreCancelled));
					break;
				case ProgressEventArgs.EventType.Error:
					DBG.WARNING("*** RestoreNameSpace::command_Notify() - Restore error = " + args.Message);
					mRestoreErrors.Add(args);
					break;
				case ProgressEventArgs.EventType.Message:
					DBG.INFO("RestoreNameSpace::command_Notify() - Restore message = " + args.Message);
					mRestoreInfo.Add(args);
					break;
				default:					
					mRestoreCount++;
					break;
			}
		}

		private void ShowRestoreComplete()
		{
			// The folder line is added only when at least one notification was counted in
			// mRestoreCount.
			string descMsg = resourcesFormStrings.GetString("RestoreComplete.Text").ToUpper();
			if (mRestoreCount > 0)
			{
				descMsg += "\r\n" +
					string.Format(resourcesFormStrings.GetString("RestoreToFolderComplete.Text"), mPath);
			}
			ShowRestoreResult(true, descMsg);
		}

		private void ShowRestoreCancelled()
		{
			string descMsg = string.Format("{0}\r\n{1}",
				resourcesFormStrings.GetString("RestoreCancelled.Text").ToUpper(),
				string.Format(resourcesFormStrings.GetString("RestoreToFolderCancelled.Text"), mPath)); 
			ShowRestoreResult(false, descMsg);
		}

		/// <summary>
		/// Errors are shown first, then the description is set, then SetButtons re-enables both
		/// buttons with the result-page captions.
		/// </summary>
		private void ShowRestoreResult(bool bChangeDesc, string sDescMsg)
		{
			ShowErrorsInfo(bChangeDesc);
			ShowDescLabel(sDescMsg);
			SetButtons();
		}

		private void ShowErrorsInfo(bool bChangeDesc)
		{
			// HideAll and ShowDeletedList(false) switch to the result page, and
			// ShowRestoreMsgList(false) clears the old messages before new ones are added.
			HideAll();
			ShowDeletedList(false);
			ShowRestoreMsgList(false);
			if (mRestoreErrors.Count > 0)
			{
				DBG.INFO("RestoreNameSpace::ShowErrorsInfo() - Errors detected during restore. Showing error dialog...");
				ShowRestoreErrors(bChangeDesc);
			}
			if (mRestoreInfo.Count > 0)
			{
				DBG.INFO("RestoreNameSpace::ShowErrorsInfo() - Additional info during restore.  Showing info messages...");
				ShowRestoreInfo();
			}
		}

		/// <summary>
		/// Each stored notification is read as a RestoreProgressEventArgs; if one is not, the
		/// exception is logged, and the stored list is cleared either way.
		/// </summary>
		private void ShowRestoreErrors(bool bChangeDesc)
		{
			if (bChangeDesc)
			{
				string descMsg = string.Format("{0}\r\n{1}",
					resourcesFormStrings.GetString("RestoreError.Text").ToUpper(),
					string.Format(resourcesFormStrings.GetString("RestoreToFolderErrors.Text"),
						mPath));
				ShowDescLabel(descMsg);
			}

			// The message is formatted with the form's window caption.
			mRestoreMsgLabel.Text = string.Format(resourcesFormStrings.GetString("RestoreErrorMessage.Text"),
				Text);
			try
			{
				foreach (RestoreProgressEventArgs args in mRestoreErrors)
				{
					ListViewItem item = new ListViewItem(args.FileName);
					item.SubItems.Add(args.Result.ToString());
					item.SubItems.Add(args.Message);
					mRestoreMsgList.Items.Add(item);
				}
				
				ShowRestoreMsgList(true);
			}
			catch (System.Exception e)
			{
				DBG.ERROR("### RestoreNamespace::ShowRestoreErrors() - " + e.ToString());
			}
			mRestoreErrors.Clear();
		}

		private void ShowRestoreInfo()
		{
			// The info heading is added under whatever the label already holds.
			mRestoreMsgLabel.Text += "\r\n" + string.Format(resourcesFormStrings.GetString("RestoreAdditionalMessage.Text"));
			try
			{
				foreach (RestoreProgressEventArgs args in mRestoreInfo)
				{
					ListViewItem item = new ListViewItem(args.FileName);
					item.SubItems.Add(args.Result.ToString());
					item.SubItems.Add(args.Message);
					mRestoreMsgList.Items.Add(item);
				}
				
				ShowRestoreMsgList(true);
			}
			catch (System.Exception e)
			{
				DBG.ERROR("### RestoreNamespace::ShowRestoreInfo() - " + e.ToString());
			}
			mRestoreInfo.Clear();
		}
		#endregion

		#region Lifted from Browse Window
		/// <summary>
		/// In Details view, shows the text of the column under the cursor as a tooltip, broken into
		/// lines of about 50 characters.
		/// </summary>
		private void mListView_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			ListViewItem item = mListView.GetItemAt(e.X, e.Y);
			if (item == null)
				return;
			if (mCurrentView == View.LargeIcon)
			{
				return;
			}
	
            string sText = null;
			int iPositionX = 0; 
			int iPositionX2 = 0; 
			// Column edges are running sums of widths: with widths 150, 200 and 100, an X of 220
			// falls in column 1.
			for (int i=0; i<mListView.Columns.Count; i++)
			{
				iPositionX2 = iPositionX + mListView.Columns[i].Width;
				if ((e.X > iPositionX) && (e.X<iPositionX2) )
				{
					sText=item.SubItems[i].Text;
                    break;
				}
                 iPositionX = iPositionX2;
			}
            
			// must show if empty, as well
			if (sText == null)
			{
				this.mToolTip.Show(string.Empty, mListView);
				return;
			}

			try
			{
				string tmp = sText;
				int ptStart = 50;
				// From each 50-character mark a "\r" is inserted after the next backslash, or else
				// the next space; the loop stops when neither is found.
				while (ptStart < tmp.Length)
				{
					int idx = tmp.IndexOf("\\", ptStart);
					if (idx > 0)
					{
						ptStart = idx;
					}
					else
					{
						idx = tmp.IndexOf(" ", ptStart);
						if (idx > 0)
						{
							ptStart = idx;
						}
						else
						{
							break;
						}
					}
					sText = sText.Insert(ptStart + 1, "\r");
					ptStart += 50;
				}
				mToolTip.IsBalloon = false;
				// The tooltip is placed under the hovered row, at the cursor's X.
				this.mToolTip.Show(sText, mListView, e.X, item.Position.Y + item.Bounds.Height * 2);
			}
			catch 
			{
				/* DoNothing */
			}
		}

		private void mListView_MouseLeave(object sender, System.EventArgs e)
		{
			mToolTip.Hide(mListView);
		}
		#endregion

		#region Lifted from Deleted Files View
		/// <summary>
		/// Index 1 is Details; anything else is large icons with the built-in item tooltips.
		/// </summary>
		private void mViewTypeComboBox_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			switch (mViewTypeComboBox.SelectedIndex)
			{
				case 1:
					mCurrentView = View.Details;
					mListView.ShowItemToolTips = false;
					break;
				default:
					mCurrentView = View.LargeIcon;
					mListView.ShowItemToolTips = true;
					mListView.Alignment = ListViewAlignment.Default;
					mListView.Alignment = ListViewAlignment.Top;
					break;
			}
			// The list is rebuilt only on a real change, since the two views use different image
			// lists.
			if (mCurrentView != mListView.View)
			{
				mListView.View = mCurrentView;
				RefreshFileList();
			}
		}
		#endregion

		#region helper methods
		private void HideAll()
		{
			mDescLinkLabel.Visible = false;
			mDeleteDatesLabel.Visible = false;
			mDeletedDatesPanel.Visible = false;
			mMonthCalendar.Visible = false;
			mListView.Visible = false;
			mDeletedListLabel.Visible = false;
			mViewTypeLabel.Visible = false;
			mViewTypeComboBox.Visible = false;
			mSelectAllLinkLabel.Visible = false;
			mSelectNoneLinkLabel.Visible = false;
			mRestoreMsgLabel.Visible = false;
			mRestoreMsgList.Visible = false;
			mProviderComboBox.Visible = false;
			mRestoreMsgDetails.Visible = false;
		}
	
		/// <summary>
		/// Switches between the deleted-file page and the result page; the message controls are
		/// shown opposite to the list.
		/// </summary>
		private void ShowDeletedList(bool bShow)
		{
			mDeleteDatesLabel.Visible = bShow;
			mDeletedDatesPanel.Visible = bShow;
			mMonthCalendar.Visible = bShow;
			mListView.Visible = bShow;
			mDeletedListLabel.Visible = bShow;
			mViewTypeLabel.Visible = bShow;
			mViewTypeComboBox.Visible = bShow;
			mSelectAllLinkLabel.Visible = bShow;
			mSelectNoneLinkLabel.Visible = bShow;
			mProviderComboBox.Visible = bShow;
	
			mRestoreMsgLabel.Visible = !bShow;
			mRestoreMsgList.Visible = mRestoreMsgDetails.Visible = !bShow; 

			if (!bShow)
			{
				mRestoreMsgList.Items.Clear();
				mRestoreMsgDetails.Text = string.Empty;
			}

			// Runs after the visibility changes, so ShowDescLabel sees whether the list label is
			// visible when choosing its default text.
			ShowDescLabel(string.Empty);
			SetButtons();
		}

		/// <summary>
		/// Hiding also empties the label, the list and the details box.
		/// </summary>
		private void ShowRestoreMsgList(bool bShow)
		{
			mRestoreMsgLabel.Visible = mRestoreMsgList.Visible = mRestoreMsgDetails.Visible = bShow;
			if (!bShow)
			{
				mRestoreMsgLabel.Text = string.Empty;
				mRestoreMsgList.Items.Clear();
				mRestoreMsgDetails.Text = string.Empty;
			}
		}

		/// <summary>
		/// An empty message gives the path description on the list page and no text on the result
		/// page; the link covers mPath only where it appears.
		/// </summary>
		private void ShowDescLabel(string msg)
		{
			if (msg != null && msg != string.Empty)
			{
				mDescLinkLabel.Text = msg;
			}
			else if (mDeletedListLabel.Visible)
			{
				mDescLinkLabel.Text = string.Format(mOriginalDesc, mPath);
			}
			else
			{
				mDescLinkLabel.Text = string.Empty;
			}
			if (mDescLinkLabel.Text.Contains(mPath))
			{
				mDescLinkLabel.LinkArea = new LinkArea(mDescLinkLabel.Text.IndexOf(mPath), mPath.Length);
			}
			else
			{
				mDescLinkLabel.LinkArea = new LinkArea(0, 0);
			}
			mDescLinkLabel.Visible = true;
		}
	
		/// <summary>
		/// Captions follow which page is visible, and both buttons are re-enabled, which ends the
		/// disabled state set while a restore runs.
		/// </summary>
		private void SetButtons()
		{
			if (mListView.Visible)
			{
				mButton1.Text = mCancelText;
				mButton2.Text = mRestoreText;
			}
			else
			{
				mButton1.Text = mBackText;
				mButton2.Text = mExitText;
			}
			mButton1.Enabled = mButton2.Enabled = true;
		}
		#endregion
		private System.Windows.Forms.ComboBox mViewTypeComboBox;
		private System.Windows.Forms.Label mViewTypeLabel;
		private System.Windows.Forms.ToolTip mToolTip;
		private System.Windows.Forms.ColumnHeader mLocationColumn;
		private System.Windows.Forms.ImageList mCalImageList;
		private System.Windows.Forms.LinkLabel mSelectNoneLinkLabel;
		private System.Windows.Forms.LinkLabel mSelectAllLinkLabel;
		private System.Windows.Forms.ComboBox mProviderComboBox;
	}
}
