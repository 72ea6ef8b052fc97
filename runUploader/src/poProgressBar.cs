using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace runUploader
{
	/// <summary>
	/// Class that implement a progress bar.
	/// </summary>
	public partial class poProgressBar : UserControl
	{
		private const int m_iOffsetHeight	= 4;
		private const int m_iOffsetWidth	= 15;

		private PictureBox pbxProgressBar;
		private PictureBox pbxMover;
		private Timer timer1;
		private IContainer components;

		/// <summary>
		/// Class constructor.
		/// </summary>
		public poProgressBar()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Class method that clean up resources.
		/// </summary>
		/// <param name="disposing">A bool indicating is the resources are being destroy</param>
		protected override void Dispose(bool disposing)
		{
			if ( disposing && (components != null) )
				components.Dispose();
			base.Dispose( disposing );
		}
		private void timer1_Tick( object sender, EventArgs e )
		{
			// When the mover's left edge passes the last position that still leaves the right
			// margin free, it wraps back to the left margin; otherwise it steps 10 pixels per
			// tick.
			if ( this.pbxMover.Left > this.pbxProgressBar.Width - m_iOffsetWidth - this.pbxMover.Width )
			{
				this.pbxMover.Left	= m_iOffsetWidth;
			}
			else
			{
				this.pbxMover.Left	+= 10;
			}
		}

		private void poProgressBar_Load( object sender, EventArgs e )
		{
			this.pbxMover.Left		= m_iOffsetWidth;
			this.pbxMover.Top		= m_iOffsetHeight;
			// Keeps the mover inside the bar with the same margin top and bottom, e.g. a 20 pixel
			// bar gives a 12 pixel mover.
			this.pbxMover.Height	= this.pbxProgressBar.Height - ( m_iOffsetHeight * 2 );
		}

		/// <summary>
		/// Class method to start the progress bar.
		/// </summary>
		public void startProgress()
		{
			// The bar only animates while the timer runs; stopping leaves the mover where it is.
			timer1.Enabled =  true;
		}

		/// <summary>
		/// Class method to stop the progress bar.
		/// </summary>
		public void stopProgress()
		{
			timer1.Enabled = false;
		}
	}
}
