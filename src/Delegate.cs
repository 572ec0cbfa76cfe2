/// Generic delegate declarations

	public delegate void Delegate();
