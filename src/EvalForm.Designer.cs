namespace Galvilix.BMU.Tools
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;
	using System.Reflection;
	using System.Resources;
	using System.Data;

	public class EvalForm : System.Windows.Forms.Form
	{		
		private System.Windows.Forms.Label mThankYouLabel;
		private System.Windows.Forms.Label mNoticeDisplayLabel;
		private System.Windows.Forms.Label mEvaluationVersionLabel;
		private System.Windows.Forms.Button mBuyNowBtn;
		private System.Windows.Forms.Button mEnterSerialBtn;
		private System.Windows.Forms.Label mLabel1;
		private System.Windows.Forms.Label mLabel2;
		private System.Windows.Forms.Button mCenterBtn;
		private System.Windows.Forms.PictureBox mLogoPic;

		private System.Resources.ResourceManager 
			resourcesFormStrings 
			= new System.Resources.ResourceManager(@"Galvilix.BMU.Tools.FormStrings", System.Reflection.Assembly.GetExecutingAssembly());
		
		private System.ComponentModel.Container components = null;
		
		private BMUMonitorShell 
			mShell;

		/// <summary>
		/// Initialize Form
		/// </summary>
		public EvalForm(BMUMonitorShell shell)
		{
			InitializeComponent();
			this.mShell = shell;

			SetExpiredPeriod();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
				if(components != null)
					components.Dispose();

			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(EvalForm));
			this.mThankYouLabel = new System.Windows.Forms.Label();
			this.mLabel1 = new System.Windows.Forms.Label();
			this.mLabel2 = new System.Windows.Forms.Label();
			this.mNoticeDisplayLabel = new System.Windows.Forms.Label();
			this.mEvaluationVersionLabel = new System.Windows.Forms.Label();
			this.mBuyNowBtn = new System.Windows.Forms.Button();
			this.mCenterBtn = new System.Windows.Forms.Button();
			this.mEnterSerialBtn = new System.Windows.Forms.Button();
			this.mLogoPic = new System.Windows.Forms.PictureBox();
			this.SuspendLayout();
			// 
			// mThankYouLabel
			// 
			this.mThankYouLabel.AccessibleDescription = ((string)(resources.GetObject("mThankYouLabel.AccessibleDescription")));
			this.mThankYouLabel.AccessibleName = ((string)(resources.GetObject("mThankYouLabel.AccessibleName")));
			this.mThankYouLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("mThankYouLabel.Anchor")));
			this.mThankYouLabel.AutoSize = ((bool)(resources.GetObject("mThankYouLabel.AutoSize")));
			this.mThankYouLabel.BackColor = System.Drawing.Color.Transparent;
			this.mThankYouLabel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("mThankYouLabel.Dock")));
			this.mThankYouLabel.Enabled = ((bool)(resources.GetObject("mThankYouLabel.Enabled")));
			this.mThankYouLabel.Font = ((System.Drawing.Font)(resources.GetObject("mThankYouLabel.Font")));
			this.mThankYouLabel.ForeColor = System.Drawing.SystemColors.WindowText;
			this.mThankYouLabel.Image = ((System.Drawing.Image)(resources.GetObject("mThankYouLabel.Image")));
			this.mThankYouLabel.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("mThankYouLabel.ImageAlign")));
			this.mThankYouLabel.ImageIndex = ((int)(resources.GetObject("mThankYouLabel.ImageIndex")));
			this.mThankYouLabel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("mThankYouLabel.ImeMode")));
			this.mThankYouLabel.Location = ((System.Drawing.Point)(resources.GetObject("mThankYouLabel.Location")));
			this.mThankYouLabel.Name = "mThankYouLabel";
			this.mThankYouLabel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("mThankYouLabel.RightToLeft")));
			this.mThankYouLabel.Size = ((System.Drawing.Size)(resources.GetObject("mThankYouLabel.Size")));
			this.mThankYouLabel.TabIndex = ((int)(resources.GetObject("mThankYouLabel.TabIndex")));
			this.mThankYouLabel.Text = resources.GetString("mThankYouLabel.Text");
			this.mThankYouLabel.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("mThankYouLabel.TextAlign")));
			this.mThankYouLabel.Visible = ((bool)(resources.GetObject("mThankYouLabel.Visible")));
			// 
			// mLabel1
			// 
			this.mLabel1.AccessibleDescription = ((string)(resources.GetObject("mLabel1.AccessibleDescription")));
			this.mLabel1.AccessibleName = ((string)(resources.GetObject("mLabel1.AccessibleName")));
			this.mLabel1.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("mLabel1.Anchor")));
			this.mLabel1.AutoSize = ((bool)(resources.GetObject("mLabel1.AutoSize")));
			this.mLabel1.BackColor = System.Drawing.Color.Transparent;
			this.mLabel1.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("mLabel1.Dock")));
			this.mLabel1.Enabled = ((bool)(resources.GetObject("mLabel1.Enabled")));
			this.mLabel1.Font = ((System.Drawing.Font)(resources.GetObject("mLabel1.Font")));
			this.mLabel1.Image = ((System.Drawing.Image)(resources.GetObject("mLabel1.Image")));
			this.mLabel1.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("mLabel1.ImageAlign")));
			this.mLabel1.ImageIndex = ((int)(resources.GetObject("mLabel1.ImageIndex")));
			this.mLabel1.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("mLabel1.ImeMode")));
			this.mLabel1.Location = ((System.Drawing.Point)(resources.GetObject("mLabel1.Location")));
			this.mLabel1.Name = "mLabel1";
			this.mLabel1.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("mLabel1.RightToLeft")));
			this.mLabel1.Size = ((System.Drawing.Size)(resources.GetObject("mLabel1.Size")));
			this.mLabel1.TabIndex = ((int)(resources.GetObject("mLabel1.TabIndex")));
			this.mLabel1.Text = resources.GetString("mLabel1.Text");
			this.mLabel1.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("mLabel1.TextAlign")));
			this.mLabel1.Visible = ((bool)(resources.GetObject("mLabel1.Visible")));
			// 
			// mLabel2
			// 
			this.mLabel2.AccessibleDescription = ((string)(resources.GetObject("mLabel2.AccessibleDescription")));
			this.mLabel2.AccessibleName = ((string)(resources.GetObject("mLabel2.AccessibleName")));
			this.mLabel2.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("mLabel2.Anchor")));
			this.mLabel2.AutoSize = ((bool)(resources.GetObject("mLabel2.AutoSize")));
			this.mLabel2.BackColor = System.Drawing.Color.Transparent;
			this.mLabel2.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("mLabel2.Dock")));
			this.mLabel2.Enabled = ((bool)(resources.GetObject("mLabel2.Enabled")));
			this.mLabel2.Font = ((System.Drawing.Font)(resources.GetObject("mLabel2.Font")));
			this.mLabel2.Image = ((System.Drawing.Image)(resources.GetObject("mLabel2.Image")));
			this.mLabel2.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("mLabel2.ImageAlign")));
			this.mLabel2.ImageIndex = ((int)(resources.GetObject("mLabel2.ImageIndex")));
			this.mLabel2.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("mLabel2.ImeMode")));
			this.mLabel2.Location = ((System.Drawing.Point)(resources.GetObject("mLabel2.Location")));
			this.mLabel2.Name = "mLabel2";
			this.mLabel2.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("mLabel2.RightToLeft")));
			this.mLabel2.Size = ((System.Drawing.Size)(resources.GetObject("mLabel2.Size")));
			this.mLabel2.TabIndex = ((int)(resources.GetObject("mLabel2.TabIndex")));
			this.mLabel2.Text = resources.GetString("mLabel2.Text");
			this.mLabel2.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("mLabel2.TextAlign")));
			this.mLabel2.Visible = ((bool)(resources.GetObject("mLabel2.Visible")));
			// 
			// mNoticeDisplayLabel
			// 
			this.mNoticeDisplayLabel.AccessibleDescription = ((string)(resources.GetObject("mNoticeDisplayLabel.AccessibleDescription")));
			this.mNoticeDisplayLabel.AccessibleName = ((string)(resources.GetObject("mNoticeDisplayLabel.AccessibleName")));
			this.mNoticeDisplayLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("mNoticeDisplayLabel.Anchor")));
			this.mNoticeDisplayLabel.AutoSize = ((bool)(resources.GetObject("mNoticeDisplayLabel.AutoSize")));
			this.mNoticeDisplayLabel.BackColor = System.Drawing.Color.Transparent;
			this.mNoticeDisplayLabel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("mNoticeDisplayLabel.Dock")));
			this.mNoticeDisplayLabel.Enabled = ((bool)(resources.GetObject("mNoticeDisplayLabel.Enabled")));
			this.mNoticeDisplayLabel.Font = ((System.Drawing.Font)(resources.GetObject("mNoticeDisplayLabel.Font")));
			this.mNoticeDisplayLabel.ForeColor = System.Drawing.SystemColors.GrayText;
			this.mNoticeDisplayLabel.Image = ((System.Drawing.Image)(resources.GetObject("mNoticeDisplayLabel.Image")));
			this.mNoticeDisplayLabel.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("mNoticeDisplayLabel.ImageAlign")));
			this.mNoticeDisplayLabel.ImageIndex = ((int)(resources.GetObject("mNoticeDisplayLabel.ImageIndex")));
			this.mNoticeDisplayLabel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("mNoticeDisplayLabel.ImeMode")));
			this.mNoticeDisplayLabel.Location = ((System.Drawing.Point)(resources.GetObject("mNoticeDisplayLabel.Location")));
			this.mNoticeDisplayLabel.Name = "mNoticeDisplayLabel";
			this.mNoticeDisplayLabel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("mNoticeDisplayLabel.RightToLeft")));
			this.mNoticeDisplayLabel.Size = ((System.Drawing.Size)(resources.GetObject("mNoticeDisplayLabel.Size")));
			this.mNoticeDisplayLabel.TabIndex = ((int)(resources.GetObject("mNoticeDisplayLabel.TabIndex")));
			this.mNoticeDisplayLabel.Text = resources.GetString("mNoticeDisplayLabel.Text");
			this.mNoticeDisplayLabel.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("mNoticeDisplayLabel.TextAlign")));
			this.mNoticeDisplayLabel.Visible = ((bool)(resources.GetObject("mNoticeDisplayLabel.Visible")));
			// 
			// mEvaluationVersionLabel
			// 
			this.mEvaluationVersionLabel.AccessibleDescription = ((string)(resources.GetObject("mEvaluationVersionLabel.AccessibleDescription")));
			this.mEvaluationVersionLabel.AccessibleName = ((string)(resources.GetObject("mEvaluationVersionLabel.AccessibleName")));
			this.mEvaluationVersionLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("mEvaluationVersionLabel.Anchor")));
			this.mEvaluationVersionLabel.AutoSize = ((bool)(resources.GetObject("mEvaluationVersionLabel.AutoSize")));
			this.mEvaluationVersionLabel.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(80)), ((System.Byte)(204)), ((System.Byte)(0)));
			this.mEvaluationVersionLabel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("mEvaluationVersionLabel.Dock")));
			this.mEvaluationVersionLabel.Enabled = ((bool)(resources.GetObject("mEvaluationVersionLabel.Enabled")));
			this.mEvaluationVersionLabel.Font = ((System.Drawing.Font)(resources.GetObject("mEvaluationVersionLabel.Font")));
			this.mEvaluationVersionLabel.ForeColor = System.Drawing.Color.White;
			this.mEvaluationVersionLabel.Image = ((System.Drawing.Image)(resources.GetObject("mEvaluationVersionLabel.Image")));
			this.mEvaluationVersionLabel.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("mEvaluationVersionLabel.ImageAlign")));
			this.mEvaluationVersionLabel.ImageIndex = ((int)(resources.GetObject("mEvaluationVersionLabel.ImageIndex")));
			this.mEvaluationVersionLabel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("mEvaluationVersionLabel.ImeMode")));
			this.mEvaluationVersionLabel.Location = ((System.Drawing.Point)(resources.GetObject("mEvaluationVersionLabel.Location")));
			this.mEvaluationVersionLabel.Name = "mEvaluationVersionLabel";
			this.mEvaluationVersionLabel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("mEvaluationVersionLabel.RightToLeft")));
			this.mEvaluationVersionLabel.Size = ((System.Drawing.Size)(resources.GetObject("mEvaluationVersionLabel.Size")));
			this.mEvaluationVersionLabel.TabIndex = ((int)(resources.GetObject("mEvaluationVersionLabel.TabIndex")));
			this.mEvaluationVersionLabel.Text = resources.GetString("mEvaluationVersionLabel.Text");
			this.mEvaluationVersionLabel.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("mEvaluationVersionLabel.TextAlign")));
			this.mEvaluationVersionLabel.Visible = ((bool)(resources.GetObject("mEvaluationVersionLabel.Visible")));
			// 
			// mBuyNowBtn
			// 
			this.mBuyNowBtn.AccessibleDescription = ((string)(resources.GetObject("mBuyNowBtn.AccessibleDescription")));
			this.mBuyNowBtn.AccessibleName = ((string)(resources.GetObject("mBuyNowBtn.AccessibleName")));
			this.mBuyNowBtn.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("mBuyNowBtn.Anchor")));
			this.mBuyNowBtn.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("mBuyNowBtn.BackgroundImage")));
			this.mBuyNowBtn.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("mBuyNowBtn.Dock")));
			this.mBuyNowBtn.Enabled = ((bool)(resources.GetObject("mBuyNowBtn.Enabled")));
			this.mBuyNowBtn.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("mBuyNowBtn.FlatStyle")));
			this.mBuyNowBtn.Font = ((System.Drawing.Font)(resources.GetObject("mBuyNowBtn.Font")));
			this.mBuyNowBtn.Image = ((System.Drawing.Image)(resources.GetObject("mBuyNowBtn.Image")));
			this.mBuyNowBtn.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("mBuyNowBtn.ImageAlign")));
			this.mBuyNowBtn.ImageIndex = ((int)(resources.GetObject("mBuyNowBtn.ImageIndex")));
			this.mBuyNowBtn.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("mBuyNowBtn.ImeMode")));
			this.mBuyNowBtn.Location = ((System.Drawing.Point)(resources.GetObject("mBuyNowBtn.Location")));
			this.mBuyNowBtn.Name = "mBuyNowBtn";
			this.mBuyNowBtn.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("mBuyNowBtn.RightToLeft")));
			this.mBuyNowBtn.Size = ((System.Drawing.Size)(resources.GetObject("mBuyNowBtn.Size")));
			this.mBuyNowBtn.TabIndex = ((int)(resources.GetObject("mBuyNowBtn.TabIndex")));
			this.mBuyNowBtn.Text = resources.GetString("mBuyNowBtn.Text");
			this.mBuyNowBtn.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("mBuyNowBtn.TextAlign")));
			this.mBuyNowBtn.Visible = ((bool)(resources.GetObject("mBuyNowBtn.Visible")));
			this.mBuyNowBtn.Click += new System.EventHandler(this.mBuyNowBtn_Click);
			// 
			// mCenterBtn
			// 
			this.mCenterBtn.AccessibleDescription = ((string)(resources.GetObject("mCenterBtn.AccessibleDescription")));
			this.mCenterBtn.AccessibleName = ((string)(resources.GetObject("mCenterBtn.AccessibleName")));
			this.mCenterBtn.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("mCenterBtn.Anchor")));
			this.mCenterBtn.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("mCenterBtn.BackgroundImage")));
			this.mCenterBtn.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("mCenterBtn.Dock")));
			this.mCenterBtn.Enabled = ((bool)(resources.GetObject("mCenterBtn.Enabled")));
			this.mCenterBtn.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("mCenterBtn.FlatStyle")));
			this.mCenterBtn.Font = ((System.Drawing.Font)(resources.GetObject("mCenterBtn.Font")));
			this.mCenterBtn.Image = ((System.Drawing.Image)(resources.GetObject("mCenterBtn.Image")));
			this.mCenterBtn.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("mCenterBtn.ImageAlign")));
			this.mCenterBtn.ImageIndex = ((int)(resources.GetObject("mCenterBtn.ImageIndex")));
			this.mCenterBtn.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("mCenterBtn.ImeMode")));
			this.mCenterBtn.Location = ((System.Drawing.Point)(resources.GetObject("mCenterBtn.Location")));
			this.mCenterBtn.Name = "mCenterBtn";
			this.mCenterBtn.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("mCenterBtn.RightToLeft")));
			this.mCenterBtn.Size = ((System.Drawing.Size)(resources.GetObject("mCenterBtn.Size")));
			this.mCenterBtn.TabIndex = ((int)(resources.GetObject("mCenterBtn.TabIndex")));
			this.mCenterBtn.Text = resources.GetString("mCenterBtn.Text");
			this.mCenterBtn.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("mCenterBtn.TextAlign")));
			this.mCenterBtn.Visible = ((bool)(resources.GetObject("mCenterBtn.Visible")));
			this.mCenterBtn.Click += new System.EventHandler(this.mCenterBtn_Click);
			// 
			// mEnterSerialBtn
			// 
			this.mEnterSerialBtn.AccessibleDescription = ((string)(resources.GetObject("mEnterSerialBtn.AccessibleDescription")));
			this.mEnterSerialBtn.AccessibleName = ((string)(resources.GetObject("mEnterSerialBtn.AccessibleName")));
			this.mEnterSerialBtn.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("mEnterSerialBtn.Anchor")));
			this.mEnterSerialBtn.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("mEnterSerialBtn.BackgroundImage")));
			this.mEnterSerialBtn.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("mEnterSerialBtn.Dock")));
			this.mEnterSerialBtn.Enabled = ((bool)(resources.GetObject("mEnterSerialBtn.Enabled")));
			this.mEnterSerialBtn.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("mEnterSerialBtn.FlatStyle")));
			this.mEnterSerialBtn.Font = ((System.Drawing.Font)(resources.GetObject("mEnterSerialBtn.Font")));
			this.mEnterSerialBtn.Image = ((System.Drawing.Image)(resources.GetObject("mEnterSerialBtn.Image")));
			this.mEnterSerialBtn.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("mEnterSerialBtn.ImageAlign")));
			this.mEnterSerialBtn.ImageIndex = ((int)(resources.GetObject("mEnterSerialBtn.ImageIndex")));
			this.mEnterSerialBtn.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("mEnterSerialBtn.ImeMode")));
			this.mEnterSerialBtn.Location = ((System.Drawing.Point)(resources.GetObject("mEnterSerialBtn.Location")));
			this.mEnterSerialBtn.Name = "mEnterSerialBtn";
			this.mEnterSerialBtn.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("mEnterSerialBtn.RightToLeft")));
			this.mEnterSerialBtn.Size = ((System.Drawing.Size)(resources.GetObject("mEnterSerialBtn.Size")));
			this.mEnterSerialBtn.TabIndex = ((int)(resources.GetObject("mEnterSerialBtn.TabIndex")));
			this.mEnterSerialBtn.Text = resources.GetString("mEnterSerialBtn.Text");
			this.mEnterSerialBtn.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("mEnterSerialBtn.TextAlign")));
			this.mEnterSerialBtn.Visible = ((bool)(resources.GetObject("mEnterSerialBtn.Visible")));
			this.mEnterSerialBtn.Click += new System.EventHandler(this.mEnterSerialBtn_Click);
			// 
			// mLogoPic
			// 
			this.mLogoPic.AccessibleDescription = ((string)(resources.GetObject("mLogoPic.AccessibleDescription")));
			this.mLogoPic.AccessibleName = ((string)(resources.GetObject("mLogoPic.AccessibleName")));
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
			// EvalForm
			// 
			this.AcceptButton = this.mCenterBtn;
			this.AccessibleDescription = ((string)(resources.GetObject("$this.AccessibleDescription")));
			this.AccessibleName = ((string)(resources.GetObject("$this.AccessibleName")));
			this.AutoScaleBaseSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScaleBaseSize")));
			this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
			this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
			this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
			this.BackColor = System.Drawing.Color.Gainsboro;
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.ClientSize = ((System.Drawing.Size)(resources.GetObject("$this.ClientSize")));
			this.Controls.Add(this.mLogoPic);
			this.Controls.Add(this.mEnterSerialBtn);
			this.Controls.Add(this.mCenterBtn);
			this.Controls.Add(this.mBuyNowBtn);
			this.Controls.Add(this.mEvaluationVersionLabel);
			this.Controls.Add(this.mNoticeDisplayLabel);
			this.Controls.Add(this.mLabel2);
			this.Controls.Add(this.mLabel1);
			this.Controls.Add(this.mThankYouLabel);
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
			this.Name = "EvalForm";
			this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
			this.StartPosition = ((System.Windows.Forms.FormStartPosition)(resources.GetObject("$this.StartPosition")));
			this.Text = resources.GetString("$this.Text");
			this.ResumeLayout(false);

		}
		#endregion

		#region event handlers
		private void mBuyNowBtn_Click(object sender, System.EventArgs e)
		{
			if(this.mShell.DoPurchase())
				Close();
		}

		private void mCenterBtn_Click(object sender, System.EventArgs e)
		{
			this.mShell.ShowBackupMonitor();
			Close();
		}

		private void mEnterSerialBtn_Click(object sender, System.EventArgs e)
		{
			if(this.mShell.DoRegister())
				Close();
		}
		#endregion // Event Handlers

		#region	public members

		public void SetLabel1(string text, bool largeFont)
		{
			this.mLabel1.Text = text;
			float fontSize = 11;
			ContentAlignment alignment = ContentAlignment.TopLeft;
			
			if(largeFont)
			{
				fontSize = 16;
				alignment = ContentAlignment.MiddleLeft;
			}

			this.mLabel1.Font = new System.Drawing.Font(this.mLabel1.Font.Name,
														fontSize,
														this.mLabel1.Font.Style);

			this.mLabel1.TextAlign = alignment;
		}

		public void SetLabel2(string text, bool largeFont)
		{
			this.mLabel2.Text = text;
			float fontSize = 11;
			ContentAlignment alignment = ContentAlignment.TopLeft;
			
			if(largeFont)
			{
				fontSize = 16;
				alignment = ContentAlignment.MiddleLeft;
			}

			this.mLabel2.Font = new System.Drawing.Font(this.mLabel2.Font.Name,
														fontSize,
														this.mLabel2.Font.Style);

			this.mLabel2.TextAlign = alignment;
		}

		public void SetCenterButton(string text)
		{
			this.mCenterBtn.Text = text;
		}

		#endregion // public members

		#region private utilities
		
		/// <summary>
		/// Calculates the period for expiring eval on your machine
		/// </summary>
		/// <remarks>
		/// I used a timebomb key for this reason.  Just
		/// isn't worth the extra verification hassle to net code it
		/// </remarks>
		private void SetExpiredPeriod()
		{
			System.DateTime expireTime = Galvilix.Utility.TimeBomb.DecryptKey(System.Configuration.ConfigurationSettings.AppSettings["Gartelix.RegistryBase"]);
			System.TimeSpan remainTime = expireTime - DateTime.Now;
			if (remainTime.Days <= 0)
			{
				this.mEvaluationVersionLabel.Text = string.Format(this.resourcesFormStrings.GetString( "EvaluationPeriodExpired.Text" ));
			}
			else
			{
				string dayStr = remainTime.Days < 2 ? this.resourcesFormStrings.GetString( "Day.Text" ) : this.resourcesFormStrings.GetString( "Days.Text" );
				this.mEvaluationVersionLabel.Text = string.Format(this.resourcesFormStrings.GetString( "EvaluationPeriodRemaining.Text" ), remainTime.Days , dayStr);
			}
		}
		#endregion // private utilities

	}
}
#pragma warning restore 1591
