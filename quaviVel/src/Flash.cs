/*
 * Shows a borderless splash form that fades in and then opens the explorer form. Main runs this
 * form. On Load, any command-line argument skips the fade; otherwise the timer starts, each tick
 * raises the opacity by 0.01, and a click jumps to the end. When the fade ends, the explorer is
 * created once and the splash is hidden.
 */
namespace quaviVel
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;

	public class Flash : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Timer tmrFlash;
		private System.Windows.Forms.Label label1;
		private System.ComponentModel.IContainer components;

		[STAThread]
		static void Main() 
		{
			Application.Run(new Flash());
		}

		private spu_poExplorer m_explorer = null;
		private int m_intOpacityIndex = 0;

		public Flash()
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Flash));
			this.tmrFlash = new System.Windows.Forms.Timer(this.components);
			this.label1 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// tmrFlash
			// 
			this.tmrFlash.Interval = 6;
			this.tmrFlash.Tick += new System.EventHandler(this.tmrFlash_Tick);
			// 
			// label1
			// 
			this.label1.BackColor = System.Drawing.Color.Transparent;
			this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label1.Location = new System.Drawing.Point(88, 104);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(360, 32);
			this.label1.TabIndex = 0;
			this.label1.Text = "Welcome to the Memory Lane File Uploader";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// Flash
			// 
			this.AutoScale = false;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.ClientSize = new System.Drawing.Size(512, 400);
			this.Controls.Add(this.label1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "Flash";
			this.Opacity = 0;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "DranoRen Print";
			this.Click += new System.EventHandler(this.Flash_Click);
			this.Load += new System.EventHandler(this.Flash_Load);
			this.ResumeLayout(false);

		}
		#endregion

		private void Flash_Load(object sender, System.EventArgs e)
		{
			try 
			{
				string[] astrArgs = Environment.GetCommandLineArgs();

				// Element 0 is the program itself, so a length over 1 means at least one argument.
				if(astrArgs.Length > 1) 
				{
					//Hide this flash, bring up the explorer directly
					this.tmrFlash.Enabled = false;
					if(m_explorer == null)
					{
						m_explorer = new spu_poExplorer();
						m_explorer.Show();
						this.Hide();
					}
					return;
				}
				this.tmrFlash.Enabled = true;
				Cursor = Cursors.WaitCursor;
			}
			catch (Exception ex) 
			{
				// Without the explorer there is nothing to show: the error is told and the
				// program ends.
				MessageBox.Show(ex.Message);
				Application.Exit();
			}
			
		}

		private void tmrFlash_Tick(object sender, System.EventArgs e)
		{
			try 
			{
				if(m_intOpacityIndex > 100 || (this.Opacity >= 1))
				{
					if(m_explorer == null)
					{
						m_explorer = new spu_poExplorer();
						m_explorer.Show();
						// Hiding rather than closing keeps alive the form that Application.Run
						// waits on.
						this.Hide();
					}

					this.tmrFlash.Enabled = false;
					Cursor = Cursors.Default;
					return;
				}
				// Opacity is set before the index grows. Index 100 gives 1.0, so the next tick
				// ends the fade after 101 steps.
				this.Opacity = m_intOpacityIndex * 0.01;
				m_intOpacityIndex++;
			}
			catch (Exception ex) 
			{
				this.tmrFlash.Enabled = false;
				MessageBox.Show(ex.Message);
				Application.Exit();
			}
		}

		private void Flash_Click(object sender, System.EventArgs e)
		{
			try 
			{
				this.Opacity = 1;
				// 101 sends the next tick into the end branch.
				this.m_intOpacityIndex = 101;
			}
			catch (Exception) 
			{
			}
		}
	}
}
