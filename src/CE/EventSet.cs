using System.Collections.Generic;

namespace CE
{
	/// <summary>
	/// Events by key: each key holds one Event&lt;T&gt; (created on the first subscription), and a
	/// fire of a key with no subscribers reaches nobody.
	/// </summary>
	public class EventSet<T>
	{
		public EventSet() { }

		public Connection<T> subscribeEvent( T name, Subscriber subscriber )
		{
			return subscribeEvent( name, -1, subscriber );
		}

		public Connection<T> subscribeEvent( T name, int group, Subscriber subscriber )
		{
			Event<T> ev = null;
			if( !m_events.TryGetValue( name, out ev ) )
			{
				ev = new Event<T>( name );
				m_events.Add( name, ev );
			}
			return ev.subscribe( group, subscriber );
		}

		/// <summary>
		/// True when a connected subscriber of this key was reached.
		/// </summary>
		public bool fireEvent( T name, EventArgs args )
		{
			Event<T> ev = null;
			if( !m_events.TryGetValue( name, out ev ) )
				return false;
			return ev.fireEvent( args );
		}

		public void removeEvent( T name )
		{
			m_events.Remove( name );
		}

		public void removeAllEvents()
		{
			m_events.Clear();
		}

		protected Dictionary<T, Event<T> > m_events = new Dictionary<T, Event<T> >();
	}
}
