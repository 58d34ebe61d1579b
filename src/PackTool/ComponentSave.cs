using System.Collections.Generic;

namespace PackTool
{
	/// <summary>
	/// The packed-data loads of one object's components, pooled (AllBuff): kept until all have
	/// ended, then given back.
	/// </summary>
	public class ComponentSave
	{
		public List<ComponentData.Data> datas = new List<ComponentData.Data>();

		public bool isDone
		{
			get
			{
				foreach (var d in datas)
				{
					if (!d.isDone)
						return false;
				}
				return true;
			}
		}

		public void Release()
		{
			foreach (var d in datas)
			{
				d.SubRef();
			}
			datas.Clear();
		}
	}
}
