/*
 * A small always-on-top alert window that places itself at the bottom-right of the screen under
 * the cursor and fades in when shown. Construction sets the thread's UI culture from the app
 * settings before the designer code loads localized resources, then applies branding and the
 * position. Callers fill the two message labels and the two link labels with SetMsg and
 * SetMsgLink, then call Display. Clicking a link hides the window and hands control to the
 * BMUMonitorShell given at construction.
 */
using System;
using System.Configuration;
using System.Drawing;
using System.Globalization;
using System.Resources;
using System.Threading;
using System.Windows.Forms;

using System.Reflection;

using Galvilix.Utility;

namespace Galvilix.BMU.Tools
{
    /// <summary>
    /// Any caller linking to this class, and any class deriving from it, must hold full trust under
    /// code access security.
    /// </summary>
    [System.Security.Permissions.PermissionSet(System.Security.Permissions.SecurityAction.LinkDemand, Name = "FullTrust")]
    [System.Security.Permissions.PermissionSet(System.Security.Permissions.SecurityAction.InheritanceDemand, Name = "FullTrust")]
    public class SummaryAlertForm : FadingForm
    {
        private readonly ResourceManager resourcesFormStrings =
             new ResourceManager("Galvilix.BMU.Tools.FormStrings", Assembly.GetExecutingAssembly());
        /// <summary>
        /// Built from the CurrentUICulture app setting whenever a form is created; if the setting
        /// is missing, the CultureInfo constructor throws and the form cannot be built.
        /// </summary>
        private readonly CultureInfo ci = new CultureInfo(ConfigurationManager.AppSettings["CurrentUICulture"]);
        /// <summary>
        /// Set only by the constructor that takes a shell; both link handlers call into it.
        /// </summary>
        private BMUMonitorShell mShell;

        public PictureBox PicBox;
        public PictureBox MsgPic1;
        public PictureBox MsgPic2;
        public Label TitleLabel;
        public Label MsgLabel2;
        public Label MsgLabel1;
        public LinkLabel MsgLinkLabel1;
        public LinkLabel MsgLinkLabel2;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SummaryAlertForm));
            this.MsgLabel1 = new System.Windows.Forms.Label();
            this.MsgLinkLabel1 = new System.Windows.Forms.LinkLabel();
            this.TitleLabel = new System.Windows.Forms.Label();
            this.MsgLinkLabel2 = new System.Windows.Forms.LinkLabel();
            this.PicBox = new System.Windows.Forms.PictureBox();
            this.MsgPic1 = new System.Windows.Forms.PictureBox();
            this.MsgPic2 = new System.Windows.Forms.PictureBox();
            this.MsgLabel2 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.PicBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.MsgPic1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.MsgPic2)).BeginInit();
            this.SuspendLayout();
            // 
            // MsgLabel1
            // 
            resources.ApplyResources(this.MsgLabel1, "MsgLabel1");
            this.MsgLabel1.Name = "MsgLabel1";
            // 
            // MsgLinkLabel1
            // 
            resources.ApplyResources(this.MsgLinkLabel1, "MsgLinkLabel1");
            this.MsgLinkLabel1.Name = "MsgLinkLabel1";
            this.MsgLinkLabel1.TabStop = true;
            this.MsgLinkLabel1.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.mMsgLinkLabel1_LinkClicked);
            // 
            // TitleLabel
            // 
            resources.ApplyResources(this.TitleLabel, "TitleLabel");
            this.TitleLabel.Name = "TitleLabel";
            // 
            // MsgLinkLabel2
            // 
            resources.ApplyResources(this.MsgLinkLabel2, "MsgLinkLabel2");
            this.MsgLinkLabel2.ForeColor = System.Drawing.Color.Red;
            this.MsgLinkLabel2.LinkColor = System.Drawing.Color.Red;
            this.MsgLinkLabel2.Name = "MsgLinkLabel2";
            this.MsgLinkLabel2.TabStop = true;
            this.MsgLinkLabel2.VisitedLinkColor = System.Drawing.Color.Red;
            this.MsgLinkLabel2.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.mMsgLinkLabel2_LinkClicked);
            // 
            // PicBox
            // 
            resources.ApplyResources(this.PicBox, "PicBox");
            this.PicBox.Name = "PicBox";
            this.PicBox.TabStop = false;
            // 
            // MsgPic1
            // 
            resources.ApplyResources(this.MsgPic1, "MsgPic1");
            this.MsgPic1.Name = "MsgPic1";
            this.MsgPic1.TabStop = false;
            // 
            // MsgPic2
            // 
            resources.ApplyResources(this.MsgPic2, "MsgPic2");
            this.MsgPic2.Name = "MsgPic2";
            this.MsgPic2.TabStop = false;
            // 
            // MsgLabel2
            // 
            resources.ApplyResources(this.MsgLabel2, "MsgLabel2");
            this.MsgLabel2.Name = "MsgLabel2";
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.MsgPic2);
            this.Controls.Add(this.MsgLabel2);
            this.Controls.Add(this.MsgPic1);
            this.Controls.Add(this.PicBox);
            this.Controls.Add(this.MsgLinkLabel2);
            this.Controls.Add(this.TitleLabel);
            this.Controls.Add(this.MsgLinkLabel1);
            this.Controls.Add(this.MsgLabel1);
            this.DoubleBuffered = true;
            this.ForeColor = System.Drawing.Color.Black;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SummaryAlertForm";
            this.Opacity = 0D;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.TopMost = true;
            ((System.ComponentModel.ISupportInitialize)(this.PicBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.MsgPic1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.MsgPic2)).EndInit();
            this.ResumeLayout(false);

        }

        public SummaryAlertForm()
        {
            if (IsDisposed)
            {
                throw new ObjectDisposedException("Object Disposed");
            }

            // Must come before InitializeComponent, because ApplyResources there reads the current
            // UI culture to choose localized text and layout.
            Thread.CurrentThread.CurrentUICulture = ci;

            InitializeComponent();

            DoBranding();
            UpdateLocation();
        }

        /// <summary>
        /// Same steps as the parameterless constructor; the only difference is that this one stores
        /// the shell the link handlers use.
        /// </summary>
        public SummaryAlertForm(BMUMonitorShell shell)
        {
            if (IsDisposed)
            {
                throw new ObjectDisposedException("Object Disposed");
            }
            Thread.CurrentThread.CurrentUICulture = ci;

            InitializeComponent();

            mShell = shell;

            DoBranding();
            UpdateLocation();
        }

        /// <summary>
        /// The IsDisposed guard makes a repeated call do nothing. An exception from the base
        /// disposal is logged instead of thrown, so disposal never fails outward.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!IsDisposed)
            {
                try
                {
                    if (disposing)
                    {
                        if (components != null)
                        {
                            components.Dispose();
                        }
                    }
                }
                finally
                {
                    try
                    {
                        base.Dispose(disposing);
                    }
                    catch (Exception e)
                    {
                        DBG.ERROR("### DesktopAlertForm::Dispose() - " + e.ToString());
                    }
                }
            }
        }

        #region Branding

        /// <summary>
        /// Applies font, title, icon and background. Label text colors change only when a branded
        /// background replaced the default, and the first link keeps its designer color unless
        /// branding defines a non-empty one.
        /// </summary>
        private void DoBranding()
        {
            Branding brand = Branding.Instance;

            //Set the font.
            brand.SetFont(this);

            //Set the window name.
            brand.SetWindowName(this, Branding.NameType.PROGRAM_TITLE_MMC);

            //Set the window icon.
            brand.SetWindowIcon(this);

            //Set the window's background.
            bool backgroundChanged = brand.SetWindowBackground(this);

            //If background was changed, change the color of the texts, too.
            if (backgroundChanged)
            {
                brand.SetRegularTextColor(TitleLabel);
                brand.SetRegularTextColor(MsgLabel1);
                brand.SetRegularTextColor(MsgLabel2);
            }

            System.Drawing.Color linkColor = brand.GetColor(Branding.ColorType.AT_A_GLANCE_PROGRAM_STATUS_LINK);
            if (linkColor != Color.Empty)
            {
                MsgLinkLabel1.LinkColor = linkColor;
            }
        }

        #endregion

        #region private methods

        /// <summary>
        /// Aligns the form's bottom-right corner with the working area, which excludes the taskbar,
        /// of the screen holding the cursor. A working area ending at 1920 by 1040 with a 300 by
        /// 120 form places it at 1620, 920. It runs after InitializeComponent so Width and Height
        /// already come from the resources.
        /// </summary>
        private void UpdateLocation()
        {
            Rectangle workingArea = Screen.GetWorkingArea(Cursor.Position);

            SetDesktopLocation(workingArea.Right - Width, workingArea.Bottom - Height);
        }

        #endregion

        # region public methods

        /// <summary>
        /// The designer sets Opacity to 0, so Show makes the form present but invisible until
        /// FadeIn raises it.
        /// </summary>
        public void Display()
        {
            Show();
            FadeIn();
        }

        /// <summary>
        /// Hides the label when its text is empty. The picture is replaced only when an image is
        /// given and the label is MsgLabel1 or MsgLabel2, so a null image keeps the previous
        /// picture.
        /// </summary>
        public void SetMsg(Label label, string msg, Image msgPic)
        {
            label.Text = msg;
            if (label.Text == null || label.Text == String.Empty)
            {
                label.Visible = false;
            }
            else
            {
                label.Visible = true;
            }
            if (msgPic != null)
            {
                PictureBox pb = null;
                if (label == MsgLabel1)
                {
                    pb = MsgPic1;
                }
                else if (label == MsgLabel2)
                {
                    pb = MsgPic2;
                }
                if (pb != null)
                {
                    pb.Image = null;
                    pb.Image = msgPic;
                }
            }
        }

        /// <summary>
        /// A negative length makes the link span msg.Length characters from linkStart; for example,
        /// a 20-character text with start 0 and length -1 links all 20. Empty text hides the link
        /// instead.
        /// </summary>
        public void SetMsgLink(LinkLabel link, string msg, int linkStart, int length)
        {
            link.Text = msg;
            if (link.Text == null || link.Text == String.Empty)
            {
                link.Visible = false;
            }
            else
            {
                if (length < 0)
                {
                    length = msg.Length;
                }

                link.LinkArea = new LinkArea(linkStart, length);
                link.Visible = true;
            }
        }

        #endregion

        #region event OnClick

        /// <summary>
        /// Hides first, then, depending on Link1Type, either opens the backup monitor at the first
        /// error log or starts configuring a new provider; any other value only hides the form.
        /// </summary>
        private void mMsgLinkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Hide();

            if (Link1Type == LinkType.GOTO_DASHBOARD)
            {
                mShell.ShowBackupMonitor();
                mShell.ShowFirstErrorLog();
            }
            else if (Link1Type == LinkType.GOTO_CONFIGUREWIZARD)
            {
                mShell.ConfigNewProvider(false);
            }
        }

        /// <summary>
        /// Always hides the form and opens the evaluation form through the shell.
        /// </summary>
        private void mMsgLinkLabel2_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Hide();

            mShell.ShowEvalForm();
        }

        #endregion
    }
}
