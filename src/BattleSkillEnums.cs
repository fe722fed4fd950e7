// Codes of the battle master data (card attributes, card types, leader and support skills) that
// GameDocument's skill code tests by name. The master data has to use the same values.

/// <summary>
/// Card and block attributes (1 fire, 2 water, 3 wind, 4 light, 5 dark).
/// </summary>
public enum eATTR
{
	FIRE = 1,
}

/// <summary>
/// Battle deck card types (BattleDeckInfo.cardtype); 0 is a card without skills.
/// </summary>
public enum eCARD_TYPE
{
	NULL	= 0,
	MOB		= 1,
}

/// <summary>
/// Leader skill IDs (mst_leader_skill) whose poison lasts a set number of turns.
/// </summary>
public enum eLEADER_SKILL
{
	POISON_ALWAYS_ZANGEKI		= 1,
	POISON_ALWAYS_ZANGEKI2		= 2,
	POISON_ALWAYS_ZANGEKI3		= 3,
	POISON_ALWAYS_DAGEKI		= 4,
	POISON_ALWAYS_DAGEKI2		= 5,
	POISON_ALWAYS_DAGEKI3		= 6,
	POISON_ALWAYS_MAHO			= 7,
	POISON_ALWAYS_MAHO2			= 8,
	POISON_ALWAYS_MAHO3			= 9,
	POISON_ALWAYS_SHINGEKI		= 10,
	POISON_ALWAYS_SHINGEKI2		= 11,
	POISON_ALWAYS_SHINGEKI3		= 12,
}

/// <summary>
/// Leader skill effect types (mst_leader_skill_effect.EffectType). BattleMapObjTask calls
/// ExecLeaderSkill with the literal codes 2, 3, 4, 5, 7, 8 and 10 at the battle steps noted.
/// </summary>
public enum eLEADER_SKILL_EFFECTTYPE
{
	REDUCE_DAMAGE		= 1,	// on enemy damage
	UP_ATTRCARD_ATK		= 2,	// skill judgement
	RECOM_ONECARD		= 3,	// end of the player's turn
	CHAIN_DAMAGE		= 4,	// follow-up attack
	COUNTER_DAMAGE		= 5,	// after the enemies attack
	POISON_ALWAYS		= 6,	// on enemy damage
	UP_TOUCHTIME		= 7,	// start of the move
	REC_ATTACK_CARD		= 8,	// follow-up attack
	GUTS				= 9,	// on enemy damage
	UP_ORBCARD_ATK		= 10,	// skill judgement
	UP_WEAKNESS_ATK		= 11,	// weakness damage
}

/// <summary>
/// Support skill IDs (mst_support_skill) with their own handling.
/// </summary>
public enum eSUPPORT_SKILL
{
	MOERU_WA_KII_NI_KOGASHITE = 1,
}

/// <summary>
/// Support skill effect types (mst_suport_skill_effect.EffectType).
/// </summary>
public enum eSUPPORT_SKILL_EFFECTTYPE
{
	CHANGE_BLOCK		= 1,
	DOWN_DEFENSE		= 2,
	US_CHANGE_ATK		= 3,
	US_ATTR_ATK_DISABLE	= 4,
	US_MONEY			= 5,
	EXEC_MISSION		= 6,
	PLUS_RANDOM_ORB		= 7,
	PLAYER_RECOVER		= 8,
	HIT_MAGNIFICATION	= 9,
	COMBO_RECOVER		= 10,
	RECOVER_UP			= 11,
	DOWN_ENEMY_TURN		= 12,
	CHARGE_TURN			= 13,
}
