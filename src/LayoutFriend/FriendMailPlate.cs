/*
 * Draws one row of the mail list and reloads its content only when given a different mail serial.
 * Setting mailSerial only stores a pending value. OnUpdate compares it with the shown serial and,
 * on a change, reads the mail's sender, flags and type from GameDocument. It then picks a MailType
 * and plate frame and shows the buttons that type allows. A serial of 0 hides the plate. buildLyt
 * must run before setTouchButtonCallback and before any call that touches the layout, and finalize
 * detaches what buildLyt added to the parent.
 */
namespace LayoutFriend
{
	using System;
	using Common;
	using WelteNix;
	using UnityEngine;

	// メール一覧に表示されるプレート
	public class FriendMailPlate
	{
		// プレートの種類
		public enum MailType
		{
			Unknown = 0,
			OfficialSupportMail,
			OfficialSupportPresent,
			FriendMail,
			FriendPresent,
			FriendRequest,
		}

		/// <summary>
		/// Button roles reported to the callback, derived from the button number in OnTapButton.
		/// </summary>
		public enum TouchButtonID
		{
			Unknown = 0,
			Approval,
			Denial,
			Reception,
			Take,
			Read,
		}

		protected string m_FilePath_Plate;
		private int m_charaid;
		private int m_charaAttr;
		private int m_charaType;
		private int m_playerLv;
		private string m_playerName;
		private bool m_isSelect;
		private LayoutCardIcon m_charaIcon;
		private int m_plateType;

		/// <summary>
		/// Name position as loaded; OnUpdate offsets from these each time, so shifts never
		/// accumulate.
		/// </summary>
		private float m_homePosNameX;
		private float m_homePosNameY;

		private FriendMailPlate.MailType m_mailtype;
		private int m_itemType;
		private bool m_isRead;
		private bool m_isBoolMark;

		private GmObjSprite battletype;
		private GmObjUIButton btn_approval;
		private GmObjUIButton btn_denial;
		private GmObjUIButton btn_reception;
		private GmObjUIButton friend_read;
		private GmObjUIButton friend_take;
		private GmObjLayout m_lytParent;
		private GmObjText text_head;
		private GmObjText friend_name;
		private GmObjSprite friend_icon;
		private GmObjSprite friend_mark;
		private GmObjSprite friend_time;
		private GmObjSprite friend_line;
		private GmObjSprite Plate;
		private GmObjLayout m_lyt;
		private LayoutNumber m_numLv;

		/// <summary>
		/// Frame numbers written to the Plate sprite's texAnimNo.
		/// </summary>
		public const int PLATE_TYPE_FRIEND_MAIL = 0;
		public const int PLATE_TYPE_FRIEND_REQUEST = 1;
		public const int PLATE_TYPE_PRESENT = 2;

		private System.Action<TouchButtonID, FriendMailPlate> m_onTouchCallback;

		private int m_mailSerial;
		/// <summary>
		/// Pending serial; OnUpdate copies it into m_mailSerial when the two differ.
		/// </summary>
		private int m_mailSerialNew;

		public bool isSelect
		{
			get { return this.m_isSelect; }
		}

		public FriendMailPlate.MailType mailtype
		{
			get { return this.m_mailtype; }
		}

		public int ItemType
		{
			get { return this.m_itemType; }
		}

		public bool isRead
		{
			get { return m_isRead; }
		}

		public bool isBookMark
		{
			get { return m_isBoolMark; }
		}

		/// <summary>
		/// Reading returns the serial on display, which trails a write until the next OnUpdate.
		/// </summary>
		public int mailSerial
		{
			get { return this.m_mailSerial; }
			set { this.m_mailSerialNew = value; }
		}

		public MsgType msgType { get; set; }

		public int mailSendUserID { get; set; }

		public FriendMailPlate(GmObjLayout layout)
		{
			this.m_lytParent = layout;
			this.msgType = MsgType.Unknown;
			this.m_numLv = null;
		}

		// レイアウトの構築
		public void buildLyt()
		{
			// Without a parent nothing is built and the plate stays empty.
			if (this.m_lytParent == null)
			{
				return;
			}

			this.m_isSelect = false;
			// Cleared here, so setTouchButtonCallback has to come after buildLyt.
			this.m_onTouchCallback = null;

			this.m_FilePath_Plate = "Graphic/Prefab/friend/friend_plate";
			GmXMLLayout gmXMLLayout = new GmXMLLayout();
			this.m_lyt = (gmXMLLayout.LoadFile("Layout/Common/LayoutFriendMailPlate", this, 0) as GmObjLayout);
			this.m_charaIcon = new LayoutCardIcon(this.m_lyt);
			// m_charaid and m_charaAttr still hold their defaults here; OnUpdate sets the real
			// values.
			this.m_charaIcon.setCardID(this.m_charaid);
			this.m_charaIcon.setCardAttr(this.m_charaAttr);
			this.m_charaIcon.buildLyt();
			this.m_charaIcon.posX = 15f;
			this.m_charaIcon.posY = 15f;
			this.m_charaIcon.setPri(20);
			this.m_charaIcon.OnUpdate();
			// The parent's layer is copied to every child before attaching, so the plate draws on
			// the list's layer.
			this.m_lyt.SetLayerChildAll(this.m_lytParent.layer);
			this.m_lytParent.AddObject(this.m_lyt);
			this.battletype = (this.m_lyt.FindObject("battletype") as GmObjSprite);
			this.friend_name = (this.m_lyt.FindObject("friend_name") as GmObjText);
			this.btn_approval = (this.m_lyt.FindObject("btn_approval") as GmObjUIButton);
			this.btn_denial = (this.m_lyt.FindObject("btn_denial") as GmObjUIButton);
			this.btn_reception = (this.m_lyt.FindObject("btn_reception") as GmObjUIButton);
			this.friend_take = (this.m_lyt.FindObject("friend_take") as GmObjUIButton);
			this.text_head = (this.m_lyt.FindObject("text_head") as GmObjText);
			this.friend_icon = (this.m_lyt.FindObject("friend_icon") as GmObjSprite);
			this.friend_mark = (this.m_lyt.FindObject("friend_mark") as GmObjSprite);
			this.friend_time = (this.m_lyt.FindObject("friend_time") as GmObjSprite);
			this.friend_line = (this.m_lyt.FindObject("friend_line") as GmObjSprite);
			this.friend_read = (this.m_lyt.FindObject("friend_read") as GmObjUIButton);
			this.Plate = (this.m_lyt.FindObject("Plate") as GmObjSprite);

			this.m_homePosNameX = this.friend_name.posX;
			this.m_homePosNameY = this.friend_name.posY;

			// Level number placed at 520, 35 in black; OnUpdate shows it only for friend requests.
			this.m_numLv = new LayoutNumber();
			this.m_numLv.type = LayoutNumberBase.NumberType.font_num_002;
			this.m_numLv.buildLyt(this.m_lyt, 3);
			this.m_numLv.setValue(m_playerLv);
			this.m_numLv.setPos(520f, 35f);
			this.m_numLv.setcolor(0f, 0f, 0f);
			this.m_numLv.OnUpdate();

			MyDebug.UNUSED_VARIABLE(this.m_charaType);
			MyDebug.UNUSED_VARIABLE(this.m_playerLv);
			MyDebug.UNUSED_VARIABLE(this.m_playerName);
			MyDebug.UNUSED_VARIABLE(this.m_charaIcon);
			MyDebug.UNUSED_VARIABLE(this.m_charaAttr);
			this.m_mailtype = FriendMailPlate.MailType.Unknown;
		}

		public void setTouchButtonCallback(System.Action<TouchButtonID, FriendMailPlate> callback)
		{
			this.m_onTouchCallback = callback;
		}

		public void OnTapButton(GmObjUIButton touchObj)
		{
			// Numbers other than 1 to 5 still reach the callback, as Unknown.
			TouchButtonID buttonID = FriendMailPlate.TouchButtonID.Unknown;
			switch (touchObj.no)
			{
			case 1:
				buttonID = FriendMailPlate.TouchButtonID.Approval;
				break;
			case 2:
				buttonID = FriendMailPlate.TouchButtonID.Denial;
				break;
			case 3:
				buttonID = FriendMailPlate.TouchButtonID.Reception;
				break;
			case 4:
				buttonID = FriendMailPlate.TouchButtonID.Take;
				break;
			case 5:
				buttonID = FriendMailPlate.TouchButtonID.Read;
				break;
			}

			if (this.m_onTouchCallback != null)
			{
				this.m_onTouchCallback(buttonID, this);
			}
		}

		public void setPos(float x, float y)
		{
			if (this.m_lyt == null)
			{
				return;
			}
			this.m_lyt.posX = x;
			this.m_lyt.posY = y;
		}

		public void setLayer(GmObjDraw.LAYER layer)
		{
			if (this.m_lyt == null)
			{
				return;
			}
			this.m_lyt.SetLayerChildAll(layer);
		}

		////////////// Touch Event ////////////// 
		public void OnTapPlate(GmObjButton touchObj)
		{
			Debug.Log("Select!!");
			// Only sets the flag exposed through isSelect.
			this.m_isSelect = true;
		}

		/// <summary>
		/// Puts at most the first 16 characters of the mail head into text_head, skipping CR and
		/// LF. Skipped characters still use up positions, so "ab\r\ncd" gives "abcd", but a line
		/// break near the end shortens the text.
		/// </summary>
		private void _updateHeadText()
		{
			string str = GameDocument.Doc.Mail_getHead(this.m_mailSerial);
			string msg = string.Empty;
			for (int i = 0; i < 16; i++)
			{
				if (i < str.Length)
				{
					if (str[i] == '\r')
					{
						continue;
					}
					else if (str[i] == '\n')
					{
						continue;
					}
					else
					{
						msg += str[i];
					}
				}
			}
			this.text_head.SetText(msg);
		}

		// 更新
		public void OnUpdate()
		{
			// Both serials start at 0, so nothing reloads until a non-zero serial is assigned.
			if (this.m_mailSerial != this.m_mailSerialNew)
			{
				this.m_mailSerial = this.m_mailSerialNew;
				// Cleared first because the friend-request case shows no head text and the other
				// cases refill it.
				this.text_head.SetText(string.Empty);
				this.msgType = GameDocument.Doc.Mail_getMsgType(this.m_mailSerial);
				this.m_charaid = GameDocument.Doc.Mail_getSendUserCardID(this.m_mailSerial);
				this.m_charaAttr = GameDocument.Doc.Mail_getSendUserCardAttr(this.m_mailSerial);
				this.m_charaType = 0;
				this.m_playerLv = GameDocument.Doc.Mail_getSendUserLevel(this.m_mailSerial);
				this.m_playerName = GameDocument.Doc.Mail_getSendUserName(this.m_mailSerial);
				this.m_isRead = GameDocument.Doc.Mail_isRead(this.m_mailSerial);
				this.m_isBoolMark = GameDocument.Doc.Mail_isBookMark(this.m_mailSerial);
				this.mailSendUserID = GameDocument.Doc.Mail_getSendUserID(this.m_mailSerial);

				// Local copies, so the 45-unit left shift below applies to the loaded position
				// each time.
				float homePosNameX = this.m_homePosNameX;
				float homePosNameY = this.m_homePosNameY;
				this.m_itemType = 0;
				this.m_mailtype = FriendMailPlate.MailType.Unknown;
				this.m_plateType = PLATE_TYPE_FRIEND_MAIL;

				switch (msgType)
				{
				// Official notices use card ID -2 and a fixed sender name instead of the sender's
				// data.
				case MsgType.Notice:
					this.m_charaid = -2;
					this.m_charaAttr = 0;
					this.m_playerName = "運営からのお知らせ";
					this._updateHeadText();
					this.m_plateType = PLATE_TYPE_FRIEND_MAIL;
					this.m_mailtype = FriendMailPlate.MailType.OfficialSupportMail;
					break;
				case MsgType.FriendMail:
					this._updateHeadText();
					this.m_plateType = PLATE_TYPE_FRIEND_MAIL;
					this.m_mailtype = FriendMailPlate.MailType.FriendMail;
					break;
				case MsgType.FriendRequest:
					this.m_plateType = PLATE_TYPE_FRIEND_REQUEST;
					this.m_mailtype = FriendMailPlate.MailType.FriendRequest;
					break;
				case MsgType.Present:
					this.m_itemType = GameDocument.Doc.Mail_getItemType(this.m_mailSerial);
					// Item types 1 to 4 count as official presents and 5 as a friend present; any
					// other value keeps MailType Unknown and the mail plate frame.
					switch (this.m_itemType)
					{
					case 1:
					case 2:
					case 3:
					case 4:
						this.m_charaid = -2;
						this.m_charaAttr = 0;
						this.m_playerName = "運営からのお知らせ";
						this.m_plateType = PLATE_TYPE_FRIEND_MAIL;
						this.m_mailtype = FriendMailPlate.MailType.OfficialSupportPresent;
						break;
					case 5:
						this.m_plateType = PLATE_TYPE_PRESENT;
						this.m_mailtype = FriendMailPlate.MailType.FriendPresent;
						break;
					}
					this._updateHeadText();
					break;
				}

				// Hidden for every type first; the branches for read mail turn it back on.
				this.friend_read.visible = false;
				switch (this.msgType)
				{
				case MsgType.Notice:
					this.btn_approval.visible = false;
					this.btn_denial.visible = false;
					this.battletype.visible = false;
					this.friend_take.visible = false;
					this.battletype.texAnimNo = GameDocument.Doc.Mail_getSendUserCardAttr(this.m_mailSerial);
					this.friend_icon.visible = false;
					this.friend_mark.visible = false;
					this.friend_time.visible = false;
					this.friend_line.visible = false;
					this.m_numLv.visible = false;
					this.btn_reception.visible = true;
					// A read mail swaps the reception button for the read button.
					if (this.m_isRead == true)
					{
						this.btn_reception.visible = false;
						this.friend_read.visible = true;
					}
					// Without the icon and level shown, the name moves 45 units left.
					homePosNameX -= 45f;
					break;
				case MsgType.FriendRequest:
					this.btn_approval.visible = true;
					this.btn_denial.visible = true;
					this.btn_reception.visible = false;
					this.friend_take.visible = false;
					this.battletype.visible = true;
					this.battletype.texAnimNo = GameDocument.Doc.Mail_getSendUserCardAttr(this.m_mailSerial);
					this.friend_icon.visible = true;
					this.friend_mark.visible = true;
					this.friend_time.visible = true;
					this.friend_line.visible = true;
					this.m_numLv.visible = true;
					this.m_numLv.setValue(m_playerLv);
					this.text_head.SetText(string.Empty);
					break;
				case MsgType.FriendMail:
					this.btn_approval.visible = false;
					this.btn_denial.visible = false;
					this.friend_take.visible = false;
					this.m_numLv.visible = false;
					this.battletype.visible = true;
					this.battletype.texAnimNo = GameDocument.Doc.Mail_getSendUserCardAttr(this.m_mailSerial);
					this.friend_icon.visible = false;
					this.friend_mark.visible = false;
					this.friend_time.visible = false;
					this.friend_line.visible = false;
					this.btn_reception.visible = true;
					if (this.m_isRead == true)
					{
						this.btn_reception.visible = false;
						this.friend_read.visible = true;
					}
					break;
				case MsgType.Present:
					this.btn_reception.visible = false;
					this.btn_approval.visible = false;
					this.btn_denial.visible = false;
					this.battletype.visible = true;
					this.friend_take.visible = true;
					this.m_numLv.visible = false;
					this.battletype.texAnimNo = GameDocument.Doc.Mail_getSendUserCardAttr(this.m_mailSerial);
					switch (this.m_itemType)
					{
					case 1:
					case 2:
					case 3:
					case 4:
						// Official presents look like notices: the name shifts left, and a
						// reception or read button replaces the take button.
						homePosNameX -= 45f;
						this.friend_take.visible = false;
						this.btn_reception.visible = true;
						if (this.m_isRead == true)
						{
							this.btn_reception.visible = false;
							this.friend_read.visible = true;
						}
						break;
					case 5:
						break;
					default:
						break;
					}
					this.friend_icon.visible = false;
					this.friend_mark.visible = false;
					this.friend_time.visible = false;
					this.friend_line.visible = false;
					break;
				}

				this.friend_name.posX = homePosNameX;
				this.friend_name.posY = homePosNameY;
				this.friend_name.SetText(this.m_playerName);
				this.m_charaIcon.setCardID(this.m_charaid);
				this.m_charaIcon.setCardAttr(this.m_charaAttr);
				// Frame 0, 1 or 2, by plate type.
				this.Plate.texAnimNo = this.m_plateType;
			}

			// Runs every frame, so visibility follows the current serial even when nothing
			// reloaded.
			this.m_lyt.visible = true;
			if (this.m_mailSerial == 0)
			{
				this.m_lyt.visible = false;
			}
			this.m_charaIcon.OnUpdate();
			if (this.m_numLv != null)
			{
				this.m_numLv.OnUpdate();
			}
		}

		/// <summary>
		/// Does nothing if the parent or layout is missing; otherwise finishes the icon and
		/// releases the layout from the parent.
		/// </summary>
		public void finalize()
		{
			if (this.m_lytParent == null)
			{
				return;
			}
			if (this.m_lyt == null)
			{
				return;
			}
			this.m_charaIcon.Finish();
			this.m_lytParent.ReleaseObject(this.m_lyt);
		}
	}
}
