/*
 * Displays one mail chosen by the calling scene and offers actions on it through onTapButton:
 * deleting, locking or unlocking, closing, or claiming a present. Each action other than closing
 * sends a request. OnWWWSuccess then refreshes user, deck, mail and friend data and returns to the
 * previous scene. The exception is card presents, which pass the card counts from before and after
 * the refresh to a gacha effect scene.
 */
using UnityEngine;
using User;
using WelteNix;

namespace GameScene
{
	public class SceneFriendReadMail : User.Scene
	{
		public const int WWWID_DELETE_MAIL				= 1;
		public const int WWWID_PROTECT_MAIL				= 2;
		public const int WWWID_READ_PRESENT_1234			= 3;
		public const int WWWID_READ_PRESENT_5				= 4;
		
		// next scene param
		private int m_mailSerial						= 0;
		private MsgType m_msgType						= MsgType.Unknown;
		private int m_itemType							= 0;
		private int m_isBookMark						= 0;
		public SceneFriendReadMail (string name, int groupID) : base (name, groupID) {}
		
		public override void OnInit ()
		{
			base.OnInit ();
			
			setVisiblePrevButton( true );
			
			// 次のシーンが渡したパラメータを取得
			m_mailSerial	 = 0;
			m_msgType		 = MsgType.Unknown;
			m_itemType		 = 0;

			// Slots 0 to 3 of nextParam hold the mail serial, message type, item type and bookmark
			// flag. Each is read only when its runtime type matches; otherwise the default stays.
			if ( nextParam[ 0 ] is int )
			{
				m_mailSerial = (int)nextParam[ 0 ];
			}
			if ( nextParam[ 1 ] is MsgType )
			{
				m_msgType		 = (MsgType)(int)nextParam[ 1 ];
			}
			if ( nextParam[ 2 ] is int )
			{
				m_itemType		 = (int)nextParam[ 2 ];
			}
			if ( nextParam[ 3 ] is int )
			{
				m_isBookMark	 = (int)nextParam[ 3 ];
			}

			// メール情報の取得
			int		fromUserID		= GameDocument.Doc.Mail_getSendUserID(	m_mailSerial );
			string	message			= GameDocument.Doc.Mail_getMessage(		m_mailSerial );
			string	fromUserName	= GameDocument.Doc.Mail_getSendUserName(m_mailSerial );

			GmObjEditText	message_text	= layout.FindObject( "message" ) as GmObjEditText;
			GmObjText		name_text		= layout.FindObject( "From" ) as GmObjText;
			
			
			if ( message_text != null )
			{
				message_text.SetText( message );
				message_text.touchEnable = false;
			}
			
			if ( name_text != null )
			{
				// The sender name is placed in front of whatever text the From label already
				// holds.
				name_text.SetText( fromUserName+name_text.GetText() );

				if ( fromUserID <= 0 )
				{
					// 運営からのメッセージはIDがない
					fromUserName = "運営からのおしらせ";
					name_text.SetText( fromUserName );
				}
			}
			
			// 大きさを求めてスクロールをワールドサイズに反映させる
			GmObjLayoutScroll	srcoll			= layout.FindObject( "MailRect" ) as GmObjLayoutScroll;
			if ( srcoll != null )
			{
				// Only message height beyond 300 extends the scroll range. A 450-high message adds
				// 150 to scrollMaxY, while a 200-high one adds nothing.
				float FreeSize = (message_text.sizeHeight - 300);
				if ( FreeSize <= 0 )
				{
					FreeSize = 0;
				}
				srcoll.scrollBarPosY = 100.0f;
				srcoll.scrollBarPosX = -50.0f;
				srcoll.scrollMaxY = srcoll.sizeHeight	+ FreeSize;

			}
			
			switch ( m_msgType )
			{
			case MsgType.FriendMail:
				break;
			case MsgType.Present:
				// For presents, the delete, OK and protect buttons are replaced by the later and
				// take buttons.
				GmObjSprite.SetVisible( layout , "delete" , false );
				GmObjSprite.SetVisible( layout , "ok" , false );
				GmObjSprite.SetVisible( layout , "protec" , false );
				GmObjSprite.SetVisible( layout , "later" , true );
				GmObjSprite.SetVisible( layout , "take" , true );
				break;
			}
		}
		
		
		public void onTapButton( GmObjUIButton touchobj )
		{
			// The button number selects the action. Delete and bookmark send request IDs 1 and 2,
			// so both lock and unlock finish as WWWID_PROTECT_MAIL.
			switch( touchobj.no )
			{
			case WWWID_DELETE_MAIL: // 削除
				Debug.LogWarning( "serial " + m_mailSerial + "を削除");
			
				wwwParamList.Add( m_mailSerial );
				WWWStart("WWW/Mail/WWW_MailDeleteFriend" , 1 , false);
				break;
			case WWWID_PROTECT_MAIL: // キャンセル
				prevSceneChange();
				break;
			case 3: // ブックマーク
				wwwParamList.Add( m_mailSerial );
				// A bookmark flag of 1 sends the unlock request; any other value sends the lock
				// request.
				switch ( m_isBookMark )
				{
				case 1:
					WWWStart("WWW/Mail/WWW_MailUnLockFriend" , 2 , false);
					break;
				default:
					WWWStart("WWW/Mail/WWW_MailLockFriend" , 2 , false);
					break;
				}
				break;
			case 4: // OK
				prevSceneChange();
				break;
			case 5: // もらう
				Debug.Log ( "present serial [" + m_mailSerial + "]");
				
				// Item types 1 to 4 share one request, type 5 uses the gacha request, and any
				// other type sends nothing.
				switch ( m_itemType )
				{
				case 1:
				case 2:
				case 3:
				case 4:
					wwwParamList.Add( m_mailSerial );
					WWWStart("WWW/Mail/WWW_ReadPresent" , WWWID_READ_PRESENT_1234 , false);
					break;
				case 5:
					wwwParamList.Add( m_mailSerial );
					WWWStart("WWW/Mail/WWW_ReadPresentGacha" , WWWID_READ_PRESENT_5 , false);
					break;
				}
				
				break;
			}
		}
		

		public override void OnWWWSuccess(int wwwNo)
		{
			base.OnWWWSuccess(wwwNo);
			

			// 処理成功した場合は最新情報を更新する

			int oldCardNum = GameDocument.Doc.getCardNum();
			
			GameDocument.Doc.UserData_Update();
			GameDocument.Doc.PlayerDeck_Update();
			GameDocument.Doc.Mail_Update();
			GameDocument.Doc.Friend_Update();
			
			int nextCardNum = GameDocument.Doc.getCardNum();
			
			switch( wwwNo )
			{
			case WWWID_DELETE_MAIL: // メール削除
			case WWWID_PROTECT_MAIL: // メール保護
			case WWWID_READ_PRESENT_1234: // カード以外のプレゼントを受け取る
				prevSceneChange();
				break;
			case WWWID_READ_PRESENT_5:// カード型のプレゼントを受け取る
				GameDocument.Doc.setCardNum( oldCardNum );
				GameDocument.Doc.setNextCardNum( nextCardNum );
				nextScene = "TEST_GACHA_EFFECT_2";
				TEST_GachaEffect_2.notifyGachaType( LGachaType.Present );
				break;
			}
		}
	}
}
