/*
 * Runs one worker thread per GmThread object, stepping through create, init, repeated update and
 * destroy phases by calling overridable hooks. GmThreadManager keeps a shared registry of such
 * objects. The thread starts in the constructor. Destroy only requests the destroy phase; the loop
 * picks it up on its next pass, calls OnDestroy, leaves the loop and removes the object from the
 * manager. The manager gives each inserted thread an ID and can request destruction of every
 * registered thread at once.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Threading;


public class GmThread
{

	private Thread m_thread;

	public ulong threadID { get; set;}
	private bool active{ get; set;}
	/// <summary>
	/// Phase numbers: 0 is create, 1 is init, 2 is update (repeated), 3 is destroy. The constructor
	/// sets -1, so the first loop pass sees a change to 0.
	/// </summary>
	private int state{ get; set;}
	private int stateNext{ get; set;}
	private bool isfirst{ get; set;}
	private readonly object m_stateLock = new object();



	public GmThread()
	{
		active = true;
		state = -1;
		stateNext = 0;
		isfirst = false;


		m_thread = new Thread(Run);
		m_thread.Start();
	}

	public void Close()
	{
		m_thread.Abort();
	}

	public void Destroy()
	{
		lock( m_stateLock )
		{
			stateNext = 3;
		}
	}

	public void Run()
	{
		while( active )
		{
			if( state != stateNext )
			{
				state = stateNext;
				isfirst = true;
			}

			
			switch( state )
			{
				case 0:	//─────────────
				{
					OnCreate();
					// The check under m_stateLock keeps a Destroy call made during OnCreate or
					// OnInit from being overwritten by the advance to the next phase.
					lock( m_stateLock )
					{
						if( stateNext != 3 )
						{
							stateNext = 1;
						}
					}
				}
				break;
				
				case 1:	//─────────────
				{
					OnInit();
					lock( m_stateLock )
					{
						if( stateNext != 3 )
						{
							stateNext = 2;
						}
					}
				}
				break;
				
				case 2:	//─────────────
				{
					OnUpdate();
				}
				break;
								
				case 3:	//─────────────
				{
					OnDestroy();
					active = false;
				}
				break;
			}
		}

		GmThreadManager.Instance.removeThread(this);

		Debug.LogWarning("EndThread[threadID " + threadID + "]");
	}


	public virtual void OnCreate()
	{
	}

	public virtual void OnInit()
	{
	}

	public virtual void OnUpdate()
	{
	}

	public virtual void OnDestroy()
	{
	}
}

public class GmThreadManager
{
	private List<GmThread> m_handler;
	private ulong serial;

	private static GmThreadManager instance;
		
	private	GmThreadManager()
	{
		m_handler = new List<GmThread>();

		serial = 0;
	}


	public static GmThreadManager Instance
	{
		get
		{
			if( instance == null )
			{
				instance = new GmThreadManager();
			}

			return instance;
		}
	}


	public void removeThread(GmThread thread)
	{
		lock( m_handler )
		{
			m_handler.Remove(thread);
		}
	}


	public void insertThread( GmThread thread )
	{
		if( thread == null )
		{
			return;
		}

		lock( m_handler )
		{
		m_handler.Add( thread );




		serial ++;

		ulong ser = serial;
		ulong ind = (ulong)(m_handler.Count);

		// The serial sits above bit 16 and the list count below it; for example, serial 3 with two
		// registered threads gives (3 << 16) | 2 = 196610.
		thread.threadID = ( ser << 16 ) | ind;


		// The serial takes the values 1 to 512 and then starts again at 1.
		if( serial >= ( 512 ) )
		{
			serial = 0;
		}
		}
	}

	public void AbortAll()
	{
		lock( m_handler )
		{
		int count = m_handler.Count;

		for(int i=0 ; i<count ; i++)
		{
			// Destroy only sets the next phase, so each thread finishes later on its own, and its
			// removeThread call waits for this lock.
			m_handler[i].Destroy();
		}
		}
	}






}
