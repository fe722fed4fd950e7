/*
 * Holds one shared game state object: user counters, sound flags, card, deck, mail and shop lists,
 * and the per-battle BattleData, reached through the static Doc property. setup installs a
 * GameDocument_sv as the shared instance. If Doc is read while none is set, it builds a
 * GameDocument_localtest and logs a warning. The protected constructor counts instances in a
 * static field; from the second instance on it logs an error and returns before initializing
 * anything. Most methods are BatData_ wrappers that read or write m_batData; the per-card ones
 * check the index against deckcard and return a default instead of throwing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class GameDocument
{
	public const int CARD_NUM = 999;
	public const int MAX_SALE_CARD = 10;
	/// <summary>
	/// Sets the length of m_synchro_cards_serial in the constructor.
	/// </summary>
	public const int MAX_SYNCHRO = 5;

	// 生成回数
	static int construct_count;

	/// <summary>
	/// Static table shared by every instance and publicly writable. No method below reads it, so
	/// what an index selects is fixed only by the code that uses it.
	/// </summary>
	public static int[] _userLevelList = new int[] {0, 16, 36, 64, 100, 	 
		144, 196, 256, 324, 400, 	 
		484, 576, 676, 784, 900,	 
		1024, 1156, 1296, 1444, 1600,
		1764, 1936, 2116, 2304, 2500,	 
		2704, 2916, 3136, 3364, 3600,	 
		3844, 4096, 4356, 4624, 4900,	 
		5184, 5476, 5776, 6084, 6400,
		6724, 7056, 7396, 7744, 8100,
		8464, 8836, 9216, 9604, 10000,
		10404, 10816, 11236, 11664, 12100,
		12544, 12996, 13456, 13924, 14400,
		14884, 15376, 15876, 16384, 16900,
		17424, 17956, 18496, 19044, 19600,
		20164, 20736, 21316, 21904, 22500,
		23104, 23716, 24336, 24964, 25600,
		26244, 26896, 27556, 28224, 28900,
		29584, 30276, 30976, 31684, 32400,
		33124, 33856, 34596, 35344, 36100,
		36864, 37636, 38416, 39204, 40000,
		40676, 41355, 42038, 42723, 43410,
		44101, 44794, 45489, 46187, 46887,
		47589, 48294, 49001, 49709, 50420,
		51132, 51847, 52563, 53280, 53999,
		54720, 55442, 56166, 56891, 57617,
		58344, 59072, 59801, 60531, 61262,
		61994, 62726, 63459, 64192, 64926,
		65660, 66395, 67130, 67865, 68599,
		69334, 70069, 70804, 71539, 72273,
		73007, 73740, 74473, 75205, 75937,
		76668, 77398, 78127, 78855, 79582,
		80308, 81033, 81757, 82479, 83199,
		83919, 84636, 85352, 86067, 86779,
		87490, 88198, 88905, 89610, 90312,
		91012, 91710, 92405, 93098, 93789,
		94476, 95161, 95844, 96523, 97199,
		97873, 98543, 99211, 99875, 100535,
		101193, 101847, 102497, 103144, 103787,
		104426, 105062, 105694, 106321, 106945,
		107564, 108180, 108791, 109397, 109999,
		110597, 111190, 111779, 112363, 112942,
		113516, 114085, 114649, 115208, 115762,
		116311, 116854, 117392, 117924, 118451,
		118972, 119488, 119998, 120502, 120999,
		121491, 121977, 122457, 122931, 123398,
		123859, 124313, 124761, 125202, 125637,
		126065, 126486, 126900, 127307, 127707,
		128100, 128486, 128865, 129236, 129599,
		129956, 130304, 130645, 130979, 131304,
		131622, 131931, 132233, 132527,
		143731, 144593, 145456, 146320, 147184, 
		148048, 148913, 149779, 150645, 151511, 
		152378, 153245, 154113, 154981, 155849, 
		156718, 157587, 158457, 159327, 160197, 
		161068, 161938, 162809, 163681, 164552, 
		165424, 166296, 167168, 168041, 168913, 
		169786, 170659, 171532, 172405, 173279, 
		174152, 175026, 175899, 176773, 177647, 
		178520, 179394, 180268, 181142, 182016, 
		182889, 183763, 184637, 185511, 186384, 
		187258, 188131, 189004, 189878, 190751, 
		191624, 192497, 193369, 194242, 195114, 
		195986, 196858, 197730, 198602, 199473, 
		200344, 201215, 202085, 202956, 203826, 
		204695, 205565, 206434, 207303, 208171, 
		209039, 209907, 210774, 211641, 212508, 
		213374, 214240, 215105, 215970, 216835, 
		217699, 218562, 219425, 220288, 221150, 
		222012, 222873, 223734, 224594, 225454, 
		226313, 227172, 228030, 228887, 229744, 
		230601, 231322, 232409, 233498, 234588, 
		235679, 236772, 237866, 238961, 240057, 
		241155, 242254, 243355, 244456, 245559, 
		246663, 247769, 248875, 249983, 251092, 
		252203, 253314, 254427, 255541, 256656, 
		257772, 258890, 260009, 261128, 262249, 
		263371, 264495, 265619, 266744, 267871, 
		268999, 270128, 271258, 272389, 273521, 
		274654, 275788, 276923, 278060, 279197, 
		280335, 281475, 282615, 283757, 284899, 
		286043, 292228, 294275, 296332, 298400, 
		300479, 302569, 304669, 306780, 308903, 
		311036, 313180, 315335, 317502, 319679, 
		321868, 324068, 326279, 328501, 330735, 
		332980, 335237, 337505, 339785, 342076, 
		344379, 346693, 349019, 351357, 353707, 
		356069, 358442, 360828, 363225, 365635, 
		368056, 370490, 372936, 375394, 377864, 
		380347, 382842, 385349, 387869, 390401, 
		392946, 395504, 398074, 400657, 403252, 
		405860, 408482, 411116, 413763, 416423, 
		419096, 421782, 424481, 427193, 429919, 
		432658, 435410, 438176, 440955, 443747, 
		446553, 449373, 452206, 455053, 457914, 
		460789, 463677, 466579, 469496, 472426, 
		475370, 478329, 481301, 484288, 487289, 
		490304, 493334, 496378, 499437, 502510, 
		505598, 508701, 511818, 514950, 518096, 
		521258, 524435, 527626, 530833, 534054, 
		537291, 540543, 543810, 547093, 550391, 
		553704, 557033, 560378, 563738, 567113, 
		570505, 573912, 577335, 580774, 584229, 
		587700, 591187, 594690, 598209, 601745, 
		605296, 608865, 612449, 616051, 619668, 
		623303, 626954, 630621, 634306, 638007, 
		641726, 645461, 649214, 652983, 656770, 
		660574, 664395, 668234, 672090, 675963, 
		679854, 683763, 687689, 691633, 695595, 
		699575, 703573, 707589, 711622, 715674, 
		719745, 723833, 727940, 732065, 736209, 
		740371, 744552, 748751, 752970, 757207, 
		761463, 765738, 770031, 774344, 778677, 
		783028, 787399, 791789, 796198, 800627, 
		805076, 809544, 814032, 818540, 823067, 
		827615, 832182, 836770, 841377, 846005, 
		850654, 855322, 860011, 864721, 869451, 
		874202, 878973, 883766, 888579, 893413, 
		898268, 903145, 908042, 912961, 917901, 
		922862, 927845, 932850, 937876, 942924, 
		947994, 953085, 958199, 963334, 968492, 
		973672, 978874, 984099, 989345, 994615, 
		999907, 1005221, 1010559, 1015919, 1021302, 
		1026708, 1032137, 1037590, 1043065, 1048564, 
		1054086, 1059632, 1065202, 1070794, 1076411, 
		1082052, 1087716, 1093404, 1099117, 1104853, 
		1110614,  1116399, 1122209, 1128043, 1133902, 
		1139785, 1145693, 1151626, 1157584, 1163567, 
		1169575, 1175608, 1181666, 1187750, 1193859, 
		1199994, 1206154, 1212340, 1218552, 1224790, 
		1231054, 1237344, 1243660, 1250002, 1256371, 
		1262766, 1269188, 1275636, 1282112, 1288613, 
		1295142, 1301698, 1308281, 1314891, 1321529, 
		1328194, 1334886, 1341606, 1348353, 1355129, 
		1361932, 1368763, 1375622, 1382510, 1389425, 
		1396369, 1403342, 1410343, 1417373, 1424431, 
		1431518, 1438634, 1445780, 1452954, 1460158, 
		1467391, 1474653, 1481945, 1489267, 1496618, 
		1504000, 1511411, 1518852, 1526324, 1533825, 
		1541357, 1548920, 1556513, 1564137, 1571792, 
		1579477, 1587194, 1594942, 1602721, 1610531, 
		1618372, 1626246, 1634151, 1642087, 1650056, 
		1658056, 1666089, 1674154, 1682251, 1690380, 
		1698542, 1706737, 1714964, 1723224, 1731518, 
		1739844, 1748204, 1756596, 1765023, 1773482, 
		1781976, 1790503, 1799064, 1807659, 1816289, 
		1824952, 1833650, 1842382, 1851149, 1859951,
		2131600, 2094695, 2058421, 2022768, 1987725, 
		1953282, 1919429, 1905401, 1891470, 1877633, 
		1863891, 1850243, 1836688, 1823225, 1809855, 
		1796576, 1783388, 1770291, 1757284, 1744365, 
		1731536, 1718795,1706142, 1693576, 1681096, 
		1668702, 1656395, 1644172, 1632033, 1619979, 
		1608008, 1596120, 1584314, 1572590, 1560948, 
		1549387, 1537906, 1526504, 1515183, 1503940, 
		1492775, 1493662, 1494544, 1495421, 1496294, 
		1497163, 1498027, 1498886, 1499742, 1500592, 
		1501438, 1502280, 1503117, 1503950, 1504779, 
		1505603, 1506422, 1507237, 1508048, 1508854, 
		1509656, 1510453, 1511246, 1512035, 1512819, 
		1513599, 1514374, 1515145, 1515912, 1516674, 
		1517432, 1518185, 1518934, 1519679, 1520419, 
		1521156, 1521887, 1522615, 1523338, 1524057, 
		1524771, 1525481, 1526187, 1526888, 1527586, 
		1528278, 1528967, 1529651, 1530331, 1531007, 
		1531679, 1532346, 1533009, 1533668, 1534322, 
		1534972, 1535618, 1536260, 1536898, 1537531, 
		1538160, 1538785, 1539406, 1540022, 1540635, 
		1541243, 1541847, 1542446, 1543042, 1543633, 
		1544221, 1544804, 1545383, 1545958, 1546528, 
		1547095, 1547657, 1548216, 1548770, 1549320, 
		1549866, 1550408, 1550945, 1551479, 1552009, 
		1552534, 1553056, 1553573, 1554086, 1554596, 
		1555101, 1555602, 1556099, 1556592, 1557081, 
		1557566, 1558047, 1558524, 1558998, 1559467, 
		1559932, 1560393, 1560850, 1561303, 1561752, 
		1562197, 1562638, 1563076, 1563509, 1563939, 
		1564364, 1564786, 1565203, 1565617, 1566027, 
		1566433, 1566835, 1567233, 1567627, 1568017, 
		1568404, 1568786, 1569165, 1569540, 1569911, 
		1570278, 1570642, 1571001, 1571357, 1571709, 
		1572057, 1575710, 1579368, 1583030, 1586696, 
		1590368, 1594044, 1597724, 1601410, 1605099, 
		1608794, 1612493, 1616196, 1619904, 1623617, 
		1627335, 1631057, 1634783, 1638515, 1642251, 
		1645991, 1649736, 1653486, 1657240, 1660999, 
		1664763, 1668531, 1672304, 1676082, 1679864, 
		1683651, 1687442, 1691238, 1695039, 1698844, 
		1702654, 1706469, 1710288, 1714112, 1717941, 
		1721774, 1725612, 1729454, 1733301, 1737153, 
		1741010, 1744871, 1748736, 1752607, 1756482, 
		1760362, 1764246, 1768135, 1772029, 1775927, 
		1779830, 1783738,1787650, 1791567, 1795489, 
		1799415, 1803346, 1807282, 1811222, 1815168, 
		1819117, 1823072, 1827031, 1830995, 1834963, 
		1838936, 1842914, 1846897, 1850884, 1854876, 
		1858872, 1862874, 1866880, 1870890, 1874906, 
		1878926, 1882951, 1886980, 1891014, 1895053, 
		1899097, 1903145, 1907198, 1911256, 1915318, 
		1919385, 1923457, 1927534, 1931615, 1935701, 
		1939792, 1943887, 1947987, 1952092, 1956202 };

	// シングルトン ゲームドキュメント
	static GameDocument gDoc;
	/// <summary>
	/// Builds the shared instance lazily. A read before setup creates and counts a
	/// GameDocument_localtest, so a later construction through the protected constructor finds
	/// construct_count already at 1.
	/// </summary>
	public static GameDocument Doc{
		get {
			if(gDoc == null){ // テスト用のドキュメントを設定
				gDoc = new GameDocument_localtest();
				UnityEngine.Debug.LogWarning("ゲームドキュメントがセットアップされてませんでした。テストドキュメントを利用します");
			}
			return gDoc;
		}
	}

	private bool m_SeFlag;
	private bool m_BgmFlag;
	/// <summary>
	/// Null until BatData_setup allocates it with six entries.
	/// </summary>
	private bool[] isEraseAttribute;
	private BattleData m_batData;
	private List<int> m_saleCardSerial;
	private int m_synchro_basecard_serial;
	private int m_synchro_select_index;
	private int[] m_synchro_cards_serial;
	private int m_evolve_basecard_serial;
	private int m_evolve_evocard_serial;
	private int[] m_evolve_matcard_serial;
	/// <summary>
	/// Fixed at six slots by the constructor.
	/// </summary>
	private PlayerDeckList[] m_playerDeck;
	private CardInfo m_helperCard;
	private List<MyFriendInfo> FriendList;
	private List<MailBoxInfo> m_RecvMailBox;
	private List<MailBoxInfo> m_SendMailBox;
	private int EventGachaAlls;
	protected Texture2D _eventGachaBannerImage;
	protected Texture2D _eventEgachaImage;
	protected Texture2D _eventBtnImage;
	protected Texture2D _eventBtn10Image;
	protected string[] _gachaTextList;
	protected int _resultForDownloadGachaImage;
	private List<GachaInfo> GachaData;
	private int eventquestNum;
	private int SelectSpecialQuestID;
	private int SelectSpecialMissionID;
	private List<BuffInfo> BuffData;
	private int m_userID;
	private string m_userName;
	private int m_evaNo;
	private int m_coin;
	private int m_Lv;
	private int m_energy;
	private int m_energyMax;
	private int m_exp;
	private int m_needExp;
	private DateTime m_recoveryTime;
	private int m_core;
	private int m_cardNum;
	private int m_nextCardNum;
	private int m_cardMax;
	private int m_cost;
	private int m_FP;
	private int m_FriendCntMax;
	private int m_eventPoint;
	private int m_activeDeckID;
	private int m_weaponID;
	private DateTime m_login;
	private DateTime m_energyUpdateTime;
	private DateTime m_staminaTime;
	private DateTime m_svTime;
	private int m_timeLag;
	private int m_currentIndexForGachaEffect;
	private int m_maxCardIndexForGachaEffect;
	private List<SupUser> m_supUsers;
	private int m_selectSupUserID;
	private int WeaponAlls;
	private List<HaveWeaponInfo> WeaponData;
	private List<WeaponInfo> WeaponMstData;
	private List<ShopWeaponInfo> ShopWeaponData;
	private int ShopWeaponAlls;
	private SupUser supuser_null = new SupUser(0, "nodata", 0, 0, 0, 0, 0, 0, 0);

	/// <summary>
	/// Protected, so instances come only from subclasses, such as the two created by Doc and setup.
	/// </summary>
	protected GameDocument() {

		// An extra instance returns here with every field at its language default, so its lists
		// are null. construct_count is not incremented again.
		if (construct_count > 0) {
			Debug.LogError ("GameDocumentの生成が2回以上行われている！");
			return;
		}

		//ユーザー情報
		m_userID = 0;
		m_userName = "NoName";
		m_evaNo = 0;
		m_coin = 0;
		m_Lv = 0;
		m_energy = 0;
		m_energyMax = 0;
		m_exp = 0;
		m_needExp = 0;
		// Local clock time; m_login and m_energyUpdateTime are stamped the same way below.
		m_recoveryTime = DateTime.Now;
		m_core = 0;
		m_cardNum = 0;
		m_cardMax = 0;
		m_login = DateTime.Now;

		m_SeFlag = false;
		m_BgmFlag = false;
		
		//エネルギー時間更新
		m_energyUpdateTime = DateTime.Now;
		//カード情報
		WeaponData = new List<HaveWeaponInfo>();
		WeaponMstData = new List<WeaponInfo>();
		GachaData = new List<GachaInfo>();
		BuffData = new List<BuffInfo>();
		ShopWeaponData = new List<ShopWeaponInfo>();
		ShopItem = new List<ShopItemInfo>();
		NormalTitleList = new List<TitleTable>();
		SPTitleList = new List<TitleTable>();
		NormalMissionList = new List<MissionTable>();
		SPMissionList = new List<MissionTable>();
		FriendList = new List<MyFriendInfo>();
		m_RecvMailBox = new List<MailBoxInfo>();
		m_SendMailBox = new List<MailBoxInfo>();
		//戦闘情報
		m_batData = new BattleData();
		MyCards = new List<CardInfo>();
		
		// Each of the six slots gets an empty PlayerDeckList, so any slot can be indexed without a
		// null check.
		m_playerDeck = new PlayerDeckList[6];
		for(int n = 0; n < m_playerDeck.Length; n++) {
			m_playerDeck[n] = new PlayerDeckList();
		}
		//サポート用抽出カード
		m_helperCard  = new CardInfo();
		m_supUsers = new List<SupUser>();

		m_synchro_select_index = 0;
		m_synchro_basecard_serial = 0;
		// Sized by MAX_SYNCHRO, so five serial entries.
		m_synchro_cards_serial = new int[MAX_SYNCHRO];
		
		m_saleCardSerial = new List<int>();
		for(int n = 0; n < m_synchro_cards_serial.Length; n++) {
			m_synchro_cards_serial[n] = 0;
		}

		m_evolve_evocard_serial = 0;

		MyDebug.UNUSED_VARIABLE(m_recoveryTime);
		MyDebug.UNUSED_VARIABLE(m_helperCard);

		MyDebug.UNUSED_VARIABLE(FriendList);
		
		MyDebug.UNUSED_VARIABLE(m_RecvMailBox);
		MyDebug.UNUSED_VARIABLE(m_SendMailBox);

		// Counted only after full initialization, so the guard above trips for the next
		// construction rather than this one.
		construct_count = construct_count + 1;
	}
	
	/// <summary>
	/// Both sound flags start false in the constructor and change only through the two setters
	/// below.
	/// </summary>
	public bool isSePlay() {
		return m_SeFlag;
	}
	
	public bool isBgmPlay() {
		return m_BgmFlag;
	}
	
	public void setSeFlag(bool seflag) {
		m_SeFlag = seflag;
	}
	
	public void setBgmFlag(bool bgmflag) {
		m_BgmFlag = bgmflag;
	}

	/// <summary>
	/// Empty in this class; being virtual, a subclass can supply the deletion.
	/// </summary>
	public virtual void UserDataDelete(){
	}

	/// <summary>
	/// Replaces whatever instance gDoc holds, including a test document created by Doc, with a new
	/// GameDocument_sv.
	/// </summary>
	public static void setup(){
		gDoc = new GameDocument_sv ();
	}

	/// <summary>
	/// Snapshots each deck card's current damage into orgDamage. BatData_getOrgCardAttackDamage can
	/// then still return the pre-combo value after combo handling rewrites damage through the add
	/// and set methods. It must run after base damage is set and before those changes.
	/// </summary>
	public void BatData_prepareForComboCalcurate() {
		for(int i = 0; i < this.m_batData.deckcard.Length; ++i) {
			this.m_batData.deckcard[i].orgDamage = this.m_batData.deckcard[i].damage;
		}
	}
	
	/// <summary>
	/// Calls BattleData.setup, then allocates a fresh isEraseAttribute with six false entries,
	/// dropping any flags from a previous battle.
	/// </summary>
	public void BatData_setup() {
		this.m_batData.setup();
		this.isEraseAttribute = new bool[6];
	}
	
	/// <summary>
	/// Parameters arrive as (column, row), but block_data is indexed [row, column]: dimension 0
	/// bounds the row and dimension 1 the column. Out-of-range input logs an error and leaves the
	/// grid unchanged.
	/// </summary>
	public void BatData_setBlock(int column, int row, int blockAttr) {
		if(row < 0 || row >= this.m_batData.block_data.GetLength(0)) { Debug.LogError("BatData_setBlock 失敗 [" + row + "]"); return; }
		if(column < 0 || column >= this.m_batData.block_data.GetLength(1)) { Debug.LogError("BatData_setBlock 失敗 [" + column + "]"); return; }
		this.m_batData.block_data[row, column].attr = blockAttr;
	}
	
	/// <summary>
	/// Uses the same bounds checks as the setter, but returns -1 for a position off the grid
	/// instead of logging.
	/// </summary>
	public int BatData_getBlock(int column, int row) {
		if(row < 0 || row >= this.m_batData.block_data.GetLength(0)) { return -1; }
		if(column < 0 || column >= this.m_batData.block_data.GetLength(1)) { return -1; }
		return this.m_batData.block_data[row, column].attr;
	}
	
	/// <summary>
	/// Appends without checking for duplicates, so the same mission added twice appears twice in
	/// missionID.
	/// </summary>
	public void BatData_addMission(BattleMissionInfo mission) {
		//ミッションをセット
		this.m_batData.missionID.Add(mission);
	}
	
	public int BatData_getCoinNum() {
		return this.m_batData.getCoinNum;
	}
	
	public int BatData_getExp() {
		return this.m_batData.getExp;
	}

	/// <summary>
	/// Slot numbers run 1 to 10 to match getCard_1 through getCard_10. Any other number returns 0,
	/// the same value an empty slot holds.
	/// </summary>
	public int BatData_getDropCard(int no) {
		switch (no) {
		case 1: return m_batData.getCard_1;
		case 2: return m_batData.getCard_2;
		case 3: return m_batData.getCard_3;
		case 4: return m_batData.getCard_4;
		case 5: return m_batData.getCard_5;
		case 6: return m_batData.getCard_6;
		case 7: return m_batData.getCard_7;
		case 8: return m_batData.getCard_8;
		case 9: return m_batData.getCard_9;
		case 10: return m_batData.getCard_10;
		}
		return 0;
	}
	
	/// <summary>
	/// An out-of-range slot number falls through the switch and changes nothing. Unlike
	/// BatData_addDropCardID, this overwrites a slot directly and accepts 0, which makes the slot
	/// count as empty again.
	/// </summary>
	public void BatData_setDropCard(int no , int id) {
		switch (no) {
		case 1: this.m_batData.getCard_1 = id; break;
		case 2: this.m_batData.getCard_2 = id; break;
		case 3: this.m_batData.getCard_3 = id; break;
		case 4: this.m_batData.getCard_4 = id; break;
		case 5: this.m_batData.getCard_5 = id; break;
		case 6: this.m_batData.getCard_6 = id; break;
		case 7: this.m_batData.getCard_7 = id; break;
		case 8: this.m_batData.getCard_8 = id; break;
		case 9: this.m_batData.getCard_9 = id; break;
		case 10: this.m_batData.getCard_10 = id; break;
		}
	}
	
	public void BatData_setExp(int getExp) {
		this.m_batData.getExp = getExp;
	}

    /// <summary>
    /// Overwrites the battle coin total, where BatData_addDropCoin adds to it. The value is also
    /// written to the error log.
    /// </summary>
    public void BatData_setCoinNum(int getCoinNum)
    {
        Debug.LogError("BatData_setCoinNum ===== " + getCoinNum);
        this.m_batData.getCoinNum = getCoinNum;
    }

	//プレイヤーのHPセット
	public void BatData_setPlayerHP(int hp){
		// Clamps to 0..playerHPMax using the max already stored, so the max has to be set first.
		// With max 500, 620 becomes 500 and -10 becomes 0.
		this.m_batData.playerHP = hp;
		//最大値を超えていたら
		if(this.m_batData.playerHP >= m_batData.playerHPMax){
			this.m_batData.playerHP = m_batData.playerHPMax;
		}
		//0を下回っていたら
		if(this.m_batData.playerHP < 0){
			this.m_batData.playerHP = 0;
		}
	}
	//プレイヤーのHPMAXセット
	public void BatData_setPlayerHPMax(int hpmax){
		// Does not re-clamp the current HP, so lowering the max can leave playerHP above it until
		// the next BatData_setPlayerHP.
		this.m_batData.playerHPMax = hpmax;
	}

	//プレイヤーのHP取得
	public int BatData_getPlayerHP(){
		return this.m_batData.playerHP;
	}
	
	//プレイヤーのHPMAX取得
	public int BatData_getPlayerHPMax(){
		return this.m_batData.playerHPMax;
	}

	/// <summary>
	/// Accumulates with no cap. BatData_resetRecoverTotal zeroes the total and
	/// BatData_setRecoverTotal overwrites it.
	/// </summary>
	public void BatData_addRecover(int recover) {
		this.m_batData.total_recover += recover;
	}
	
	public void BatData_resetRecoverTotal() {
		this.m_batData.total_recover = 0;
	}
	
	public void BatData_setRecoverTotal(int total_recover) {
		this.m_batData.total_recover = total_recover;
	}

	public int BatData_getRecoverTotal() {
		return this.m_batData.total_recover;
	}

	public int BatData_getAdvBattle() {
		return this.m_batData.advBattle;
	}
	
	public void BatData_setAdvBattle(int prog) {
		this.m_batData.advBattle = prog;
	}
	
	public int BatData_getTurnCount() {
		return this.m_batData.turnCount;
	}
	
	public void BatData_setTurnCount(int turnCount) {
		this.m_batData.turnCount = turnCount;
	}
	
	/// <summary>
	/// True while prog is below battleCount: with battleCount 3, prog 2 gives true and prog 3 gives
	/// false.
	/// </summary>
	public bool BatData_hasNextBattle(int prog) {
		if (prog < this.m_batData.battleCount) {
			return true;
		} return false;
	}
	
	/// <summary>
	/// Exact match only: with battleCount 3, prog 3 is the last battle, while prog 4 is neither
	/// last nor followed by another.
	/// </summary>
	public bool BatData_isLastBattle(int prog) {
		if (this.m_batData.battleCount == prog) {
			return true;
		} return false;
	}
	
	public void BatData_setPlayerContinue(int playerContinue) {
		this.m_batData.playerContinue = playerContinue;
	}
	
	public int BatData_getPlayerContinue() {
		return this.m_batData.playerContinue;
	}

	/// <summary>
	/// Returns the stored target only while BatData_isEnemyActive accepts it, otherwise 0. The
	/// stored serial itself is not cleared, so it returns once that enemy is active again.
	/// </summary>
	public int getTargetEnemySerial() {
	  if(false == BatData_isEnemyActive(this.m_batData.targetEnemySerial))
		return 0;
	  else
		return this.m_batData.targetEnemySerial;
	}
	
	public void setTargetEnemySerial(int targetEnemySerial) {
		this.m_batData.targetEnemySerial = targetEnemySerial;
	}

	public void BatData_setQuestID(int value) {
		this.m_batData.questID = value;
	}
	
	public void BatData_setChildQuestID(int value) {
		this.m_batData.childQuestID = value;
	}
	
	public void BatData_setQuestType(QuestType type) {
		this.m_batData.questType = type;
	}
	
	public int BatData_getQuestID() {
		return this.m_batData.questID;
	}
	
	public int BatData_getChildQuestID() {
		return this.m_batData.childQuestID;
	}
	
	public QuestType BatData_getQuestType() {
		return this.m_batData.questType;
	}
	
	public int BatData_getEnemyCount() {
		return this.m_batData.enemyCount;
	}
	
	public void BatData_setEnemyCount(int enemyCount) {
		this.m_batData.enemyCount = enemyCount;
	}
	
	public int BatData_getBattleCount() {
		return this.m_batData.battleCount;
	}
	
	public void BatData_setBattleCount(int battleCount) {
		this.m_batData.battleCount = battleCount;
	}
	
	/// <summary>
	/// Fills the first empty slot in order 1 to 10, so drops keep their arrival order. An id of 0
	/// is ignored because 0 marks an empty slot. Duplicate ids each take their own slot. Once all
	/// ten slots are filled, further drops are discarded without notice.
	/// </summary>
	public void BatData_addDropCardID(int cardid) {
		if(cardid == 0) { return; }//指定が無い場合何もしない
		if(this.m_batData.getCard_1 == 0) { this.m_batData.getCard_1 = cardid; return; }
		if(this.m_batData.getCard_2 == 0) { this.m_batData.getCard_2 = cardid; return; }
		if(this.m_batData.getCard_3 == 0) { this.m_batData.getCard_3 = cardid; return; }
		if(this.m_batData.getCard_4 == 0) { this.m_batData.getCard_4 = cardid; return; }
		if(this.m_batData.getCard_5 == 0) { this.m_batData.getCard_5 = cardid; return; }
		if(this.m_batData.getCard_6 == 0) { this.m_batData.getCard_6 = cardid; return; }
		if(this.m_batData.getCard_7 == 0) { this.m_batData.getCard_7 = cardid; return; }
		if(this.m_batData.getCard_8 == 0) { this.m_batData.getCard_8 = cardid; return; }
		if(this.m_batData.getCard_9 == 0) { this.m_batData.getCard_9 = cardid; return; }
		if(this.m_batData.getCard_10 == 0) { this.m_batData.getCard_10 = cardid; return; }
		//隙間が無い場合、何もしない
	}
	
	/// <summary>
	/// Counts slots holding a positive id. A negative id written through BatData_setDropCard blocks
	/// that slot for BatData_addDropCardID, yet is not counted here.
	/// </summary>
	public int BatData_getDropCardCount() {
		int ret = 0;
		if (this.m_batData.getCard_1 > 0) { ret++; }
		if (this.m_batData.getCard_2 > 0) { ret++; }
		if (this.m_batData.getCard_3 > 0) { ret++; }
		if (this.m_batData.getCard_4 > 0) { ret++; }
		if (this.m_batData.getCard_5 > 0) { ret++; }
		if (this.m_batData.getCard_6 > 0) { ret++; }
		if (this.m_batData.getCard_7 > 0) { ret++; }
		if (this.m_batData.getCard_8 > 0) { ret++; }
		if (this.m_batData.getCard_9 > 0) { ret++; }
		if (this.m_batData.getCard_10 > 0) { ret++; }
		
		return ret;
	}
	
	/// <summary>
	/// Checks all ten slots for an exact match; passing 0 returns true whenever any slot is still
	/// empty.
	/// </summary>
	public bool BatData_isDropped(int cardid) {
		if (this.m_batData.getCard_1 == cardid) { return true; }
		if (this.m_batData.getCard_2 == cardid) { return true; }
		if (this.m_batData.getCard_3 == cardid) { return true; }
		if (this.m_batData.getCard_4 == cardid) { return true; }
		if (this.m_batData.getCard_5 == cardid) { return true; }
		if (this.m_batData.getCard_6 == cardid) { return true; }
		if (this.m_batData.getCard_7 == cardid) { return true; }
		if (this.m_batData.getCard_8 == cardid) { return true; }
		if (this.m_batData.getCard_9 == cardid) { return true; }
		if (this.m_batData.getCard_10 == cardid) { return true; }
		
		return false;
	}

	/// <summary>
	/// Adds to the running coin total and logs both the old total and the increment before the
	/// addition.
	/// </summary>
	public void BatData_addDropCoin(int coin) {
		Debug.LogError("BatData_addDropCoin ===== " + this.m_batData.getCoinNum + " : " + coin);
		this.m_batData.getCoinNum += coin;
	}

	//指定カードのスキル解放
	public void BatData_SkillOpen(int index) {
		// Out-of-range indices return without effect, as in every per-card accessor below.
		if(index < 0 || index >= this.m_batData.deckcard.Length){ return; }
		//ここで暗闇を０にしてしまうので、暗闇の後にする事
		this.m_batData.deckcard[index].turn = 0;
		this.m_batData.deckcard[index].execSkill = true;//●スキル使用する
	}

	/// <summary>
	/// Like the other per-card setters, this ignores an index outside deckcard. The matching
	/// getters return 0, false or 0.0f for such an index.
	/// </summary>
	public void BatData_setCardAtk(int index, int atk){
		if(index < 0 || index >= this.m_batData.deckcard.Length){ return; }
		this.m_batData.deckcard[index].atk = atk;
	}

	public void BatData_setCardID(int index, int cardid){
		if(index < 0 || index >= this.m_batData.deckcard.Length){ return; }
		this.m_batData.deckcard[index].cardid = cardid;
	}
	public void BatData_setCardID_serial(int index, int silial){
		if(index < 0 || index >= this.m_batData.deckcard.Length){ return; }
		this.m_batData.deckcard[index].serial = silial;
	}
	/// <summary>
	/// Accumulates into damage. BatData_setCardAttackDamage overwrites damage instead, and
	/// BatData_memoryAttackDamage copies the current value into resultDamage.
	/// </summary>
	public void BatData_addCardAttackDamage(int index, int damage) {
		if(index < 0 || index >= this.m_batData.deckcard.Length){ return; }
		this.m_batData.deckcard[index].damage += damage;
	}
	//コンボ処理バフドキュメント用
	public void BatData_setCardAttackDamage(int index, int value) {
		if(index < 0 || index >= this.m_batData.deckcard.Length){ return; }
		this.m_batData.deckcard[index].damage = value;
	}
	//コンボ処理結果ダメージ用
	public void BatData_memoryAttackDamage(int index) {
		if(index < 0 || index >= this.m_batData.deckcard.Length){ return; }
		// Takes the int value at this moment, so later changes to damage leave resultDamage as
		// captured here.
		this.m_batData.deckcard[index].resultDamage = this.m_batData.deckcard[index].damage;
	}
	
	/// <summary>
	/// Appends to the card's damageStack. BatData_popCardAttackDamageStack removes from index 0, so
	/// values come back in the order they were pushed: first in, first out.
	/// </summary>
	public void BatData_pushCardAttackDamageStack(int index, int value) {
		if(index < 0 || index >= this.m_batData.deckcard.Length){ return; }
		this.m_batData.deckcard[index].damageStack.Add(value);
	}
	
	/// <summary>
	/// Per-card flag read back by BatData_isHeightErase, which returns false for an index off the
	/// deck.
	/// </summary>
	public void BatData_notifyHeightErase(int index, bool flag) {
		if(index < 0 || index >= this.m_batData.deckcard.Length){ return; }
		this.m_batData.deckcard[index].heightErase = flag;
	}
	
	public bool BatData_isHeightErase(int index) {
		if(index < 0 || index >= this.m_batData.deckcard.Length){ return false; }
		return this.m_batData.deckcard[index].heightErase;
	}
	
	//攻撃力増加率
	public void BatData_addDamageRate(int index, float damageRate) {
		if(index < 0 || index >= this.m_batData.deckcard.Length){ return; }
		// Rates add together: starting from 0.5, adding 0.25 twice gives 1.0.
		// BatData_setDamageRate replaces the sum outright.
		this.m_batData.deckcard[index].damageRate += damageRate;
	}
	
	public void BatData_setDamageRate(int index, float damageRate) {
		if(index < 0 || index >= this.m_batData.deckcard.Length){ return; }
		this.m_batData.deckcard[index].damageRate = damageRate;
	}
	
	public float BatData_getDamageRate(int index) {
		if(index < 0 || index >= this.m_batData.deckcard.Length){ return 0.0f; }
		return this.m_batData.deckcard[index].damageRate;
	}
	
	public void BatData_setRecover_provision(int value) {
		
	}
	
	public void BatData_setCardRecover(int index, int value) {
		if(index < 0 || index >= this.m_batData.deckcard.Length){ return; }
		this.m_batData.deckcard[index].recover = value;
	}

	/// <summary>
	/// Returns 0 for an index off the deck, the same as a card whose id was never set.
	/// </summary>
	public int BatData_getCardID(int index) {
		if(index < 0 || index >= this.m_batData.deckcard.Length){ return 0; }
		return this.m_batData.deckcard[index].cardid;
	}

	public int BatData_getCardAtk(int index) {
		if(index < 0 || index >= this.m_batData.deckcard.Length){ return 0; }
		return this.m_batData.deckcard[index].atk;
	}

	public int BatData_getCardAttackDamage(int index) {
		if(index < 0 || index >= this.m_batData.deckcard.Length){ return 0; }
		return this.m_batData.deckcard[index].damage;
	}
	
	//コンボ未処理のベースダメージ
	public int BatData_getOrgCardAttackDamage(int index) {
		if(index < 0 || index >= this.m_batData.deckcard.Length){ return 0; }
		return this.m_batData.deckcard[index].orgDamage;
	}
	
	/// <summary>
	/// Returns 0 both for an invalid index and for an empty stack, so a pushed 0 cannot be told
	/// apart from no value. RemoveAt through the local deck changes the card's own list, because
	/// damageStack is a List and so a reference.
	/// </summary>
	public int BatData_popCardAttackDamageStack(int index) {
		int ret = 0;
		if(index < 0 || index >= this.m_batData.deckcard.Length){ return ret; }
		BattleDeckInfo deck = this.m_batData.deckcard[index];
		
		if(deck.damageStack.Count > 0) {
			ret = deck.damageStack[0];
			deck.damageStack.RemoveAt(0);
		}
		return ret;
	}
	
	public int BatData_getCardID_serial(int index) {
		if(index < 0 || index >= this.m_batData.deckcard.Length){ return 0; }
		return this.m_batData.deckcard[index].serial;
	}
	
	/// <summary>
	/// Scans in deck order and returns the first index whose serial matches, or -1 when none does.
	/// </summary>
	public int BatData_findCardIndex_by_serial(int serial) {
		for(int i = 0; i < this.m_batData.deckcard.Length; ++i) {
			if(m_batData.deckcard[i].serial == serial) {
				return i;
			}
		}
		return -1;
	}
	
	public int BatData_getCardRecover(int index) {
		if(index < 0 || index >= this.m_batData.deckcard.Length){ return 0; }
		return this.m_batData.deckcard[index].recover;
	}
	
	public void BatData_setCardType(int index, int cardtype) {
		if(index < 0 || index >= this.m_batData.deckcard.Length){ return; }
		this.m_batData.deckcard[index].cardtype = cardtype;
	}

	public int BatData_getCardType(int index) {
		if(index < 0 || index >= this.m_batData.deckcard.Length){ return 0; }
		return this.m_batData.deckcard[index].cardtype;
	}
	
	/// <summary>
	/// Fills the leaderskill slot; BatData_setSkillInfo fills the separate supskill slot on the
	/// same card.
	/// </summary>
	public void BatData_setLSkillInfo(int index, SkillInfo skillinfo) {
		if(index < 0 || index >= this.m_batData.deckcard.Length){ return; }
		this.m_batData.deckcard[index].leaderskill = skillinfo;
	}

	public void BatData_setSkillInfo(int index, SkillInfo skillinfo) {
		if(index < 0 || index >= this.m_batData.deckcard.Length){ return; }
		this.m_batData.deckcard[index].supskill = skillinfo;
	}

	/// <summary>
	/// Writes the card's turn directly; BatData_SkillOpen also resets it to 0 when it enables the
	/// skill.
	/// </summary>
	public void BatData_setSkillTurn(int index, int turn) {
		if(index < 0 || index >= this.m_batData.deckcard.Length){ return; }
		this.m_batData.deckcard[index].turn = turn;
	}
}
