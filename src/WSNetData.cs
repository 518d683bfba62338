using System;

/// <summary>
/// Outcome of a WSNetworkManager request. The six success names are one value, since different
/// callers test success with different names.
/// </summary>
public enum eWSNETERROR
{
	WSNE_OK = 0,
	WSNE_NO = WSNE_OK,
	WSNE_NONE = WSNE_OK,
	WSNE_SUCCESS = WSNE_OK,
	SUCCESS = WSNE_OK,
	WSNETERROR_OK = WSNE_OK,
	WSNE_COUNTZERO = 1,		// a list answer with no rows
	WSNE_WWWERROR = 2,		// transport error, param is the error text
	WSNE_EXCEPTION = 3,		// bad answer, param is the exception message
}

/// <summary>
/// Compared with WSNetResultInfo.ResultCode, so these are int constants, not an enum.
/// </summary>
public static class eWSNETRESULT
{
	public const int WSNR_SUCCESS = 0;
}

/// <summary>
/// method is the server call's name, param a WSNetResultInfo (commands), an array of the call's
/// data class (lists) or the error text.
/// </summary>
public delegate void OnReceiveNetResult(string method, object param, eWSNETERROR err);

public class WSNetResultInfo
{
	public int ResultCode;
	public string ResultReference;
}

// ...list rows, filled field by field from the answer's JSON by field name...

public class GetUserInfoData
{
	public int ID;
	public int ULevel;
	public int ScoreTotal;
	public int ActLevel;
	public int ActStage;
	public int GameMoney;
	public int Cash;
	public int HatCount;
	public int InviteCount;
	public int NotHat;
}

public class GetUserItemWitchListByIDData
{
	public int ID;
	public int UserID;
	public int CharacterID;
	public int AttackLevel;
	public int HPLevel;
}

public class GetUserItemPetListByIDData
{
	public int ID;
	public int PetNo;
	public int PetID;
	public int PetPower;
	public int SkillHP;
	public int SkillPower;
	public int SkillGold;
	public int ActionType;
	public int UseCount;
}

public class GetUserItemUnitListByIDData
{
	public int ID;
	public int ItemNo;
	public int ItemID;
	public int ItemCount;
}

public class WSNetGetUserAuthListData
{
	public int UserID;
	public int AuthType;
	public string AuthID;
	public string AuthToken;
	public string AuthEmail;
	public string AuthNick;
	public string AuthPhoto;
	public DateTime AuthUpdate;
	public DateTime AuthRegist;
}

public class WSNetGetUserInviteListData
{
	public int UserID;
	public int AuthType;
	public string AuthID;
	public int InviteResult;
	public DateTime InviteRegist;
}

public class WSNetGetUserBuddyScoreListData
{
	public int UserID;
	public string AuthID;
	public int Score;
	public int StageID;
	public DateTime SendDate;
}

public class WSNetGetUserBuddyScoreByIDAndStageData
{
	public string AuthID;
	public int PlayScore;
}

public class WSNetGetUserBuddyWitchListData
{
	public int ID;
	public int UserID;
	public int CharacterID;
	public int AttackLevel;
	public int HPLevel;
}

public class WSNetGetUserMessageListData
{
	public int GiftType;
	public int GiftTargetID;
	public int GiftCount;
	public string MessageText;
	public DateTime MessageSend;
}

public class WSNetGetUserScoreStageListData
{
	public int StageID;
	public int PlayScore;
	public int PlayRank;
	public int BestSCore;
}

public class WSNetGetResourceFileListData
{
	public string Name;
	public int Version;
}

public class GetPlayStageRankingListData
{
	public int UserID;
	public int StageID;
	public int PlayScore;
}

public class GetPlayRankingListData
{
	public int PlayScore;
}

public class GetPlay3RankingListData
{
	public int PlayRank;
}
