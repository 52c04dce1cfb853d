/*
 * Holds the signed-in player's state in static members of one component that survives scene loads.
 * Awake sets Instance and creates the PlayerData the accessors read; while that data is missing,
 * getters return defaults and setters do nothing. InitWithAccountData copies account values in.
 * InitLevel builds the per-difficulty level grid that the rank, star, award and selection methods
 * index, and weapon queries go to LSWeaponModule. Currency, nickname and item changes are
 * announced through the event system via Instance, and the file also covers monthly sign-in
 * bitfields, time helpers, level-award flags and a sorted notification list.
 */
using System;
using System.Linq;
using UnityEngine;
using System.Collections.Generic;
using NEventSystem;
using LS;

public class PlayerInfo : MonoBehaviour, NEventSystem.ffIEventDispatcher
{
	public const int PLAYER_SKILL_SLOT_MAX_NUM = 3;

	public const int NICK_NAME_MIN_LEN = 3;
	public const int NICK_NAME_MAX_LEN = 12;
	public const int EXCHANGE_MAX_LENGTH = 10;

    /// <summary>
    /// Assigned in Awake; the currency, nickname and item setters call TriggerEventListener on it,
    /// so those setters need a live component.
    /// </summary>
    public static PlayerInfo Instance = null;
	private ffCEventSystem event_system = new ffCEventSystem("PlayerInfo");
	/// <summary>
	/// Created in Awake; when it is null the getters below fall back to values such as level 1 and
	/// zero currencies, and the setters skip their writes.
	/// </summary>
	private static PlayerData data = null;
	public static int _playerFightingForceTemp = 0;

	#region fields accessors
	public static int level {
		// Clamps to at least 1, so a stored 0 or negative level still reads as 1.
		get { return data != null && data.level >= 1 ? data.level : 1; }
		set {
			if(data != null) {
				data.level = value;
			}
		}
	}
	
	public static int serverTime {
		get {return data != null ? data.serverTime : 1;}
		set {
			if(data != null) {
				data.serverTime = value;
			}
		}
	}

	public static int vipLv {
		get {return data != null ? data.vipLv : 1;}
		set {
			if(data != null) {
				// Stored through a byte cast, so only 0–255 round-trip; writing 300 stores 44.
				data.vipLv = (byte)value;
			}
		}
	}
	
	public static int exp {
		get {return data != null ? data.exp : 0;}
		set {
			if(data != null) {
				data.exp = value;
			}
		}
	}

	public static int monthcardstatus {
		get {return data != null ? data.monthcardstatus : 0;}
		set {
			if(data != null) {
				data.monthcardstatus = value;
			}
		}
	}


	public static int monthprizehold {
		get {return data != null ? data.monthprizehold : 0;}
		set {
			if(data != null) {
				data.monthprizehold = value;
			}
		}
	}

	public static int guestcardstatus {
		get {return data != null ? data.guestcardstatus : 0;}
		set {
			if(data != null) {
				data.guestcardstatus = value;
			}
		}
	}
	
	public static int guestprizehold {
		get {return data != null ? data.guestprizehold : 0;}
		set {
			if(data != null) {
				data.guestprizehold = value;
			}
		}
	}
	
	public static int golds {
		get { return data != null ? data.golds : 0; }
		set {
			// Fires EVENT_ACCOUNT_GOLD_CHANGED, carrying the new total, only when the value
			// actually differs; writing the same amount is silent.
			if(data != null && data.golds != value) {
				data.golds = value;
				Instance.TriggerEventListener("EVENT_ACCOUNT_GOLD_CHANGED", Instance, value);
			}
		}
	}
	
	public static int diamonds {
		get { return data != null ? data.diamonds : 0; }
		set {
			// Same change-only rule as golds, with the diamond event.
			if(data != null && data.diamonds != value) {
				data.diamonds = value;
				Instance.TriggerEventListener("EVENT_ACCOUNT_DIAMOND_CHANGED", Instance, value);
			}
		}
	}

	public static int NewCurrency
	{
		get { return data != null ? data.newCurrency : 0; }
		set
		{
			// Same change-only rule as golds, with its own currency event.
			if (data != null && data.newCurrency != value)
			{
				data.newCurrency = value;
				Instance.TriggerEventListener("EVENT_ACCOUNT_HEJIN_CHANGED", Instance, value);
			}
		}
	}
	
	public static string nickname {
		get {
			if(data != null)
				return data.nickname;
			return string.Empty;
		} 
		set{
			// Empty names are rejected with a warning and leave the stored name untouched.
			if(value.Length <= 0) {
				Debug.LogWarning("Nickname can not be empty!");
				return;
			}
			if(data != null) {
				data.nickname = value;

				// The rename event fires only while the naming tutorial is active; otherwise the
				// name changes without notification.
				if(PlayerInfo_Tutorial.IsTutorialTypeActiving(TutorialType.Tutorial_Name))
					Instance.TriggerEventListener("EVENT_ACCOUNT_NAME_CHANGED", Instance, value);
			}
		}
	}
	
	public static string userId {
		get {
			if(data != null)
				return data.userId;
			return string.Empty;
		} 
		set{
			if(value.Length <= 0) {
				Debug.LogWarning("userid can not be empty!");
				return;
			}
			if(data != null)
				data.userId = value;
		}
	}
	#endregion
	
	#region created and destroy
	void Awake() {
        // Sets Instance and a fresh PlayerData; DontDestroyOnLoad keeps this object, and so
        // Instance, alive across scene loads.
        PlayerInfo.Instance = this;
		DontDestroyOnLoad(gameObject);
		data = new PlayerData();
	}
	
	void Start () {
		
	}
	
	void OnDestroy(){}
	#endregion

    #region player account
	
	public static void AddGolds(int _golds) {
		golds += _golds;
	}
	
	/// <summary>
	/// Clamps at zero: with 50 golds, ReduceGolds(80) leaves 0, and an exact 50 also takes the else
	/// branch and yields 0. Each write goes through the golds setter, so the change event fires.
	/// </summary>
	public static void ReduceGolds(int _golds) {
		if(golds > _golds) {
			golds -= _golds;
		} else {
			golds = 0;
		}
	}
	
	public static void AddDiamonds(int _diamonds){
		diamonds += _diamonds;
	}
	
	/// <summary>
	/// Same zero clamp as ReduceGolds, routed through the diamonds setter.
	/// </summary>
	public static void ReduceDiamonds(int _diamonds){
		if(diamonds > _diamonds){
			diamonds -= _diamonds;
		}else{
			diamonds = 0;
		}
	}

	public static void AddNewCurrency(int newCurrency)
	{
		NewCurrency += newCurrency;
	}

	public static void ReduceNewCurrency(int currency)
	{
		// Same zero clamp as ReduceGolds, routed through the NewCurrency setter.
		if (NewCurrency > currency)
		{
			NewCurrency -= currency;
		}
		else
		{
			NewCurrency = 0;
		}
	}
	
	/// <summary>
	/// Reads data directly rather than through the property, so data must already exist.
	/// </summary>
	public static bool HasEnoughGolds(int golds) {
		return data.golds >= Convert.ToUInt32(golds);
	}
	
	public static bool HasEnoughDiamonds(int diamonds){
		return data.diamonds >= Convert.ToUInt32(diamonds);
	}
	
	/// <summary>
	/// 优惠武器信息（价格、id）
	/// </summary>
	public static List<int> DiscountWeaponGift {
		get { return LSAccountModule.Inst.GetAccountData().listDiscountWeaponCommodity; }
	}
	/// <summary>
	/// 优惠武器结束时间
	/// </summary>
	public static List<DateTime> DiscountWeaponGiftEndTime {
		get { return LSAccountModule.Inst.GetAccountData().listDiscountEndTime; }
	}
	/// <summary>
	/// 检查是否优惠，如果是更新
	/// </summary>
	public static void CheckDiscountWeaponCommodity() {
		LSAccountModule.Inst.GetAccountData().CheckDiscountWeaponCommodity();
	}

	#endregion
    
	#region PlayerWeapon accessors
	/// <summary>
	/// 获取做战场上装备的主武器的OID
	/// </summary>
	public static int EquipedMainWeapon {
		// -1 means no main weapon is equipped.
		get {
			return LSWeaponModule.Inst.MainWeapon == null ? -1 : LSWeaponModule.Inst.MainWeapon.Oid;
		}
		set {
			// Stores whatever GetWeapon returns for the oid, then refreshes the exhibit model if
			// that UI is present.
			LSWeaponModule.Inst.MainWeapon = LSWeaponModule.Inst.GetWeapon(value);
			if(UIFunctionRoot.Instance != null && UIFunctionRoot.Instance.ExhibitPlayer_Show != null) {
				UIFunctionRoot.Instance.ExhibitPlayer_Show.ShowMainWeapon();
			}
		}
	}

	public static int FakedMainWeapon {
		get {
			// Reports the fixed faked-weapon id while a fake weapon is set; passing that id to
			// GetWeaponData resolves to LSWeaponModule.FakeWeapon instead of the armory.
			return LSWeaponModule.Inst.FakeWeapon != null ? G_CONST.FAKED_WEAPON_INSTANCE_ID : G_CONST.INVALID_WEAPON_INSTANCE_ID;
		}
	}

	public static void SetFakedWeapon(ShopItemData_DiscountWeapon commodity) {
		LSWeaponModule.Inst.SetFake(commodity);
	}

	public static void RemoveFakedMainWeapon() {
		LSWeaponModule.Inst.FakeWeapon = null;
	}

	public static int GetWeaponSubType(int oid) {
		WeaponData weaponData = null;
		// Looks up the item template by the weapon's template id; returns -1 when the oid resolves
		// to no weapon.
		if(GetWeaponData(oid, out weaponData))
			return Item.ItemLinkIDToItemTemplate[weaponData.weaponID].subType;
		return -1;
	}
	
	/// <summary>
	/// 获取角色的战力.
	/// </summary>
	/// <returns>The player fighting force.</returns>
	public static int GetPlayerFightingForce(bool contain_mercenary) {
		// The score is hp and attack weighted by G_CONST.ATTR_SCORE_RATE, plus each equipped
		// weapon's weaponScore, truncated to int. Base stats come from the current level, and
		// armor bonuses are folded in only once PlayerInfo_Armor is initialized.
		float playerScore = 0;
		int attack;
		float hp;
		EntityAttrData.GetHeroAttr(level, out attack, out hp);

		WeaponData weaponData1 = null;
		// An empty slot gives oid -1, which finds nothing and leaves the weapon null, so that slot
		// adds no score.
		GetWeaponData(EquipedMainWeapon, out weaponData1);

		WeaponData weaponData2 = null;
		GetWeaponData(EquipedSecondaryWeapon, out weaponData2);

		if(PlayerInfo_Armor.isInit)
		{
			attack += PlayerInfo_Armor.armorAddition.defence;
			hp += PlayerInfo_Armor.armorAddition.health;
		}

		playerScore = hp * G_CONST.ATTR_SCORE_RATE[2]
		+ attack * G_CONST.ATTR_SCORE_RATE[1];
	
		
		if(weaponData1 != null) {
			playerScore += weaponData1.weaponScore;
		}

		if(weaponData2 != null) {
			playerScore += weaponData2.weaponScore;
		}
        // Every call also sends the score in a fighting-rank request to the local server, so
        // reading the value has a side effect.
        LS.LocalServer.Inst.Request(new MsgRefreshFightingRank((int)playerScore));
		return (int)playerScore;
	}
	
	public static int GetPlayerFightingForceTemp {
		get{return _playerFightingForceTemp;}
		set{_playerFightingForceTemp = value;}
	}


	/// <summary>
	/// 获取做战场上装备的副武器的OID
	/// </summary>
	public static int EquipedSecondaryWeapon {
		get {
			return LSWeaponModule.Inst.SecondaryWeapon == null ? -1 : LSWeaponModule.Inst.SecondaryWeapon.Oid;
		}
		set {
			LSWeaponModule.Inst.SecondaryWeapon = LSWeaponModule.Inst.GetWeapon(value);
			// Stores whatever GetWeapon returns, then refreshes the same exhibit display as the
			// main-weapon setter.
			if(UIFunctionRoot.Instance != null && UIFunctionRoot.Instance.ExhibitPlayer_Show != null) {
				UIFunctionRoot.Instance.ExhibitPlayer_Show.ShowMainWeapon();
			}
		}
	}
	
	public static bool IsHaveWeapon(int weaponId)
	{
		// Matches by template weaponID, not by the armory key (oid); the first match wins.
		foreach(WeaponData value in data.armoryWeapons.Values)
		{
			if(value.weaponID == weaponId)
			{
				return true;
			}
		}

		return false;
	}

	public static bool GetWeaponData(int oid, out WeaponData weaponData) {
		if(data != null) {
			// The faked id bypasses the armory and returns the module's fake weapon, succeeding
			// only if one is set.
			if(oid == G_CONST.FAKED_WEAPON_INSTANCE_ID) {
				weaponData = LSWeaponModule.Inst.FakeWeapon;
				return weaponData != null;
			}
			return data.armoryWeapons.TryGetValue(oid, out weaponData);
		} else {
			weaponData = null;
			return false;
		}
	}
	
	public static WeaponData GetWeaponData(int oid) {
		// Convenience form that returns null when the oid is unknown or data is missing.
		WeaponData weaponData = null;
		GetWeaponData(oid, out weaponData);
		return weaponData;
	}
	
	public static Dictionary<int, WeaponData> allWeapons {
		get { return data.armoryWeapons; }
	}
	
	public static WeaponData GetWeaponByWeaponId(int weaponId)
	{
		foreach(WeaponData value in data.armoryWeapons.Values)
		{
			if(value.weaponID == weaponId)
			{
				return value;
			}
		}
		
		return null;
	}
    #endregion
    
	public static void AddExp(int exp) {
		if(data != null) {
			// Writes data.exp directly, so no event fires.
			data.exp = data.exp + exp;
		}
	}
	#region case1:玩家Item


	/// <summary>
    /// 获取道具数量
    /// </summary>
    /// <param name="itemId"></param>
    /// <returns></returns>
    public static int GetItemCount(int itemId)
    {
		// Currencies are not kept in itemList; their mall ids are routed to the currency
		// properties. Any other id reads the stored number, or 0 when absent.
		if(itemId == (int)E_MallItemId.Gold) {
			return golds;
		}

		if(itemId == (int)E_MallItemId.Diamond) {
            return diamonds;
		}

		if (itemId == (int)E_MallItemId.Currency)
		{
			return NewCurrency;
		}

        ItemData itemData = null;
        if (data.itemList.TryGetValue(itemId, out itemData))
        {
            return itemData.number;
        }

        return 0;
    }

    /// <summary>
    /// 判断是否拥有道具
    /// </summary>
    /// <param name="itemId"></param>
    /// <returns></returns>
    public static bool HasItem(int itemId)
    {
        // True for any entry in itemList, including one that ReduceItem has brought to 0, because
        // ReduceItem does not remove entries.
        return data.itemList.ContainsKey(itemId);
    }

    /// <summary>
    /// 获取道具
    /// </summary>
    /// <param name="itemId"></param>
    /// <returns>ItemData</returns>
    public static ItemData GetItemData(int itemId)
    {
        ItemData itemData = null;
        data.itemList.TryGetValue(itemId, out itemData);
        return itemData;
    }

	/// <summary>
	/// 道具增加
	/// </summary>
	/// <param name="itemid">Itemid.</param>
	/// <param name="count">Count.</param>
	/// <returns></returns>
	public static int AddItem(int itemid, int count){
		// Returns the new count, 0 when there is no item list, or -1 for ids above 0xFFFF (65535).
		// Unknown ids get a fresh ItemData and existing ones have count added. The change event
		// carries the item id, not the count.
		if(data == null || data.itemList == null)
			return 0;

		if(itemid>0xFFFF)
		{
			Debug.LogWarning(string.Format("Item id[{0}] will be overflow maxValue[{1}] ", itemid, count));
			return -1;
		}

		ItemData item;
		if(data.itemList.TryGetValue(itemid, out item))
		{
			item.number += count;
		}else 
		{
			item = new ItemData();
			item.number = count;
			item.id = itemid;
			data.itemList.Add(itemid,item);
		}

		Instance.TriggerEventListener("EVENT_ACCOUNT_TEMPLATE_ITEM_CHANGED", Instance, itemid);

		return item.number;
	}

	/// <summary>
	/// 道具减少
	/// </summary>
	/// <param name="itemid">Itemid.</param>
	/// <param name="count">Count.</param>
	/// <returns></returns>
		public static int ReduceItem(int itemid, int count){
		if(data == null || data.itemList == null)
			return 0;
		
		ItemData item;
		// Clamps at zero: with 3 held, ReduceItem(id, 5) stores and returns 0. Unknown ids return
		// 0 and are not added.
		if(data.itemList.TryGetValue(itemid, out item))
		{
			int ret = item.number - count;
			if(ret < 0)
			{
				ret = 0;
			}
			item.number = ret;
			return ret;
		}
		
		return 0;
	}
	public static void ClearItem(){
		data.itemList.Clear();
	}

	#endregion


	public static int LastOnLineTime {
		get{ return data != null ? data.lastOnLineTime : 0; }
		set{
			if(data != null) {
				data.lastOnLineTime = value;
			}
		}
	}

	public static int OnLineCount {
		get{return data != null ? data.onLineCount : 0;}
		set{
			if(data != null) {
				data.onLineCount = value;
			}
		}
	}

	public static int SevenloginTime {
		// Defaults to 1 rather than 0 while data is missing.
		get{return data != null ? data.loginCount : 1;}
		set{
			if(data != null) {
				data.loginCount = value;
			}
		}
	}

	public static int TakeSignInData {
		get{ return data != null ? data.takeSignInNum : 0; }
		set{
			if(data != null) {
				data.takeSignInNum = value;
			}
		}
	}

	public static int TakeSignInNum {
		get{ 
			int signInNum = 0;
			for(int i = 0, maxNum = SignInInfo.GetLastSignInMaxNum(); i < maxNum; ++i)
			{
				// Counts set bits in TakeSignInData among the lowest GetLastSignInMaxNum() bits;
				// data 0b1011 with a max of 7 gives 3, and bits at or above the max are ignored.
				if((1 << i & TakeSignInData) > 0){ 
					signInNum ++;
				}
			}
			return signInNum; 
		}
	}

	public static void InitLevel(Dictionary<int, int> dictLevel, Dictionary<int, int> dictStarAward) {
		// Rebuilds userLevelDatas from the Level tables: one entry per difficulty (difficulty_id =
		// index + 1), each holding per-area lists of ranks that start at 0. This must run before
		// any method that indexes userLevelDatas.
		data.userLevelDatas = new List<C_LevelDatas_Difficulty>(Level.lstLevelDatas.Count);
		for(int i = 0; i < Level.lstLevelDatas.Count; ++i) {
			List<List<LevelInfo>> lvDifficulty = Level.lstLevelDatas[i];
			C_LevelDatas_Difficulty difficultyLevelRank = new C_LevelDatas_Difficulty();
			difficultyLevelRank.area_datas = new List<List<int>>(lvDifficulty.Count);
			difficultyLevelRank.total_level_count = 0;
			difficultyLevelRank.passed_level_count = 0;
			difficultyLevelRank.difficulty_id = i + 1;
			difficultyLevelRank.award = new Dictionary<int, int>(Level.GetDifficultyAreaCount(difficultyLevelRank.difficulty_id));
			for(int nareatemp =1;nareatemp<=Level.GetDifficultyAreaCount(difficultyLevelRank.difficulty_id);nareatemp++){
				// Award ids join area and difficulty as text. Area 3 on difficulty 2 gives "3"+"2"
				// = 32, the same key GetAwardInfoByAreaID builds as area*10+difficulty. Each award
				// starts at 0.
				int awardID=int.Parse( nareatemp.ToString()+difficultyLevelRank.difficulty_id.ToString());
				difficultyLevelRank.award.Add(awardID,0);
			}

		
			for(int j = 0; j < lvDifficulty.Count; ++j) {
				List<LevelInfo> lvDifficultyArea = lvDifficulty[j];
				List<int> areaLevels = new List<int>(lvDifficultyArea.Count);
				for(int k = 0; k < lvDifficultyArea.Count; ++k) {
					areaLevels.Add(0);
				}
				difficultyLevelRank.area_datas.Add(areaLevels);
				difficultyLevelRank.total_level_count += areaLevels.Count;
			}

			data.userLevelDatas.Add(difficultyLevelRank);
		}

		if(data != null && data.userLevelDatas != null) {
			//初始化宝箱奖励状态
			if(dictStarAward != null)
			{
				foreach(KeyValuePair<int, int> kvp in dictStarAward){
					// The difficulty is the last decimal digit of the award id, matching the
					// encoding above; 32 goes to difficulty 2.
					int difficulty_id = kvp.Key % 10;
					C_LevelDatas_Difficulty data2 = data.userLevelDatas[difficulty_id - 1];
					data2.award[kvp.Key]=kvp.Value;
				}
			}

			foreach(KeyValuePair<int, int> kvp in dictLevel) {
				int difficulty_area_level_id = kvp.Key;
				int rank = kvp.Value;

				int difficulty;
				int area;
				int level;
				Level.unpack_difficulty_area_level(difficulty_area_level_id, out difficulty, out area, out level);
				// Saved ranks whose difficulty, area or level falls outside the grid are skipped
				// rather than stored.
				if(difficulty > data.userLevelDatas.Count || difficulty < 1) {
					continue;
				}

				C_LevelDatas_Difficulty difficultyLevelRank = data.userLevelDatas[difficulty - 1];
				if(area > difficultyLevelRank.area_datas.Count || area < 1) {
					continue;
				}
				List<int> areaLevels = difficultyLevelRank.area_datas[area - 1];
				if(level < 1 || level > areaLevels.Count) {
					continue;
				}

				areaLevels[level - 1] = rank;
			}

			for(int i = 0; i < data.userLevelDatas.Count; ++i) {
				C_LevelDatas_Difficulty difficultyLevelRank = data.userLevelDatas[i];
				int areaFinalIndex = -1;
				int levelFinalIndex = 0;
				// Within each area only the leading run of ranked levels counts: ranks 1,1,0,1 add
				// 2 to passed_level_count and give levelIndex 2. areaFinalIndex and
				// levelFinalIndex end on the last area that has such a run.
				for(int j = 0; j < difficultyLevelRank.area_datas.Count; ++j) {
					int levelIndex = 0;
					List<int> areaLevels = difficultyLevelRank.area_datas[j];
					for(int k = 0; k < areaLevels.Count; ++k) {
						if(areaLevels[k] > 0) {
							levelIndex = k + 1;
							difficultyLevelRank.passed_level_count++;
						} else {
							break;
						}
					}
					if(levelIndex != 0) {
						areaFinalIndex = j + 1;
						levelFinalIndex = levelIndex;
					} 
				}
				// Picks the default selection. With no progress it is area 1 level 1; otherwise
				// the next level in the same area if one remains, the same level if it closes the
				// last area, or else level 1 of the next area. Progress ending at level 5 of 5 in
				// area 2 of 4 selects area 3 level 1.
				if(areaFinalIndex == -1) {
					difficultyLevelRank.selected_difficulty_area_level_id = Level.pack_difficulty_area_level(difficultyLevelRank.difficulty_id, 1, 1);
				} else {
					List<int> areaLevels = difficultyLevelRank.area_datas[areaFinalIndex - 1];
					if(levelFinalIndex < areaLevels.Count) {
						difficultyLevelRank.selected_difficulty_area_level_id = Level.pack_difficulty_area_level(difficultyLevelRank.difficulty_id, areaFinalIndex, levelFinalIndex + 1);
					} else if(areaFinalIndex == difficultyLevelRank.area_datas.Count) {
						difficultyLevelRank.selected_difficulty_area_level_id = Level.pack_difficulty_area_level(difficultyLevelRank.difficulty_id, areaFinalIndex, levelFinalIndex);
					} else if(areaFinalIndex < difficultyLevelRank.area_datas.Count) {
						difficultyLevelRank.selected_difficulty_area_level_id = Level.pack_difficulty_area_level(difficultyLevelRank.difficulty_id, areaFinalIndex + 1, 1);
					} else {
						difficultyLevelRank.selected_difficulty_area_level_id = Level.pack_difficulty_area_level(difficultyLevelRank.difficulty_id, areaFinalIndex, areaLevels.Count);
					}
				}
			}
		}
	}

	public static void SetLevelRank(int difficulty_area_level_id, int new_rank) {
		int difficulty;
		int area;
		int level;

		// Returns early if data or the grid is missing or the id does not unpack. The unpacked
		// indexes are then used directly, so the id must name a level in the InitLevel grid.
		if(data == null || data.userLevelDatas == null) return;
		if(!Level.unpack_difficulty_area_level(difficulty_area_level_id, out difficulty, out area, out level)) return;

		C_LevelDatas_Difficulty difficultyLevelRank = data.userLevelDatas[difficulty - 1];
		List<int> areaLevels = difficultyLevelRank.area_datas[area - 1];
		
		// Recorded on every call so that ShowUISelect_ByDifficulty can react once to the latest
		// clear.
		difficultyLevelRank.last_passed_difficulty_area_level_id = difficulty_area_level_id;
		int originRank = areaLevels[level - 1];
		if(originRank != new_rank) {
			areaLevels[level - 1] = new_rank;

		}
		
		// A first clear (previous rank 0) adds to passed_level_count and moves the selection
		// forward by the same next-level rule as InitLevel. Replaying an already cleared level
		// keeps that level selected.
		if(originRank == 0) {
			difficultyLevelRank.passed_level_count += 1;
			if(level < areaLevels.Count) {
				difficultyLevelRank.selected_difficulty_area_level_id = Level.pack_difficulty_area_level(difficulty,area,level+1);
			} else {
				if(area == difficultyLevelRank.area_datas.Count) {
					difficultyLevelRank.selected_difficulty_area_level_id = Level.pack_difficulty_area_level(difficulty,area,level);
				} else {
					difficultyLevelRank.selected_difficulty_area_level_id = Level.pack_difficulty_area_level(difficulty,area+1,1);
				}
			}
		} else {
			difficultyLevelRank.selected_difficulty_area_level_id = Level.pack_difficulty_area_level(difficulty, area, level);
		}
	}

	public static int GetLevelRank(int difficulty_area_level_id) {
		int difficulty;
		int area;
		int level;

		// Returns 0 when the grid is missing or the id does not unpack.
		if(data != null && data.userLevelDatas != null && Level.unpack_difficulty_area_level(difficulty_area_level_id, out difficulty, out area, out level)) {
			C_LevelDatas_Difficulty difficultyLevelRank = data.userLevelDatas[difficulty - 1];
			List<int> areaLevels = difficultyLevelRank.area_datas[area - 1];
		
			return areaLevels[level - 1];
		}

		return 0;
	}
	
	public static int GetLevelStar(int difficulty_area_level_id) {
		// The rank is used as an index into CONST_RANK_STAR, so stored ranks must stay within that
		// table.
		return G_CONST.CONST_RANK_STAR[GetLevelRank(difficulty_area_level_id)];
	}

	public static int GetAreaStar(int area_id) {
		// Sums stars across one area of the current difficulty; area_id is 1-based.
		C_LevelDatas_Difficulty difficultyLevelRank = data.userLevelDatas[CurrentDifficulty - 1];
		List<int> areaLevels = difficultyLevelRank.area_datas[area_id - 1];
		int starSum =0;
		foreach (var item in areaLevels) {
			starSum+=G_CONST.CONST_RANK_STAR[item];
		}
		return starSum;
	}

	public static int GetAwardInfoByAreaID(int area)
	{
		C_LevelDatas_Difficulty difficultyLevelRank = data.userLevelDatas[CurrentDifficulty-1];
		// Reads the award bitfield of an area on the current difficulty; area 3 on difficulty 2
		// reads key 32. The key must exist, because the indexer is used.
		return difficultyLevelRank.award[area*10+CurrentDifficulty];
	}

	public static bool IsLevelPassed(int difficulty_area_level_id) {
		return GetLevelStar(difficulty_area_level_id) > 0;
	}
	
	public static bool CanEnterLevel(int difficulty_area_level_id) {
		// A level is open if it is already passed, if it has no predecessor (pre id 0), or if its
		// predecessor is passed; ids with no LevelInfo are closed.
		if(IsLevelPassed(difficulty_area_level_id)){
			return true;
		}

		LevelInfo levelInfo = Level.GetLevelInfo(difficulty_area_level_id);
		if(levelInfo == null) {
			return false;
		}

		if(levelInfo.pre_difficulty_area_level == 0) {
			return true;
		}
		return IsLevelPassed(levelInfo.pre_difficulty_area_level);
	}	


	//查找第一个有奖励的宝箱
	public static bool GetAreaAward(out int area_id ) {
		// Walks the areas in order with a running level total. An area counts as finished when
		// that total is within passed_level_count, and the first finished area whose award bit 0
		// is clear is returned. With two areas of 5 levels and 7 passed, only area 1 qualifies (5
		// ≤ 7, 10 > 7).
		C_LevelDatas_Difficulty difficultyLevelRank = data.userLevelDatas[CurrentDifficulty-1];
		int areatotal=0;
		for(int i = 1;i<=difficultyLevelRank.area_datas.Count; ++i)
		{
			List<int> levelData = difficultyLevelRank.area_datas[i-1];
			int AreaID = int.Parse(i.ToString()+CurrentDifficulty.ToString());
			int AreaAward = 0;
			difficultyLevelRank.award.TryGetValue(AreaID,out AreaAward);
			areatotal+=levelData.Count;
			if(areatotal <= difficultyLevelRank.passed_level_count && ((AreaAward & 1)==0))
			{
				area_id = AreaID;
				return true;
			}
		}
		
		area_id = 0;
		return false;
	}

	public static void SetAreaAward(int difficulty_area_id,int index) {
		C_LevelDatas_Difficulty difficultyLevelRank = data.userLevelDatas[CurrentDifficulty - 1];
		// Sets bit index in the area's award value; bit 0 is the bit GetAreaAward checks. The key
		// must already exist.
		difficultyLevelRank.award[difficulty_area_id] = difficultyLevelRank.award[difficulty_area_id] | (1 << index);
	}

	public static void UpdateDefaultSelectLevel(int difficulty_area_level_id) {
		int difficulty;
		int area;
		int level;
		if(data != null && data.userLevelDatas != null && Level.unpack_difficulty_area_level(difficulty_area_level_id, out difficulty, out area, out level)) {
			C_LevelDatas_Difficulty difficultyLevelRank = data.userLevelDatas[difficulty - 1];
			difficultyLevelRank.selected_difficulty_area_level_id = difficulty_area_level_id;
		}
	}

	public static int PassedLevelProgress(int difficulty_id) {
		if(data != null && data.userLevelDatas != null && difficulty_id > 0 && difficulty_id <= data.userLevelDatas.Count) {
			// Integer percentage rounded down: 7 of 20 passed gives 35.
			return data.userLevelDatas[difficulty_id - 1].passed_level_count * 100 / data.userLevelDatas[difficulty_id - 1].total_level_count;
		}
		return 0;
	}

	public static int CurrentDifficultyAreaLevelId {
		get {
			return data.current_difficulty_area_level_id;
		}
		set {
			int difficulty;
			int area;
			int level;
			// Values that do not unpack, or that arrive before the grid exists, are ignored.
			if(data != null && data.userLevelDatas != null && Level.unpack_difficulty_area_level(value, out difficulty, out area, out level)) {
				data.current_difficulty_area_level_id = value;
			}
		}
	}

    public static int CurrentDifficulty
    {
        get
        {
            return data.current_difficulty;
        }
    }

	public static bool DifficultyOpened(int difficultyId) {
		if(difficultyId == 2) {//困难按键开启需要完成一次神副
			return TeachController.IsComplete(E_Teach.openHardPVE) || (TeachController.CurTeach == E_Teach.openHardPVE);
		}

		// Difficulty 1 is always open. The others open once any of their levels is passed, or once
		// the previous difficulty's passed count reaches that difficulty's level count.
		return difficultyId == 1 || 
			data.userLevelDatas[difficultyId - 1].passed_level_count > 0 ||
				data.userLevelDatas[difficultyId - 2].passed_level_count >= Level.GetDifficultyLevelCount(difficultyId - 1);
	}

	public static bool ShowUISelect_ByDifficulty(int difficulty_id) {
		if(difficulty_id > 0 && difficulty_id <= data.userLevelDatas.Count) {
			int selected_difficulty_area_level_id = data.userLevelDatas[difficulty_id - 1].selected_difficulty_area_level_id;
			int last_passed_difficulty_area_level_id = data.userLevelDatas[difficulty_id - 1].last_passed_difficulty_area_level_id;
			// last_passed is read and then cleared, so the jump past a fresh clear happens on one
			// call only.
			data.userLevelDatas[difficulty_id - 1].last_passed_difficulty_area_level_id = 0;
			// After a fresh clear that differs from the selection, the level following it is
			// preferred when it is unpassed and enterable; otherwise the stored selection is used.
			if(selected_difficulty_area_level_id != last_passed_difficulty_area_level_id && last_passed_difficulty_area_level_id != 0) {
				int next_difficulty_area_level_id = Level.next_difficulty_area_level(last_passed_difficulty_area_level_id);
				if(!IsLevelPassed(next_difficulty_area_level_id) && CanEnterLevel(next_difficulty_area_level_id)) {
					return ShowUISelect_ByDifficultyAreaLevel(next_difficulty_area_level_id);
				}
				return ShowUISelect_ByDifficultyAreaLevel(selected_difficulty_area_level_id);
			}
			return ShowUISelect_ByDifficultyAreaLevel(selected_difficulty_area_level_id);
		}
		return false;
	}

	public static bool ShowUISelect_ByDifficultyAreaLevel(int difficulty_area_level_id) {
		int difficulty;
		int area;
		int level;
		if(data != null && data.userLevelDatas != null && Level.unpack_difficulty_area_level(difficulty_area_level_id, out difficulty, out area, out level)) {
			// current_difficulty_area_level_id takes the previous selection before the selection
			// is overwritten with the requested id, which also becomes the battle target.
			data.current_difficulty = difficulty;
			data.current_difficulty_area_level_id = data.userLevelDatas[difficulty - 1].selected_difficulty_area_level_id;
			BattleEntrance.target_difficulty_area_level_id = difficulty_area_level_id;

			data.userLevelDatas[difficulty - 1].selected_difficulty_area_level_id = difficulty_area_level_id;

			return true;
		}
		return false;
	}

	public static void EnterDifficultyAreaLevel(int difficulty_area_level_id) {
		int difficulty;
		int area;
		int level;

		if(data != null && data.userLevelDatas != null && Level.unpack_difficulty_area_level(difficulty_area_level_id, out difficulty, out area, out level)) {
			C_LevelDatas_Difficulty difficultyLevelRank = data.userLevelDatas[difficulty - 1];
			difficultyLevelRank.selected_difficulty_area_level_id = difficulty_area_level_id;
		}
	}



    #region 初始化==========================================================================
    /// <summary>
    /// 玩家信息初始化
    /// </summary>
	public static void InitWithAccountData(LSAccountModuleData accountdata) {
		// The currency and nickname setters use data and Instance, so Awake must have run first,
		// and an empty nickname is skipped with a warning. initServerTime runs last and resets the
		// time offset.
		golds = accountdata.golds;
		diamonds = accountdata.diamonds;

		level = accountdata.pveLevel;
        exp = accountdata.pveExp;
		nickname = accountdata.nickName;
		vipLv = accountdata.vipLv;
		NewCurrency = accountdata.hejin;

		MonthSign = accountdata.monthSign;
		monthcardstatus = accountdata.monthCardstatus;
		monthprizehold = accountdata.monthPrizehold;
		guestcardstatus = accountdata.vipCardstatus;
		guestprizehold = accountdata.vipPrizehold;

		SevenloginTime = accountdata.SevenLoginTime;
		TakeSignInData = accountdata.SevenLoginAward;
		
		InitLevelAward(accountdata.LevelAward);

		PlayerInfo_IAP.InitRechageStore(accountdata.dictProductDayBuy, accountdata.dictProductTotalBuy, accountdata.dictWelfares);
        PlayerInfo_Welfare.InitWelfares(accountdata.dictWelfares);

		initServerTime(accountdata.serverTime);
	}
    #endregion

	/// <summary>
	/// The money types check_money takes (E_PlayerCurrency as ints).
	/// </summary>
	public static class Currency {
		public const int Diamond = (int)E_PlayerCurrency.Diamond;
	}

	public static bool check_money(int money_type, int money_count, bool show_quick_buy = true) {
		// A negative amount always fails, while an unrecognised money type with a non-negative
		// amount passes. The quick-buy prompt appears only for gold or diamond shortfalls, and
		// only when show_quick_buy is set.
		bool ret = money_count >= 0;
		if(ret) {
			if(money_type == (int)E_PlayerCurrency.Golds) {
				ret = PlayerInfo.golds >= money_count;
			} else if(money_type == (int)E_PlayerCurrency.Diamond) {
				ret = PlayerInfo.diamonds >= money_count;
			}else if (money_type == (int)E_PlayerCurrency.Currency) {
				ret = PlayerInfo.NewCurrency >= money_count;
			}
		}

		if(!ret && show_quick_buy) {
			if(money_type == (int)E_PlayerCurrency.Golds || money_type == (int)E_PlayerCurrency.Diamond) {
				UIHelper.ShowQuickBuy(money_type, money_count);
			}
		}

		return ret;
	}

	public static bool CheckItems(IEnumerable<KeyValuePair<int, int>> items, bool show_quick_buy) {
		Dictionary<int, int> moneyTypes = new Dictionary<int, int>();
		moneyTypes.Add((int)E_MallItemId.Diamond, (int)E_PlayerCurrency.Diamond);
		moneyTypes.Add((int)E_MallItemId.Gold, (int)E_PlayerCurrency.Golds);

		// Ordering by descending ContainsKey puts the gold and diamond entries first, so money is
		// checked before items; the first shortfall returns false.
		foreach(KeyValuePair<int, int> item in items.OrderByDescending(item => moneyTypes.ContainsKey(item.Key))) {
			if(moneyTypes.ContainsKey(item.Key)) {
				if(!PlayerInfo.check_money(moneyTypes[item.Key], item.Value, show_quick_buy))
					return false;
			} else {
				if(PlayerInfo.GetItemCount(item.Key) < item.Value) {
					ItemTemplate itemTemplate = Item.GetItemTemplate(item.Key);
					// A missing weapon opens a message box. Its confirm hides the current main UI
					// and opens the shop's discount tab; unless the shop was already the main UI,
					// it also sets a return callback that reshows the hidden UI.
					if(itemTemplate.type == (int)E_ItemType.Weapon) {
						Func<bool> _onConfirm = () => {
							GameObject gameObjectShowMain = UIManager.CurShowMainUI;
							string curUIName = gameObjectShowMain ? gameObjectShowMain.name : "UIFunction_new";
							UIManager.HideUI(curUIName);
							UIShopCounter.TabPage = E_UIShopCounterTabPage.Discount;
							GameObject obj = UIHelper.ShowUI(UIFunctionRoot.sFuncUIRootNode, "UIShopCounter");
							if(gameObjectShowMain == null || gameObjectShowMain.name != "UIShopCounter") {
								obj.GetComponent<UIBase>().setReturn(new ReturnCallback(() => {UIManager.ShowUI(curUIName);}));
							}
							return true;
						};
						UIHelper.ShowMessageBox2("id#40", "id#42", "id#826", "id#825", null, null, _onConfirm);
					}
					return false;
				}
			}
		}
		return true;
	}

	#region [achieve]
	#region model

    public static void SaveRTBattleData(int exp, int level, int winPercentage, int PlayerPVPRank) {
		// Overwrites all four fields of the stored real-time battle record.
		data.rtbattleData.exp = exp;
		data.rtbattleData.level = level;
		data.rtbattleData.winPercentage = winPercentage; //E_AchieveRTBattle
		data.rtbattleData.rank = PlayerPVPRank; //E_AchieveRTBattle
	}

	public static void ReduceRTBattleScore(int money_count) {

	}

	public static C_RTBattle_Data GetRTBattleData() {
		return data.rtbattleData;
	}

    #endregion
    #endregion

	/// <summary>
	/// 剩余救人次数(-1:未初始化，显示为? 注：服务器数据可能有问题,则maxvalue-1)
	/// </summary>
	private static int _rescueLeftEnterCount = -1;
	public static int RescueLeftEnterCount {
		get { return _rescueLeftEnterCount; }
		set { _rescueLeftEnterCount = value; }
	}
	#region 月签到

	//UIPopup_Monthly_Sign_In 添加  beginx
	private static ulong _monthSign = 0;
	private static bool _firstOpenMonthSignUI = true;

	public static ulong MonthSign {
		get { return _monthSign; }
		set { _monthSign = value; }
	}
	
	public static bool isFirstOpenMonthSignUI {
		get { return _firstOpenMonthSignUI; }
		set { _firstOpenMonthSignUI = value; }
	}

	public static bool GetMonthSignToday() {
		DateTime now = getServerTime();
		int day = now.Day;

		ulong t = 3;

		// Each day uses two bits of MonthSign, with day d at bits 2*(d-1), and any non-zero pair
		// means signed. Day 5 tests bits 8–9.
		if((MonthSign >> (2 * (day-1)) & t) > 0) { return true; }

		return false;
	}

	public static void GetMonthSignInfo(out int month,out int signCount, out int missingCount, out int repairCount, out bool todayIsSign) {
		DateTime now = getServerTime();
		month = now.Month;
		int day = now.Day;

		signCount = 0;
		missingCount = 0;
		repairCount = 0;

		todayIsSign = false;
		uint t = 3;

		// Scans day 1 through today. An empty pair before today counts as missed, and a non-zero
		// pair as signed, with value 2 also counted as repaired. An unsigned today is neither
		// missed nor signed.
		for(int i = 0; i < day; i++) {
			ulong s = ((MonthSign >> (2 * i)) & t);
			if(s == 0) {
				if(i < day-1)
					missingCount += 1;
			} else {
				signCount += 1;
				if(i == day - 1) todayIsSign = true;
				if(s == 2) {
					repairCount += 1;
				}
			}
		}
	}

	public static void SetMonthSign() {
		DateTime now = getServerTime();
		int day = now.Day;
		ulong t = 3;
		// Sets both bits (value 3) for today; a day already marked 2 becomes 3.
		MonthSign |= t << (2 * (day - 1));
	}

	//UIPopup_Monthly_Sign_In 添加 end

	#endregion 月签到

	#region 商城物品折扣信息 beginx

	private static Dictionary<int,int> _MallDiscountInfo = new Dictionary<int, int>();//储存商城打折的物品，<折扣ID,剩余次数>

	public static Dictionary<int, int> MallDiscountInfo {
		get { return _MallDiscountInfo; }
		set { _MallDiscountInfo = value; }
	}

	private static Dictionary<int,int> _MallvipPackageInfo = new Dictionary<int, int>();//储存商城折扣的VIP物品，<折扣ID,剩余次数>

	public static Dictionary<int, int> MallvipPackageInfo {
		get { return _MallvipPackageInfo; }
		set { _MallvipPackageInfo = value; }
	}

	#endregion 商城物品折扣信息 end

	#region serverTime

	/// <summary>
	/// Subtracted by getServerTimestamp; initServerTime sets it to 0.
	/// </summary>
	static int _timedifference = 0;

	public static void initServerTime(int servertimestamp) {
		serverTime = servertimestamp;
		_timedifference = 0;
	}

	/**
	 * 把秒转成日期
	 */
	public static DateTime TimestampToDateTime(int timestamp) {
		// The epoch is passed through ToLocalTime before the seconds are added, so the result
		// follows the device time zone.
		DateTime time = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
		TimeSpan toNow = new System.TimeSpan(timestamp * TimeSpan.TicksPerSecond);

		return time.Add(toNow);
	}

	/**
	 * 判断当前的时间是否为...
	 * 当前时间设置为制定时间
	 */
	public static bool IsToday(int timestamp) {
		return (TimestampToDateTime(timestamp).Date == System.DateTime.Now.Date);
	}

	#endregion

	#region systemtime stuff

	public static int DateTimeToTimestamp(int year, int month, int day, int hour, int min, int sec) {
		System.DateTime st = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
		System.DateTime dt = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(year, month, day, hour, min, sec));
		// Both dates pass through ToLocalTime, and the current local-minus-UTC offset is then
		// subtracted from their difference.
		return (int)((dt - st - (System.DateTime.Now - System.DateTime.UtcNow)).TotalSeconds);
	}

	public static DateTime getClientTime() {
		return System.DateTime.Now;
	}

	/**
	 * 获取当前客户端时间戳
	 */
	public static int GetTimestamp() {
		System.DateTime startTime = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1)); // 当地时区
		int timestamp = (int) (System.DateTime.Now - startTime).TotalSeconds;

		return timestamp;
	}

	public static DateTime getServerTime() {

		// The sign-in methods and the day-offset helpers take their date from here.
		return getClientTime();
	}

	public static int getServerTimestamp() {
		int timestamp = GetTimestamp() - _timedifference;
		return timestamp;
	}

	/// <summary>
	/// 根据当前时间获取时间偏移量
	/// 返回：偏移量（秒）
	/// </summary>
	public static int getServer_now_offset_reality_day_zero() {
		DateTime now = getServerTime();
		// Seconds since midnight: 13:05:30 gives 13*3600 + 5*60 + 30 = 47130.
		return now.Hour* 3600 + now.Minute * 60 + now.Second;
	}
	
	/// <summary>
	/// 获取服务器0点的时间戳
	/// </summary>
	public static int getServer_day_zero_Timestamp() {
		int tNow = getServerTimestamp();
		// Subtracting the seconds since midnight from the current timestamp gives the timestamp of
		// today's midnight.
		return tNow - getServer_now_offset_reality_day_zero();
	}

	/// <summary>
	/// 获取一天的秒数
	/// </summary>
	public static int getDaySec() {
		return 60 * 60 * 24;
	}

	#endregion


	#region 等级奖励
	
	/// <summary>
	/// 获取等级奖励数据
	/// </summary>
	/// <returns>The level award.</returns>
	public static Dictionary<LevelAwardData, bool> getLevelAward() {
		if(levelAward == null) {
			// Built lazily from LevelAwardInfo.Data, with every award marked unclaimed.
			levelAward = LevelAwardInfo.Data.ToDictionary(e => e, e => false);
		}
		return levelAward;
	}
	
	private static Dictionary<LevelAwardData, bool> levelAward;
	
	public static void InitLevelAward(List<int> Data) {

		Dictionary<LevelAwardData, bool> s = getLevelAward();

		// Keys are copied before Clear so that each award can be re-added with its flag: true when
		// its level appears in Data, false otherwise.
		List<LevelAwardData> keys = new List<LevelAwardData>(s.Keys);
		s.Clear();
		foreach (LevelAwardData _k in keys) {
			s[_k] = Data.Contains(_k.level);
		}
	}

	#endregion

	#region QuickBuy

	#region ChestSystem

	private static ChestSystem _chestSystem;

	public static ChestSystem chestSystem {
		get {
			// Created on first access and shared afterwards.
			if(_chestSystem == null) {
				_chestSystem = new ChestSystem();
			}
			return _chestSystem;
		}
	}

	#endregion ChestSystem

	#endregion

	#region NEventSystem

	public void AddEventListener(ffIEventListener event_listener) {
		// Static setters reach these methods through Instance; listeners are held by event_system.
		event_system.AddEventListener(event_listener);
	}

	public void DelEventListener(ffIEventListener event_listener) {
		event_system.DelEventListener(event_listener);
	}

	public void TriggerEventListener(string event_name, object event_sender, object event_args) {
		event_system.TriggerEventListener(event_name, event_sender, event_args);
	}

	#endregion NeventSystem




	#region Notification


	/// <summary>
	/// Kept sorted by Top descending, then Sort ascending.
	/// </summary>
	private static List<NotificationInfo> _notificationInfo_list = new List<NotificationInfo>();


	/// <summary>
	/// The starting value of -1 lets any entry with a Sort of 0 or more qualify in
	/// getPopupNotificationInfo.
	/// </summary>
	private static int _isShowPopup = -1;

	public static void initStNotificationInfo(NotificationInfo msg) {
		for(int i = 0; i < _notificationInfo_list.Count; i++) {
			// An entry with the same Id is replaced, not duplicated.
			if(_notificationInfo_list[i].Id == msg.Id) {
				_notificationInfo_list.RemoveAt(i);
				break;
			}
		}
		_notificationInfo_list.Add(msg);
		// Sorting builds a new list, so a list returned earlier by getNotificationInfo does not
		// see this change.
		_notificationInfo_list = _notificationInfo_list.OrderByDescending(i => i.Top).ThenBy(i => i.Sort).ToList();
	}

	public static List<NotificationInfo> getNotificationInfo() {
		return _notificationInfo_list;
	}

	public static bool getPopupNotificationInfo(out NotificationInfo info) {
		for(int i = 0; i < _notificationInfo_list.Count; i++) {
			// Returns the first entry in sorted order that has Show == 1 and a Sort above
			// isShowPopup; raising isShowPopup skips entries at or below it.
			if(_notificationInfo_list[i].Show == 1 && _notificationInfo_list[i].Sort > _isShowPopup) {
				info = _notificationInfo_list[i];
				return true;
			}
		}
		info = null;
		return false;

	}

	public static int isShowPopup {
		get { return _isShowPopup; }
		set { _isShowPopup = value; }
	}

	#endregion NOTIFICATION
}
