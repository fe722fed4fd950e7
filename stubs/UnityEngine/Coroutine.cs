// Stand-in for the Unity engine: coroutines. A coroutine runs at once up to its first yield, then
// resumes once a frame after the behaviours' Update: `yield return` of null or any plain value
// waits one frame, WaitForSeconds waits for game time, a WWW or AsyncOperation until it is done,
// and a Coroutine until that coroutine has finished.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		static readonly List<Coroutine> running = new List<Coroutine>();

		readonly MonoBehaviour owner;
		readonly IEnumerator routine;
		object waitFor;
		float resumeTime;
		internal bool finished;

		Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			this.routine = routine;
		}

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine co = new Coroutine(owner, routine);
			co.Step();
			if(!co.finished){ running.Add(co); }
			return co;
		}

		internal static void Frame()
		{
			foreach(Coroutine co in running.ToArray())
			{
				if(co.owner == null){ co.finished = true; }
				else if(co.Ready()){ co.Step(); }
			}
			running.RemoveAll(c => c.finished);
		}

		bool Ready()
		{
			if(waitFor is WaitForSeconds){ return UnityEngine.Time.time >= resumeTime; }
			if(waitFor is Coroutine){ return ((Coroutine)waitFor).finished; }
			if(waitFor is WWW){ return ((WWW)waitFor).isDone; }
			if(waitFor is AsyncOperation){ return ((AsyncOperation)waitFor).isDone; }
			return true;
		}

		void Step()
		{
			try
			{
				if(!routine.MoveNext()){ finished = true; return; }
			}
			catch(System.Exception e)
			{
				finished = true;
				Debug.LogError(e);
				return;
			}
			waitFor = routine.Current;
			WaitForSeconds wait = waitFor as WaitForSeconds;
			if(wait != null){ resumeTime = UnityEngine.Time.time + wait.seconds; }
		}
	}
}
