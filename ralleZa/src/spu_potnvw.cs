/*
 * Shows one image thumbnail in a user control, with an optional title label above, an optional
 * file-name label below, and a border whose colour and width follow the selection and hover state.
 * A resize refreshes the border rectangle and colours, then lays out the labels and picture box.
 * loadImage stores a path, and refreshLTImage lays the control out again, reads the file, fits it
 * to the free area and centres the picture box. A click on the control or any child toggles
 * selection and raises OnImageClicked, and a double click raises OnImageDoubleClicked. Each state
 * change calls Refresh, whose Paint handler draws the border.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using poUtils;

namespace ralleZa
{
	/// <summary>
	/// DrawRectangle gives Highlight a width-3 border in the highlight colour and Active a width-1
	/// border in the active colour. Normal and MouseOver both get the width-1 plain border, and no
	/// code here assigns MouseOver.
	/// </summary>
	public enum BorderStyle
	{
		Normal			= 0,
		Active			= 1,
		Highlight		= 2,
		MouseOver		= 3
	}

	public class spu_potnvw : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// Width of the highlight border; resizeControl also reserves twice this width below the
		/// picture box.
		/// </summary>
		private const int m_intMaxBorderWidth = 3;
		/// <summary>
		/// Set and cleared by selectThisControl, cleared by deselectThisControl and Load; while it
		/// is true, hover events leave the border as it is.
		/// </summary>
		public bool m_bSelected;
		public bool m_bAllowHightlight = true;
		public bool m_bAllowMouseover = true;

		public bool m_bDrawHightlightBorder=false; 
		public bool m_bMouseOver=false;
		
		/// <summary>
		/// When true, refreshLTImage uses the fixed width and height instead of the aspect-fitted
		/// size, so the image may be stretched.
		/// </summary>
		public bool m_bUseFixedThumbnailSize=false;
		public int m_intFixedWidth = 127;
		public int m_intFixedHeight = 127;


		/// <summary>
		/// Full name as passed to showImagename; the short name is what is left after the last
		/// backslash, and the path is what refreshLTImage opens.
		/// </summary>
		public string m_strImageName;
		public string m_strShortImageName;
		public string m_strImagePath;

		private const int MAXFILENAMETOSHOW = 20; // 20: 17chars plus 3 dots

		private System.Windows.Forms.Label lblThumbTitle;
		private System.Windows.Forms.Label lblImageName;
		private System.Windows.Forms.PictureBox pbxThumbnail;
		private System.Windows.Forms.ToolTip toolTip1;
		private System.ComponentModel.IContainer components;

		private poUtils.poErrLog m_poErrLog = new poUtils.poErrLog();

		private string m_ShapeType;
		/// <summary>
		/// Border rectangle set by initParam from the control size minus one, so the right and
		/// bottom edges fall inside the client area.
		/// </summary>
		private int m_intTop;
		private int m_intLeft;
		private int m_intHeight;
		private int m_intWidth;

		/// <summary>
		/// Assigned only in initParam, which runs on each resize.
		/// </summary>
		private Color m_borderColor;
		private Color m_borderHighlightColor;
		private Color m_cellActiveColor;

		private string m_strTitle;
		private bool m_bShowTitle;
		private bool m_bShowImageName;
		private BorderStyle m_BorderStyle;

		public delegate void imageClicked(object sender);
		public delegate void imageDoubleClicked(object sender);

		public event imageClicked OnImageClicked;
		public event imageDoubleClicked OnImageDoubleClicked;

		/// <summary>
		/// ResizeRedraw repaints the whole control on every resize, so the border is redrawn at the
		/// new size.
		/// </summary>
		public spu_potnvw()
		{
			SetStyle(ControlStyles.ResizeRedraw, true);
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Exceptions during disposal are swallowed; the displayed thumbnail is disposed after
			// the base control.
			try 
			{
				if( disposing )
				{
					if(components != null)
						components.Dispose();
				}
				base.Dispose(disposing);

				if (pbxThumbnail.Image != null)
				{
					pbxThumbnail.Image.Dispose();
				}
			}
			catch (Exception)
			{}
		}

		#region Component Designer generated code
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.lblThumbTitle = new System.Windows.Forms.Label();
			this.lblImageName = new System.Windows.Forms.Label();
			this.pbxThumbnail = new System.Windows.Forms.PictureBox();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.SuspendLayout();
			// 
			// lblThumbTitle
			// 
			this.lblThumbTitle.BackColor = System.Drawing.Color.Transparent;
			this.lblThumbTitle.Cursor = System.Windows.Forms.Cursors.Hand;
			this.lblThumbTitle.Location = new System.Drawing.Point(40, 8);
			this.lblThumbTitle.Name = "lblThumbTitle";
			this.lblThumbTitle.Size = new System.Drawing.Size(176, 16);
			this.lblThumbTitle.TabIndex = 0;
			this.lblThumbTitle.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.lblThumbTitle.Click += new System.EventHandler(this.lblThumbTitle_Click);
			this.lblThumbTitle.MouseEnter += new System.EventHandler(this.lblThumbTitle_MouseEnter);
			this.lblThumbTitle.DoubleClick += new System.EventHandler(this.lblThumbTitle_DoubleClick);
			this.lblThumbTitle.MouseLeave += new System.EventHandler(this.lblThumbTitle_MouseLeave);
			// 
			// lblImageName
			// 
			this.lblImageName.BackColor = System.Drawing.Color.White;
			this.lblImageName.Cursor = System.Windows.Forms.Cursors.Hand;
			this.lblImageName.ForeColor = System.Drawing.Color.Black;
			this.lblImageName.Location = new System.Drawing.Point(40, 184);
			this.lblImageName.Name = "lblImageName";
			this.lblImageName.Size = new System.Drawing.Size(176, 16);
			this.lblImageName.TabIndex = 2;
			this.lblImageName.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
			this.lblImageName.Click += new System.EventHandler(this.lblImageName_Click);
			this.lblImageName.MouseEnter += new System.EventHandler(this.lblImageName_MouseEnter);
			this.lblImageName.DoubleClick += new System.EventHandler(this.lblImageName_DoubleClick);
			this.lblImageName.MouseLeave += new System.EventHandler(this.lblImageName_MouseLeave);
			// 
			// pbxThumbnail
			// 
			this.pbxThumbnail.BackColor = System.Drawing.Color.White;
			this.pbxThumbnail.Cursor = System.Windows.Forms.Cursors.Hand;
			this.pbxThumbnail.Location = new System.Drawing.Point(24, 48);
			this.pbxThumbnail.Name = "pbxThumbnail";
			this.pbxThumbnail.Size = new System.Drawing.Size(192, 120);
			this.pbxThumbnail.TabIndex = 3;
			this.pbxThumbnail.TabStop = false;
			this.pbxThumbnail.Click += new System.EventHandler(this.pbxThumbnail_Click);
			this.pbxThumbnail.MouseEnter += new System.EventHandler(this.pbxThumbnail_MouseEnter);
			this.pbxThumbnail.DoubleClick += new System.EventHandler(this.pbxThumbnail_DoubleClick);
			this.pbxThumbnail.MouseLeave += new System.EventHandler(this.pbxThumbnail_MouseLeave);
			// 
			// spu_potnvw
			// 
			this.Controls.Add(this.pbxThumbnail);
			this.Controls.Add(this.lblImageName);
			this.Controls.Add(this.lblThumbTitle);
			this.Cursor = System.Windows.Forms.Cursors.Hand;
			this.Name = "potnvw";
			this.Size = new System.Drawing.Size(280, 248);
			this.Click += new System.EventHandler(this.spu_potnvw_Click);
			this.Resize += new System.EventHandler(this.spu_potnvw_Resize);
			this.Load += new System.EventHandler(this.spu_potnvw_Load);
			this.Enter += new System.EventHandler(this.spu_potnvw_Enter);
			this.Paint += new System.Windows.Forms.PaintEventHandler(this.spu_potnvw_Paint);
			this.MouseEnter += new System.EventHandler(this.spu_potnvw_MouseEnter);
			this.DoubleClick += new System.EventHandler(this.spu_potnvw_DoubleClick);
			this.MouseLeave += new System.EventHandler(this.spu_potnvw_MouseLeave);
			this.ResumeLayout(false);

		}

		#endregion
		#region public methods
		/// <summary>
		/// initParam sets this to "Rectangle" on each resize.
		/// </summary>
		public string ShapeType
		{
			set
			{
				m_ShapeType = value;
			}
			get
			{
				return m_ShapeType;
			}
		}

		/// <summary>
		/// Refresh repaints at once, which runs Paint and therefore DrawRectangle.
		/// </summary>
		public void draw()
		{
			this.Refresh();
		}

		/// <summary>
		/// A height of 0 hides the title; the layout is only recomputed on the next resize or image
		/// load.
		/// </summary>
		public void showTitle(bool bShowTitle, string strTitle)
		{
			m_bShowTitle = bShowTitle;
			m_strTitle = strTitle;
			// A shown title takes back the designer's height of 16.
			if (m_bShowTitle==false)
				lblThumbTitle.Height = 0;
			else
			{
				lblThumbTitle.Height = 16;
				lblThumbTitle.Text = m_strTitle;
			}
		}

		/// <summary>
		/// A null name makes getFileNameWithoutPath log an error and return "", so an empty label
		/// is shown; other exceptions are logged and not rethrown.
		/// </summary>
		public void showImagename(bool bShowImagename, string strImagename)
		{
			string strThisFunctionName = "spu_potnvw!showImagename";
			try 
			{
				m_bShowImageName = bShowImagename;
				m_strImageName = strImagename;
				m_strShortImageName =getFileNameWithoutPath(m_strImageName);

				if (m_bShowImageName==false)
					lblImageName.Height = 0;
				else
				{
					// A shown name takes back the designer's height of 16. Names longer than 20
					// characters show their first 17 characters plus three dots. The tooltips
					// below keep the full name.
					lblImageName.Height = 16;
					if (m_strShortImageName.Length > MAXFILENAMETOSHOW)
						lblImageName.Text = m_strShortImageName.Substring(0,17)+"...";
					else
						lblImageName.Text = m_strShortImageName;
					toolTip1.SetToolTip(lblImageName,m_strImageName);
					toolTip1.SetToolTip(pbxThumbnail,m_strImageName);
				}
			}
			catch (Exception e)
			{
				m_poErrLog.logError(strThisFunctionName,e);
			}

		}
		/// <summary>
		/// Cuts through the first backslash until none is left past index 0. Example:
		/// "C:\pics\a.jpg" becomes "pics\a.jpg", then "a.jpg". A name such as "\a.jpg" is returned
		/// unchanged, because the loop needs i &gt; 0.
		/// </summary>
		private string getFileNameWithoutPath(string sFile)
		{
			string strThisFunctionName = "spu_potnvw!getFileNameWithoutPath";

			try 
			{
				int i = sFile.IndexOf("\\");
				while (i>0)
				{
					sFile = sFile.Substring(i+1,sFile.Length-i-1);
					i = sFile.IndexOf("\\");
				} 
				return sFile;
			}
			catch (Exception e)
			{
				m_poErrLog.logError(strThisFunctionName,e);
				return "";
			}
			
		}

		/// <summary>
		/// Picks the colour and width from m_BorderStyle, then shortens the rectangle by the name
		/// label height and the pen width. Example: a 280x248 control gives width 279 and height
		/// 247, and with a 16-pixel name label and the highlight width 3 the rectangle is 228 high.
		/// </summary>
		protected void DrawRectangle()
		{
			string strThisFunctionName = "spu_potnvw!DrawRectangle";

			try
			{
				Color color;
				int borderLineWidth;

				// Draws on a new Graphics for the control rather than the Paint arguments; the pen
				// and the Graphics are disposed after the call.
				Graphics g = this.CreateGraphics();

				if (m_BorderStyle == ralleZa.BorderStyle.Highlight) 
				{
					color = m_borderHighlightColor;
					borderLineWidth = m_intMaxBorderWidth; 
				}
				else if (m_BorderStyle == ralleZa.BorderStyle.Active)
				{
					color = m_cellActiveColor;
					borderLineWidth = 1;
				}
				else
				{
					color = m_borderColor;
					borderLineWidth = 1;
				}


				Pen borderPen = new Pen(color,borderLineWidth);

				Rectangle rect = new Rectangle(m_intLeft,m_intTop,m_intWidth,m_intHeight-lblImageName.Height - borderLineWidth);
				g.DrawRectangle(borderPen,rect);
				borderPen.Dispose();
				g.Dispose();
			}
			catch (Exception e)
			{
				m_poErrLog.logError(strThisFunctionName,e);
			}
			catch
			{
				m_poErrLog.logError(strThisFunctionName,new SystemException("Non system excpetion encountered."));
			}

		}


		#endregion

		private void spu_potnvw_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			DrawRectangle();
		}

		/// <summary>
		/// Sets the top-left corner to 0,0, makes the border the control size minus one, and
		/// assigns the three colours.
		/// </summary>
		private void initParam()
		{
			m_intTop = 0;
			m_intLeft = 0;
			m_intWidth= this.Size.Width-1;
			m_intHeight = this.Size.Height-1;

			m_borderColor = Color.FromArgb(236,233,216); // same as background
			m_borderHighlightColor = Color.FromArgb(99,117,214);//same as frame bar color
			m_cellActiveColor = Color.FromArgb(99,117,214);

			this.ShapeType = "Rectangle";
		}

		#region selection functions
		/// <summary>
		/// Shows the name label as white text on the highlight colour to match the border.
		/// </summary>
		public void highlighCellBorder()
		{
			m_BorderStyle = ralleZa.BorderStyle.Highlight;
			lblImageName.BackColor = m_borderHighlightColor;
			lblImageName.ForeColor = Color.FromArgb(255,255,255);
			this.Refresh();
		}


		private void activeCellBorder()
		{
			m_BorderStyle = ralleZa.BorderStyle.Active;
			this.Refresh();
		}

		/// <summary>
		/// Resets the state, the border and the black-on-white name label together, so deselection
		/// can be called from outside at any time.
		/// </summary>
		public void deselectThisControl()
		{
			m_bSelected = false;
			m_BorderStyle = ralleZa.BorderStyle.Normal;
			lblImageName.BackColor = Color.FromArgb(255,255,255);
			lblImageName.ForeColor = Color.FromArgb(0,0,0);
			this.Refresh();
		}
		#endregion

		/// <summary>
		/// initParam runs first so the border rectangle matches the new size before the children
		/// are laid out.
		/// </summary>
		private void spu_potnvw_Resize(object sender, System.EventArgs e)
		{
			initParam(); 
			resizeControl();
		
		}

		/// <summary>
		/// The title sits 3 pixels in from the top and left edges and is 6 narrower than the
		/// control. The name label spans the full width at the bottom. Example with 280x248, a
		/// 16-high title and a 16-high name label: the picture box is at top 19, 274 wide, and
		/// 248-19-6-16 = 207 high.
		/// </summary>
		private void resizeControl()
		{
			string strThisFunctionName = "spu_potnvw!resizeControl";

			try
			{
				lblThumbTitle.Top = 3;
				lblThumbTitle.Left = 3;
				lblThumbTitle.Width = this.Width - 6;

				lblImageName.Top = this.Height-lblImageName.Height;
				lblImageName.Left = 0;
				lblImageName.Width = this.Width;

				pbxThumbnail.Left = lblThumbTitle.Left;
				pbxThumbnail.Width = lblThumbTitle.Width;
				if (lblImageName.Height==0)
				{
					pbxThumbnail.Top =lblThumbTitle.Top + lblThumbTitle.Height;
					pbxThumbnail.Height = this.Height-pbxThumbnail.Top-m_intMaxBorderWidth*2;
				}
				else
				{
					pbxThumbnail.Top =lblThumbTitle.Top + lblThumbTitle.Height;
					pbxThumbnail.Height = this.Height-pbxThumbnail.Top-m_intMaxBorderWidth*2-lblImageName.Height;
				}
			}
			catch (Exception e)
			{
				m_poErrLog.logError(strThisFunctionName,e);
			}

		}
		private void spu_potnvw_Load(object sender, System.EventArgs e)
		{
			m_bSelected = false;		
		}

		private void spu_potnvw_Enter(object sender, System.EventArgs e)
		{
		
		}

		/// <summary>
		/// The event is raised for both selecting and deselecting, so handlers must read
		/// m_bSelected to tell which happened.
		/// </summary>
		public void selectThisControl()
		{
			string strThisFunctionName = "spu_potnvw!resizeControl";

			try 
			{
				if (m_bSelected)
				{
					deselectThisControl();
				}
				else
				{
					m_bSelected = true;
					highlighCellBorder();
				}

				if (OnImageClicked != null)
				{
					OnImageClicked(this);
				}
			}
			catch (Exception e)
			{
				m_poErrLog.logError(strThisFunctionName,e);
			}
		}

		private void spu_potnvw_Click(object sender, System.EventArgs e)
		{
			selectThisControl();
		}

		private void lblThumbTitle_Click(object sender, System.EventArgs e)
		{
			selectThisControl();
		}

		private void pbxThumbnail_Click(object sender, System.EventArgs e)
		{
			selectThisControl();
		}

		private void lblImageName_Click(object sender, System.EventArgs e)
		{
			selectThisControl();
		}

		/// <summary>
		/// Exceptions from the refresh are logged here and not passed to the caller.
		/// </summary>
		public void loadImage(string strImagePath)
		{
			string strThisFunctionName = "spu_potnvw!loadImage";

			try
			{
				m_strImagePath = strImagePath;
				refreshLTImage();
			}
			catch (Exception e)
			{
				m_poErrLog.logError(strThisFunctionName,e);
			}
		}

		/// <summary>
		/// resizeControl first restores the picture box to the full free area, so the centring
		/// offsets below are measured from that area and not from an earlier thumbnail.
		/// </summary>
		private void refreshLTImage()
		{
			string strThisFunctionName = "spu_potnvw!refreshLTImage";
			System.IO.FileStream fsImage = null;
			System.Drawing.Bitmap objBitmap = null;

			try
			{
				resizeControl();
				if (m_strImagePath=="")
					return;

				int h,w,newW=0,newH=0;

				double RateH,RateW;

				// The extension check ignores case; any other type leaves the laid-out box with
				// its previous image.
				string strFileType  = getFileNameExt(m_strImagePath);

				strFileType = strFileType.ToUpper();

				if ((strFileType!="JPG")&&
					(strFileType!="JPEG")&&
					(strFileType!="PNG")&&
					(strFileType!="BMP")&&
					(strFileType!="GIF")&&
					(strFileType!="TIF")&&
					(strFileType!="TIFF") 
					)
				{
					return;
				}

				// With the name label shown, this matches resizeControl's picture height; without
				// it, only one border width plus one pixel is reserved.
				w = lblThumbTitle.Width; 
				if (lblImageName.Height==0)
					h = this.Height-lblThumbTitle.Top-lblThumbTitle.Height-m_intMaxBorderWidth-1;
				else
					h = this.Height-lblThumbTitle.Top-lblThumbTitle.Height-m_intMaxBorderWidth*2-lblImageName.Height;

				System.Drawing.Image.GetThumbnailImageAbort callb =new System.Drawing.Image.GetThumbnailImageAbort(ThumbnailCallback);

				fsImage = new System.IO.FileStream(m_strImagePath, System.IO.FileMode.Open, System.IO.FileAccess.Read);
				objBitmap=new Bitmap(fsImage);

				// RateH is the image's height-to-width ratio and RateW is the box's. Example with
				// a 274x207 box (0.755): an 800x600 image (0.75) gives 274x205, and a 600x800
				// image (1.333) gives 155x207.
				RateH = (double)objBitmap.Height/objBitmap.Width;
				RateW = (double)h/w;
				if (RateH > RateW)
				{
					newH = h;
					newW = (int)(h/RateH);
				}
				else
				{
					newW = w;
					newH = (int)(w*RateH);
				}

				if (m_bUseFixedThumbnailSize)
				{
					newW = m_intFixedWidth;
					newH = m_intFixedHeight;
				}

				// Half of the unused space on each axis; for example 274-155 = 119 gives a left
				// shift of 59, and integer division drops the odd pixel.
				int deltaL, deltaT;
				deltaL = (pbxThumbnail.Width-newW)/2;
				deltaT = (pbxThumbnail.Height-newH)/2;
				pbxThumbnail.Height = newH;
				pbxThumbnail.Width = newW;
				pbxThumbnail.SizeMode = PictureBoxSizeMode.StretchImage;
				// A thumbnail from an earlier load is replaced, so it is disposed.
				if (pbxThumbnail.Image != null)
					pbxThumbnail.Image.Dispose();
				// The abort callback only returns false, and the last argument passes a null
				// pointer.
				pbxThumbnail.Image = objBitmap.GetThumbnailImage(newW,newH,callb,(IntPtr)0);
				pbxThumbnail.Top += deltaT;
				pbxThumbnail.Left += deltaL;
					
				// Only the generated thumbnail is kept. Disposing the source bitmap and closing its
				// stream releases the image file, which stays open while the bitmap built from it is alive.
				objBitmap.Dispose();
				fsImage.Close();
			}
			catch (Exception e)
			{
				m_poErrLog.logError(strThisFunctionName,e);
				if (objBitmap != null)
					objBitmap.Dispose();
				if (fsImage != null)
					fsImage.Close();
			}
		}

		/// <summary>
		/// Fits the image inside 200x200 by the same ratio rule; for example a 400x300 image (0.75)
		/// gives 200x150, and a 300x400 image gives 150x200.
		/// </summary>
		private Bitmap loadStampImage(string strImageFilename)
		{
			string strThisFunctionName = "spu_potnvw!loadStampImage";

			try
			{
				System.Drawing.Image.GetThumbnailImageAbort callb =new System.Drawing.Image.GetThumbnailImageAbort(ThumbnailCallback);

				Bitmap tempBM;
				tempBM=new Bitmap(strImageFilename);

				double RateW=(double)tempBM.Height/tempBM.Width;
				double RateH=1;

				int h=200, w=200,newW=0,newH=0;

				if (RateW > RateH)
				{
					newH = w;
					newW = (int)(w/RateW);
				}
				else
				{
					newW = h;
					newH = (int)(h*RateW);
				}
				Image newImage = tempBM.GetThumbnailImage(newW,newH,callb,(IntPtr)0);

				return (Bitmap)newImage;
			}
			catch (Exception e)
			{
				m_poErrLog.logError(strThisFunctionName,e);
				return null;
			}
		}

		/// <summary>
		/// Copies the file image into a new Bitmap and disposes the original, so the returned
		/// bitmap does not hold the file open the way Image.FromFile does.
		/// </summary>
		private Bitmap loadGIFThumbnailImage(string strImageFilename)
		{
			string strThisFunctionName = "spu_potnvw!loadGIFThumbnailImage";

			try
			{
				Image aa = Image.FromFile(strImageFilename);
				Bitmap bb = new Bitmap(aa);
				aa.Dispose();
				return bb;
			}
			catch (Exception e)
			{
				m_poErrLog.logError(strThisFunctionName,e);
				return null;
			}
		}

		/// <summary>
		/// Returns the text after the last dot. For example "a.b.JPG" gives "b.JPG", then "JPG"; a
		/// name without a dot comes back whole. On an exception, such as a null name, it logs the
		/// error and returns "".
		/// </summary>
		private string getFileNameExt(string strFileName)
		{
			string strThisFunctionName = "spu_potnvw!loadGIFThumbnailImage";

			try
			{
				int i; 
				string s;

				s = strFileName;
				i = s.IndexOf(".");
				while (i>=0)
				{
					s = s.Substring(i+1);
					i = s.IndexOf(".");
				}
				return s;
			}
			catch (Exception e)
			{
				m_poErrLog.logError(strThisFunctionName,e);
				return "";
			}
		}

		private bool ThumbnailCallback()
		{
			return false;
		}

		private void pbxThumbnail_DoubleClick(object sender, System.EventArgs e)
		{
			doubleClickImage();
		}

		/// <summary>
		/// Only raises the event; selection is not changed here.
		/// </summary>
		void doubleClickImage()
		{
			if (OnImageDoubleClicked != null)
			{
				OnImageDoubleClicked(this);
			}

		}

		private void spu_potnvw_DoubleClick(object sender, System.EventArgs e)
		{
			doubleClickImage();
		}

		private void lblThumbTitle_DoubleClick(object sender, System.EventArgs e)
		{
			doubleClickImage();
		}

		private void lblImageName_DoubleClick(object sender, System.EventArgs e)
		{
			doubleClickImage();
		}

		/// <summary>
		/// Each of the four enter handlers checks selection and then calls onMouseEnter, which
		/// checks it again.
		/// </summary>
		private void pbxThumbnail_MouseEnter(object sender, System.EventArgs e)
		{
			if (m_bSelected == true)
				return;

			{
				onMouseEnter();
			}
		}

		/// <summary>
		/// Hovering shows the Active border only while the control is not selected.
		/// </summary>
		void onMouseEnter()
		{
			if (m_bSelected)
				return;
			m_BorderStyle = ralleZa.BorderStyle.Active;
			this.Refresh();
		}

		/// <summary>
		/// Restores the Normal border, unless the control is selected, in which case its highlight
		/// stays.
		/// </summary>
		void onMouseLeave()
		{
			if (m_bSelected)
				return;

			m_BorderStyle = ralleZa.BorderStyle.Normal;
			this.Refresh();
		}

		private void lblThumbTitle_MouseEnter(object sender, System.EventArgs e)
		{
			if (m_bSelected == true)
				return;

			{
				onMouseEnter();
			}
		}

		private void lblImageName_MouseEnter(object sender, System.EventArgs e)
		{
			if (m_bSelected == true)
				return;

			{
				onMouseEnter();
			}
		}

		private void spu_potnvw_MouseEnter(object sender, System.EventArgs e)
		{
			if (m_bSelected == true)
				return;

			{
				onMouseEnter();
			}
		}

		/// <summary>
		/// Leave handlers for the control and each child all go through onMouseLeave and skip it
		/// while the control is selected.
		/// </summary>
		private void spu_potnvw_MouseLeave(object sender, System.EventArgs e)
		{
			if (m_bSelected ==true)
				return;
			{
				onMouseLeave();
			}
		}

		private void lblThumbTitle_MouseLeave(object sender, System.EventArgs e)
		{
			if (m_bSelected ==true)
				return;
			{
				onMouseLeave();
			}
		
		}

		private void pbxThumbnail_MouseLeave(object sender, System.EventArgs e)
		{
			if (m_bSelected ==true)
				return;
			{
				onMouseLeave();
			}
		
		}

		private void lblImageName_MouseLeave(object sender, System.EventArgs e)
		{
			if (m_bSelected ==true)
				return;
			{
				onMouseLeave();
			}
		
		}


	}
}
