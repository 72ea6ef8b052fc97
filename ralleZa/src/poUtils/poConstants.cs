using System.Drawing;

namespace poUtils
{
	/// <summary>
	/// Values shared by the forms.
	/// </summary>
	public class poConstants
	{
		public poConstants()
		{
		}

		/// <summary>
		/// The forms' background, the colour spu_potnvw names as its background.
		/// </summary>
		public Color FormBackgroundColor
		{
			get
			{
				return Color.FromArgb(236,233,216);
			}
		}
	}
}
