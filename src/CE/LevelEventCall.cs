/*
 * Integer-keyed publish/subscribe events, plus one game handler for scene changes. Subscribing
 * returns a Connection that holds the handler, its group and its event; disconnecting removes it
 * from that event's group list. Firing first copies every connection from all groups, then calls
 * each still-connected handler until one returns false. GlobalEventSet and SceneEventSet are
 * lazily created static instances that cast their enum values to int ids.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using CE;
/// <summary>
/// 关卡注册事件回调函数的类
/// </summary>
public class LevelEventCall
{
	public static void EventInit()
	{
		GlobalEventSet.SubscribeEvent(eEventType.changeScene, OnChangeScene);
	}

	/// <summary>
	/// CheckIsPassTime runs on the fashion data of each battle role on every scene change;
	/// returning true lets later handlers still run.
	/// </summary>
	static bool OnChangeScene(CE.EventArgs eventArgs)
	{
		SummonerDataMe summoner = GameData.instance.summoner;
		if (summoner != null)
		{
			foreach (RoleData roleData in summoner.GetBattleRoleData())
			{
				roleData.fashionData.CheckIsPassTime();
			}
		}
		return true;
	}
}


namespace CE
{
	public class Connection<T>
	{
		public Connection( int group, Subscriber subscriber, Event<T> ev )
		{
			m_group = group;
			m_subscriber = subscriber;
			m_event = ev;
		}
		
		~Connection()
		{
			m_subscriber = null;
		}
		
		/// <summary>
		/// A connection counts as live while it holds a handler; disconnect clears the handler, so
		/// fireEvent skips the connection even if it is already in the copied list.
		/// </summary>
		public bool connected()
		{
			if( m_subscriber == null )
			{
				return false;
			}
			return true;
		}
		
		public void disconnect()
		{
			if( m_event != null )
			{
				// The event is told first, because unsubscribe reads this connection's group to
				// find its list; after that the fields are cleared.
				m_event.unsubscribe( this );
			}
			m_subscriber = null;
			m_event = null;
		}
		
		public int group
		{
			get{ return m_group; }
		}
		
		public Subscriber subscriber
		{
			get{ return m_subscriber; }
		}
		
		
		public Event<T> getEvent()
		{
			return m_event;
		}
		
		private Subscriber m_subscriber;
		private int m_group;
		private Event<T> m_event;
	}
	
	public class Event<T>
	{
		public Event( T name )
		{
			m_name = name;
		}
		
		public T getName()
		{
			return m_name;
		}
		
		public Connection<T> subscribe( Subscriber slot )
		{
			// Group -1 is the default when no group is given.
			return subscribe( -1, slot );
		}
		
		public Connection<T> subscribe( int group, Subscriber slot )
		{
			List<Connection<T> > events = null;
			// A group's list is created on the first subscribe to that group.
			if( !m_events.TryGetValue( group, out events ) )
			{
				events = new List<Connection<T> >();
				m_events.Add( group, events );
			}
			
			Connection<T> connection = new Connection<T>( group, slot, this );
			events.Add( connection );
			return connection;
		}
		
		public bool fireEvent( EventArgs go )
		{
			// Copying every connection first lets handlers subscribe or disconnect during firing
			// without changing the lists being walked; anything added during firing waits for the
			// next fire.
			List<Connection<T> > toDispose = new List<Connection<T> >();
			foreach( KeyValuePair<int, List<Connection<T> > > eventPair in m_events )
			{
				for( int i = 0 ; i < eventPair.Value.Count; ++i)
				{
					toDispose.Add(eventPair.Value[i]);
				}
			}
			
			bool fired = false;
			for( int i = 0 ; i < toDispose.Count; ++i )
			{
				if( !toDispose[i].connected() )
					continue;
				fired = true;
				try
				{
					// A false return stops delivery to all later connections; a thrown exception
					// is only logged, and delivery goes on.
					if( toDispose[i].subscriber( go ) == false )
						break;
				}
				catch(Exception e)
				{
					Debug.LogException(e);
				}
			}
			// Returns true once any connected handler was reached, even if that handler threw or
			// returned false; returns false when there are no live connections.
			return fired;
		}
		
		public void unsubscribe( Connection<T> slot )
		{
			List<Connection<T> > events = null;
			int group = slot.group;
			if( !m_events.TryGetValue( group, out events ) )
				return;
			
			// An emptied group list stays in the map; an unknown group returns without effect.
			events.Remove(slot);
		}
		
		protected T m_name; 
		protected SortedMultimap<int, Connection<T> > m_events = new SortedMultimap<int, Connection<T> >();
	}
	
	
	public class EventArgs
	{
		public EventArgs(){}
		public EventArgs( object obj )
		{
			this.m_obj = obj;
		}
		public object m_obj;
	}
	
	public class GlobalEventSet : EventSet<int>
	{
		public static void CreateInstance()
		{
			if( isCreate == true )
				return;
			isCreate = true;
			this_obj = new GlobalEventSet();
		}
		
		/// <summary>
		/// Drops the instance so the next Instance access builds a new, empty set; existing
		/// connections still point at events in the old set.
		/// </summary>
		public static void ReleaseInstance()
		{
			this_obj = null;
			isCreate = false;
		}
		
		private static bool isCreate = false;
		private static GlobalEventSet this_obj = null;
		
		public static GlobalEventSet Instance
		{
			get
			{
				if( isCreate == false )
				{
					CreateInstance();
				}
				return this_obj;
			}
		}
		
		public static void FireEvent( eEventType type, EventArgs args = null )
		{
			Instance.fireEvent( (int)type, args );
		}
		
		public static Connection<int> SubscribeEvent( eEventType type, Subscriber subscriber, int group = -1 )
		{
			return Instance.subscribeEvent( (int)type, group, subscriber );
		}
	}
	
	
	public class SceneEventSet : EventSet<int>
	{
		/// <summary>
		/// Creation is private here, so this set appears only through the Instance getter.
		/// </summary>
		private static void CreateInstance()
		{
			if( isCreate == true )
				return;
			isCreate = true;
			this_obj = new SceneEventSet();
		}
		
		public static void ReleaseInstance()
		{
			this_obj = null;
			isCreate = false;
		}
		
		private static bool isCreate = false;
		private static SceneEventSet this_obj = null;
		
		public static SceneEventSet Instance
		{
			get
			{
				if( isCreate == false )
				{
					CreateInstance();
				}
				return this_obj;
			}
		}
		
		public static void FireEvent( eSceneEventType type, EventArgs args )
		{
			Instance.fireEvent( (int)type, args );
		}
		
		public static Connection<int> SubscribeEvent( eSceneEventType type, Subscriber subscriber, int group = -1 )
		{
			return Instance.subscribeEvent( (int)type, group, subscriber );
		}
	}
} 
