namespace poUtils
{
	public enum enmButtonType
	{
		etFreeFlow,
		enmOther,
		EXIT,
		OK,
		BLUEBUTTON
	}
}
