/*
 * Builds a tree of game objects in which each node holds its children in an ArrayList and passes
 * init, update and release calls down that tree. Init and update visit the children first and then
 * the node's listener. Release notifies the listener first, then releases the children, then
 * unregisters the node from the MarkAndSweep collector it joined when it was constructed. Children
 * are found depth-first by name or number, with an optional group ID filter where -1 matches any
 * group. RemoveObject only unlinks a child, while the release methods shut down its whole subtree.
 */
using UnityEngine;
using System.Collections;
using WelteNix;

namespace WelteNix {


	public class GmObject : MarkAndSweep.MarkObject {
		/// <summary>
		/// Exclusive upper bound for pri; the setter keeps values in 0..255.
		/// </summary>
		public const int MAX_PRI = 256;
		/// <summary>
		/// Shared by every instance; when false, OnUpdate still walks the children but skips every
		/// listener's OnUpdate callback.
		/// </summary>
		public static bool gEventListenerEnable = true;
		
		public string name {
			get;
			set;
		}

		public int no {
			get;
			set;
		}

		protected int mPri;

		/// <summary>
		/// Holds direct children only, in insertion order; AddObject, the release methods and
		/// RemoveObject are the members here that change it.
		/// </summary>
		protected ArrayList	mObjectArray;

		protected int mResultPri = 0;
		public int pri {
			set {
				// Out-of-range values are ignored without error, so setting 300 keeps the previous
				// value, which is 0 right after construction.
				if( value >= 0 && MAX_PRI > value ){
					mPri = value;
				}
			}
			get {
				return mPri;
			}
		}
		
		public bool enable {
			get;
			set;
		}
		
		public GmObject parent {
			get;
			set;
		}

		public EventListener eventListener {
			get;
			set;
		}

		public int groupID {
			get;
			set;
		}

		public interface EventListener {
			void	OnInit( GmObject thisObj );
			void	OnUpdate( GmObject thisObj );
			void	OnRelease( GmObject thisObj );
		}

		//-----------
		// destructor 
		//-----------
		~GmObject() {
			ReleaseObjectAll();
			if( mObjectArray != null ){ mObjectArray.Clear(); }
			mObjectArray = null;
		}

		//--------
		// built-in Function
		//--------
		public GmObject()
		{
			name = null;
			pri = 0;
			enable = false;
			parent = null;
			mObjectArray = new ArrayList();
			// Every node registers with the collector at construction, so a later Collect can
			// release it if the root does not reach it.
			MarkAndSweep.Instance.AddReference(this);
		}

		public GmObject( string _name, int _pri, bool _enable )
		{
			name = _name;
			pri = _pri;
			enable = _enable;
			parent = null;
			mObjectArray = new ArrayList();
			MarkAndSweep.Instance.AddReference(this);
		}

		//--------------------
		// Function
		//--------------------
		public void	Init()
		{
			OnInit();
		}

		public virtual void OnInit()
		{
			for( int i=0; i<mObjectArray.Count; i++ ){
				GmObject obj = mObjectArray[i] as GmObject;
				obj.OnInit();
			}
			
			if( eventListener != null ){
				eventListener.OnInit(this);
			}
		}

		public void	Update()
		{
			OnUpdate();
		}

		public virtual void OnUpdate()
		{
			for( int i=0; i<mObjectArray.Count; i++ ){
				(mObjectArray[i] as GmObject).OnUpdate();
			}

			if( gEventListenerEnable && eventListener != null ){
				eventListener.OnUpdate(this);
			}
		}
		
		public void	Release()
		{
			OnRelease();
		}

		public virtual void OnRelease()
		{
			// The listener sees the node before its children are released and before its parent
			// and listener are cleared.
			if( eventListener != null ){
				eventListener.OnRelease(this);
			}
			
			eventListener = null;
			parent = null;

			ReleaseObjectAll();

			MarkAndSweep.Instance.RemoveReference(this);
		}

		public bool AddObject( GmObject obj )
		{
			// This only logs; a null argument still reaches obj.parent below and throws
			// NullReferenceException.
			if( obj == null ){
				Debug.LogError("GmObject.AddObject = null object");
			}
			obj.parent = this;
			mObjectArray.Add(obj);
			return true;
		}
		
		public bool ReleaseObject( GmObject obj )
		{
			// Returns true whether or not obj was a child; OnRelease then releases obj's whole
			// subtree.
			mObjectArray.Remove(obj);
			obj.OnRelease();
			return true;
		}

		public bool ReleaseObject( string name )
		{
			return ReleaseObject(name, -1);
		}
		
		public bool ReleaseObject( string name, int groupID )
		{
			GmObject obj = FindObject(name, groupID);
			if( obj != null ){
				return ReleaseObject(obj);
			}

			Debug.Log("GmObject[" + name + "]は見つかりませんでした");
			
			return false;
		}

		public void ReleaseObjectAll()
		{
			for( int i=0; i<mObjectArray.Count; i++ ){
				GmObject obj = mObjectArray[i] as GmObject;
				// A child's OnRelease never touches this list, so the indexes stay valid until the
				// Clear below.
				obj.OnRelease();
			}
			mObjectArray.Clear();
		}

		public void DumpObject()
		{
			Debug.LogWarning( "[ObjectName " + name + "]" );

			for( int i=0; i<mObjectArray.Count; i++ ){
				GmObject obj = mObjectArray[i] as GmObject;
				obj.DumpObject();
			}
		}

		public void	ReleaseObjectAll( System.Func<GmObject, bool> expression )
		{
			// Survivors go into a new list instead of being removed in place, which keeps their
			// order and avoids index shifts during the loop.
			ArrayList keep = new ArrayList();
			for( int i=0; i<mObjectArray.Count; i++ ){
				GmObject obj = mObjectArray[i] as GmObject;
				if( expression(obj) ){
					obj.OnRelease();
				} else {
					keep.Add(obj);
				}
			}
			
			mObjectArray.Clear();
			mObjectArray.AddRange(keep);
		}

		public GmObject FindObject( string name, int groupID )
		{
			for( int i=0; i<mObjectArray.Count; i++ ){
				GmObject obj = mObjectArray[i] as GmObject;
				// Pre-order search: a name match in the wrong group does not stop the descent into
				// that child's subtree, and a child with a null name never matches.
				if( obj.name != null && obj.name.CompareTo( name ) == 0 ){
					if( groupID == -1 || obj.groupID == groupID ){
						return obj;
					}
				}
				GmObject ret = obj.FindObject(name, groupID);
				if( ret != null ){ return ret; }
			}
			return null;
		}

		public GmObject	FindObject( System.Func<GmObject, object[], bool> Expression, params object[] values )
		{
			for( int i=0; i<mObjectArray.Count; i++ ){
				GmObject obj = mObjectArray[i] as GmObject;
				if( Expression(obj, values) ){
					return obj;
				}
				GmObject ret = obj.FindObject(Expression, values);
				if( ret != null ){ return ret; }
			}
			return null;
		}

		public GmObject FindObject( string name )
		{
			return FindObject( name, -1 );
		}

		public T FindObject<T>( string name ) where T : class
		{
			T ret = FindObject( name, -1 ) as T;
			if( ret == null ){
				Debug.LogWarning( "FindObject Failure [" + name + "]" );
				return null;
			}
			return ret;
		}

		public T FindObject<T>( int no ) where T : class
		{
			T ret = FindObject( no, -1 ) as T;
			if( ret == null ){
				Debug.LogWarning( "FindObject Failure [" + name + "]" );
				return null;
			}
			return ret;
		}

		public GmObject FindObject( int no, int groupID )
		{
			for( int i=0; i<mObjectArray.Count; i++ ){
				GmObject obj = mObjectArray[i] as GmObject;
				if( obj.no == no ){
					if( groupID == -1 || obj.groupID == groupID ){
						return obj;
					}
				}
				GmObject ret = obj.FindObject(no, groupID);
				if( ret != null ){ return ret; }
			}
			return null;
		}
		
		public GmObject FindObject( int no )
		{
			return FindObject( no, -1 );
		}

		public void SetGroupIDChildAll( int groupID )
		{
			this.groupID = groupID;
			for( int i=0; i<mObjectArray.Count; i++ ){
				GmObject obj = mObjectArray[i] as GmObject;
				obj.SetGroupIDChildAll(groupID);
			}
		}

		public void ActionChildAll( int groupID, System.Action<GmObject> func )
		{
			// The callback reaches descendants only, not this node; recursion continues beneath
			// children whose group does not match.
			for( int i=0; i<mObjectArray.Count; i++ ){
				GmObject obj = mObjectArray[i] as GmObject;
				if( groupID == -1 || groupID == obj.groupID ){
					func( obj );
				}
				obj.ActionChildAll(groupID, func);
			}
		}

		public bool RemoveObject( GmObject _obj )
		{
			for( int i=0; i<mObjectArray.Count; i++ ){
				GmObject obj = mObjectArray[i] as GmObject;
				if( obj == _obj ){
					// Unlinks the child without releasing it; the child keeps its parent reference
					// and stays registered with the collector.
					mObjectArray.Remove(obj);
					return true;
				}
			}
			return false;
		}

		public void RemoveParent() {
			if( this.parent != null ){
				this.parent.RemoveObject(this);
			}
		}

		public void RemoveParentRelease() {
			if( this.parent != null ){
				this.parent.ReleaseObject(this);
			}
		}
	}
}
