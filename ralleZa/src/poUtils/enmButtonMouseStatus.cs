namespace poUtils
{
	public enum enmButtonMouseStatus
	{
		msNormal,
		enmNoMouse,
		MouseUp
	}
}
