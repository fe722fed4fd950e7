/*
 * Listener for a battle lower-menu layout whose init, update and release callbacks are all empty,
 * so attaching it adds no behaviour.
 */
using GameScene;
using UnityEngine;

namespace User
{
    public class BattleLayoutLowerMenuEventListener : WelteNix.GmObject.EventListener
    {

        public BattleLayoutLowerMenuEventListener()
        {
        }

        public void OnInit(WelteNix.GmObject thisObj) 
        {
        }

        public void OnUpdate(WelteNix.GmObject thisObj)
        {
        }

        public void OnRelease(WelteNix.GmObject thisObj)
        {
        }
    }
}
