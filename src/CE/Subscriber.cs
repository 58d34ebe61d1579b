namespace CE
{
	/// <summary>
	/// An event handler: returning false stops the subscribers after it.
	/// </summary>
	public delegate bool Subscriber( EventArgs e );
}
