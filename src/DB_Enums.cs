/// <summary>
/// Declares three plain int-valued enums, each with explicit codes starting at zero.
/// </summary>
public enum DocType{TEST = 0, PRODUCTION = 1}
public enum MsgType{Unknown = 0,FriendMail = 1,FriendRequest = 2,Present = 3,Notice = 4}
public enum QuestType{Tutorial = 0,Normal = 1,Special = 2}
