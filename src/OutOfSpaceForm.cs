/*
 * Shows a fixed dialog saying the backup job stopped because its destination is out of space, and
 * offers radio-button choices for what to do next. OK and Cancel close it with the matching
 * DialogResult, and the caller then reads SelectedAction to learn which option was checked. The
 * buy-space option starts hidden and is shown only through EnableMIBOption.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using Galvilix.Utility;

namespace Galvilix.BMU.Tools
{
	/// <summary>
	/// Summary description for OutOfSpaceForm.
	/// </summary>
	public class OutOfSpaceForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Button mOKButton;
		private System.Windows.Forms.Button mCancelButton;
		private System.Windows.Forms.LinkLabel mHelpLinkLabel;
	
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private RadioButton mQuickPickRadioButton;

		private RadioButton mConfigDestinationRadioButton;



		public OutOfSpaceForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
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

			// Any exception from the base disposal is logged through DBG.ERROR rather than thrown
			// to the caller.
			try{
				base.Dispose( disposing );
			}
			catch( System.Exception e )
			{
				Galvilix.Utility.DBG.ERROR( e.ToString() );
			}
		
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(OutOfSpaceForm));
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.mQuickPickRadioButton = new System.Windows.Forms.RadioButton();
			this.mConfigDestinationRadioButton = new System.Windows.Forms.RadioButton();
			this.mCleanUpRadioButton = new System.Windows.Forms.RadioButton();
			this.mOKButton = new System.Windows.Forms.Button();
			this.mCancelButton = new System.Windows.Forms.Button();
			this.mHelpLinkLabel = new System.Windows.Forms.LinkLabel();
			this.radioButton1 = new System.Windows.Forms.RadioButton();
			this.mBuySpaceRadioButton = new System.Windows.Forms.RadioButton();
			this.SuspendLayout();
			this.label1.Font = new System.Drawing.Font("Tahoma", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label1.Location = new System.Drawing.Point(16, 32);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(416, 64);
			this.label1.TabIndex = 0;
			this.label1.Text = "The Backup Job can not continue because the Backup Destination is out of space.";
			this.label2.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label2.Location = new System.Drawing.Point(32, 104);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(200, 23);
			this.label2.TabIndex = 1;
			this.label2.Text = "What would you like to do?";
			this.mQuickPickRadioButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.mQuickPickRadioButton.Location = new System.Drawing.Point(40, 176);
			this.mQuickPickRadioButton.Name = "mQuickPickRadioButton";
			this.mQuickPickRadioButton.Size = new System.Drawing.Size(360, 24);
			this.mQuickPickRadioButton.TabIndex = 2;
			this.mQuickPickRadioButton.Text = "Change the folders and files included in this backup job";
			this.mConfigDestinationRadioButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.mConfigDestinationRadioButton.Location = new System.Drawing.Point(40, 200);
			this.mConfigDestinationRadioButton.Name = "mConfigDestinationRadioButton";
			this.mConfigDestinationRadioButton.Size = new System.Drawing.Size(360, 24);
			this.mConfigDestinationRadioButton.TabIndex = 2;
			this.mConfigDestinationRadioButton.Text = "Change the Backup Destination Settings";
		
			this.mCleanUpRadioButton.Checked = true;
			this.mCleanUpRadioButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.mCleanUpRadioButton.Location = new System.Drawing.Point(40, 152);
			this.mCleanUpRadioButton.Name = "mCleanUpRadioButton";
			this.mCleanUpRadioButton.Size = new System.Drawing.Size(360, 24);
			this.mCleanUpRadioButton.TabIndex = 2;
			this.mCleanUpRadioButton.TabStop = true;
			this.mCleanUpRadioButton.Text = "Delete items in your backup that you no longer want";
			this.mOKButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.mOKButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.mOKButton.Location = new System.Drawing.Point(256, 288);
			this.mOKButton.Name = "mOKButton";
			this.mOKButton.TabIndex = 3;
			this.mOKButton.Text = "OK";
			this.mCancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.mCancelButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.mCancelButton.Location = new System.Drawing.Point(344, 288);
			this.mCancelButton.Name = "mCancelButton";
			this.mCancelButton.TabIndex = 4;
			this.mCancelButton.Text = "Cancel";
			this.mHelpLinkLabel.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.mHelpLinkLabel.BackColor = System.Drawing.Color.Transparent;
			this.mHelpLinkLabel.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.mHelpLinkLabel.Image = ((System.Drawing.Image)(resources.GetObject("mHelpLinkLabel.Image")));
			this.mHelpLinkLabel.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.mHelpLinkLabel.Location = new System.Drawing.Point(24, 287);
			this.mHelpLinkLabel.Name = "mHelpLinkLabel";
			this.mHelpLinkLabel.Size = new System.Drawing.Size(56, 24);
			this.mHelpLinkLabel.TabIndex = 5;
			this.mHelpLinkLabel.TabStop = true;
			this.mHelpLinkLabel.Text = "Help";
			this.mHelpLinkLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.mHelpLinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.mHelpLinkLabel_LinkClicked);
	
			this.radioButton1.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.radioButton1.Location = new System.Drawing.Point(40, 240);
			this.radioButton1.Name = "radioButton1";
			this.radioButton1.Size = new System.Drawing.Size(360, 24);
			this.radioButton1.TabIndex = 2;
			this.radioButton1.Text = "Don\'t do anything.";
			this.mBuySpaceRadioButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.mBuySpaceRadioButton.Location = new System.Drawing.Point(40, 128);
			this.mBuySpaceRadioButton.Name = "mBuySpaceRadioButton";
			this.mBuySpaceRadioButton.Size = new System.Drawing.Size(360, 24);
			this.mBuySpaceRadioButton.TabIndex = 2;
			this.mBuySpaceRadioButton.Text = "Buy More Gartelix Internet Backup storage space";
			this.mBuySpaceRadioButton.Visible = false;
			this.AcceptButton = this.mOKButton;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.mCancelButton;
			this.ClientSize = new System.Drawing.Size(432, 326);
			this.Controls.Add(this.mHelpLinkLabel);
			this.Controls.Add(this.mCancelButton);
			this.Controls.Add(this.mOKButton);
			this.Controls.Add(this.mQuickPickRadioButton);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.mConfigDestinationRadioButton);
			this.Controls.Add(this.mCleanUpRadioButton);
			this.Controls.Add(this.radioButton1);
			this.Controls.Add(this.mBuySpaceRadioButton);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.ControlBox = false;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "OutOfSpaceForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Out of Space";
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Opens the local help file under the config docs folder at the topic for a full backup
		/// destination.
		/// </summary>
		private void mHelpLinkLabel_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			// bring up local help
			CheapHelp.ShowHelp( 
				ConfigManager.Instance.PathToConfig( "docs\\" + CheapHelp.GetHelpFileName() ),
				"If_the_backup_destination_is_full" );
		}
		private RadioButton mCleanUpRadioButton;
		private RadioButton radioButton1;
		private RadioButton mBuySpaceRadioButton;
		public bool EnableMIBOption
		{
			get
			{
				return mBuySpaceRadioButton.Visible;
			}
			set
			{
				mBuySpaceRadioButton.Visible = value;
				mBuySpaceRadioButton.Checked = value;

				// Turning the option off also clears its check, so clean-up, the designer default,
				// is checked again to keep one choice active.
				if( value == false )
					mCleanUpRadioButton.Checked = true;
			}
		}

		public enum Action
		{
			None,
			CleanUp,
			ConfigDestination,
			QuickPick,
			BuySpace

		}

		public Action SelectedAction
		{
			get
			{
				// The buttons are tested in this order, and the "Don't do anything" button has no
				// case of its own, so when it is the checked one the result falls through to None.
				if( mBuySpaceRadioButton.Checked )
					return Action.BuySpace;

				if( mQuickPickRadioButton.Checked )
					return Action.QuickPick;
				
				if( mConfigDestinationRadioButton.Checked )
					return Action.ConfigDestination;
				
				if( mCleanUpRadioButton.Checked )
					return Action.CleanUp;
				
				return Action.None;
			}
		}
	}

}
