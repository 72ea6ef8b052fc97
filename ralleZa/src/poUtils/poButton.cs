using System;
using System.Drawing;
using System.Windows.Forms;

namespace poUtils
{
	/// <summary>
	/// Picture button: paints its background image, its image and its text, marks the default
	/// button with a border, and raises Click only while it is not disabled.
	/// </summary>
	public class poButton : System.Windows.Forms.UserControl
	{
		private Image m_imgButton;
		private Image m_imgButtonDisabled;
		private enmButtonMouseStatus m_enmMouseStatus = enmButtonMouseStatus.msNormal;
		private string m_strButtonText = "";
		private enmButtonType m_enmButtonType = enmButtonType.etFreeFlow;
		private bool m_bDefaultHighlight;
		private bool m_bDisabled;
		private bool m_bPushed;

		public poButton()
		{
			SetStyle(ControlStyles.ResizeRedraw, true);
		}

		public Image ButtonImage
		{
			get { return m_imgButton; }
			set { m_imgButton = value; Invalidate(); }
		}

		public Image ButtonImageDisabled
		{
			get { return m_imgButtonDisabled; }
			set { m_imgButtonDisabled = value; Invalidate(); }
		}

		public enmButtonMouseStatus ButtonMouseStatus
		{
			get { return m_enmMouseStatus; }
			set { m_enmMouseStatus = value; }
		}

		public string ButtonText
		{
			get { return m_strButtonText; }
			set { m_strButtonText = value; Invalidate(); }
		}

		public enmButtonType ButtonType
		{
			get { return m_enmButtonType; }
			set { m_enmButtonType = value; }
		}

		public bool DefaultHighlight
		{
			get { return m_bDefaultHighlight; }
			set { m_bDefaultHighlight = value; Invalidate(); }
		}

		public bool Disabled
		{
			get { return m_bDisabled; }
			set { m_bDisabled = value; Invalidate(); }
		}

		public bool Pushed
		{
			get { return m_bPushed; }
			set { m_bPushed = value; }
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);

			Image img = m_bDisabled ? m_imgButtonDisabled : m_imgButton;
			if (img != null)
			{
				e.Graphics.DrawImage(img, (Width - img.Width) / 2, (Height - img.Height) / 2, img.Width, img.Height);
			}

			if (m_strButtonText != null && m_strButtonText != "")
			{
				StringFormat sf = new StringFormat();
				sf.Alignment = StringAlignment.Center;
				sf.LineAlignment = StringAlignment.Center;
				Brush brText = new SolidBrush(m_bDisabled ? SystemColors.GrayText : ForeColor);
				e.Graphics.DrawString(m_strButtonText, Font, brText, ClientRectangle, sf);
				brText.Dispose();
				sf.Dispose();
			}

			if (m_bDefaultHighlight)
			{
				Pen penBorder = new Pen(Color.FromArgb(99,117,214), 2);
				e.Graphics.DrawRectangle(penBorder, 1, 1, Width - 2, Height - 2);
				penBorder.Dispose();
			}
		}

		protected override void OnClick(EventArgs e)
		{
			if (!m_bDisabled)
			{
				base.OnClick(e);
			}
		}
	}
}
