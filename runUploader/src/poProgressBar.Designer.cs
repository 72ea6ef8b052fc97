namespace runUploader
{
	partial class poProgressBar
	{
		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.pbxProgressBar = new System.Windows.Forms.PictureBox();
			this.pbxMover = new System.Windows.Forms.PictureBox();
			this.timer1 = new System.Windows.Forms.Timer(this.components);
			this.SuspendLayout();
			// 
			// pbxMover
			// 
			this.pbxMover.BackColor = System.Drawing.Color.LimeGreen;
			this.pbxMover.Location = new System.Drawing.Point(15, 4);
			this.pbxMover.Name = "pbxMover";
			this.pbxMover.Size = new System.Drawing.Size(32, 8);
			this.pbxMover.TabStop = false;
			// 
			// pbxProgressBar
			// 
			this.pbxProgressBar.BackColor = System.Drawing.Color.White;
			this.pbxProgressBar.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pbxProgressBar.Controls.Add(this.pbxMover);
			this.pbxProgressBar.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pbxProgressBar.Name = "pbxProgressBar";
			this.pbxProgressBar.TabStop = false;
			// 
			// timer1
			// 
			this.timer1.Interval = 100;
			this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
			// 
			// poProgressBar
			// 
			this.Controls.Add(this.pbxProgressBar);
			this.Name = "poProgressBar";
			this.Size = new System.Drawing.Size(224, 16);
			this.Load += new System.EventHandler(this.poProgressBar_Load);
			this.ResumeLayout(false);
		}
		#endregion
	}
}
