namespace Kitchen {
	/// <summary>
	/// Values are explicit and skip 1 to 3; a new member added after Music without a value would
	/// get 6.
	/// </summary>
	public enum Option {	
		None		=  0,
		Sound		=  4,	/// ÐÐ²ÑÐº Ð²ÐºÐ»/Ð²ÑÐºÐ»
		Music		=  5	/// ÐÑÐ·ÑÐºÐ° Ð²ÐºÐ»/Ð²ÑÐºÐ»
	}
}
