namespace Kitchen
{
	/// <summary>
	/// The tournament lobby: while it is active a finished level adds its tournament points to the player.
	/// </summary>
	public static class TTournamentLobby
	{
		public static bool active { get; set; }
	}
}
