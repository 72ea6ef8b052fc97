/*
 * Lets the user browse folders in a tree, view thumbnails of the images in the chosen folder and
 * add the selected images to an upload queue under an album. The constructor builds the tree from
 * the current user's shell folders and the logical drives, then starts a background thread that
 * loads the My Pictures folder. Selecting a tree node later ends that thread and starts another
 * one in its place. Loader threads pass their work to the form's thread through Invoke, and the
 * thumbnail list reports progress through events that drive the progress bar and clear the wait
 * cursor. Adding to the queue pauses the list's loader, checks the login, asks for an album and
 * saves the paths, and the queue button shows a modal queue view while the explorer is hidden.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;
using System.Threading;
using ralleZa;
using System.Data;
using poUtils;

namespace quaviVel
{
	/// <summary>
	/// Summary description for poExplorer.
	/// </summary>
	public class spu_poExplorer : System.Windows.Forms.Form
	{
		#region private member
		/// <summary>
		/// The one background thread that loads a folder's images. ShowDrives and tvw_AfterSelect
		/// both end the previous thread before they store a new one here.
		/// </summary>
		private System.Threading.Thread m_threadOpenFolder = null;
		/// <summary>
		/// Paths taken from the thumbnail list by addToUploadQueue, also read by getFileNames and
		/// saveUploadQueue. It stays null until the first add.
		/// </summary>
		private string[] m_arrFileNames;
		/// <summary>
		/// False until the first click on the tree, and never set back to false, so afterwards
		/// every expand and select event is handled.
		/// </summary>
		private bool m_bUserClicked = false;
        /// <summary>
        /// The upload queue view. poUploadQueue_Click replaces it with a new instance each time the
        /// queue button is pressed.
        /// </summary>
        private spu_UploadQueueView m_uploadqueueview = new spu_UploadQueueView();
        /// <summary>
        /// The My Pictures path that ShowDrives sets before starting the loader thread, which then
        /// reads it. It stays empty when the registry key or its Personal value is not found.
        /// </summary>
        private string m_strDefaultExpandFolder = "";

        /// <summary>
        /// Supplies the form background colour applied in Load.
        /// </summary>
        private poUtils.poConstants m_poConstant = new poConstants();
        /// <summary>
        /// Every handler's catch block sends its exception here, tagged with the handler's name
        /// string.
        /// </summary>
        private poUtils.poErrLog m_poErrLog = new poErrLog();
		#endregion

		#region Constructor & Dispose
		public spu_poExplorer()
		{
			// Each method logs exceptions under its own name rather than letting them leave the
			// handler.
			string strThisFunctionName = "spu_poExplorer!spu_poExplorer";			
			try
			{				
				//
				// Required for Windows Form Designer support
				//
				InitializeComponent();
				// The tree is filled and the My Pictures load is started in the constructor,
				// before Load runs the login check.
				ShowDrives(tvw);												
			}
			catch(Exception Exc)
			{
				// The exception is caught here, so the form is still created even when filling the
				// tree fails.
				m_poErrLog.logError(strThisFunctionName,Exc);
			}												
		}

		/// <summary>
		/// The components container holds both image lists and the tooltip, so disposing it
		/// releases them before the base form is disposed.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion
		#region Windows Form Designer generated code
		private System.Windows.Forms.TreeNode openedNode;
		private System.Windows.Forms.ImageList imglstFileIcons;
		private System.Windows.Forms.ImageList imglstTreeView;
		private System.Windows.Forms.TreeView tvw;
		private System.Windows.Forms.Panel pnlHeader;
		private System.Windows.Forms.Panel MainPanel;
		private System.Windows.Forms.Panel WorkingPanel;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.Panel pnlFooter;
		private poUtils.poButton btnOK;
		private System.Windows.Forms.ProgressBar pgrLoadImage;
		private System.Windows.Forms.Label lblLoadImage;
		private System.Windows.Forms.PictureBox picOnline;
		private System.Windows.Forms.ToolTip toolTip1;
		private System.Windows.Forms.PictureBox picOffline;
		private poUtils.poButton poUploadQueue;
		private System.Windows.Forms.Panel pnlExit;
		private System.Windows.Forms.PictureBox pbxExit;
		private System.Windows.Forms.Label label1;
		private poUtils.poButton btnAbout;
		private System.Windows.Forms.Panel panel1;
		private poUtils.poButton btnOrder;
		private ralleZa.spu_polstvw spu_polstvw1;
		private System.Windows.Forms.Label lblAddress;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Splitter splitter1;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		
		/// <summary>
		/// Builds the layout: the header docked at the top, and below it the tree, splitter and
		/// thumbnail list, with the footer at the bottom. panel2 adds the list, the splitter and
		/// then the tree; WinForms docks the last-added control first, so the tree takes the left
		/// edge, the splitter sits beside it and the list fills the rest. It also wires the tree,
		/// list, footer-resize and form Load, Closed and Activated events to the handlers below.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(spu_poExplorer));
            this.tvw = new System.Windows.Forms.TreeView();
            this.imglstTreeView = new System.Windows.Forms.ImageList(this.components);
            this.imglstFileIcons = new System.Windows.Forms.ImageList(this.components);
            this.pnlHeader = new System.Windows.Forms.Panel();
            this.lblAddress = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.picOffline = new System.Windows.Forms.PictureBox();
            this.picOnline = new System.Windows.Forms.PictureBox();
            this.btnAbout = new poUtils.poButton();
            this.poUploadQueue = new poUtils.poButton();
            this.MainPanel = new System.Windows.Forms.Panel();
            this.WorkingPanel = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.spu_polstvw1 = new ralleZa.spu_polstvw();
            this.splitter1 = new System.Windows.Forms.Splitter();
            this.pnlFooter = new System.Windows.Forms.Panel();
            this.btnOrder = new poUtils.poButton();
            this.pnlExit = new System.Windows.Forms.Panel();
            this.pbxExit = new System.Windows.Forms.PictureBox();
            this.label1 = new System.Windows.Forms.Label();
            this.pgrLoadImage = new System.Windows.Forms.ProgressBar();
            this.lblLoadImage = new System.Windows.Forms.Label();
            this.btnOK = new poUtils.poButton();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.label2 = new System.Windows.Forms.Label();
            this.pnlHeader.SuspendLayout();
            this.panel1.SuspendLayout();
            this.MainPanel.SuspendLayout();
            this.WorkingPanel.SuspendLayout();
            this.panel2.SuspendLayout();
            this.pnlFooter.SuspendLayout();
            this.pnlExit.SuspendLayout();
            this.SuspendLayout();
            // 
            // tvw
            // 
            this.tvw.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.tvw.Dock = System.Windows.Forms.DockStyle.Left;
            this.tvw.HideSelection = false;
            this.tvw.ImageList = this.imglstTreeView;
            this.tvw.Location = new System.Drawing.Point(0, 0);
            this.tvw.Name = "tvw";
            this.tvw.SelectedImageIndex = 2;
            this.tvw.ShowRootLines = false;
            this.tvw.Size = new System.Drawing.Size(208, 361);
            this.tvw.TabIndex = 6;
            this.tvw.AfterExpand += new System.Windows.Forms.TreeViewEventHandler(this.tvw_AfterExpand);
            this.tvw.Click += new System.EventHandler(this.tvw_Click);
            this.tvw.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.tvw_AfterSelect);
            // 
            // imglstTreeView
            // 
            this.imglstTreeView.ImageSize = new System.Drawing.Size(16, 16);
            this.imglstTreeView.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imglstTreeView.ImageStream")));
            this.imglstTreeView.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // imglstFileIcons
            // 
            this.imglstFileIcons.ImageSize = new System.Drawing.Size(16, 16);
            this.imglstFileIcons.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // pnlHeader
            // 
            this.pnlHeader.Controls.Add(this.label2);
            this.pnlHeader.Controls.Add(this.lblAddress);
            this.pnlHeader.Controls.Add(this.panel1);
            this.pnlHeader.Controls.Add(this.btnOK);
            this.pnlHeader.Controls.Add(this.btnOrder);
            this.pnlHeader.Controls.Add(this.poUploadQueue);
            this.pnlHeader.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlHeader.Location = new System.Drawing.Point(0, 0);
            this.pnlHeader.Name = "pnlHeader";
            this.pnlHeader.Size = new System.Drawing.Size(1048, 88);
            this.pnlHeader.TabIndex = 3;
            // 
            // lblAddress
            // 
            this.lblAddress.Location = new System.Drawing.Point(8, 48);
            this.lblAddress.Name = "lblAddress";
            this.lblAddress.Size = new System.Drawing.Size(888, 16);
            this.lblAddress.TabIndex = 42;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.picOffline);
            this.panel1.Controls.Add(this.picOnline);
            this.panel1.Controls.Add(this.btnAbout);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Right;
            this.panel1.Location = new System.Drawing.Point(960, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(88, 88);
            this.panel1.TabIndex = 41;
            // 
            // picOffline
            // 
            this.picOffline.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("picOffline.BackgroundImage")));
            this.picOffline.Location = new System.Drawing.Point(32, 8);
            this.picOffline.Name = "picOffline";
            this.picOffline.Size = new System.Drawing.Size(16, 16);
            this.picOffline.TabIndex = 2;
            this.picOffline.TabStop = false;
            this.toolTip1.SetToolTip(this.picOffline, "Not logon to AlbumHost.example");
            this.picOffline.Click += new System.EventHandler(this.picOffline_Click);
            // 
            // picOnline
            // 
            this.picOnline.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("picOnline.BackgroundImage")));
            this.picOnline.Location = new System.Drawing.Point(32, 8);
            this.picOnline.Name = "picOnline";
            this.picOnline.Size = new System.Drawing.Size(16, 16);
            this.picOnline.TabIndex = 1;
            this.picOnline.TabStop = false;
            this.toolTip1.SetToolTip(this.picOnline, "Logon to AlbumHost.example");
            this.picOnline.Click += new System.EventHandler(this.picOnline_Click);
            // 
            // btnAbout
            // 
            this.btnAbout.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnAbout.BackgroundImage")));
            this.btnAbout.ButtonImage = ((System.Drawing.Image)(resources.GetObject("btnAbout.ButtonImage")));
            this.btnAbout.ButtonImageDisabled = ((System.Drawing.Image)(resources.GetObject("btnAbout.ButtonImageDisabled")));
            this.btnAbout.ButtonMouseStatus = poUtils.enmButtonMouseStatus.MouseUp;
            this.btnAbout.ButtonText = "";
            this.btnAbout.ButtonType = poUtils.enmButtonType.EXIT;
            this.btnAbout.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnAbout.DefaultHighlight = false;
            this.btnAbout.Disabled = false;
            this.btnAbout.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((System.Byte)(0)));
            this.btnAbout.Location = new System.Drawing.Point(56, 0);
            this.btnAbout.Name = "btnAbout";
            this.btnAbout.Pushed = false;
            this.btnAbout.Size = new System.Drawing.Size(28, 28);
            this.btnAbout.TabIndex = 40;
            this.toolTip1.SetToolTip(this.btnAbout, "About Album Host Uploader");
            this.btnAbout.Click += new System.EventHandler(this.btnAbout_Click);
            // 
            // poUploadQueue
            // 
            this.poUploadQueue.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("poUploadQueue.BackgroundImage")));
            this.poUploadQueue.ButtonImage = null;
            this.poUploadQueue.ButtonImageDisabled = null;
            this.poUploadQueue.ButtonMouseStatus = poUtils.enmButtonMouseStatus.MouseUp;
            this.poUploadQueue.ButtonText = "Review and Upload";
            this.poUploadQueue.ButtonType = poUtils.enmButtonType.OK;
            this.poUploadQueue.Cursor = System.Windows.Forms.Cursors.Hand;
            this.poUploadQueue.DefaultHighlight = false;
            this.poUploadQueue.Disabled = false;
            this.poUploadQueue.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((System.Byte)(0)));
            this.poUploadQueue.Location = new System.Drawing.Point(224, 8);
            this.poUploadQueue.Name = "poUploadQueue";
            this.poUploadQueue.Pushed = false;
            this.poUploadQueue.Size = new System.Drawing.Size(144, 33);
            this.poUploadQueue.TabIndex = 9;
            this.poUploadQueue.Click += new System.EventHandler(this.poUploadQueue_Click);
            // 
            // MainPanel
            // 
            this.MainPanel.Controls.Add(this.WorkingPanel);
            this.MainPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.MainPanel.Location = new System.Drawing.Point(0, 88);
            this.MainPanel.Name = "MainPanel";
            this.MainPanel.Size = new System.Drawing.Size(1048, 445);
            this.MainPanel.TabIndex = 7;
            // 
            // WorkingPanel
            // 
            this.WorkingPanel.Controls.Add(this.panel2);
            this.WorkingPanel.Controls.Add(this.pnlFooter);
            this.WorkingPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.WorkingPanel.Location = new System.Drawing.Point(0, 0);
            this.WorkingPanel.Name = "WorkingPanel";
            this.WorkingPanel.Size = new System.Drawing.Size(1048, 445);
            this.WorkingPanel.TabIndex = 1;
            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.Color.White;
            this.panel2.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panel2.Controls.Add(this.spu_polstvw1);
            this.panel2.Controls.Add(this.splitter1);
            this.panel2.Controls.Add(this.tvw);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.Location = new System.Drawing.Point(0, 0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(1048, 365);
            this.panel2.TabIndex = 7;
            // 
            // spu_polstvw1
            // 
            this.spu_polstvw1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.spu_polstvw1.Location = new System.Drawing.Point(216, 0);
            this.spu_polstvw1.Name = "spu_polstvw1";
            this.spu_polstvw1.Size = new System.Drawing.Size(828, 361);
            this.spu_polstvw1.TabIndex = 9;
            this.spu_polstvw1.BrowseStatusEvent += new ralleZa.spu_polstvw.BrowseStatusEventHandler(this.spu_polstvw1_BrowseStatusEvent);
            this.spu_polstvw1.BrowseImageDoneEvent += new ralleZa.spu_polstvw.BrowseImageDoneEventHandler(this.spu_polstvw1_BrowseImageDoneEvent);
            this.spu_polstvw1.OnClickImage += new ralleZa.spu_polstvw.ClickImage(this.spu_polstvw1_OnClickImage);
            this.spu_polstvw1.OnDoubleClickImage += new ralleZa.spu_polstvw.DoubleClickImage(this.spu_polstvw1_OnDoubleClickImage);
            // 
            // splitter1
            // 
            this.splitter1.BackColor = System.Drawing.SystemColors.Control;
            this.splitter1.Location = new System.Drawing.Point(208, 0);
            this.splitter1.Name = "splitter1";
            this.splitter1.Size = new System.Drawing.Size(8, 361);
            this.splitter1.TabIndex = 7;
            this.splitter1.TabStop = false;
            // 
            // pnlFooter
            // 
            this.pnlFooter.Controls.Add(this.pnlExit);
            this.pnlFooter.Controls.Add(this.pgrLoadImage);
            this.pnlFooter.Controls.Add(this.lblLoadImage);
            this.pnlFooter.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlFooter.Location = new System.Drawing.Point(0, 365);
            this.pnlFooter.Name = "pnlFooter";
            this.pnlFooter.Size = new System.Drawing.Size(1048, 80);
            this.pnlFooter.TabIndex = 0;
            this.pnlFooter.Resize += new System.EventHandler(this.pnlFooter_Resize);
            // 
            // btnOrder
            // 
            this.btnOrder.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnOrder.BackgroundImage")));
            this.btnOrder.ButtonImage = null;
            this.btnOrder.ButtonImageDisabled = null;
            this.btnOrder.ButtonMouseStatus = poUtils.enmButtonMouseStatus.MouseUp;
            this.btnOrder.ButtonText = "Order";
            this.btnOrder.ButtonType = poUtils.enmButtonType.BLUEBUTTON;
            this.btnOrder.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnOrder.DefaultHighlight = false;
            this.btnOrder.Disabled = false;
            this.btnOrder.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((System.Byte)(0)));
            this.btnOrder.Location = new System.Drawing.Point(432, 8);
            this.btnOrder.Name = "btnOrder";
            this.btnOrder.Pushed = false;
            this.btnOrder.Size = new System.Drawing.Size(103, 33);
            this.btnOrder.TabIndex = 49;
            this.btnOrder.Click += new System.EventHandler(this.btnOrder_Click);
            // 
            // pnlExit
            // 
            this.pnlExit.Controls.Add(this.pbxExit);
            this.pnlExit.Controls.Add(this.label1);
            this.pnlExit.Location = new System.Drawing.Point(976, 16);
            this.pnlExit.Name = "pnlExit";
            this.pnlExit.Size = new System.Drawing.Size(56, 56);
            this.pnlExit.TabIndex = 48;
            // 
            // pbxExit
            // 
            this.pbxExit.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pbxExit.Image = ((System.Drawing.Image)(resources.GetObject("pbxExit.Image")));
            this.pbxExit.Location = new System.Drawing.Point(16, 8);
            this.pbxExit.Name = "pbxExit";
            this.pbxExit.Size = new System.Drawing.Size(24, 24);
            this.pbxExit.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pbxExit.TabIndex = 45;
            this.pbxExit.TabStop = false;
            this.pbxExit.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // label1
            // 
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(90)), ((System.Byte)(89)), ((System.Byte)(90)));
            this.label1.Location = new System.Drawing.Point(0, 32);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(48, 16);
            this.label1.TabIndex = 46;
            this.label1.Text = "Exit";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // pgrLoadImage
            // 
            this.pgrLoadImage.Location = new System.Drawing.Point(8, 40);
            this.pgrLoadImage.Name = "pgrLoadImage";
            this.pgrLoadImage.Size = new System.Drawing.Size(208, 16);
            this.pgrLoadImage.TabIndex = 10;
            this.pgrLoadImage.Visible = false;
            // 
            // lblLoadImage
            // 
            this.lblLoadImage.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.lblLoadImage.Location = new System.Drawing.Point(8, 8);
            this.lblLoadImage.Name = "lblLoadImage";
            this.lblLoadImage.Size = new System.Drawing.Size(984, 20);
            this.lblLoadImage.TabIndex = 11;
            this.lblLoadImage.Text = "Click a folder to browse images";
            // 
            // btnOK
            // 
            this.btnOK.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnOK.BackgroundImage")));
            this.btnOK.ButtonImage = null;
            this.btnOK.ButtonImageDisabled = null;
            this.btnOK.ButtonMouseStatus = poUtils.enmButtonMouseStatus.MouseUp;
            this.btnOK.ButtonText = "Add to Upload Queue";
            this.btnOK.ButtonType = poUtils.enmButtonType.OK;
            this.btnOK.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnOK.DefaultHighlight = true;
            this.btnOK.Disabled = false;
            this.btnOK.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((System.Byte)(0)));
            this.btnOK.Location = new System.Drawing.Point(24, 8);
            this.btnOK.Name = "btnOK";
            this.btnOK.Pushed = false;
            this.btnOK.Size = new System.Drawing.Size(144, 33);
            this.btnOK.TabIndex = 9;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // label2
            // 
            this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.label2.Location = new System.Drawing.Point(8, 64);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(984, 16);
            this.label2.TabIndex = 43;
            this.label2.Text = "Choose your images to upload to Album Host.  You may review and upload your" +
                " images at anytime.";
            // 
            // spu_poExplorer
            // 
            this.AutoScale = false;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(1048, 533);
            this.Controls.Add(this.MainPanel);
            this.Controls.Add(this.pnlHeader);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "spu_poExplorer";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.Text = "Image Explorer";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.Load += new System.EventHandler(this.spu_poExplorer_Load);
            this.Closed += new System.EventHandler(this.spu_poExplorer_Closed);
            this.Activated += new System.EventHandler(this.spu_poExplorer_Activated);
            this.pnlHeader.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.MainPanel.ResumeLayout(false);
            this.WorkingPanel.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.pnlFooter.ResumeLayout(false);
            this.pnlExit.ResumeLayout(false);
            this.ResumeLayout(false);

        }
		#endregion

		private void spu_poExplorer_Load(object sender, System.EventArgs e)
		{
			string strThisFunctionName = "spu_poExplorer!spu_poExplorer_Load";
			
			try{
                // The splitter gets the same colour, so it blends into the form instead of keeping
                // the system control colour.
                this.BackColor = m_poConstant.FormBackgroundColor;
				splitter1.BackColor = this.BackColor;
                // Repaints in the new colour before the login check, which may block on a modal
                // dialog.
                this.Refresh();

                LoginToSP oLoginToSP = new LoginToSP();
                // strReply is passed by reference to the check and is not read again in this
                // method.
                string strReply = "";
                // At startup the login dialog is shown only when no account is already logged in.
                bool bLoggedOn = oLoginToSP.checkAccountLogin(ref strReply);
                if (!bLoggedOn)
                {
                    showLoginWindow();
                }
                else
                {
                    picOnline.Visible = true;
                    picOffline.Visible = false;
                }
			}
			catch(Exception Exc)
			{
				m_poErrLog.logError(strThisFunctionName,Exc);	
			}
		}

        /// <summary>
        /// Shows the login dialog modally and sets the status icons from its result. It is used at
        /// startup and by clicks on either status icon, so cancelling the dialog switches to the
        /// offline icon even if the user was online before.
        /// </summary>
        private void showLoginWindow()
        {
            string strThisFunctionName = "spu_poExplorer!showLoginWindow";
            try
            {
                DialogResult dlgResult;
                LoginToSP oLoginToSP = new LoginToSP();
                dlgResult = oLoginToSP.ShowDialog();
                // Both status icons sit at the same spot, so exactly one of them is shown at a
                // time.
                if (dlgResult == DialogResult.OK)
                {
                    picOnline.Visible = true;
                    picOffline.Visible = false;
                }
                else
                {
                    picOnline.Visible = false;
                    picOffline.Visible = true;
                }
            }
            catch (Exception Exc)
            {
                m_poErrLog.logError(strThisFunctionName, Exc);
            }
        }

        private void tvw_AfterExpand(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			string strThisFunctionName = "spu_poExplorer!tvw_AfterExpand";
			try{	
				// AfterExpand also fires for the Expand() calls ShowDrives makes while building
				// the tree. Until tvw_Click sets m_bUserClicked, those calls are ignored, so the
				// startup nodes are not filled a second time.
				if( ! m_bUserClicked) return;
				m_bUserClicked = true;
				// Replaces the expanded node's empty placeholder with its real subfolders, each of
				// which gets its own placeholder, so the tree is read one level for each
				// expansion.
				FillFoldersInTree(e.Node);

			}catch(Exception Exc){
				m_poErrLog.logError(strThisFunctionName,Exc);	
			}
		}

		private void tvw_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			string strThisFunctionName = "spu_poExplorer!tvw_AfterSelect";
			try{				
				// The same gate applies to selection. A selection made while the tree is being
				// built starts no image loading.
				if( ! m_bUserClicked) return;
				m_bUserClicked = true;
					
				// The node's Tag holds the folder path; for a drive node it is the drive root as
				// returned by GetLogicalDrives.
				string strAddress = tvw.SelectedNode.Tag.ToString();
				// The "Local Computer" node has no folder to browse, so selecting it loads no
				// images.
				if( strAddress != "Local Computer")
				{		
					// Only one loader thread runs at a time. The thumbnail list's adding is
					// stopped and the old thread ended before m_threadOpenFolder is replaced.
					if(m_threadOpenFolder != null){
						spu_polstvw1.stopAddImageThread();
						if( m_threadOpenFolder.IsAlive) 
							m_threadOpenFolder.Abort();					
					}
						
					// The new thread does not receive the path; it reads the selected node itself
					// when it runs.
					m_threadOpenFolder = new Thread(new ThreadStart(openFolderForImageThread));
					m_threadOpenFolder.Start();
					// The bar is shown at once, and the browse events hide it again when the count
					// reaches the total.
					pgrLoadImage.Visible = true;
				}
			}
			catch(Exception Exc)
			{
				m_poErrLog.logError(strThisFunctionName,Exc);	
			}
		}

		private void openFolderForImageThread()
		{
			string strThisFunctionName = "spu_poExplorer!openFolderForImageThread";
			try{
				// The tree is read on the form's thread.
				string strAddress = (string)Invoke(new Func<string>(() => tvw.SelectedNode.Tag.ToString()));
				// OpenFolderForImages moves itself back onto the form's thread, so this thread
				// does little more than fetch the path and hand it off.
				OpenFolderForImages(spu_polstvw1,strAddress);
			}
			catch(Exception Exc)
			{
				m_poErrLog.logError(strThisFunctionName,Exc);	
			}	
		}
        
        /// <summary>
        /// Runs on the thread started by ShowDrives and reads m_strDefaultExpandFolder, which is
        /// assigned before that thread is started.
        /// </summary>
        private void openDefaultExpandFolderThread()
        {
            string strThisFunctionName = "spu_poExplorer!openDefaultExpandFolderThread";
            try
            {
                // If the path is empty or missing, nothing is loaded.
                if (m_strDefaultExpandFolder != "" && Directory.Exists(m_strDefaultExpandFolder))
                {
                    // Checking the folder again here guards against the folder being removed
                    // between ShowDrives and the moment this thread runs.
                    OpenFolderForImages(spu_polstvw1, m_strDefaultExpandFolder);
                }
            }
            catch (Exception Exc)
            {
                m_poErrLog.logError(strThisFunctionName, Exc);
            }
        }

		/// <summary>
		/// Forwards to the thumbnail list; addToUploadQueue calls it in its finally block after
		/// pausing the list.
		/// </summary>
		public void resumeAddImageThread()
		{
			string strThisFunctionName = "spu_poExplorer!resumeAddImageThread";
			try{
				spu_polstvw1.resumeAddImageThread();
			}catch(Exception Exc){
				m_poErrLog.logError(strThisFunctionName,Exc);	
			}			
		}

        /// <summary>
        /// Builds the whole tree: a Desktop root holding the desktop's folders, then My Documents,
        /// then Local Computer with one node for each drive.
        /// </summary>
        public void ShowDrives(System.Windows.Forms.TreeView tvw)
        {
            string strThisFunctionName = "spu_poExplorer!ShowDrives";
            try
            {
                // Clearing first means a second call rebuilds the tree instead of adding a second
                // Desktop root.
                tvw.Nodes.Clear();
                string strPath;
                Microsoft.Win32.RegistryKey fsKey;
                // This key holds the current user's shell folder paths. "Desktop" and "Personal"
                // are read from it.
                fsKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Explorer\Shell Folders");

                TreeNode tn = new TreeNode("Desktop", 0, 0);
                // The Tag stays empty unless the registry key is found.
                tn.Tag = "";
                tn.Expand();
                tvw.Nodes.Add(tn);
                if (fsKey != null)
                {
                    strPath = fsKey.GetValue("Desktop").ToString();
                    if (strPath != null)
                    {
                        tn.Tag = strPath;
                        // m_bUserClicked is still false at startup, so the Desktop is filled by
                        // this direct call and not through AfterExpand.
                        FillFoldersInTree(tn);
                    }   // if 2
                    strPath = fsKey.GetValue("Personal").ToString();
                    if (strPath != null)
                    {
                        TreeNode mydoc = new TreeNode("My Documents", 1, 1);
                        mydoc.Tag = strPath;
                        tn.Nodes.Add(mydoc);
                        // My Documents is filled directly and then expanded; the expand event it
                        // raises is ignored by the m_bUserClicked gate.
                        FillFoldersInTree(mydoc);
                        mydoc.Expand();
                        
                        // Directly set the MyPictures path.
                        m_strDefaultExpandFolder = strPath + "\\" + "My Pictures";
                        if (Directory.Exists(m_strDefaultExpandFolder))
                        {
                            // Same rule as in tvw_AfterSelect: stop the current loader before
                            // starting the one for the default folder.
                            if (m_threadOpenFolder != null)
                            {
                                spu_polstvw1.stopAddImageThread();
                                if (m_threadOpenFolder.IsAlive)
                                    m_threadOpenFolder.Abort();
                            }
                            m_threadOpenFolder = new Thread(new ThreadStart(openDefaultExpandFolderThread));
                            m_threadOpenFolder.Start();
                            pgrLoadImage.Visible = true;
                        }
                    }
                    
                    tn.Expand();
                    // The registry key is closed only after both values have been read.
                    fsKey.Close();
                }   // if 1

                TreeNode mycomputer = new TreeNode("Local Computer", 0, 0);
                // This Tag is the marker that tvw_AfterSelect and FillFoldersInTree check to skip
                // this node.
                mycomputer.Tag = "Local Computer";
                tn.Nodes.Add(mycomputer);
                string[] strDrives = Environment.GetLogicalDrives();
                foreach (string strDrive in strDrives)
                {
                    // All drives share the same tree image.
                    TreeNode drive = new TreeNode(strDrive, 3, 3);
                    // With the drive root as its Tag, FillFoldersInTree can list the drive's
                    // folders when the node is expanded.
                    drive.Tag = strDrive;
                    // Each drive gets an empty child so that it shows an expand button. Its real
                    // folders are read only when it is expanded.
                    drive.Nodes.Add("");
                    mycomputer.Nodes.Add(drive);
                }
            }
            catch (Exception Exc)
            {
                m_poErrLog.logError(strThisFunctionName, Exc);
            }
        }

		/// <summary>
		/// Fills one level of subfolders under a node whose Tag is a path, putting an empty
		/// placeholder under each new node so the next level is read only on demand.
		/// </summary>
		public void FillFoldersInTree(TreeNode pNode)
		{
			string strThisFunctionName = "spu_poExplorer!FillFoldersInTree";
			try{

				// "Local Computer" is a grouping node, not a path. Its drive children come from
				// ShowDrives.
				if(pNode.Tag.ToString() != "Local Computer"){

					// The Desktop node is never cleared, because ShowDrives hangs "My Documents"
					// and "Local Computer" under it. Clearing it would drop those two nodes, so
					// only its folder nodes are taken out.
					if(pNode.Text != "Desktop")
						pNode.Nodes.Clear();
					else
						for (int n = pNode.Nodes.Count - 1; n >= 0; n--)
							if (pNode.Nodes[n].ImageIndex == 6)
								pNode.Nodes.RemoveAt(n);

					string strPath = pNode.Tag.ToString();
					DirectoryInfo dir = new DirectoryInfo(strPath);

					// This throws on a folder that cannot be read, such as one with denied access
					// or a drive with no media. The catch below logs it, and because the old
					// children were already cleared the node is left with no children.
					DirectoryInfo[] subDirectories = dir.GetDirectories();
					// The folders come first, before any nodes the Desktop keeps.
					int iFolder = 0;
					foreach (DirectoryInfo i in subDirectories)
					{
						// Inserting at a rising index keeps folders ahead of the Desktop's kept
						// nodes. For example, with My Documents and Local Computer at 0 and 1,
						// inserting "A" and "B" at 0 and 1 moves those two to 2 and 3.
						TreeNode tnode = pNode.Nodes.Insert(iFolder++, i.Name);
						// A child's path is built from its parent's Tag. For example,
						// "D:\Data\Desktop" plus "Trips" gives "D:\Data\Desktop\Trips".
						tnode.Tag = Path.Combine(pNode.Tag.ToString(), i.Name);
						// The Desktop branch above picks which nodes to remove by this same image
						// index.
						tnode.ImageIndex = 6;
						tnode.SelectedImageIndex = 7;
						// This empty child only gives the node an expand button. It is cleared
						// when the node is expanded.
						tnode.Nodes.Add("");
					}
				}
			}
			catch(Exception Exc)
			{
				m_poErrLog.logError(strThisFunctionName,Exc);	
			}
		}

		/// <summary>
		/// Any error while reading the folder, such as denied access, counts as zero subfolders.
		/// </summary>
		private int getSubDirectoryLength(DirectoryInfo dir)
		{
			try{
				return dir.GetDirectories().Length;
			}
			catch{
				return 0;
			}
		}

		/// <summary>
		/// The parameter has the same name as the field, so inside this method the name refers to
		/// the argument; both callers here pass the field itself.
		/// </summary>
		public void OpenFolderForImages(ralleZa.spu_polstvw spu_polstvw1,string address)
		{
			string strThisFunctionName = "spu_poExplorer!OpenFolderForImages";
			try{	
				// The loader threads call this; the controls are set on the form's own thread.
				if (InvokeRequired)
				{
					Invoke(new MethodInvoker(delegate { OpenFolderForImages(spu_polstvw1, address); }));
					return;
				}
				// The wait cursor set here is cleared by the browse events once the image count
				// equals the total.
				this.Cursor = Cursors.WaitCursor;
				lblLoadImage.Text = "Loading images ...";	
				pgrLoadImage.Visible = true;
				// The list is emptied first, so thumbnails from the previous folder do not mix
				// with the new ones.
				spu_polstvw1.removeAllImages();
				spu_polstvw1.addImagesByFolder(address);
                // The address label changes only after the add call returns on the form's thread.
                lblAddress.Text = "Address: " + address;
			}
			catch(Exception Exc)
			{
				m_poErrLog.logError(strThisFunctionName,Exc);	
			}
		}

		/// <summary>
		/// Wired to the exit picture in the footer.
		/// </summary>
		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			string strThisFunctionName = "spu_poExplorer!btnCancel_Click";
			try{	
				clickExitButton();	
			}
			catch(Exception Exc)
			{
				m_poErrLog.logError(strThisFunctionName,Exc);	
			}
		}

		/// <summary>
		/// Handles the "Add to Upload Queue" button in the header.
		/// </summary>
		private void btnOK_Click(object sender, System.EventArgs e)
		{
			string strThisFunctionName = "spu_poExplorer!btnCancel_Click";
			try{
				addToUploadQueue();
			}
			catch(Exception Exc)
			{
				m_poErrLog.logError(strThisFunctionName,Exc);
			}
		}
		
		/// <summary>
		/// Order of steps: pause the loader, take the selection, make sure a login exists, ask for
		/// an album, then save. Every early return still reaches the finally block, which resumes
		/// the loader.
		/// </summary>
		private void addToUploadQueue()
		{
			string strThisFunctionName = "spu_poExplorer!addToUploadQueue";
			try{
                string strSelectedAlbumName="";
				 
				// Pause the add image thread
				spu_polstvw1.suspendAddImageThread();

				// Get the selected images
				m_arrFileNames = spu_polstvw1.getFileNames();

				// A null or empty selection returns before any login or album dialog is shown.
				if( m_arrFileNames == null || m_arrFileNames.Length <= 0)
				{
					MessageBox.Show("There are no images selected.");
					return;
				}

                DialogResult dlgResult;

                LoginToSP oLoginToSP = new LoginToSP();
                string strReply = "";
                bool bLoggedOn = oLoginToSP.checkAccountLogin(ref strReply);
                // If no account is logged in, the login dialog is shown. Cancelling it leaves the
                // queue untouched.
                if (!bLoggedOn)
                {
                    dlgResult = oLoginToSP.ShowDialog();
                    if (dlgResult != DialogResult.OK)
                    {
                        return;
                    }
                    picOnline.Visible = true;
                    picOffline.Visible = false;
                }

                // The album name chosen here is written with each queued path.
                SelectAlbum oSelectAlbum = new SelectAlbum();
                dlgResult = oSelectAlbum.ShowDialog();
                // Cancelling the album choice adds nothing to the queue.
                if (dlgResult == DialogResult.OK)
                {
                    strSelectedAlbumName = oSelectAlbum.SelectedAlbumname;
                }
                else
                {
                    return;
                }

                UploadQueue oUploadQueue = new UploadQueue();
                // The save uses the startup folder, the fixed value "SP", the album and the paths;
                // its bool result decides which message is shown.
                if (oUploadQueue.saveUploadQueue(Application.StartupPath, "SP", strSelectedAlbumName, m_arrFileNames))
                {
                    MessageBox.Show("The selected images are added to the upload queue.");
                    // The selection is cleared only on success, so after a failed add the same
                    // images can be tried again.
                    spu_polstvw1.deselectAllImages();
                }
                else
                {
                    MessageBox.Show("There is error to add images to the upload queue. Please review the images in the upload queue.");
                }

                // The cursor is reset only on the paths that reach the save; the early returns
                // leave it unchanged.
                this.Cursor = Cursors.Default;
			}
			catch(Exception Exc){
				m_poErrLog.logError(strThisFunctionName,Exc);
				this.Cursor = Cursors.Default;
			}
			finally
			{
				// The paused loader goes on, whichever way the add ended.
				resumeAddImageThread();
			}
		}
        			
		/// <summary>
		/// Used by the exit picture and by the Closed event. It stops the list's loader before
		/// Application.Exit closes the application.
		/// </summary>
		private void clickExitButton()
		{
			string strThisFunctionName = "spu_poExplorer!clickExitButton";
			try{	
				// Pause and stop the add image thread
				spu_polstvw1.suspendAddImageThread();
				spu_polstvw1.stopAddImageThread();
				Application.Exit();
			}
			catch(Exception Exc)
			{
				m_poErrLog.logError(strThisFunctionName,Exc);	
			}	
		}
		
		/// <summary>
		/// Returns the selection captured by the last addToUploadQueue call, or null if there was
		/// none.
		/// </summary>
		public string[] getFileNames()
		{
			try{	
				return m_arrFileNames;
			}
			catch(Exception)
			{
				return null;
			}		
		}

		/// <summary>
		/// Appends one line per selected path to a text file in the startup folder.
		/// </summary>
		public  void saveUploadQueue(string strAlbumName)
		{			
			StreamWriter sw = null;

			try{
				// Only null is checked here. An empty array writes no lines.
				if( m_arrFileNames == null){
					MessageBox.Show("There are no image files selected to add to the upload queue.");
					return;
				}

				// fix error for bar char ""|"" in album name
				strAlbumName =  strAlbumName.Replace( "|", "");			

				string strLineBuff="";
				// For example, a startup folder of "C:\App" gives "C:\App\.uploadqueue.txt".
				string strUploadQueuePath = Application.StartupPath + "\\.uploadqueue.txt";					
				// AppendText creates the file if needed and keeps any entries already in it.
				sw = File.AppendText(strUploadQueuePath);
				for(int i = 0; i < m_arrFileNames.Length;i++)
				{	
					// Each queue line has the form "album|path", for example
					// "Holiday|C:\Pics\a.jpg". This is why '|' is stripped from the album name
					// above.
					strLineBuff = strAlbumName + "|" + m_arrFileNames[i];					
					sw.WriteLine(strLineBuff);
				}

			}catch(Exception){
				// Lines written before the error stay in the file, because AppendText added to it
				// directly.
				MessageBox.Show("There is error to add images to the upload queue. Please review the images in the upload queue.");
			}
			finally
			{
				// The writer is closed in finally, so the file is released even when writing
				// throws.
				if (sw != null)
					sw.Close();
			}
		}

		private void spu_poExplorer_Activated(object sender, System.EventArgs e)
		{
			// The form is made visible again whenever it is activated.
			Visible = true;
		}

		/// <summary>
		/// This is the only place that sets the gate; after the first click, expand and select
		/// events from mouse or keyboard are all handled.
		/// </summary>
		private void tvw_Click(object sender, System.EventArgs e)
		{
			m_bUserClicked = true;
		}

		private void spu_polstvw1_OnDoubleClickImage(string strImagePath)
		{
		}

		private void spu_polstvw1_OnClickImage(string strImagePath)
		{
			string strThisFunctionName = "spu_poExplorer!spu_polstvw1_OnClickImage";
			try{
                // Each click on a thumbnail highlights the add-to-queue button.
                btnOK.DefaultHighlight = true;
			}catch(Exception Exc){
				m_poErrLog.logError(strThisFunctionName,Exc);
			}
		}


		/// <summary>
		/// Receives the loaded count and the total. For example, 3 and 10 give a bar at 3 of 10,
		/// and 10 and 10 finish the load.
		/// </summary>
		private void spu_polstvw1_BrowseStatusEvent(int intImageCount, int intTotalCount)
		{
			string strThisFunctionName = "spu_poExplorer!spu_polstvw1_BrowseStatusEvent";
			try{
				// The list raises this on its loader thread.
				if (InvokeRequired)
				{
					Invoke(new spu_polstvw.BrowseStatusEventHandler(spu_polstvw1_BrowseStatusEvent), new object[] { intImageCount, intTotalCount });
					return;
				}
				// Maximum is set before Value so that Value stays inside the bar's range.
				pgrLoadImage.Maximum = intTotalCount;
				// Setting Value before a smaller Maximum would put Value outside the range, which
				// ProgressBar rejects with an exception.
				pgrLoadImage.Value = intImageCount;
				pgrLoadImage.Visible = true;
				// When the count reaches the total, loading is done: the wait cursor set in
				// OpenFolderForImages is reset and the bar is hidden. A folder with no images
				// gives 0 == 0 and finishes at once.
				if( intImageCount == intTotalCount){
					lblLoadImage.Text = "Done. Click an image to select, or double click an image to enlarge.";
					this.Cursor = Cursors.Default;
					pgrLoadImage.Visible = false;
				}
			}catch(Exception Exc){
				m_poErrLog.logError(strThisFunctionName,Exc);
			}
		}

		/// <summary>
		/// Marshals to the form's thread the same way as the status event before touching any
		/// control.
		/// </summary>
		private void spu_polstvw1_BrowseImageDoneEvent(int intImageCount, int intTotalCount)
		{			
			string strThisFunctionName = "spu_poExplorer!spu_polstvw1_BrowseImageDoneEvent";
			try{
				if (InvokeRequired)
				{
					Invoke(new spu_polstvw.BrowseImageDoneEventHandler(spu_polstvw1_BrowseImageDoneEvent), new object[] { intImageCount, intTotalCount });
					return;
				}
				// This is the same completion check as the status event, for the done
				// notification.
				if( intImageCount == intTotalCount){
					lblLoadImage.Text = "Done. Click an image to select, or double click an image to enlarge.";
					this.Cursor = Cursors.Default;
					pgrLoadImage.Visible = false;
				}
			}catch(Exception Exc){
				m_poErrLog.logError(strThisFunctionName,Exc);
			}			
		}

		
		/// <summary>
		/// For example, a footer 1048 wide and an exit panel 56 wide give a Left of 992.
		/// </summary>
		private void pnlFooter_Resize(object sender, System.EventArgs e)
		{
			// Keeps the exit panel pinned to the footer's right edge when the footer is resized.
			pnlExit.Left = pnlFooter.Width - pnlExit.Width;
		}

        /// <summary>
        /// Either status icon opens the login dialog, so a user can log in again or switch
        /// accounts.
        /// </summary>
        private void picOnline_Click(object sender, EventArgs e)
        {
            showLoginWindow();
        }

        private void picOffline_Click(object sender, EventArgs e)
        {
            showLoginWindow();
        }

        /// <summary>
        /// Closing the window goes through the exit path, so the list's loader is stopped and the
        /// whole application ends.
        /// </summary>
        private void spu_poExplorer_Closed(object sender, EventArgs e)
        {
            clickExitButton();
        }

        /// <summary>
        /// Opens the upload queue view, first asking for a login when none exists; cancelling the
        /// login opens nothing.
        /// </summary>
        private void poUploadQueue_Click(object sender, EventArgs e)
        {
            try
            {
                DialogResult dlgResult;
                LoginToSP oLoginToSP = new LoginToSP();			
                string strReply="";
                bool bLoggedOn = oLoginToSP.checkAccountLogin(ref strReply);
                if( ! bLoggedOn)
                {
                    dlgResult = oLoginToSP.ShowDialog();
                    if( dlgResult != DialogResult.OK){
                        return;
                    }		
                    picOnline.Visible = true;
                    picOffline.Visible = false;
                }

                // A fresh queue view is created for each open.
                if (m_uploadqueueview != null || !m_uploadqueueview.IsDisposed)
                {
                    m_uploadqueueview.Dispose();
                    m_uploadqueueview = new spu_UploadQueueView();
                }

                // The count is read from the new view before deciding whether to show it.
                int intUploadQueueFilesCount = m_uploadqueueview.GetUploadQueueFilesCount();
                // With an empty queue the user gets a message instead of the dialog, and the view
                // is disposed.
                if (intUploadQueueFilesCount > 0)
                {
                    // The explorer is hidden while the modal queue view is open and shown again
                    // after it closes.
                    this.Visible = false;
                    // ShowDialog blocks until the queue view closes, and only then is the explorer
                    // shown again.
                    m_uploadqueueview.ShowDialog();
                    this.Visible = true;
                }
                else
                {
                    MessageBox.Show("There are no images in the Upload Queue. Please browse images and add them to the upload queue.", "Upload Queue");
                    m_uploadqueueview.Dispose();
                }
            }
            catch (Exception Exc)
            {
                // Visibility is restored here as well, so an exception does not leave the explorer
                // hidden.
                this.Visible = true;
                m_poErrLog.logError("spu_poExplorer!poUploadQueue_Click", Exc);
            }
        }

        private void btnAbout_Click(object sender, EventArgs e)
        {
            string strThisFunctionName = "poPrint!btnAbout_Click";
            try
            {
                // A form shown with ShowDialog is not disposed when it closes, so it is disposed
                // explicitly afterwards.
                About oAbout = new About();
                oAbout.ShowDialog();
                oAbout.Dispose();
            }
            catch (Exception Exc)
            {
                m_poErrLog.logError(strThisFunctionName, Exc);
            }
        }

        private void btnOrder_Click(object sender, EventArgs e)
        {
            string strThisFunctionName = "spu_poExplorer!btnOrder_Click";
            try
            {
                // Starting a web address this way opens it in the system's default browser.
                Process.Start("http://www.albumhost.example");
            }
            catch (Exception Exc)
            {
                m_poErrLog.logError(strThisFunctionName, Exc);
            }
        }
    }
}
