/*
 * Shows a fixed-size start screen whose Load handler opens the poexplorer form as a modal dialog,
 * so the start screen itself appears only after that dialog closes. When the dialog returns OK,
 * addImage asks poexplorer for its file names under a wait cursor. Hover handlers swap pictures
 * from the image lists or change label colors and hint text. Click handlers open the website or
 * the help file beside the executable, and exiting or closing the form ends the application.
 * Handlers that log all send errors through one shared poErrLog, whose path the constructor sets
 * before the form is shown.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using poUtils;
using System.Diagnostics;

namespace quaviVel
{
	/// <summary>
	/// Start screen with help, exit and website links; on load it opens the photo browser as a
	/// modal dialog.
	/// </summary>
	public class Startup : System.Windows.Forms.Form
	{
		private string m_strDesc;
		private System.Windows.Forms.Label lblDesc;
		private System.Windows.Forms.Label lblPhotoOne;
		private System.Windows.Forms.PictureBox pbxHelp;
		private System.Windows.Forms.ImageList imglstHelp;
		private System.Windows.Forms.PictureBox pbxExit;
		private System.Windows.Forms.ImageList imglstExit;
		private System.Windows.Forms.Timer tmrAnimation;
		private System.Windows.Forms.Label lblTrialText;
		private System.Windows.Forms.Timer tmrCloseMe;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.Label label1;
		private System.ComponentModel.IContainer components;

		public bool m_bLicensedKey = false;
		public bool m_bInTrialPeriod = false;
		// Global Var
		private bool m_bMoveForward = true;
		/// <summary>
		/// One logger instance serves every logging handler; each passes a "Startup!method" name so
		/// the log entry identifies where it came from.
		/// </summary>
		private poErrLog m_poErrLog = new poErrLog();
		/// <summary>
		/// The field initializer creates one instance per start screen, and addImage shows this
		/// same instance modally rather than creating a new one.
		/// </summary>
		private spu_poExplorer poexplorer = new spu_poExplorer();
		private bool m_bFirstTimeShowTips = true;

		private string m_strTrialIn30Days = "This is a trial version with full features that allows you to use for " +
			"up to 30 days. \n\n You have 000 days left in your free trial. Select the Buy button below to " +
			"purchase your licensed version today!";

		private string m_strTrialExpired = "You have exceeded your trial period. This evaluation version will show trial " +
			"message on your print project. To purchase a full version to activate Scrapbook Flair and remove the trial message, " +
			"select the Buy button below.";

		public Startup()
		{
			// Required for Windows Form Designer support
			InitializeComponent();

			// Applied after InitializeComponent so the gray (102, 102, 102) overrides the default;
			// the designer sets no ForeColor on these two labels.
			lblDesc.ForeColor = Color.FromArgb(102, 102, 102);
			lblTrialText.ForeColor = Color.FromArgb(102, 102, 102);
			m_strDesc = "Select a Task.";

			// The error log gets the install folder here, before any handler can call logError.
			m_poErrLog.setErrLogPathInRegistry(Application.StartupPath);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Managed components are released only on an explicit Dispose; the container owns the
			// image lists and timers, so they are disposed along with it.
			if( disposing )
			{
				if(components != null)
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Startup));
			this.lblDesc = new System.Windows.Forms.Label();
			this.lblPhotoOne = new System.Windows.Forms.Label();
			this.pbxHelp = new System.Windows.Forms.PictureBox();
			this.imglstHelp = new System.Windows.Forms.ImageList(this.components);
			this.pbxExit = new System.Windows.Forms.PictureBox();
			this.imglstExit = new System.Windows.Forms.ImageList(this.components);
			this.tmrAnimation = new System.Windows.Forms.Timer(this.components);
			this.lblTrialText = new System.Windows.Forms.Label();
			this.tmrCloseMe = new System.Windows.Forms.Timer(this.components);
			this.label2 = new System.Windows.Forms.Label();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.label1 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// lblDesc
			this.lblDesc.BackColor = System.Drawing.Color.Transparent;
			this.lblDesc.Font = new System.Drawing.Font("Microsoft Sans Serif", 13.33F, ((System.Drawing.FontStyle)(System.Drawing.FontStyle.Regular)), ((System.Drawing.GraphicsUnit)(System.Drawing.GraphicsUnit.Pixel)), ((System.Byte)(0)));
			this.lblDesc.Location = new System.Drawing.Point(56, 112);
			this.lblDesc.Name = "lblDesc";
			this.lblDesc.Size = new System.Drawing.Size(112, 144);
			this.lblDesc.TabIndex = 0;
			this.lblDesc.Text = "Select a Task.";
			// lblPhotoOne
			this.lblPhotoOne.BackColor = System.Drawing.Color.Transparent;
			this.lblPhotoOne.Cursor = System.Windows.Forms.Cursors.Hand;
			this.lblPhotoOne.Font = new System.Drawing.Font("Microsoft Sans Serif", 13.33F, ((System.Drawing.FontStyle)(System.Drawing.FontStyle.Regular)), ((System.Drawing.GraphicsUnit)(System.Drawing.GraphicsUnit.Pixel)), ((System.Byte)(0)));
			this.lblPhotoOne.ForeColor = System.Drawing.Color.White;
			this.lblPhotoOne.Location = new System.Drawing.Point(160, 360);
			this.lblPhotoOne.Name = "lblPhotoOne";
			this.lblPhotoOne.Size = new System.Drawing.Size(200, 21);
			this.lblPhotoOne.TabIndex = 33;
			this.lblPhotoOne.Text = "www.productsite.example";
			this.lblPhotoOne.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.lblPhotoOne.Click += new System.EventHandler(this.lblPhotoOne_Click);
			this.lblPhotoOne.MouseEnter += new System.EventHandler(this.lblPhotoOne_MouseEnter);
			this.lblPhotoOne.MouseLeave += new System.EventHandler(this.lblPhotoOne_MouseLeave);
			// pbxHelp
			this.pbxHelp.Cursor = System.Windows.Forms.Cursors.Hand;
			this.pbxHelp.Image = ((System.Drawing.Image)(resources.GetObject("pbxHelp.Image")));
			this.pbxHelp.Location = new System.Drawing.Point(560, 7);
			this.pbxHelp.Name = "pbxHelp";
			this.pbxHelp.Size = new System.Drawing.Size(28, 29);
			this.pbxHelp.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this.pbxHelp.TabIndex = 34;
			this.pbxHelp.TabStop = false;
			this.pbxHelp.Click += new System.EventHandler(this.pbxHelp_Click);
			this.pbxHelp.MouseEnter += new System.EventHandler(this.pbxHelp_MouseEnter);
			this.pbxHelp.MouseLeave += new System.EventHandler(this.pbxHelp_MouseLeave);
			// imglstHelp
			this.imglstHelp.ImageSize = new System.Drawing.Size(28, 29);
			this.imglstHelp.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imglstHelp.ImageStream")));
			this.imglstHelp.TransparentColor = System.Drawing.Color.Transparent;
			// pbxExit
			this.pbxExit.Cursor = System.Windows.Forms.Cursors.Hand;
			this.pbxExit.Image = ((System.Drawing.Image)(resources.GetObject("pbxExit.Image")));
			this.pbxExit.Location = new System.Drawing.Point(464, 288);
			this.pbxExit.Name = "pbxExit";
			this.pbxExit.Size = new System.Drawing.Size(33, 32);
			this.pbxExit.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this.pbxExit.TabIndex = 35;
			this.pbxExit.TabStop = false;
			this.pbxExit.Click += new System.EventHandler(this.pbxExit_Click);
			this.pbxExit.MouseEnter += new System.EventHandler(this.pbxExit_MouseEnter);
			this.pbxExit.MouseLeave += new System.EventHandler(this.pbxExit_MouseLeave);
			// imglstExit
			this.imglstExit.ImageSize = new System.Drawing.Size(33, 32);
			this.imglstExit.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imglstExit.ImageStream")));
			this.imglstExit.TransparentColor = System.Drawing.Color.Transparent;
			// lblTrialText
			this.lblTrialText.BackColor = System.Drawing.Color.Transparent;
			this.lblTrialText.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, ((System.Drawing.FontStyle)(System.Drawing.FontStyle.Regular)), ((System.Drawing.GraphicsUnit)(System.Drawing.GraphicsUnit.Pixel)), ((System.Byte)(0)));
			this.lblTrialText.Location = new System.Drawing.Point(48, 280);
			this.lblTrialText.Name = "lblTrialText";
			this.lblTrialText.Size = new System.Drawing.Size(408, 56);
			this.lblTrialText.TabIndex = 38;
			// label2
			this.label2.BackColor = System.Drawing.Color.Transparent;
			this.label2.Font = new System.Drawing.Font("Trebuchet MS", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.label2.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(90)), ((System.Byte)(89)), ((System.Byte)(90)));
			this.label2.Location = new System.Drawing.Point(328, 36);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(24, 16);
			this.label2.TabIndex = 42;
			this.label2.Text = "TM";
			// pictureBox1
			this.pictureBox1.BackColor = System.Drawing.Color.White;
			this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
			this.pictureBox1.Location = new System.Drawing.Point(136, 32);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(232, 40);
			this.pictureBox1.TabIndex = 43;
			this.pictureBox1.TabStop = false;
			// label1
			this.label1.BackColor = System.Drawing.Color.Transparent;
			this.label1.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(90)), ((System.Byte)(89)), ((System.Byte)(90)));
			this.label1.Location = new System.Drawing.Point(456, 320);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(48, 16);
			this.label1.TabIndex = 44;
			this.label1.Text = "Exit";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// Startup
			this.AutoScale = false;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.ClientSize = new System.Drawing.Size(504, 402);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.pictureBox1);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.lblTrialText);
			this.Controls.Add(this.pbxExit);
			this.Controls.Add(this.pbxHelp);
			this.Controls.Add(this.lblDesc);
			this.Controls.Add(this.lblPhotoOne);
			this.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, ((System.Drawing.FontStyle)(System.Drawing.FontStyle.Regular)), ((System.Drawing.GraphicsUnit)(System.Drawing.GraphicsUnit.Pixel)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.Name = "Startup";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Scrapbook Flair";
			this.Load += new System.EventHandler(this.Startup_Load);
			this.Closed += new System.EventHandler(this.Startup_Closed);
			this.ResumeLayout(false);

		}
		#endregion

		#region Send To Link
		/// <summary>
		/// Hover turns the link orange; MouseLeave restores white, the color the designer assigns,
		/// so the two handlers must stay in step.
		/// </summary>
		private void lblPhotoOne_MouseEnter(object sender, System.EventArgs e)
		{
			lblPhotoOne.ForeColor = Color.Orange;
		}

		private void lblPhotoOne_MouseLeave(object sender, System.EventArgs e)
		{
			lblPhotoOne.ForeColor = Color.White;
		}

		private void lblPhotoOne_Click(object sender, System.EventArgs e)
		{
			// Process.Start with an http address hands it to the shell, which opens it in the
			// default browser.
			try
			{
				// A failure here is shown to the user rather than logged.
				Process.Start("http://www.productsite.example");
			}
			catch ( Exception ex)
			{
				MessageBox.Show (this, ex.Message, "Scrapbook Flair");
			}
		}
		#endregion

		#region Help
		private void pbxHelp_MouseEnter(object sender, System.EventArgs e)
		{
			try
			{
				// Image index 1 is the hover picture and index 0 the normal one; a missing index
				// leaves the picture unchanged.
				pbxHelp.Image = imglstHelp.Images[1];
			}
			catch
			{
			}
		}

		private void pbxHelp_MouseLeave(object sender, System.EventArgs e)
		{
			try
			{
				pbxHelp.Image = imglstHelp.Images[0];
			}
			catch
			{
			}
		}

		private void pbxHelp_Click(object sender, System.EventArgs e)
		{
			const string METHOD_NAME = "Startup!pbxHelp_Click";
			try
			{
				// The help file must sit next to the executable; if it cannot be opened the error
				// is only logged and the user sees nothing.
				Process.Start(Application.StartupPath +"\\poprint.chm");
			}
			catch (Exception ex_)
			{
				m_poErrLog.logError(METHOD_NAME, ex_);
		
			}
		}
		#endregion
	
		#region Preview Method

		private void Startup_Load(object sender, System.EventArgs e)
		{
			const string METHOD_NAME = "Startup!Startup_Load";
			try
			{
				
				addImage();
			}
			catch (Exception ex_)
			{
				// Only errors that escape addImage's own catch reach here, so most failures are
				// logged once under "Startup!addImage" instead.
				m_poErrLog.logError(METHOD_NAME, ex_);
				
			}
			finally
			{
				// Runs even if the dialog threw, so the form never keeps a wait cursor after
				// loading.
				this.Cursor = Cursors.Default;
			}
		}

		private void setControlPos()
		{
		
		}
		#endregion

		#region Services

		private void CreateMyToolTip()
		{
			// Created with the form's container, so Dispose releases it with the other components.
			ToolTip toolTip1 = new ToolTip(components);
			toolTip1.ShowAlways=true;
			toolTip1.SetToolTip(this.pbxHelp, "Help");
			toolTip1.SetToolTip(this.pbxExit, "Exit");
		}
		#endregion

		private void pbxExit_Click(object sender, System.EventArgs e)
		{
			const string METHOD_NAME = "Startup!pbxExit_Click";
			try
			{
				// Application.Exit closes every open form and ends the message loop, so the whole
				// application stops rather than just this window.
				Application.Exit();
			}
			catch (Exception ex_)
			{
				m_poErrLog.logError(METHOD_NAME, ex_);

			}
		}

		private void pbxExit_MouseEnter(object sender, System.EventArgs e)
		{
			try
			{
				// Same hover swap as the help button, using the exit image list: index 1 on enter
				// and index 0 on leave.
				pbxExit.Image = imglstExit.Images[1];
			}
			catch
			{
			}
		}

		private void pbxExit_MouseLeave(object sender, System.EventArgs e)
		{
			try
			{
				pbxExit.Image = imglstExit.Images[0];
			}
			catch
			{
			}
		}

		private void btnBack_Click(object sender, System.EventArgs e)
		{
			m_bMoveForward = false;
			tmrAnimation.Enabled = true;
		}



		/// <summary>
		/// Enter handlers put a hint in lblDesc; leave handlers restore m_strDesc, which matches
		/// the designer's initial text.
		/// </summary>
		private void btnBlankProject_MouseEnter(object sender, System.EventArgs e)
		{
			// Each enter handler writes its own hint and the matching leave handler puts back
			// m_strDesc, so a new button needs both handlers or a stale hint stays on screen.
			lblDesc.Text = "Start a blank project if you know what to do.";
		}

		private void btnBlankProject_MouseLeave(object sender, System.EventArgs e)
		{
			lblDesc.Text = m_strDesc;
		}

		private void btnProjectWizard_MouseLeave(object sender, System.EventArgs e)
		{
			lblDesc.Text = m_strDesc;
		}

		private void btnNewProject_MouseLeave(object sender, System.EventArgs e)
		{
			lblDesc.Text = m_strDesc;
		}

		private void btnOpenProject_MouseLeave(object sender, System.EventArgs e)
		{
			lblDesc.Text = m_strDesc;
		}

		private void btnOpenProject_MouseEnter(object sender, System.EventArgs e)
		{
			lblDesc.Text = "Browse and open an existing Scrapbook Flair project.";
		}

		private void btnNewProject_MouseEnter(object sender, System.EventArgs e)
		{
			lblDesc.Text = "Create a new Scrapbook Flair project.";
		}

		private void btnProjectWizard_MouseEnter(object sender, System.EventArgs e)
		{
			lblDesc.Text = "Browse Design Templates.";
		}

	
	
		private void Startup_Closed(object sender, System.EventArgs e)
		{
			try
			{
				// Closing the start screen ends the whole application, closing any other open
				// forms too; shutdown errors are ignored.
				Application.Exit();
			}
			catch
			{
			}
		}

		#region Service Methods
		/// <summary>
		/// Runs the modal browse-and-collect step; it catches and logs its own errors, so a failure
		/// here does not stop the start screen from loading.
		/// </summary>
		private void addImage()
		{
			
			try
			{
				
				// ShowDialog throws if the form is already visible, so the browser is hidden
				// before each modal show.
				poexplorer.Visible= false;
				// This runs from Load, before the start screen is first shown, so the start screen
				// appears only after the browser dialog closes.
				DialogResult dr = poexplorer.ShowDialog();
				if (dr == DialogResult.OK)
				{
					
					// File names are read only when the dialog returns OK; Cancel or the close box
					// goes straight to resetting the cursor.
					this.Cursor = Cursors.WaitCursor;
					// The wait cursor is set before this call so it stays visible while the call
					// runs; Refresh then repaints the form before the cursor goes back to default.
					poexplorer.getFileNames();
					this.Refresh();					
					
				}
				// Reached after OK and after any other result; if getFileNames throws, this line
				// is skipped and the Load handler's finally restores the cursor instead.
				this.Cursor = Cursors.Default;
			}
			catch(Exception ex_)
			{
				m_poErrLog.logError("Startup!addImage", ex_);
			}
		}
		#endregion
	}
}
