/*
 * Base for every battle menu screen: it holds the loaded layout and the menu name, and provides
 * empty init, update and finalize hooks. fi and fo are polled to slide the layout in or out. Each
 * returns true once all objects have stopped animating, or immediately when there is no layout.
 */
namespace BattleSystem
{
	public class MenuSceneBase
	{
		public MenuSceneBase()
		{
			layout = null;
			menuName = BattleMenuTask.MenuSceneName.None;
		}
		public WelteNix.GmObjLayout layout {
			get;
			set;
		}
		
		public BattleMenuTask.MenuSceneName menuName {
			get;
			set;
		}
		
		
		public virtual void init()
		{
		}
		public virtual void update()
		{
		}
		public virtual void finalize()
		{
		}
		
		/// <summary>
		/// The slide animation is started only while BattleMenuTask.isFirst is set; other polls
		/// only check whether it has stopped.
		/// </summary>
		public virtual bool fi()
		{
			if (layout == null) { return true; }
			if (BattleMenuTask.isFirst) {
				layout.SetAndPlayAnimObjAll(
						new WelteNix.GmObjAnimDefault.MoveListener(0.1f, 640f, 0, WelteNix.GmObjAnimDefault.MoveListener.MOVE_TYPE.IN), 1);
			}
			
			if(layout.IsStopAnimObjAll()) {
				return true;
			}
			
			return false;
		}
		public virtual bool fo()
		{
			if (layout == null) { return true; }
			if (BattleMenuTask.isFirst) {
				layout.SetAndPlayAnimObjAll(
						new WelteNix.GmObjAnimDefault.MoveListener(0.1f, 640f, 0, WelteNix.GmObjAnimDefault.MoveListener.MOVE_TYPE.OUT), 1);
			}
			
			if(layout.IsStopAnimObjAll()) {
				return true;
			}
			
			return false;
		}
		
		
	}


	/// <summary>
	/// Has no layout, so fi and fo return true immediately.
	/// </summary>
	public class MenuSceneNone : MenuSceneBase
	{
		public MenuSceneNone()
		{
		}
	}
}
