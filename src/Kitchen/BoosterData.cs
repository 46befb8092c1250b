namespace Kitchen
{
	public class BoosterData
	{
	}
}
