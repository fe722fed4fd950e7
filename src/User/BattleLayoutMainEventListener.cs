/*
 * Listener for a battle main layout. It logs on init and does nothing per frame. On release it
 * treats the object as a GmObjLayout and releases all of that layout's children.
 */
using GameScene;

namespace User
{
    public class BattleLayoutMainEventListener : WelteNix.GmObject.EventListener
    {

        public BattleLayoutMainEventListener()
        {

        }

        public void OnInit(WelteNix.GmObject thisObj) 
        {
            UnityEngine.Debug.Log("CenterMain Init");

        }

        public void OnUpdate(WelteNix.GmObject thisObj)
        {
        }

        public void OnRelease(WelteNix.GmObject thisObj)
        {
            WelteNix.GmObjLayout data = thisObj as WelteNix.GmObjLayout;
            data.ReleaseObjectAll();
        }

    }//class
}//namespace
