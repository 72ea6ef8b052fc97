using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using poUtils;

namespace ralleZa
{
	/// <summary>
	/// Shows one image larger, with its file name as the title.
	/// </summary>
	public class ImageEnlarge : System.Windows.Forms.Form
	{
		private System.Windows.Forms.PictureBox pbxImage;
		private poUtils.poErrLog m_poErrLog = new poUtils.poErrLog();

		public ImageEnlarge()
		{
			InitializeComponent();
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (pbxImage.Image != null)
				{
					pbxImage.Image.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			this.pbxImage = new System.Windows.Forms.PictureBox();
			this.SuspendLayout();
			// 
			// pbxImage
			// 
			this.pbxImage.BackColor = System.Drawing.Color.White;
			this.pbxImage.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pbxImage.Name = "pbxImage";
			this.pbxImage.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
			this.pbxImage.TabStop = false;
			// 
			// ImageEnlarge
			// 
			this.ClientSize = new System.Drawing.Size(640, 480);
			this.Controls.Add(this.pbxImage);
			this.Name = "ImageEnlarge";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.ResumeLayout(false);
		}

		public void loadImage(string strImagePath)
		{
			string strThisFunctionName = "ImageEnlarge!loadImage";

			try
			{
				this.Text = strImagePath.Substring(strImagePath.LastIndexOfAny(new char[] {'\\', '/'}) + 1);

				// The picture is copied out of the stream, so the file is not kept open.
				FileStream fsImage = new FileStream(strImagePath, FileMode.Open, FileAccess.Read);
				try
				{
					Image imgFile = Image.FromStream(fsImage);
					pbxImage.Image = new Bitmap(imgFile);
					imgFile.Dispose();
				}
				finally
				{
					fsImage.Close();
				}
			}
			catch (Exception e)
			{
				m_poErrLog.logError(strThisFunctionName, e);
			}
		}
	}
}
