/*
 * A friend card list that, when a card is touched, sets the next scene to SCENE_FRIEND_MAKE_MAIL
 * with that card's user id and MsgType.FriendMail.
 */
using WelteNix;
using User;

namespace GameScene
{
   
    /** フレンド申請 */
    public class SceneFriendSendMails : FriendListBase
    {
        
        public SceneFriendSendMails(string name, int groupID)
		: base(name, groupID) {}

		protected override void OnTouchCard(LayoutFriend.LayoutFriendPlate plate)
		{
		    nextScene	= "SCENE_FRIEND_MAKE_MAIL";
		    nextParam[0]	= plate.userID;
		    nextParam[1]	= MsgType.FriendMail;
		}
    }
}
