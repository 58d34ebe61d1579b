/*
 * A singleton component that lets callers subscribe to application quit; when Unity sends
 * OnApplicationQuit, it fires that event once and then drops every subscription.
 */
using CE;

namespace PackTool
{
	public class MonoGlobalEvent : SingletonMonoBehaviour<MonoGlobalEvent>
	{
		const int EventApplicationQuit = 0;
		EventSet<int> MonoEventSet = new EventSet<int>();

		public Connection<int> RegAppQuit(Subscriber sub, int group = -1)
		{
			return MonoEventSet.subscribeEvent(EventApplicationQuit, group, sub);
		}

		void OnApplicationQuit()
		{
			MonoEventSet.fireEvent(EventApplicationQuit, null);
			MonoEventSet.removeAllEvents();
		}
	}
};
