using System.Linq;
using Common;
using GameScene;
using WelteNix;
using Xunit;

public class DeckCardBoxTests
{
	// OnUpdate reaches _onSelectCard only through the grid, which needs layouts and icon prefabs
	// that Resources does not hold; these subclasses pass a tapped icon straight to it.
	class SaleBox : DeckCardBoxSale
	{
		public void Tap(int serial) { _onSelectCard(Icon(serial)); }
	}

	class MaterialBox : DeckCardBoxSynchroMaterialMultiSelect
	{
		public void Tap(int serial) { _onSelectCard(Icon(serial)); }
	}

	// An icon as LayoutDeckCardBox.OnUpdate fills it for a grid cell, without its prefab.
	static LayoutCardIcon Icon(int serial)
	{
		LayoutCardIcon icon = new LayoutCardIcon(null);
		icon.setCardID(GameDocument.Doc.MyCard_getCardID(serial));
		icon.setCardSerial(serial);
		return icon;
	}

	/// <summary>
	/// Owned cards 1 to 12 of card 100, card 12 a favourite, all six decks empty.
	/// </summary>
	static void OwnCards()
	{
		GameEnvironment.Reset();
		GameDocument doc = GameDocument.Doc;
		doc.SaleCard_allClear();
		doc.Synchro_reset();

		GmMain.GetMasterDatabase().InsertOrReplace("mst_card", new[] { "CardID", "CardName", "Rarity", "AttrLeader", "Cost", "MaxLevel" }, new object[] { 100, "Card", 3, 1, 5, 30 });
		for(int serial = 1; serial <= 12; serial++)
		{
			GmMain.GetUserDatabase().InsertOrReplace("user_card", new[] { "CardSerial", "CardID", "Lv", "Bookmark" }, new object[] { serial, 100, 1, serial == 12 ? 1 : 0 });
		}
		for(int deck = 0; deck < 6; deck++)
		{
			GmMain.GetUserDatabase().InsertOrReplace("user_deck", new[] { "DeckNum", "UserID", "Card1Num", "Card2Num", "Card3Num", "Card4Num", "Card5Num" }, new object[] { deck, 1, 0, 0, 0, 0, 0 });
		}
		doc.PlayerDeck_Update();
		Assert.Equal(12, doc.MyCard_getCount());
		Assert.True(doc.MyCard_isFav(12));
	}

	[Fact]
	public void SaleBoxChecksUpToTenCardsRefusesFavouritesAndUnchecksOnASecondTap()
	{
		OwnCards();
		GameDocument doc = GameDocument.Doc;
		SaleBox box = new SaleBox();

		box.Tap(12);
		Assert.Equal(0, doc.SaleCard_getCheckCount());

		for(int serial = 1; serial <= 10; serial++)
		{
			box.Tap(serial);
		}
		Assert.Equal(10, doc.SaleCard_getCheckCount());
		Assert.Equal(10, doc.SaleCard_getCardSerial(9));

		int index;
		box.Tap(11);
		Assert.Equal(10, doc.SaleCard_getCheckCount());
		Assert.False(doc.SaleCard_isExist(11, out index));

		// A checked card is unchecked even with the box full.
		box.Tap(5);
		Assert.Equal(9, doc.SaleCard_getCheckCount());
		Assert.False(doc.SaleCard_isExist(5, out index));

		// With room again the favourite is still refused, another card is taken.
		box.Tap(12);
		Assert.False(doc.SaleCard_isExist(12, out index));
		box.Tap(11);
		Assert.Equal(10, doc.SaleCard_getCheckCount());
		Assert.True(doc.SaleCard_isExist(11, out index));
	}

	[Fact]
	public void MaterialMultiSelectTogglesUpToFiveMaterialsButNeitherFavouritesNorTheBaseCard()
	{
		OwnCards();
		GameDocument doc = GameDocument.Doc;
		doc.Synchro_setBaseCard_serial(1);
		MaterialBox box = new MaterialBox();

		box.Tap(12);
		box.Tap(1);
		Assert.Equal(0, doc.Synchro_getSelectMaterialCount());
		Assert.Equal(1, doc.Synchro_getBaseCard_serial());

		for(int serial = 2; serial <= 7; serial++)
		{
			box.Tap(serial);
		}
		Assert.Equal(5, doc.Synchro_getSelectMaterialCount());
		Assert.Equal(6, doc.Synchro_getCard_serial(4));
		Assert.False(doc.Synchro_isSelect(7));

		// A second tap takes a material out; the next one fills the freed slot.
		box.Tap(3);
		Assert.Equal(4, doc.Synchro_getSelectMaterialCount());
		Assert.Equal(0, doc.Synchro_getCard_serial(1));
		box.Tap(7);
		Assert.Equal(7, doc.Synchro_getCard_serial(1));
		Assert.Equal(5, doc.Synchro_getSelectMaterialCount());
	}

	[Fact]
	public void AutoEditPutsTheOtherCardBesideTheLeader()
	{
		GameEnvironment.Reset();
		GmDefine.USER_ID = 7;
		GmMain.GetUserDatabase().InsertOrReplace("user_data", new[] { "UserID", "Cost" }, new object[] { 7, 50 });
		GmMain.GetUserDatabase().InsertOrReplace("user_master", new[] { "UserID" }, new object[] { 7 });
		// A fire leader (serial 1) and one weaker water card (serial 2), both of cost 5.
		for(int serial = 1; serial <= 2; serial++)
		{
			GmMain.GetMasterDatabase().InsertOrReplace("mst_card", new[] { "CardID", "CardName", "AttrLeader", "Cost", "MaxLevel", "Attackpoint", "MaxAttackpoint" }, new object[] { 100 + serial, "Card", serial, 5, 30, 600 - serial * 100, 600 - serial * 100 });
			GmMain.GetUserDatabase().InsertOrReplace("user_card", new[] { "CardSerial", "CardID", "Lv" }, new object[] { serial, 100 + serial, 1 });
		}
		for(int deck = 0; deck < 6; deck++)
		{
			GmMain.GetUserDatabase().InsertOrReplace("user_deck", new[] { "DeckNum", "UserID", "Card1Num", "Card2Num", "Card3Num", "Card4Num", "Card5Num" }, new object[] { deck, 7, deck == 0 ? 1 : 0, 0, 0, 0, 0 });
		}
		GameDocument doc = GameDocument.Doc;
		doc.UserData_Update();
		doc.PlayerDeck_Update();

		doc.PlayerDeck_AutoEdit(0);

		Assert.Equal(1, doc.PlayerDeck_getCardID_serial(0, 0));
		Assert.Contains(2, new[] { 1, 2, 3, 4 }.Select(slot => doc.PlayerDeck_getCardID_serial(0, slot)));
	}
}
