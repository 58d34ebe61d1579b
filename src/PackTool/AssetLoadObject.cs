namespace PackTool
{
	/// <summary>
	/// A pooled load entry (AllBuff.CreateAsset/FreeAsset): Reset readies it for a new name,
	/// Release clears it before it goes back to the pool.
	/// </summary>
	public abstract class AssetLoadObject
	{
		public string url
		{
			get;
			protected set;
		}

		public virtual void Reset(string name)
		{
			url = name;
		}

		/// <summary>
		/// One more holder of the asset.
		/// </summary>
		public abstract void AddRef();

		/// <summary>
		/// One holder less; the last one lets the asset go.
		/// </summary>
		public abstract void SubRef();

		public virtual void Release()
		{
			url = null;
		}
	}
}
