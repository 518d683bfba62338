/*
 * Holds the player's account, inventory, pet and battle-item loadouts, per-run pickups and buddy
 * rankings in one shared instance that Instance creates on first use. Init runs once: it seeds the
 * three default witch entries and applies the sound, control and message-alarm options from
 * PlayerPrefs, writing a default for any key that is missing. Network results come in through the
 * Set and Add methods. The pet and battle-item slot arrays are restored from PlayerPrefs by the
 * Init...FromPlayerPrefs methods, which check them against the pet and item dictionaries and so
 * need those filled first. During play, OnStartPlayGame, ObtainAItem and OnFinishPlayGame reset
 * and count pickups, while the buddy ranking list, sorted by ascending score, drives the target
 * index behind the current rank.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class UserData
{

    public delegate void RefreshGoldCash_Delegate();

    public delegate void RefreshItemAmount_Delegate();

    /// <summary>
    /// Invoked by AddGold and AddCash after the balance changes; SetGold and SetCash change the
    /// balance without invoking it.
    /// </summary>
    public RefreshGoldCash_Delegate RefreshGoldCash;

    private static UserData s_inst = null;

    /// <summary>
    /// Set by Init on its first call, so any later call to Init returns at once.
    /// </summary>
    public bool mIntialized = false;

    // ..userinfo...
    public bool mbGuestMode = false;

    // ...message...
    public bool mbMessageAlarm = true;
    public int nMessageCount = 0;
    public DateTime mMessageUpdateTime = new DateTime();
    
    // ...witch/pet..
    public Dictionary<int, WSCharacterInfo> mWitchInfos = new Dictionary<int, WSCharacterInfo>();
    public Dictionary<int, WSPetInfo> mPetInfos = new Dictionary<int, WSPetInfo>();
    /// <summary>
    /// Outer key is the buddy's UserID and inner key is CharacterID minus one, so character 1 is
    /// stored under 0.
    /// </summary>
    public Dictionary<int, Dictionary<int, WSNetGetUserBuddyWitchListData>> mBuddyWitchList = new Dictionary<int, Dictionary<int, WSNetGetUserBuddyWitchListData>>();
	public Dictionary<string, WSNetGetUserInviteListData> mInviteList = new Dictionary<string, WSNetGetUserInviteListData> ();

    /// <summary>
    /// Filled by SetBuddyStageRankingList with keys 0, 1, 2… in ascending score order; the
    /// target-score methods index it by those keys as if it were a list, so the keys must stay
    /// contiguous from 0.
    /// </summary>
    public Dictionary<int, WSNetGetUserBuddyScoreByIDAndStageData> mBuddyStageRanking = new Dictionary<int, WSNetGetUserBuddyScoreByIDAndStageData>();
    public Dictionary<int, WSNetGetUserScoreStageListData> mMyScoreStageList = new Dictionary<int, WSNetGetUserScoreStageListData>();

    public Dictionary<int, WSNetGetUserMessageListData> mUserMessageList = new Dictionary<int, WSNetGetUserMessageListData>();

    public Dictionary<int, WSExp> mExpDictionary = new Dictionary<int,WSExp>();

    // ...UserInfo...
    public GetUserInfoData mUserInfoData = null;
	public WSCharacterInfo mSelectedFriendWitch = null;
	/// <summary>
	/// Overwritten with the stage passed to OnStartPlayGame.
	/// </summary>
	public int sStageID=1;
    public int mMyScore = 0;
    public int mMyRank = 1;
    public int mFirstScore = 100000;
    public int mBestRecord = 999999;

    public GetPlay3RankingListData mGetPlay3RankingListData = null;
    public GetPlayStageRankingListData mGetPlayStageRankingListData = null;
    public int mObtainCoin = 0;
    public int mObtainPoint = 0;
    public int mUserPlayID = 0;
    public int mUserPlayStageID = 0;
    /// <summary>
    /// Unique pet ids in the two equipped slots, with 0 meaning empty; Set and Release also write
    /// them to the PlayerPrefs keys PetSlot00 and PetSlot01.
    /// </summary>
    public int[] mUsingPetSlot = new int[2];

    public Dictionary<int, WSNetGetUserBuddyScoreListData> mBuddyScoreList = new Dictionary<int, WSNetGetUserBuddyScoreListData>();
    public Dictionary<int, WSNetGetUserAuthListData> mAuthList = new Dictionary<int, WSNetGetUserAuthListData>();
    // ..items..
    public Dictionary<int, WSHaveItem> mInventoryItems = new Dictionary<int, WSHaveItem>();
    /// <summary>
    /// Item ids in the three equipped battle-item slots, with 0 meaning empty, stored under the
    /// keys BattleItemSlot00 to BattleItemSlot02.
    /// </summary>
    private int[] mUsingBattleItemSlot = new int[3];

    /// <summary>
    /// These defaults match the item ids 201 and 301 that ClearUserItemUnitInfo always puts back
    /// into the inventory.
    /// </summary>
    public int mSelectedRoomId = 201;
    public int mSelectedPotId = 301;

    public string mSelectedRoomName = "item_room01";
    public string mSelectedPotName = "item_pot01";

    // ..play..
    public int mPlayStage = 1;
    public int mPlayLevel = 1;

    /// <summary>
    /// Counts pickups for the whole run, while mObtainItemsStage counts only the current stage;
    /// OnStartStage clears just the stage one.
    /// </summary>
    public Dictionary<int, WSHaveItem> mObtainItems = new Dictionary<int, WSHaveItem>();
    public Dictionary<int, WSHaveItem> mObtainItemsStage = new Dictionary<int, WSHaveItem>();
    public List<WSPlayWitchInfos> mPlayWitchInfos = new List<WSPlayWitchInfos>();

    /// <summary>
    /// Latest stage ranking per StageID; SetStageRankingListByID replaces an entry when the same
    /// StageID arrives again.
    /// </summary>
    Dictionary<int, GetPlayStageRankingListData> mStageRankingListByID = new Dictionary<int, GetPlayStageRankingListData>();

    /// <summary>
    /// Re-sorted by descending PlayScore after every AddRankingListData, so index 0 is always the
    /// top score.
    /// </summary>
    public List<GetPlayRankingListData> mPlayRankingListDatas = new List<GetPlayRankingListData>();

    List<GetPlayStageRankingListData> mTargetRankingScores = new List<GetPlayStageRankingListData>();

    /// <summary>
    /// Position in mBuddyStageRanking of the buddy to beat next. GetNextTargetScore only moves it
    /// forward and sets it to Count once every buddy is beaten; ResetTargetScores puts it back to
    /// 0.
    /// </summary>
    int mCurrTargetScoreIdx = 0;

    /// <summary>
    /// Creates the instance on the first access and returns that same one on every later access.
    /// </summary>
    public static UserData Instance
    {
        get
        {
            if (s_inst != null)
                return s_inst;
            s_inst = new UserData();
            return s_inst;
        }
    }

    /// <summary>
    /// Builds level records with a running total. For example, EXP 100 then 200 give totalExp 100
    /// and 300. The sum follows the order in which the table enumerates. Dictionary.Add throws on
    /// an existing level, so a second call without clearing mExpDictionary fails.
    /// </summary>
    public void MakeExpTable()
    {
        int totalEXP = 0;
        Dictionary<int, Table.EXP_LEVEL> expTable = DataManager.GetExpTable();
        foreach (KeyValuePair<int, Table.EXP_LEVEL> kvp in expTable)
        {
            WSExp exp = new WSExp();
            exp.level = kvp.Value.LEVEL;
            exp.requireExp = kvp.Value.EXP;
            totalEXP = totalEXP + exp.requireExp;
            exp.totalExp = totalEXP;

            mExpDictionary.Add(exp.level, exp);
        }
    }

    /// <summary>
    /// Returns null for a level that is not in the table instead of throwing.
    /// </summary>
    public WSExp GetExp(int nLevel)
    {
        if (mExpDictionary.ContainsKey(nLevel) == true)
        {
            return mExpDictionary[nLevel];
        }
        return null;
    }

    /// <summary>
    /// Adding the same UserID and CharacterID pair twice throws, because the inner dictionary uses
    /// Add.
    /// </summary>
    public void AddBuddyWitchList(WSNetGetUserBuddyWitchListData data)
    {
        if (mBuddyWitchList.ContainsKey(data.UserID) == true)
        {
            mBuddyWitchList[data.UserID].Add(data.CharacterID - 1, data);
        }
        else
        {
            Dictionary<int, WSNetGetUserBuddyWitchListData> newUserData = new Dictionary<int, WSNetGetUserBuddyWitchListData>();
            newUserData.Add(data.CharacterID - 1, data);
            mBuddyWitchList.Add(data.UserID, newUserData);
        }
    }

    /// <summary>
    /// Only updates the characters already seeded by ClearWitchData (ids 1 to 3) and marks them
    /// purchased; data for any other CharacterID is ignored.
    /// </summary>
    public void AddWitchInfo(GetUserItemWitchListByIDData data)
    {
        if (mWitchInfos.ContainsKey(data.CharacterID))
        {
            mWitchInfos[data.CharacterID].bPurchase = true;
            mWitchInfos[data.CharacterID].witchInfo = data;
        }
    }

    /// <summary>
    /// Upserts by petData.ID. An existing WSPetInfo keeps its object and only swaps its data, so
    /// references held elsewhere see the update.
    /// </summary>
    public void AddPetInfo(GetUserItemPetListByIDData petData)
    {
        if (mPetInfos.ContainsKey(petData.ID) == true)
        {
            mPetInfos[petData.ID].petData = petData;
        }
        else
        {
            mPetInfos.Add(petData.ID, new WSPetInfo(petData));
        }
    }

    public WSPetInfo GetPetInfoByUniqId(int id)
    {
        if (mPetInfos.ContainsKey(id))
        {
            return mPetInfos[id];
        }
        return null;
    }

    /// <summary>
    /// Palyer Pref에서 읽어들인 slot PetInfo의 데이터를 업데이트합니다.
    /// </summary>
    public void InitUsingPetInfoFromPlayerPrefs()
    {
        // The stored slots must be checked against mPetInfos, so this has to run after the pet
        // list is loaded; otherwise every stored pet is treated as unknown and reset to 0.
        int petUniqId = 0;
        bool update = false;
        string petsKey;

        for (int i = 0; i < 2; ++i)
        {
            // The "d2" format pads the index to two digits, which gives PetSlot00 and PetSlot01.
            petsKey = "PetSlot" + i.ToString("d2");
            if (PlayerPrefs.HasKey(petsKey))
            {
                petUniqId = PlayerPrefs.GetInt(petsKey);
                update = false;

                // A stored pet that is no longer owned, or has no uses left, is dropped. The key
                // is then rewritten to 0 so that it is not checked again.
                if (petUniqId > 0)
                {
                    if (mPetInfos.ContainsKey(petUniqId) == false)
                    {
                        petUniqId = 0;
                        update = true;
                    }
                    else if (mPetInfos[petUniqId].petData.UseCount <= 0)
                    {
                        petUniqId = 0;
                        update = true;
                    }
                }

                // A slot whose key is missing keeps its current value.
                mUsingPetSlot[i] = petUniqId;

                if (update)
                {
                    PlayerPrefs.SetInt(petsKey, 0);
                    PlayerPrefs.Save();
                }
            }
        }
    }

    /// <summary>
    /// Returns null both for an index outside 0–1 and for an empty slot, because an id of 0 finds
    /// no entry in mPetInfos.
    /// </summary>
    public WSPetInfo GetUsingPetInfoBySlot(int slot)
    {
        if (slot >= 2 || slot < 0)
        {
            return null;
        }
        return GetPetInfoByUniqId(mUsingPetSlot[slot]);
    }

    /// <summary>
    /// Returns the pet only if it is currently equipped in one of the two slots.
    /// </summary>
    public WSPetInfo GetUsingPetInfoByUniqID(int uniqID)
    {
        for (int i = 0; i < 2; ++i)
        {
            if (uniqID == mUsingPetSlot[i])
            {
                return GetPetInfoByUniqId(uniqID);
            }
        }
        return null;
    }

    /// <summary>
    /// Returns false if the pet is already equipped, unknown, or has a UseCount of 0 or less. On
    /// success the slot is saved to PlayerPrefs at once.
    /// </summary>
    public bool SetUsingPetInfoByUniqID(int uniqueID)
    {
        for (int i = 0; i < 2; ++i)
        {
            if (uniqueID == mUsingPetSlot[i])
            {
                return false;
            }
        }
        // If no slot is empty, empty_slot stays 0, so slot 0's pet is replaced by the new one.
        int empty_slot = 0;
        for (int i = 0; i < 2; ++i)
        {
            if (mUsingPetSlot[i] <= 0)
            {
                empty_slot = i;
                break;
            }
        }

        if (mPetInfos.ContainsKey(uniqueID))
        {
            if (mPetInfos[uniqueID].petData.UseCount <= 0)
            {
                return false;
            }
            mUsingPetSlot[empty_slot] = uniqueID;

            string petsKey = "PetSlot" + empty_slot.ToString("d2");
            PlayerPrefs.SetInt(petsKey, uniqueID);
            PlayerPrefs.Save();
            return true;
        }
        return false;
    }

    /// <summary>
    /// Clears the first slot holding this id and writes 0 to its PlayerPrefs key; an id that is not
    /// equipped changes nothing.
    /// </summary>
    public void ReleaseUsingPetInfoByUniqID(int uniqueID)
    {
        for (int i = 0; i < 2; ++i)
        {
            if (uniqueID == mUsingPetSlot[i])
            {
                Debug.Log("nmkLog/////// ReleaseUsingPetInfoByUniqID");
                mUsingPetSlot[i] = 0;
                string petsKey = "PetSlot" + i.ToString("d2");
                PlayerPrefs.SetInt(petsKey, 0);
                PlayerPrefs.Save();
                break;
            }
        }
    }

    /// <summary>
    /// Joins the equipped pet ids with commas and skips empty slots. For example, slots {12, 34}
    /// give "12,34", {0, 34} gives "34", and two empty slots give an empty string.
    /// </summary>
    public void GetUsingPetString(out string param)
    {
        param = string.Empty;
        int check = 0;

        for (int i = 0; i < 2; ++i)
        {
            if (mUsingPetSlot[i] > 0)
            {
                if (0 < check)
                {
                    param += ",";
                }
                param += mUsingPetSlot[i].ToString();
                ++check;
            }
        }
    }

    public int GetUsingPetCount()
    {
        int using_cnt = 0;
        if (0 < mUsingPetSlot[0])
        {
            ++using_cnt;
        }
        if (0 < mUsingPetSlot[1])
        {
            ++using_cnt;
        }

        return using_cnt;
    }

    /// <summary>
    /// Uses up one use of each equipped pet. A pet that reaches 0 is taken out of its slot in
    /// memory only. Its PlayerPrefs key is not rewritten here, but InitUsingPetInfoFromPlayerPrefs
    /// drops such a pet later.
    /// </summary>
    public void DecUsingPetCount()
    {
        for (int i = 0; i < 2; ++i)
        {
            // An empty slot holds 0, which finds no pet and is skipped.
            WSPetInfo petInfo = GetPetInfoByUniqId(mUsingPetSlot[i]);
            if (petInfo != null)
            {
                petInfo.petData.UseCount--;
                if (petInfo.petData.UseCount <= 0)
                {
                    mUsingPetSlot[i] = 0;
                }
            }
        }
    }

    /// <summary>
    /// Call this before repopulating, because AddAuthInfo uses Add and throws on an auth type that
    /// is already present.
    /// </summary>
    public void ClearAuthList()
    {
        mAuthList.Clear();
    }
    public void AddAuthInfo(WSNetGetUserAuthListData data, int nAuthType)
    {
        mAuthList.Add(nAuthType, data);
    }

    public WSNetGetUserAuthListData GetAuthInfo(int nAuthType)
    {
        if (mAuthList.ContainsKey(nAuthType))
        {
            return mAuthList[nAuthType];
        }
        return null;
    }

    /// <summary>
    /// Changes one field of an existing entry, picked by command. An unknown command or auth type
    /// changes nothing.
    /// </summary>
    public void UpdateAuthInfo(int nAuthType, string command, string targetValue)
    {
        if(mAuthList.ContainsKey(nAuthType))
        {
            if (command.Equals("ChangeID"))
            {
                mAuthList[nAuthType].AuthID = targetValue;
            }
            else if (command.Equals("ChangeToken"))
            {
                mAuthList[nAuthType].AuthToken = targetValue;
            }
            else if (command.Equals("ChangeNick"))
            {
                mAuthList[nAuthType].AuthNick = targetValue;
            }
            else if (command.Equals("ChangeEmail"))
            {
                mAuthList[nAuthType].AuthEmail = targetValue;
            }
        }
    }

    /// <summary>
    /// After clearing, the inventory always holds the two default items 201 and 301 with count 1,
    /// which match the default room and pot selections.
    /// </summary>
    public void ClearUserItemUnitInfo()
    {
        mInventoryItems.Clear();

        Instance.AddUserItemUnitInfo(-3, -1, 201, 1);
        Instance.AddUserItemUnitInfo(-4, -1, 301, 1);
    }

    /// <summary>
    /// Sets the count outright rather than adding to it. An existing entry keeps its original
    /// uniqId, because only itemNo, itemID and count are overwritten.
    /// </summary>
    public void SetUserItemUnitInfo(GetUserItemUnitListByIDData data)
    {
        if(mInventoryItems.ContainsKey(data.ItemID))
        {
            mInventoryItems[data.ItemID].itemNo = data.ItemNo;
            mInventoryItems[data.ItemID].itemID = data.ItemID;
            mInventoryItems[data.ItemID].count = data.ItemCount;
        }
        else
        {
            mInventoryItems.Add(data.ItemID, new WSHaveItem(data.ItemNo, data.ID, data.ItemID, data.ItemCount));
        }
    }

    /// <summary>
    /// Adds to the count of an existing item. For a new item it creates an entry with the given
    /// count.
    /// </summary>
    public void AddUserItemUnitInfo(int itemNo, int uniq, int itemID, int count)
    {
        if (mInventoryItems.ContainsKey(itemID))
        {
            mInventoryItems[itemID].count += count;
        }
        else
        {
            mInventoryItems.Add(itemID, new WSHaveItem(itemNo, uniq, itemID, count));
        }
    }

    /// <summary>
    /// Clamps at zero. For example, a count of 2 minus 5 leaves 0. An unknown item id is ignored.
    /// </summary>
    public void SubstractUserItemUnit(int itemID, int count)
    {
        if (mInventoryItems.ContainsKey(itemID))
        {
            mInventoryItems[itemID].count -= count;
            if (mInventoryItems[itemID].count < 0)
            {
                mInventoryItems[itemID].count = 0;
            }
        }
    }

    public WSHaveItem GetUserItemUnitByItemID(int itemID)
    {
        if (mInventoryItems.ContainsKey(itemID))
        {
            return mInventoryItems[itemID];
        }
        return null;
    }

    /// <summary>
    /// Unlike the gold and cash accessors, this has no null check, so it needs mUserInfoData to be
    /// set.
    /// </summary>
    public int HatCount
    {
        get { return mUserInfoData.HatCount; }
        set { mUserInfoData.HatCount = value; }
    }

    /// <summary>
    /// Returns 0 for an item that is not in the inventory.
    /// </summary>
    public int GetUserItemUnitCount(int itemID)
    {
        int count = 0;
        if (mInventoryItems.ContainsKey(itemID))
        {
            count = mInventoryItems[itemID].count;
        }
        return count;
    }

    /// <summary>
    /// Palyer Pref에서 읽어들인 slot BattleItem의 데이터를 업데이트합니다.
    /// </summary>
    public void InitUsingBattleItemFromPlayerPrefs()
    {
        int itemID = 0;
        bool update = false;
        string itemKey;

        // Does for the three battle-item slots what InitUsingPetInfoFromPlayerPrefs does for pets.
        // A stored item that is missing from mInventoryItems, or has a count of 0 or less, is
        // reset to 0 both in memory and in PlayerPrefs.
        for (int i = 0; i < 3; ++i)
        {
            itemKey = "BattleItemSlot" + i.ToString("d2");
            if (PlayerPrefs.HasKey(itemKey))
            {
                itemID = PlayerPrefs.GetInt(itemKey);
                update = false;

                if (itemID > 0)
                {
                    if (mInventoryItems.ContainsKey(itemID) == false)
                    {
                        itemID = 0;
                        update = true;
                    }
                    else if (mInventoryItems[itemID].count <= 0)
                    {
                        itemID = 0;
                        update = true;
                    }
                }

                mUsingBattleItemSlot[i] = itemID;

                if (update)
                {
                    PlayerPrefs.SetInt(itemKey, 0);
                    PlayerPrefs.Save();
                }
            }
        }
    }

    /// <summary>
    /// Returns 0 for an index outside 0–2, which is the same value as an empty slot.
    /// </summary>
    public int GetUsingBattleItemIDBySlot(int slot)
    {
        if (slot >= 3 || slot < 0)
        {
            return 0;
        }
        return mUsingBattleItemSlot[slot];
    }

    /// <summary>
    /// Rejects an item that is already equipped, not owned, or has a count of 0 or less. Otherwise
    /// it fills the first empty slot and saves it.
    /// </summary>
    public bool SetUsingBattleItem(int itemID)
    {
        for (int i = 0; i < 3; ++i)
        {
            if (itemID == mUsingBattleItemSlot[i])
            {
                return false;
            }
        }
        // When all three slots are filled, empty_slot stays 0 and slot 0 is overwritten.
        int empty_slot = 0;
        for (int i = 0; i < 3; ++i)
        {
            if (mUsingBattleItemSlot[i] <= 0)
            {
                empty_slot = i;
                break;
            }
        }

        if (mInventoryItems.ContainsKey(itemID))
        {
            if (mInventoryItems[itemID].count <= 0)
            {
                return false;
            }
            mUsingBattleItemSlot[empty_slot] = itemID;

            string itemKey = "BattleItemSlot" + empty_slot.ToString("d2");
            PlayerPrefs.SetInt(itemKey, itemID);
            PlayerPrefs.Save();
            return true;
        }
        return false;
    }

    /// <summary>
    /// Clears only the first slot that holds itemID and resets its PlayerPrefs key to 0.
    /// </summary>
    public void ReleaseUsingBattleItem(int itemID)
    {
        for (int i = 0; i < 3; ++i)
        {
            if (itemID == mUsingBattleItemSlot[i])
            {
                mUsingBattleItemSlot[i] = 0;
                string itemKey = "BattleItemSlot" + i.ToString("d2");
                PlayerPrefs.SetInt(itemKey, 0);
                PlayerPrefs.Save();
                break;
            }
        }
    }

    /// <summary>
    /// Resets the per-run tallies and builds the list of playable witches from every witch entry,
    /// plus the chosen friend's witch if there is one.
    /// </summary>
    public void OnStartPlayGame(int level, int stage)
    {
        mPlayStage = stage;
        mPlayLevel = level;

        sStageID = mPlayStage;

        mObtainItems.Clear();
        mObtainItemsStage.Clear();

        mObtainCoin = 0;
        mObtainPoint = 0;

        mPlayWitchInfos.Clear();
        // WSPlayWitchInfos marks any witch that is not purchased as already played, so only
        // purchased witches start out available.
        foreach (WSCharacterInfo info in mWitchInfos.Values)
        {
            mPlayWitchInfos.Add(new WSPlayWitchInfos(info, false));
        }

		if (mSelectedFriendWitch != null)
		{
			mPlayWitchInfos.Add (new WSPlayWitchInfos (mSelectedFriendWitch, false));
		}
    }

    /// <summary>
    /// Also drops the selected friend witch, so the next run does not include it unless a friend
    /// witch is set again.
    /// </summary>
    public void OnFinishPlayGame()
    {
        mObtainItems.Clear();
        mObtainItemsStage.Clear();

        mObtainCoin = 0;
        mObtainPoint = 0;
        mPlayWitchInfos.Clear();
        mSelectedFriendWitch = null;
    }

    /// <summary>
    /// Counts one pickup in both the run tally and the stage tally. A new entry is created with
    /// count 0 and then raised to 1.
    /// </summary>
    public void ObtainAItem(int itemId)
    {
        if (!mObtainItems.ContainsKey(itemId))
        {
            mObtainItems.Add(itemId, new WSHaveItem(1, -1, itemId, 0));
        }

        ++mObtainItems[itemId].count;

        if (!mObtainItemsStage.ContainsKey(itemId))
        {
            mObtainItemsStage.Add(itemId, new WSHaveItem(1, -1, itemId, 0));
        }

        ++mObtainItemsStage[itemId].count;
    }

    public void OnStartStage()
    {
        mObtainItemsStage.Clear();
    }

    /// <summary>
    /// The param is cast with as, so anything other than this array type becomes null and the
    /// foreach throws. A later entry with the same StageID replaces the earlier one.
    /// </summary>
    public void SetStageRankingListByID(object param)
    {
        GetPlayStageRankingListData[] stageRankingDatas = param as GetPlayStageRankingListData[];
        foreach (GetPlayStageRankingListData data in stageRankingDatas)
        {
            if (!mStageRankingListByID.ContainsKey(data.StageID))
            {
                mStageRankingListByID.Add(data.StageID, data);
            }
            else
            {
                mStageRankingListByID[data.StageID] = data;
            }
        }
    }

    public GetPlayStageRankingListData GetStageRankingListByID(int stageID)
    {
        if (mStageRankingListByID.ContainsKey(stageID))
        {
            return mStageRankingListByID[stageID];
        }
        return null;
    }

    /// <summary>
    /// Re-sorts after every insert; List.Sort is not stable, so entries with equal scores may swap
    /// places.
    /// </summary>
    public void AddRankingListData(GetPlayRankingListData info)
    {
        mPlayRankingListDatas.Add(info);
        mPlayRankingListDatas.Sort(new WSPlayRankingListComparer());
    }

    public void ResetTargetScores()
    {
        mCurrTargetScoreIdx = 0;
        mTargetRankingScores.Clear();
    }

    /// <summary>
    /// Re-sorted by ascending PlayScore after each insert.
    /// </summary>
    public void AddTargetScores(GetPlayStageRankingListData info)
    {
        mTargetRankingScores.Add(info);
        mTargetRankingScores.Sort(new WSPlayStageRankingComparer());
    }

    /// <summary>
    /// The rank is Count − index + 1. With 3 buddies: index 0 gives 4; index 2 gives 2, or 1 once
    /// RankPoint beats the top score; after GetNextTargetScore sets the index to Count (3), it
    /// gives 1. With no buddies the rank is 1.
    /// </summary>
    public int GetCurrRanking()
    {
        if (mBuddyStageRanking.Count > 0)
        {
            if (mCurrTargetScoreIdx == mBuddyStageRanking.Count - 1 &&
                    WSGameManager.Instance.RankPoint > mBuddyStageRanking[mCurrTargetScoreIdx].PlayScore)
            {
                return 1;
            }
            else
            {
                return mBuddyStageRanking.Count - mCurrTargetScoreIdx + 1;
            }
        }
        return 1;
    }

    /// <summary>
    /// Returns null when the index is past the last entry, as with the Count value set by
    /// GetNextTargetScore once no buddy is left to beat.
    /// </summary>
    public WSNetGetUserBuddyScoreByIDAndStageData GetCurrTargetScore()
    {
        if (mCurrTargetScoreIdx >= 0 && mBuddyStageRanking.Count > mCurrTargetScoreIdx)
        {
            return mBuddyStageRanking[mCurrTargetScoreIdx];
        }
        return null;
    }

    /// <summary>
    /// Returns the highest-scoring buddy, or null when the list is empty. When scores tie, the
    /// earliest entry is kept.
    /// </summary>
    public WSNetGetUserBuddyScoreByIDAndStageData GetFirstTargetScore()
    {
        WSNetGetUserBuddyScoreByIDAndStageData firstTarget = null;
        for (int i = 0; i < mBuddyStageRanking.Count; ++i)
        {
            if (firstTarget == null)
            {
                firstTarget = mBuddyStageRanking[i];
            }
            else if (firstTarget.PlayScore < mBuddyStageRanking[i].PlayScore)
            {
                firstTarget = mBuddyStageRanking[i];
            }
        }

        return firstTarget;
    }

    /// <summary>
    /// Because the list is in ascending order, the first score above rankScore is the nearest buddy
    /// still ahead. For example, with scores [100, 250, 400], index 0 and rankScore 260, the index
    /// moves to 2 and 400 is returned. With 500, the index becomes 3 and null is returned.
    /// </summary>
    public WSNetGetUserBuddyScoreByIDAndStageData GetNextTargetScore(int rankScore)
    {
        for (int i = mCurrTargetScoreIdx; i < mBuddyStageRanking.Count; ++i)
        {
            if (mBuddyStageRanking[i].PlayScore > rankScore)
            {
                mCurrTargetScoreIdx = i;
                return mBuddyStageRanking[mCurrTargetScoreIdx];
            }
        }

        mCurrTargetScoreIdx = mBuddyStageRanking.Count;
        return null;
    }

    /// <summary>
    /// Sorts the buddies by ascending score and stores them under consecutive keys.
    /// mBuddyStageRanking must be empty before the call, because Add throws if key 0 already
    /// exists.
    /// </summary>
    public void SetBuddyStageRankingList(WSNetGetUserBuddyScoreByIDAndStageData[] datas)
    {
        List<WSNetGetUserBuddyScoreByIDAndStageData> sortList = new List<WSNetGetUserBuddyScoreByIDAndStageData>();

        foreach (WSNetGetUserBuddyScoreByIDAndStageData vsData in datas)
        {
            sortList.Add(vsData);
        }
        sortList.Sort(new WSPlayBuddyStageRankComparer());

        int offset = 0;

        foreach (WSNetGetUserBuddyScoreByIDAndStageData info in sortList)
        {
            // Skips the entry whose AuthID matches the player's own Facebook auth; offset is not
            // advanced, so the keys stay contiguous.
            WSNetGetUserAuthListData data = Instance.GetAuthInfo((int)WSNetworkManager.eAuthType.AT_FACEBOOK);
            if (data != null && data.AuthID == info.AuthID)
            {
                continue;
            }
            Instance.mBuddyStageRanking.Add(offset, info);
            Debug.Log("nmkLog/////////OnNetResultGetPlayStageRankingListOfID : score - " + info.PlayScore);
            ++offset;
        }
    }

    /// <summary>
    /// Clamps to the range 1–3. For example, 5 becomes 3 and 0.5 becomes 1.
    /// </summary>
    public void SetControlSense(float sense)
    {
        m_fControlSense = sense;
        m_fControlSense = Mathf.Clamp(m_fControlSense, 1f, 3f);
    }

    public float GetControlSense()
    {
        return m_fControlSense;
    }

    public void SetMessageAlarm(bool onoff)
    {
        mbMessageAlarm = onoff;
    }

    public bool GetMessageAlarm()
    {
        return mbMessageAlarm;
    }

    #region ..UnityInfo...

    /// <summary>
    /// Does nothing while mUserInfoData is null, and then no refresh callback fires either.
    /// </summary>
    public void AddGold( int gold )
    {
        if (mUserInfoData != null)
        {
            mUserInfoData.GameMoney += gold;
            if (RefreshGoldCash != null)
            {
                RefreshGoldCash();
            }
        }
    }

    /// <summary>
    /// Neither SetGold nor SetCash invokes RefreshGoldCash, so listeners must refresh on their own
    /// after setting a balance.
    /// </summary>
    public void SetGold( int gold )
    {
        if (mUserInfoData != null)
        {
            mUserInfoData.GameMoney = gold;
        }
    }

    public void SetCash( int cash )
    {
        if (mUserInfoData != null)
        {
            mUserInfoData.Cash = cash;
        }
    }

    public void AddCash( int cash )
    {
        if (mUserInfoData != null)
        {
            mUserInfoData.Cash += cash;
            if (RefreshGoldCash != null)
            {
                RefreshGoldCash();
            }
        }
    }

    /// <summary>
    /// The getters return 0 while mUserInfoData is null, so 0 does not tell a real zero balance
    /// from missing data.
    /// </summary>
    public int GetGold()
    {
        if (mUserInfoData != null)
        {
            return mUserInfoData.GameMoney;
        }
        return 0;
    }

    public int GetCash()
    {
        if (mUserInfoData != null)
        {
            return mUserInfoData.Cash;
        }
        return 0;
    }

    /// <summary>
    /// Returns 0 when no ranking data has been received.
    /// </summary>
    public int GetRankTotal()
    {
        if (mGetPlay3RankingListData != null)
        {
            return mGetPlay3RankingListData.PlayRank;
        }
        return 0;
    }

    public string GetUserID()
    {
        return m_UserID;
    }

    public void SetUserID(string id)
    {
        m_UserID = id;
    }

    #endregion

    #region ..Refresh Game Items.....
    public RefreshItemAmount_Delegate RefreshItemAmount;
    /// <summary>
    /// Invokes the item-amount listeners if any are attached; nothing happens when none are.
    /// </summary>
    public void RefreshItem()
    {
        if (RefreshItemAmount != null)
        {
            RefreshItemAmount();
        }
    }

    #endregion

    #region Game Data

    /// <summary>
    /// Only the first call does any work. Witch data is seeded before the options are applied.
    /// </summary>
    public void Init()
    {
        if (mIntialized)
        {
            return;
        }
        mIntialized = true;

        // This 1 is replaced straight away by InitGameOption, with the stored value or the 1.5
        // default after clamping.
        m_fControlSense = 1f;

        DataManager.Init("BinaryData/Table");

        InitUserData();
        InitGameOption();
        WSDlg_HelpTip.InitHelpTipPlayerPref();
    }

    private void InitUserData()
    {
        ClearWitchData();
    }

    /// <summary>
    /// Resets the witch entries to characters 1, 2 and 3, none of them purchased, so AddWitchInfo
    /// has entries to update.
    /// </summary>
    public void ClearWitchData()
    {
        mWitchInfos.Clear();
        mWitchInfos.Add(1, new WSCharacterInfo(1, false));
        mWitchInfos.Add(2, new WSCharacterInfo(2, false));
        mWitchInfos.Add(3, new WSCharacterInfo(3, false));
    }

    /// <summary>
    /// For each option, a missing key is written with its default (1 for on, or 1.5) and that
    /// default is applied. A stored 0 means off and any other value means on.
    /// </summary>
    private void InitGameOption()
    {
        int value = 1;
        bool bOnOff = true;
        if (PlayerPrefs.HasKey("OptionBGM"))
        {
            value = PlayerPrefs.GetInt("OptionBGM");
            if (value == 0)
            {
                bOnOff = false;
            }
            else
            {
                bOnOff = true;
            }
            WSSoundManager.Instance.SetBGM(bOnOff);
        }
        else
        {
            PlayerPrefs.SetInt("OptionBGM", value);
            PlayerPrefs.Save();
            WSSoundManager.Instance.SetBGM(bOnOff);
        }

        value = 1;
        bOnOff = true;
        if (PlayerPrefs.HasKey("OptionFX"))
        {
            value = PlayerPrefs.GetInt("OptionFX");
            if (value == 0)
            {
                bOnOff = false;
            }
            else
            {
                bOnOff = true;
            }
            WSSoundManager.Instance.SetFX(bOnOff);
        }
        else
        {
            PlayerPrefs.SetInt("OptionFX", value);
            PlayerPrefs.Save();
            WSSoundManager.Instance.SetFX(bOnOff);
        }

        float fValue = 1.5f;
        if (PlayerPrefs.HasKey("OptionControl"))
        {
            // The stored value is clamped by SetControlSense, but the clamped result is not
            // written back to PlayerPrefs.
            fValue = PlayerPrefs.GetFloat("OptionControl");
            SetControlSense(fValue);
        }
        else
        {
            PlayerPrefs.SetFloat("OptionControl", fValue);
            PlayerPrefs.Save();
            SetControlSense(fValue);
        }

        // Besides the alarm flag, this also calls NativeManager.SetRegister with 0 or 1 to match
        // it; a missing key counts as on.
        value = 1;
        if (PlayerPrefs.HasKey("OptionMSGAlarm"))
        {
            value = PlayerPrefs.GetInt("OptionMSGAlarm");
            Debug.Log("nmkLog//////////////////OptionMsgAlam in, iMggAlarm : " + value); 
            if (value == 0)
            {
                NativeManager.Instance.SetRegister(0);
                SetMessageAlarm(false);
            }
            else
            {
                NativeManager.Instance.SetRegister(1);
                SetMessageAlarm(true);
            }
        }
        else
        {
            Debug.Log("nmkLog//////////////////OptionMsgAlam Out, "); 
            NativeManager.Instance.SetRegister(1);
            PlayerPrefs.SetInt("OptionMSGAlarm", value);
            PlayerPrefs.Save();
            SetMessageAlarm(true);
        }
    }

    /// <summary>
    /// Korean and ChineseSimplified both map to Korean; every other system language maps to
    /// English.
    /// </summary>
    public static SystemLanguage GetFontLanguage()
    {
        if (Application.systemLanguage == SystemLanguage.Korean)
        {
            return Application.systemLanguage;
        }
        else if (Application.systemLanguage == SystemLanguage.ChineseSimplified)
        {
            return SystemLanguage.Korean;
        }
        else
        {
            return SystemLanguage.English;
        }
    }

    #endregion

    public UserData() { }
    private float m_fControlSense;
    private int m_iHelp;
    private string m_UserID;
}

/// <summary>
/// witchInfo stays null until AddWitchInfo stores the purchased data for this character.
/// </summary>
public class WSCharacterInfo
{
    public int characterID;
    public bool bPurchase;
    public GetUserItemWitchListByIDData witchInfo;

    public WSCharacterInfo(int id, bool pur)
    {
        characterID = id;
        bPurchase = pur;
        witchInfo = null;
    }
}

public class WSAssetBundleInfo
{
    public string abName;
    public int abVersion;

    public WSAssetBundleInfo(string nm, int ver)
    {
        abName = nm;
        abVersion = ver;
    }
}

public class WSPetInfo
{
    public GetUserItemPetListByIDData petData;

    /// <summary>
    /// petData has no initializer, so this always creates a new record and fills it from the
    /// arguments.
    /// </summary>
    public WSPetInfo(int no, int id, int pp, int shp, int sp, int sg, int type, int amount)
    {
        if (petData == null)
        {
            petData = new GetUserItemPetListByIDData();
        }
        petData.PetNo = no;
        petData.PetID = id;
        petData.PetPower = pp;
        petData.SkillHP = shp;
        petData.SkillPower = sp;
        petData.SkillGold = sg;
        petData.ActionType = type;
        petData.UseCount = amount;
    }

    public WSPetInfo(GetUserItemPetListByIDData pd)
    {
        petData = pd;
    }
}

public class WSHaveItem
{
    public int itemNo;
    public int uniqId;
    public int itemID;
    public int count = 1;

    public WSHaveItem(int no, int uniq, int item, int cnt)
    {
        itemNo = no;
        uniqId = uniq;
        itemID = item;
        count = cnt;
    }
}

public class WSPlayWitchInfos
{
    public WSCharacterInfo charInfo;
    public bool played;

    /// <summary>
    /// played is true when the character is not purchased, even if _played is false.
    /// </summary>
    public WSPlayWitchInfos(WSCharacterInfo _charInfo, bool _played)
    {
        charInfo = _charInfo;
        if (!_charInfo.bPurchase || _played == true)
        {
            played = true;
        }
        else
        {
            played = false;
        }
    }
}

/// <summary>
/// requireExp is the amount for this level alone, while totalExp is the running sum up to and
/// including it.
/// </summary>
public class WSExp
{
    public int level;
    public int requireExp;
    public int totalExp;
}

public class WSPetNEggInfo
{
    public int itemType;
    public int uniquNo;
    public int uniquID;
    public int itemId;
    public int count;

    public WSPetNEggInfo(int type, int no, int uniqId, int id, int cnt)
    {
        itemType = type;
        uniquNo = no;
        uniquID = uniqId;
        itemId = id;
        count = cnt;
    }
}

/// <summary>
/// Sorts in ascending PlayScore order, which the buddy target-score logic depends on.
/// </summary>
public class WSPlayBuddyStageRankComparer : IComparer<WSNetGetUserBuddyScoreByIDAndStageData>
{
    public int Compare(WSNetGetUserBuddyScoreByIDAndStageData x, WSNetGetUserBuddyScoreByIDAndStageData y)
    {
        if (x.PlayScore > y.PlayScore)
        {
            return 1;
        }
        else if (x.PlayScore < y.PlayScore)
        {
            return -1;
        }

        return 0;
    }
}

public class WSPlayStageRankingComparer : IComparer<GetPlayStageRankingListData>
{
    public int Compare(GetPlayStageRankingListData x, GetPlayStageRankingListData y)
    {
        if (x.PlayScore > y.PlayScore)
        {
            return 1;
        }
        else if (x.PlayScore < y.PlayScore)
        {
            return -1;
        }

        return 0;
    }
}

/// <summary>
/// Sorts in descending order: it returns 1 when x scores lower, so higher scores come first.
/// </summary>
public class WSPlayRankingListComparer : IComparer<GetPlayRankingListData>
{
    public int Compare(GetPlayRankingListData x, GetPlayRankingListData y)
    {
        if (x.PlayScore < y.PlayScore)
        {
            return 1;
        }
        else if (x.PlayScore > y.PlayScore)
        {
            return -1;
        }

        return 0;
    }
}
