namespace Kitchen
{
    /// <summary>
    /// None is 0 and the default; the other members take values in declaration order.
    /// </summary>
    public enum ScrollMapDirection
    {
		None,
		Up,
		Down,
		NextMap,
		PrevMap,
		ToActiveFloor,
		CenterLevel//ÐÑÐ½ÑÑÑ ÑÐµÑÐµÐ· OnScrool ÐÐÐ ÐÐ£Ð¡Ð¢ÐÐ¯ (Ð¾ÑÐ¾Ð±ÑÐ¼ ÑÐ¿Ð¾ÑÐ¾Ð±Ñ, Ð½Ð¾ ÑÐ°ÐµÑ. ÐÐ°Ñ ÐÐ Ð«ÐÐÐ)
		
	}
}
