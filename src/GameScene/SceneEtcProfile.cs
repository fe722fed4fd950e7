/*
 * Builds a card-collection grid with one icon per master card, laid out five per row. Cards absent
 * from the user's collection are shown with id and attribute 0. Collected cards the user no longer
 * holds are drawn at half opacity.
 */
using WelteNix;
using UnityEngine;
using Ionic.Zlib;

namespace GameScene {
	public class SceneEtcProfile : SceneEtcBase {


	User.SQLiteModule.UserDB.user_card_collection_data[] 	collection;
	User.SQLiteModule.MstDB.mst_card_data[] 		mastercard;
	User.SQLiteModule.UserDB.user_card_data[] 	mycard;
	
		System.Collections.Generic.List<Common.LayoutCardIcon> m_iconlist;
		
		public SceneEtcProfile( string name, int groupID ) : base(name,groupID) {
			MyDebug.UNUSED_VARIABLE(mycard);
		}
		
		//cardidが引数のカード情報を持っていたらtrueを返す
		bool Collection_isExistcardID(int cardid)
		{
			// Linear scan of the collection for a matching CardID.
			for (int i = 0; i < collection.Length; i++)
			{
				if (collection[i].CardID == cardid)
				{
					return true;
				}
			}
			return false;
		}
		
		public override void OnInit() {
			base.OnInit();
			GmObjLayoutScroll scroll_1 = layout.FindObject("Scroll") as GmObjLayoutScroll; 	//スクロールオブジェクト
			m_iconlist = new System.Collections.Generic.List<Common.LayoutCardIcon>();
			collection = User.SQLiteModule.UserDB.user_card_collection_table.Instance().GetDataAll();
			mastercard = User.SQLiteModule.MstDB.mst_card_table.Instance().GetDataAll();
			mycard = User.SQLiteModule.UserDB.user_card_table.Instance().GetDataAll();

			// Without collection data, no icons are built and the scroll size is left unchanged.
			if (collection != null)
			{
				for (int i = 0; i < mastercard.Length; i++)
				{
					Common.LayoutCardIcon cardicon = new Common.LayoutCardIcon(scroll_1);
					int cardid = mastercard[i].CardID;
					int cardattr = mastercard[i].AttrLeader;
					
					if (!Collection_isExistcardID(mastercard[i].CardID))
					{
						// An uncollected card is shown as id 0 and attribute 0 instead of its real
						// values.
						cardid = 0;
						cardattr = 0;
					}
					
					cardicon.setCardID(cardid);
					cardicon.setCardAttr(cardattr);
					cardicon.buildLyt();
					cardicon.setTouchEnable(false);
					// A card id above 0 means the card was collected; it is dimmed when the user
					// does not currently hold it.
					if (cardid > 0 && !GameDocument.Doc.MyCard_isExistCardID(cardid))
					{
						cardicon.setAlpha(0.5f);
					}
					// Example: i = 7 lands in column 2, row 1, giving x = 67 + 212 = 279 and y =
					// 45 + 140 = 185.
					cardicon.posX = 67 + (i % 5) * 106;
					cardicon.posY = 45 + (i / 5) * 140;
					m_iconlist.Add(cardicon);
				}
				// Rows are rounded up. Example: 12 cards give 3 rows, so the height is 540.
				int row_num = mastercard.Length / 5;
				if ((mastercard.Length % 5) != 0)
				{
					row_num = row_num + 1;
				}
				scroll_1.sizeOrgHeight = row_num * 180;

				scroll_1.scrollMaxY = scroll_1.sizeOrgHeight;
			}
		}

	}
}
