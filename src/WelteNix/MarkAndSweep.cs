/*
 * Releases registered GmObjects that a given root does not reach. Each GmObject adds itself to the
 * sweeper list when constructed. Collect marks the root and its group-0 descendants, releases the
 * unmarked entries, then empties the list and clears the marks.
 */
using System.Collections.Generic;

namespace WelteNix {
	//-------------------------------------------------------
	// 自作マークアンドスィーパー
	//
	// 参照していてかつマークオンしていないオブジェクトを削除
	//-------------------------------------------------------

	public class MarkAndSweep {
		private GmObject rootObject;
		private List<GmObject> sweeper;
		static MarkAndSweep instance;

		MarkAndSweep()
		{
			rootObject = null;
			sweeper = new List<GmObject>();
		}
		
		private void _markon()
		{
			if( rootObject == null ){ return; }
			
			rootObject.__MarkOn();
			// The group 0 filter means only descendants whose groupID is 0 are marked, though the
			// walk passes through all of them.
			rootObject.ActionChildAll(0, (GmObject obj) =>
				{
					obj.__MarkOn();
				});
		}
		
		private void _markreset()
		{
			if( rootObject == null ){ return; }
			
			rootObject.__MarkReset();
			rootObject.ActionChildAll(0, (GmObject obj) =>
				{
					obj.__MarkReset();
				});
		}
		
		public void Collect( GmObject Root )
		{
			rootObject = Root;
			if( rootObject != null ){
				_markon();
				List<GmObject> delList = new List<GmObject>();
				// Candidates are copied to delList first because OnRelease calls RemoveReference,
				// which would change sweeper during this foreach.
				foreach( GmObject obj in sweeper ){
					if( obj.__IsMark() ){ continue; }
					delList.Add(obj);
				}
				
				foreach( GmObject obj in delList ){
					obj.OnRelease();
				}
				
				delList.Clear();
				// Marked survivors are dropped from tracking too, so only objects constructed or
				// re-added later are candidates in the next Collect.
				sweeper.Clear();
				
				_markreset();
			}
		}

		public void AddReference( GmObject obj )
		{
			if( obj == null ){ return; }
			for( int i=0; i<sweeper.Count; i++ ){
				if( sweeper[i] == obj ){ return; }
			}
			sweeper.Add(obj);
		}
		
		public void RemoveReference( GmObject obj )
		{
			if( obj == null ){ return; }
			for( int i=0; i<sweeper.Count; i++ ){
				if( sweeper[i] == obj ){
					sweeper.Remove(obj);
					return;
				}
			}
		}


		//---------
		// Property
		//---------
		public static MarkAndSweep Instance
		{
			get
			{
				if( instance == null ){
					instance = new MarkAndSweep();
				}
				return instance;
			}
		}

		//-------------
		// class object
		//-------------
		public class MarkObject
		{
			bool __Mark;
			public MarkObject()
			{
				__Mark = false;
			}
			
			public void __MarkOn()
			{
				__Mark = true;
			}
			
			public void __MarkReset()
			{
				__Mark = false;
			}
		
			public bool __IsMark()
			{
				return __Mark;
			}
		}
	}
}
