namespace PackTool
{
	/// <summary>
	/// Called when an asset load ends, with the asset (null when it failed) and the caller's
	/// parameter.
	/// </summary>
	public delegate void ResourcesEnd<T>(T asset, object p);
}
