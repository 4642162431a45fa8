using System;

namespace Galvilix.BMU.Tools
{
	using System.Drawing;
	using System.Windows.Forms;

	using Galvilix.Utility;
	using Galvilix.DataClad;
	using Galvilix.DataClad.UI;
	using Galvilix.DataClad.DataAccess;
	

	/// <summary>
	/// Summary description for QuickPickBox.
	/// </summary>
	public class QuickPickBox : System.Windows.Forms.UserControl
    {
		/// <summary>
		/// mMessageSinkController denotes the provider to which the contents of
		/// this box apply.
		/// </summary>
		IMessageSinkController mMessageSinkController;
		
		/// <summary>
		/// Created on the first update and then kept for the control's lifetime.
		/// </summary>
		ProcessingRules mRules;

		/// <summary>
		/// MessageSinkController gets or sets the message sink controller denoting
		/// the provider to which the contents of this box apply.
		/// </summary>
		public IMessageSinkController MessageSinkController
		{
			get
			{
				if( IsDisposed )
					throw new System.ObjectDisposedException( "Object Disposed" );

				return mMessageSinkController;
			}
			set 
			{
				if( IsDisposed )
					throw new System.ObjectDisposedException( "Object Disposed" );

				mMessageSinkController = value;
				// Every assignment reloads the rules file from disk.
				UpdateContents();
			}
		}

		/// <summary>
		/// mQuickPickDisplayListView is the list in which the contents are displayed
		/// </summary>
		private Galvilix.DataClad.UI.QuickPickDisplayListView mQuickPickDisplayListView;

		/// <summary>
		/// Label describing list above
		/// </summary>
		private System.Windows.Forms.Label mHeaderLabel;
		private System.Windows.Forms.Button mChangeButton;

		/// <summary>
		/// UpdateContents repopulates mQuickPickDisplayListView based upon
		/// the information from the currently selected provider.
		/// </summary>
		private void UpdateContents()
		{
			// A null controller leaves the header, rules and list exactly as they were.
			if( mMessageSinkController != null )
			{
				// update the header name
				mHeaderLabel.Text = "The following items are sent to " + 
					mMessageSinkController.GetName();

				if( mRules == null )
					mRules = new Galvilix.DataClad.DataAccess.ProcessingRules();

				// The same rules object is reused across calls and emptied before each read.
				mRules.Clear();
				// If the file cannot be read, the error is only logged. The list still receives
				// the rules as left after Clear.
				try{
				
					mRules.ReadXml( ConfigManager.Instance.AppDataPath( "BackupRules.xml" ) );
				}
				catch( System.Exception e ){
				
					DBG.ERROR( e.ToString() );
				}

				// push the GUID for the provider
				mQuickPickDisplayListView.ProviderInstance = mMessageSinkController.GetMessageSinkId();
				mQuickPickDisplayListView.Rules = mRules;
			}
		}

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Basic Constructor
		/// </summary>
		public QuickPickBox() : base()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// widen it all the way
			mQuickPickDisplayListView.Columns[0].Width = this.Width-8;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if ( !this.IsDisposed )
			{
				try{
					if( disposing )
					{
						if( components != null )
							components.Dispose();
					}
				}
				finally{
					// Runs in the finally block so base disposal happens even if disposing
					// components throws.
					try{
						base.Dispose( disposing );
					}
					catch( System.Exception e )
					{
						Galvilix.Utility.DBG.ERROR( e.ToString() );
					}
				}
			}
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.mQuickPickDisplayListView = new Galvilix.DataClad.UI.QuickPickDisplayListView();
			this.mHeaderLabel = new System.Windows.Forms.Label();
			this.mChangeButton = new System.Windows.Forms.Button();

			this.SuspendLayout();
			
			this.mQuickPickDisplayListView.AlternateBackColor = System.Drawing.Color.FromArgb(((System.Byte)(237)), ((System.Byte)(243)), ((System.Byte)(254)));
			this.mQuickPickDisplayListView.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			this.mQuickPickDisplayListView.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.mQuickPickDisplayListView.ForeColor = System.Drawing.Color.Black;
			this.mQuickPickDisplayListView.FullRowSelect = true;
			this.mQuickPickDisplayListView.GridLines = true;
			
			this.mQuickPickDisplayListView.HideSelection = false;
			this.mQuickPickDisplayListView.Location = new System.Drawing.Point(0, 24);
			this.mQuickPickDisplayListView.MultiSelect = false;
			this.mQuickPickDisplayListView.Name = "mQuickPickDisplayListView";
			this.mQuickPickDisplayListView.ProviderInstance = new System.Guid("00000000-0000-0000-0000-000000000000");
			this.mQuickPickDisplayListView.Size = new System.Drawing.Size(552, 112);
			this.mQuickPickDisplayListView.TabIndex = 0;
			this.mQuickPickDisplayListView.View = System.Windows.Forms.View.Details;

			// 
			//mHeaderLabel
			//
			this.mHeaderLabel.AutoSize = true;
			this.mHeaderLabel.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.mHeaderLabel.Location = new System.Drawing.Point(0, 2);
			this.mHeaderLabel.Name = "mHeaderLabel";
			this.mHeaderLabel.Size = new System.Drawing.Size(319, 19);
			this.mHeaderLabel.TabIndex = 1;
			this.mHeaderLabel.Text = "The following items are sent to <Destination>:";

			// 
			// mChangeButton
			// 
			this.mChangeButton.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			this.mChangeButton.Enabled = false;
			this.mChangeButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.mChangeButton.Location = new System.Drawing.Point(480, 1);
			this.mChangeButton.Name = "mChangeButton";
			this.mChangeButton.Size = new System.Drawing.Size(69, 20);
			this.mChangeButton.TabIndex = 2;
			this.mChangeButton.Text = "Change...";
			this.mChangeButton.Visible = false;
			

			// 
			// QuickPickBox
			//
			this.Controls.Add(this.mChangeButton);
			this.Controls.Add(this.mQuickPickDisplayListView);
			this.Controls.Add(this.mHeaderLabel);
			this.Name = "QuickPickBox";
			this.Size = new System.Drawing.Size(552, 136);
			
			this.ResumeLayout(false);
			
		}
		#endregion
	}
}
