// Stand-in for the game's server: the users' state in memory and the calls applied to it.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Text.Json.Serialization;
using Table;

public partial class GameServer
{
	// Rows keep the client's field names, so they are answered as they are.
	class User
	{
		public int ID, ULevel = 1, ScoreTotal, ActLevel = 1, ActStage, GameMoney, Cash, HatCount, InviteCount, NotHat;
		[JsonIgnore] public bool Reviewed;
		[JsonIgnore] public int PendingTrans, Hatched;
		[JsonIgnore] public List<string> Wallets = new List<string>();	// the products of recorded paid orders
	}
	class Witch { public int ID, UserID, CharacterID, AttackLevel = 1, HPLevel = 1; }
	class Item { public int ID, UserID, ItemNo, ItemID, ItemCount; }
	class Pet { public int ID, UserID, PetNo, PetID, PetPower, SkillHP, SkillPower, SkillGold, ActionType, UseCount; }
	class Auth { public int UserID, AuthType; public string AuthID, AuthToken, AuthEmail, AuthNick, AuthPhoto = " "; public DateTime AuthUpdate, AuthRegist; }
	class Invite { public int UserID, AuthType, InviteResult; public string AuthID; public DateTime InviteRegist; }
	class Message { public int ID, UserID, GiftType, GiftTargetID, GiftCount; public string MessageText; public DateTime MessageSend; [JsonIgnore] public bool Read; }
	class Score { public int UserID, StageID, PlayScore, BestSCore, PlayRank; }
	class Play { public int ID, UserID, PlayID, StageID; public bool Ended; public string Reference; }	// a play, or a stage of one (PlayID)

	readonly Dictionary<string, int> mDevices = new Dictionary<string, int>();
	readonly Dictionary<int, User> mUsers = new Dictionary<int, User>();
	readonly List<Witch> mWitches = new List<Witch>();
	readonly List<Item> mItems = new List<Item>();
	readonly List<Pet> mPets = new List<Pet>();
	readonly List<Auth> mAuths = new List<Auth>();
	readonly List<Invite> mInvites = new List<Invite>();
	readonly List<Message> mMessages = new List<Message>();
	readonly List<Score> mScores = new List<Score>();
	readonly List<Play> mPlays = new List<Play>(), mPlayStages = new List<Play>();
	readonly Dictionary<string, DateTime> mHatsSent = new Dictionary<string, DateTime>();
	readonly HashSet<string> mOrders = new HashSet<string>();
	readonly Dictionary<string, string> mPaid = new Dictionary<string, string>();

	/// <summary>The app store's part (a billing service, not rebuilt): the store took payment for the order of that
	/// product. Only a test's own call marks an order; nothing in the host, its commands or settings does.</summary>
	public void MarkPaid(string orderID, string product) { lock (mLock) mPaid[orderID] = product; }
	int mNextID = 1;
	NameValueCollection mForm;

	int I(string key) { string v = mForm[key]; return string.IsNullOrEmpty(v) ? 0 : int.Parse(v, CultureInfo.InvariantCulture); }
	string S(string key) { return mForm[key] ?? ""; }
	static object R(int code, object reference = null)
	{
		return new { ResultCode = code, ResultReference = Convert.ToString(reference, CultureInfo.InvariantCulture) ?? "" };
	}
	static object L(IEnumerable<object> rows) { return new { List = rows.ToArray() }; }

	/// <summary>The answer to a call, or null for an unknown call.</summary>
	object Call(string method, NameValueCollection form)
	{
		mForm = form;
		switch (method)
		{
			case "CheckAppVersion": return R(S("str_version") == CurrentVersion ? RC_VERSION_CURRENT : RC_NEED_UPDATE, CurrentVersion);
			case "GetResourceFileList": return L(mBundles.Select(b => new { Name = b[0], Version = int.Parse(b[1]) }));
			case "LoginUserByDevice": return S("deviceID").Length == 0 ? R(RC_BAD_REQUEST) : R(RC_OK, Login(S("deviceID")).ID);
		}
		User u;
		if (!mUsers.TryGetValue(I("UserID"), out u)) return R(RC_BAD_REQUEST, "unknown user");
		switch (method)
		{
			// ...reads...
			case "GetUserInfo": return L(new[] { u });
			case "GetUserItemWitchListByID": return L(mWitches.Where(w => w.UserID == u.ID));
			case "GetUserItemUnitListByID": return L(mItems.Where(i => i.UserID == u.ID));
			case "GetUserItemPetListByID": return L(mPets.Where(p => p.UserID == u.ID));
			case "GetUserScoreStageListByID":
				return L(mScores.Where(s => s.UserID == u.ID).Select(s => {
					s.PlayRank = 1 + Buddies(u).Count(b => ScoreOf(b, s.StageID) != null && ScoreOf(b, s.StageID).BestSCore > s.BestSCore);
					return s;
				}));
			case "GetUserAuthListByID":		// another user's token and email are not handed out
				return L(mAuths.Where(a => a.UserID == I("targetUserID")).Select(a => a.UserID == u.ID ? a : new Auth { UserID = a.UserID,
					AuthType = a.AuthType, AuthID = a.AuthID, AuthNick = a.AuthNick, AuthPhoto = a.AuthPhoto, AuthToken = "", AuthEmail = "",
					AuthUpdate = a.AuthUpdate, AuthRegist = a.AuthRegist }));
			case "GetUserInviteListByID": return L(mInvites.Where(i => i.UserID == u.ID));
			case "GetUserBuddyWitchListByID": return L(Buddies(u).SelectMany(b => mWitches.Where(w => w.UserID == b.ID)));
			case "GetUserBuddyScoreListByID":
				return L(new[] { u }.Concat(Buddies(u)).OrderByDescending(b => b.ScoreTotal).Select(b => new {
					UserID = b.ID, AuthID = FbID(b), Score = b.ScoreTotal, StageID = Math.Min(b.ActStage + 1, mMaxStage), SendDate = HatSent(u, b) }));
			case "GetUserBuddyScoreListByIDAndStage":
				return L(new[] { u }.Concat(Buddies(u)).Where(b => b == u || ScoreOf(b, I("stageID")) != null).Select(b => new {
					UserID = b.ID, AuthID = FbID(b), PlayScore = ScoreOf(b, I("stageID")) == null ? 0 : ScoreOf(b, I("stageID")).BestSCore }));
			case "CheckUserMessageByID": return R(RC_OK, mMessages.Count(m => m.UserID == u.ID && !m.Read));
			case "GetUserMessageListByID":
				List<Message> messages = mMessages.Where(m => m.UserID == u.ID).OrderByDescending(m => m.MessageSend).ToList();
				messages.ForEach(m => m.Read = true);
				return L(messages);

			// ...account...
			case "UpdateUserInfo":
				if (S("command") != "SetHat") return R(RC_BAD_REQUEST);
				u.NotHat = S("value1") == "True" ? 1 : 0;
				return R(RC_OK, u.NotHat);
			case "InsertUserAuthInfo":
			case "UpdateUserAuth": return LinkAuth(u);
			case "ExchangeUserInfoForDevice":
			{
				int target = I("transUserID"), owner;
				if (target != u.PendingTrans || !mUsers.ContainsKey(target) || !mDevices.TryGetValue(S("deviceID"), out owner) || owner != u.ID)
					return R(RC_NOT_ALLOWED);
				mDevices[S("deviceID")] = target;
				u.PendingTrans = 0;
				return R(RC_OK, target);
			}

			// ...money and items...
			case "CheckUserConditionRewardForReview":
				if (u.Reviewed) return R(RC_ALREADY);
				u.Reviewed = true;
				u.Cash += ReviewRewardCash;
				return R(RC_OK, ReviewRewardCash);
			case "RecordUserWallet":
			{
				string product;
				if (!mPaid.TryGetValue(S("orderID"), out product)) return R(RC_NOT_ALLOWED);	// the store has it unpaid
				if (!mOrders.Add(S("orderID"))) return R(RC_ALREADY);
				u.Wallets.Add(product);
				return R(RC_OK, mOrders.Count + "," + S("orderID"));
			}
			case "DoUserBuy":
			{
				int id = I("itemShopID");
				if (!mShop.Any(s => s.ID == id)) return R(RC_NOT_FOUND);
				ITEM_SHOP shop = mShop.First(s => s.ID == id);
				if (!Pay(u, shop.PAY_TYPE, shop.PAY_TYPE == TYPE_GOLD ? shop.PAY_AMOUNT : 0, shop.PAY_TYPE == TYPE_CASH ? shop.PAY_AMOUNT : 0, shop.BUY_CODE))
					return R(RC_NOT_ENOUGH);
				if (shop.TARGET_TYPE == TYPE_GOLD) u.GameMoney += shop.BUY_AMOUNT + shop.BONUS_AMOUNT;
				else if (shop.TARGET_TYPE == TYPE_CASH) u.Cash += shop.BUY_AMOUNT + shop.BONUS_AMOUNT;
				return R(RC_OK, id);
			}
			case "PushUserItemUnit":
			{
				ITEM item = ItemRow(I("itemID"));
				int n = I("count");
				if (item == null || n <= 0) return R(RC_NOT_FOUND);
				if (!Pay(u, TYPE_GOLD, item.BUY_GOLD * n, item.BUY_STARCOIN * n)) return R(RC_NOT_ENOUGH);
				AddItem(u, I("itemID"), n);
				return R(RC_OK, Count(u, I("itemID")));
			}
			case "SellUserItemUnit":
			{
				Item have = mItems.FirstOrDefault(i => i.ID == I("itemUniqID") && i.UserID == u.ID);
				int n = I("count");
				if (have == null || n <= 0 || have.ItemCount < n) return R(RC_NOT_FOUND);
				u.GameMoney += (ItemRow(have.ItemID) == null ? 0 : ItemRow(have.ItemID).SELL_GOLD) * n;
				AddItem(u, have.ItemID, -n);
				return R(RC_OK, Count(u, have.ItemID));
			}
			case "ComposeUserItemCompose": return Compose(u, false);
			case "ComposeUserItemComposeByGold": return Compose(u, true);

			// ...witches and pets...
			case "InsertUserItemWitch":
			{
				CHARACTER c = mCharacter.FirstOrDefault(x => x.ID == I("characterID"));
				if (c == null || mWitches.Any(w => w.UserID == u.ID && w.CharacterID == c.ID)) return R(RC_NOT_ALLOWED);
				if (!Take(u, c.OPEN_ITEM, c.OPEN_AMOUNT)) return R(RC_NOT_ENOUGH);
				var witch = new Witch { ID = mNextID++, UserID = u.ID, CharacterID = c.ID };
				mWitches.Add(witch);
				return R(RC_OK, witch.ID);
			}
			case "UpdateUserItemWitch":
			{
				Witch w = mWitches.FirstOrDefault(x => x.ID == I("witchID") && x.UserID == u.ID);
				int level = I("level");
				bool attack = I("command") == (int)WSNetworkManager.eUpdateWitchInfoCommand.UWIC_ATTACK;
				if (w == null) return R(RC_NOT_FOUND);
				if (level != (attack ? w.AttackLevel : w.HPLevel) + 1 || level > MaxWitchLevel) return R(RC_NOT_ALLOWED);
				bool paid = attack
					? Pay(Row(mCharLevel, r => r.CHARACTERID == w.CharacterID && r.LEVEL == level), u)
					: Pay(Row(mCharHP, r => r.CHARACTERID == w.CharacterID && r.LEVEL == level), u);
				if (!paid) return R(RC_NOT_ENOUGH);
				if (attack) w.AttackLevel = level; else w.HPLevel = level;
				return R(RC_OK, level);
			}
			case "UpdateUserItemPet":
			{
				Pet p = mPets.FirstOrDefault(x => x.ID == I("petID") && x.UserID == u.ID);
				if (p == null) return R(RC_NOT_FOUND);
				PET row = PetRow(p.PetID);
				switch (I("command"))
				{
					case (int)WSNetworkManager.eUpdatePetInfoCommand.UPIC_POWER:
						if (p.PetPower >= row.PET_POWER_MAX) return R(RC_NOT_ALLOWED);
						if (!Take(u, row.POWER_ITEM, row.POWER_AMOUNT)) return R(RC_NOT_ENOUGH);
						return R(RC_OK, ++p.PetPower);
					case (int)WSNetworkManager.eUpdatePetInfoCommand.UPIC_USECOUNT:
						if (!Take(u, row.COUNTDOWN_ITEM, row.COUNTDOWN_AMOUNT)) return R(RC_NOT_ENOUGH);
						return R(RC_OK, ++p.UseCount);
					case (int)WSNetworkManager.eUpdatePetInfoCommand.UPIC_ACTION:
						if (I("actionType") < 0 || I("actionType") > 2) return R(RC_NOT_ALLOWED);
						if (!Take(u, row.ACTION_ITEM, row.ACTION_AMOUNT)) return R(RC_NOT_ENOUGH);
						return R(RC_OK, p.ActionType = I("actionType"));
				}
				return R(RC_BAD_REQUEST);
			}
			case "AwakeUserItemPet":
			{
				Item egg = mItems.FirstOrDefault(i => i.ID == I("eggUniqID") && i.UserID == u.ID);
				if (egg == null || mPet.Length == 0 || ItemRow(egg.ItemID) == null || ItemRow(egg.ItemID).TYPE != 5) return R(RC_NOT_FOUND);
				AddItem(u, egg.ItemID, -1);
				PET row = mPet[u.Hatched++ % mPet.Length];		// the pet rows in turn
				var pet = new Pet { ID = mNextID++, UserID = u.ID, PetID = row.ID, PetPower = row.PET_POWER, SkillHP = row.SKILL_HP,
					SkillPower = row.SKILL_POWER, SkillGold = row.SKILL_GOLDPLUS, UseCount = row.USE_COUNTDOWN };
				pet.PetNo = mPets.Where(x => x.UserID == u.ID).Select(x => x.PetNo).DefaultIfEmpty(0).Max() + 1;
				mPets.Add(pet);
				return R(RC_OK, pet.ID);
			}

			// ...play...
			case "StartUserPlay":
			{
				if (I("stageID") < 1 || I("stageID") > u.ActStage + 1) return R(RC_NOT_ALLOWED);
				foreach (string s in S("petInfo").Split(','))
				{
					Pet p = mPets.FirstOrDefault(x => x.ID.ToString(CultureInfo.InvariantCulture) == s.Trim() && x.UserID == u.ID);
					if (p != null && p.UseCount > 0) p.UseCount--;
				}
				var play = new Play { ID = mNextID++, UserID = u.ID };
				var stage = new Play { ID = mNextID++, PlayID = play.ID, StageID = I("stageID") };
				mPlays.Add(play);
				mPlayStages.Add(stage);
				return R(RC_OK, play.ID + "," + stage.ID);
			}
			case "StartUserPlayStage":
			{
				Play play = mPlays.FirstOrDefault(p => p.ID == I("userPlayID") && p.UserID == u.ID);
				if (play == null || play.Ended) return R(RC_NOT_FOUND);
				if (I("stageID") < 1 || I("stageID") > u.ActStage + 1) return R(RC_NOT_ALLOWED);
				Play open = mPlayStages.FirstOrDefault(s => s.PlayID == play.ID && s.StageID == I("stageID") && !s.Ended);
				if (open != null) return R(RC_REPEATED, open.ID);
				var stage = new Play { ID = mNextID++, PlayID = play.ID, StageID = I("stageID") };
				mPlayStages.Add(stage);
				return R(RC_OK, stage.ID);
			}
			case "ContinueUserPlayStage":
			{
				int price = ItemRow(2000) == null ? 0 : ItemRow(2000).BUY_STARCOIN;
				if (!Pay(u, TYPE_CASH, 0, price)) return R(RC_NOT_ENOUGH);
				return R(RC_OK, u.Cash);
			}
			case "EndUserPlayStage":
			{
				Play stage = mPlayStages.FirstOrDefault(s => s.ID == I("userPlayStageID") && mPlays.Any(p => p.ID == s.PlayID && p.UserID == u.ID));
				if (stage == null) return R(RC_NOT_FOUND);
				if (stage.Ended) return R(RC_REPEATED, stage.Reference);
				stage.Ended = true;
				return R(RC_OK, stage.Reference = EndPlay(u, stage.StageID, S("clear") == "True"));
			}
			case "EndUserPlay":
			{
				Play play = mPlays.FirstOrDefault(p => p.ID == I("userPlayID") && p.UserID == u.ID);
				if (play == null) return R(RC_NOT_FOUND);
				if (play.Ended) return R(RC_REPEATED, play.Reference);
				play.Ended = true;
				mPlayStages.Where(s => s.PlayID == play.ID).ToList().ForEach(s => s.Ended = true);
				return R(RC_OK, play.Reference = EndPlay(u, I("stageID"), false));
			}

			// ...friends...
			case "SendHatToBuddy":
			{
				User b;
				if (!mUsers.TryGetValue(I("buddyUserID"), out b) || b == u) return R(RC_NOT_FOUND);
				if (HatSent(u, b).AddHours(-6).Date == DateTime.Now.AddHours(-6).Date) return R(2);	// once a day, 06:00 cut-off
				if (b.NotHat != 0) return R(3);
				mHatsSent[u.ID + ">" + b.ID] = DateTime.Now;
				u.HatCount++;
				b.HatCount++;
				mMessages.Add(new Message { ID = mNextID++, UserID = b.ID, GiftType = 4, GiftCount = 1, MessageText = "A hat from a friend", MessageSend = DateTime.Now });
				return R(RC_OK, u.HatCount);
			}
			case "RentBuddyItemWitch":
			{
				Witch w = mWitches.FirstOrDefault(x => x.ID == I("witchID") && x.UserID == I("buddyUserID") && x.UserID != u.ID);
				if (w == null) return R(RC_NOT_FOUND);
				if (u.HatCount < w.AttackLevel + w.HPLevel) return R(RC_NOT_ENOUGH);
				u.HatCount -= w.AttackLevel + w.HPLevel;
				return R(RC_OK, u.HatCount);
			}
			case "InsertUserInvite":
			{
				if (mInvites.Any(x => x.UserID == u.ID && x.AuthID == S("authID"))) return R(RC_ALREADY);
				mInvites.Add(new Invite { UserID = u.ID, AuthType = I("authType"), AuthID = S("authID"), InviteRegist = DateTime.Now });
				u.InviteCount++;
				u.HatCount++;
				foreach (REWARD_ITEM r in mReward.Where(r => r.CONDITION_INVITE == u.InviteCount))
				{
					u.GameMoney += r.GOLD;
					u.Cash += r.STARCOIN;
					AddItem(u, r.REWARD_ITEM_ID, r.ITEM_AMOUNT);
					mMessages.Add(new Message { ID = mNextID++, UserID = u.ID, GiftType = r.STARCOIN != 0 ? 2 : r.GOLD != 0 ? 3 : 7, GiftTargetID = r.REWARD_ITEM_ID,
						GiftCount = r.STARCOIN != 0 ? r.STARCOIN : r.GOLD != 0 ? r.GOLD : r.ITEM_AMOUNT, MessageText = "An invite reward", MessageSend = DateTime.Now });
				}
				return R(RC_OK, u.InviteCount);
			}
		}
		return null;
	}

	/// <summary>The device's user, made on first use with the default witch (the first player CHARACTER row,
	/// TYPE_CHARACTER 0, with DEFAULT 0: the client offers an unlock for DEFAULT 1 rows), the starting gold and cash,
	/// DEFAULT pieces of every ITEM row that has a DEFAULT (the room and pot the client seeds) and the StartItems.</summary>
	User Login(string device)
	{
		int id;
		if (mDevices.TryGetValue(device, out id)) return mUsers[id];
		var u = new User { ID = mNextID++, GameMoney = StartGold, Cash = StartCash };
		mUsers[u.ID] = u;
		mDevices[device] = u.ID;
		CHARACTER c = mCharacter.FirstOrDefault(x => x.TYPE_CHARACTER == 0 && x.DEFAULT == 0) ?? mCharacter.FirstOrDefault();
		if (c != null) mWitches.Add(new Witch { ID = mNextID++, UserID = u.ID, CharacterID = c.ID });
		foreach (ITEM item in mItem.Where(x => x.DEFAULT > 0)) AddItem(u, item.ID, item.DEFAULT);
		foreach (KeyValuePair<int, int> item in StartItems) AddItem(u, item.Key, item.Value);
		return u;
	}

	/// <summary>Links an auth id to the user; an id owned by another user answers RC_AUTH_USER_TRANS with that
	/// user's id, after which the device may move there (ExchangeUserInfoForDevice).</summary>
	object LinkAuth(User u)
	{
		int type = I("authType");
		Auth owner = mAuths.FirstOrDefault(a => a.AuthType == type && a.AuthID == S("authID"));
		if (owner != null && owner.UserID != u.ID)
		{
			u.PendingTrans = owner.UserID;
			return R(RC_AUTH_USER_TRANS, owner.UserID);
		}
		Auth auth = mAuths.FirstOrDefault(a => a.UserID == u.ID && a.AuthType == type);
		if (auth == null) mAuths.Add(auth = new Auth { UserID = u.ID, AuthType = type, AuthRegist = DateTime.Now });
		auth.AuthID = S("authID");
		auth.AuthToken = S("authToken");
		auth.AuthNick = S("authNick");
		auth.AuthEmail = S("authEmail");
		if (mForm["authPhoto"] != null) auth.AuthPhoto = S("authPhoto");
		auth.AuthUpdate = DateTime.Now;
		return R(RC_OK);
	}

	/// <summary>Consumes the recipe's materials and adds its result. ByGold buys the missing materials at the
	/// items' BUY_GOLD and BUY_STARCOIN prices (as the compose popup shows).</summary>
	object Compose(User u, bool byGold)
	{
		COMPOSE c = Row(mCompose, r => r.ID == I("composeID"));
		if (c == null) return R(RC_NOT_FOUND);
		var need = new[] { new[] { c.MATERIAL01, c.COUNT01 }, new[] { c.MATERIAL02, c.COUNT02 }, new[] { c.MATERIAL03, c.COUNT03 },
			new[] { c.MATERIAL04, c.COUNT04 } }.Where(m => m[0] > 0 && m[1] > 0).ToList();
		int gold = 0, cash = 0;
		foreach (int[] m in need)
		{
			int missing = Math.Max(0, m[1] - Count(u, m[0]));
			if (missing > 0 && !byGold) return R(RC_NOT_ENOUGH);
			gold += (ItemRow(m[0]) == null ? 0 : ItemRow(m[0]).BUY_GOLD) * missing;
			cash += (ItemRow(m[0]) == null ? 0 : ItemRow(m[0]).BUY_STARCOIN) * missing;
		}
		if (!Pay(u, TYPE_GOLD, gold, cash)) return R(RC_NOT_ENOUGH);
		foreach (int[] m in need) AddItem(u, m[0], -Math.Min(m[1], Count(u, m[0])));
		AddItem(u, c.ITEM_RESULT, 1);
		return R(RC_OK, c.ITEM_RESULT + "," + Count(u, c.ITEM_RESULT));
	}

	/// <summary>Applies a stage's or a play's end; the answer is "ULevel,ScoreTotal,ActLevel".</summary>
	string EndPlay(User u, int stageID, bool clear)
	{
		int rank = Math.Max(0, I("rankPoint"));
		u.GameMoney += Math.Max(0, I("gold"));
		foreach (int[] p in Pairs(S("items"))) AddItem(u, p[0], p[1]);
		foreach (int[] p in Pairs(S("spentItems"))) AddItem(u, p[0], -p[1]);
		if (rank > 0 || clear)
		{
			Score s = ScoreOf(u, stageID);
			if (s == null) mScores.Add(s = new Score { UserID = u.ID, StageID = stageID });
			s.PlayScore = rank;
			s.BestSCore = Math.Max(s.BestSCore, rank);
		}
		u.ScoreTotal += rank;
		if (clear) u.ActStage = Math.Max(u.ActStage, Math.Min(stageID, mMaxStage));
		u.ActLevel = u.ActStage / StagesPerLevel + 1;
		int total = 0;
		foreach (EXP_LEVEL e in mExp)
		{
			u.ULevel = e.LEVEL;
			if ((total += e.EXP) > u.ScoreTotal) break;
		}
		return u.ULevel + "," + u.ScoreTotal + "," + u.ActLevel;
	}

	static IEnumerable<int[]> Pairs(string s)
	{
		return s.Split(';').Select(p => p.Trim().Split('/')).Where(p => p.Length == 2)
			.Select(p => new[] { int.Parse(p[0], CultureInfo.InvariantCulture), int.Parse(p[1], CultureInfo.InvariantCulture) });
	}

	/// <summary>Friends: the client sends no friend list, so every other user with a Facebook link is one.</summary>
	IEnumerable<User> Buddies(User u) { return mUsers.Values.Where(b => b != u && FbID(b).Length > 0); }
	string FbID(User u)
	{
		Auth a = mAuths.FirstOrDefault(x => x.UserID == u.ID && x.AuthType == (int)WSNetworkManager.eAuthType.AT_FACEBOOK);
		return a == null ? "" : a.AuthID;
	}
	DateTime HatSent(User from, User to)
	{
		DateTime t;
		return mHatsSent.TryGetValue(from.ID + ">" + to.ID, out t) ? t : new DateTime(1900, 1, 1);
	}
	Score ScoreOf(User u, int stageID) { return mScores.FirstOrDefault(s => s.UserID == u.ID && s.StageID == stageID); }

	int Count(User u, int itemID)
	{
		Item i = mItems.FirstOrDefault(x => x.UserID == u.ID && x.ItemID == itemID);
		return i == null ? 0 : i.ItemCount;
	}

	/// <summary>Adds (or with n below 0 removes) pieces; a row left with none goes.</summary>
	void AddItem(User u, int itemID, int n)
	{
		if (itemID <= 0 || n == 0) return;
		Item i = mItems.FirstOrDefault(x => x.UserID == u.ID && x.ItemID == itemID);
		if (i == null)
		{
			if (n < 0) return;
			mItems.Add(i = new Item { ID = mNextID++, UserID = u.ID, ItemID = itemID });
			i.ItemNo = i.ID;
		}
		i.ItemCount = Math.Max(0, i.ItemCount + n);
		if (i.ItemCount == 0) mItems.Remove(i);
	}

	bool Take(User u, int itemID, int n)
	{
		if (itemID <= 0 || n <= 0) return true;
		if (Count(u, itemID) < n) return false;
		AddItem(u, itemID, -n);
		return true;
	}
	bool Pay(CHARACTER_LEVEL row, User u) { return row == null || Take(u, row.ITEM, row.AMOUNT); }
	bool Pay(CHARACTER_HP row, User u) { return row == null || Take(u, row.ITEM, row.AMOUNT); }

	/// <summary>Pays gold and cash together, or a store purchase (any other pay type) with one reported wallet
	/// record of that product; false, paying nothing, when that does not cover it.</summary>
	bool Pay(User u, int payType, int gold, int cash, string product = null)
	{
		if (payType != TYPE_GOLD && payType != TYPE_CASH) return u.Wallets.Remove(product);
		if (u.GameMoney < gold || u.Cash < cash) return false;
		u.GameMoney -= gold;
		u.Cash -= cash;
		return true;
	}
}
