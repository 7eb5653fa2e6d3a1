/*
 * Keeps one static, shared list of partners, built from a friend leaderboard response plus one
 * fixed local partner. Init turns each leaderboard entry other than the player into a PartnerInfo
 * that holds its mount, pets and equipment as raw JSON, and it keeps only entries whose mount JSON
 * yields a mount. InitMasterKosa appends the fixed partner and SortListPartnerAgain reorders the
 * list. Init must run first, because it clears anything the other two added. PartnerInfo parses
 * each JSON string lazily, on the first read of its property, and caches the result.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using MonsterTrainer;
using LitJson;
using I2.Loc;

public static class ListPartnerInfo
{
	/// <summary>
	/// Holds the response from the most recent Init call.
	/// </summary>
	private static WSFriendLeaderboardResponse friendLeaderboardInfo;
	/// <summary>
	/// Every caller shares this one list. SortListPartnerAgain replaces it with a new list object,
	/// so a reference taken before sorting keeps the old order.
	/// </summary>
	public static List<PartnerInfo> partnersInfo;

	/// <summary>
	/// Clears the list, or creates it, and then rebuilds it from the response. Anything added
	/// earlier, including the fixed partner, is dropped. It assumes the response and its
	/// leaderboard are non-null.
	/// </summary>
	public static void Init(MonsterTrainer.WSFriendLeaderboardResponse _friendLeaderboardInfo) {
		if (partnersInfo == null)
			partnersInfo = new List<PartnerInfo> ();
		else
			partnersInfo.Clear ();

		friendLeaderboardInfo = _friendLeaderboardInfo;
		for (int i = 0; i < friendLeaderboardInfo.leaderboard.Count; i++) {
			// Skips the entry for which isMe reports true, so the player never appears among their
			// own partners.
			if (friendLeaderboardInfo.leaderboard [i].isMe () == false) {
				// The entry's canRequestHelp flag becomes the partner's canUseInGame, which the
				// sort puts first.
				bool canUseInGame = friendLeaderboardInfo.leaderboard [i].canRequestHelp;
				var _partner = new PartnerInfo (friendLeaderboardInfo.leaderboard [i].name, friendLeaderboardInfo.leaderboard [i].fbId, friendLeaderboardInfo.leaderboard [i].quadeviaDetail, friendLeaderboardInfo.leaderboard [i].leftPetDetail, friendLeaderboardInfo.leaderboard [i].rightPetDetail, friendLeaderboardInfo.leaderboard [i].weaponDetail, friendLeaderboardInfo.leaderboard [i].hatDetail, friendLeaderboardInfo.leaderboard [i].jewelDetail, canUseInGame);
				// Reading mountDetail here forces the lazy parse of the mount JSON. An entry whose
				// mount JSON is null or empty gets a null mount and is left out, which also keeps
				// the sort's mountDetail access from hitting null.
				if (_partner.mountDetail != null)
					partnersInfo.Add (_partner);
			}
		}
	}

	/// <summary>
	/// Puts partners usable in game ahead of the rest, and orders each group by mount evolution
	/// level from high to low. LINQ orderby is stable, so equal keys keep their earlier order. For
	/// example, (false, 3), (true, 1), (true, 2) become (true, 2), (true, 1), (false, 3).
	/// </summary>
	public static void SortListPartnerAgain ()
	{
		if (partnersInfo == null || partnersInfo.Count == 0)
			return;

		IOrderedEnumerable<PartnerInfo> sortedPartnersInfo = from _info in partnersInfo orderby _info.canUseInGame descending, _info.mountDetail.levelEvolution descending select _info;
		// ToList builds a new list, and the static field is pointed at it instead of the list
		// being sorted in place.
		partnersInfo = sortedPartnersInfo.ToList ();
	}

	/// <summary>
	/// A fixed leaderboard response in JSON, which InitTest feeds to Init in place of a server
	/// reply.
	/// </summary>
	static string infoTest = "{\"leaderboard\":[{\"updatedAt\":\"2017-01-06T17:00:00.245Z\",\"playerId\":\"58660c51d524f26ed24e17b3\",\"name\":\"Player One\",\"fbId\":\"1000000000000001\",\"avatar\":\"https://avatars.example/player1.jpg\",\"hatDetail\":\"{\\\"substats\\\":[{\\\"value\\\":69.3,\\\"id\\\":28},{\\\"value\\\":2,\\\"id\\\":52}],\\\"primaryStat\\\":{\\\"value\\\":8.2,\\\"id\\\":24},\\\"id\\\":\\\"586620a6d524f26ed24e76fe\\\",\\\"infoId\\\":204,\\\"rarity\\\":2}\",\"jewelDetail\":\"{\\\"substats\\\":[],\\\"primaryStat\\\":{\\\"value\\\":5,\\\"id\\\":21},\\\"id\\\":\\\"58660de6d524f26ed24e17fc\\\",\\\"infoId\\\":300,\\\"rarity\\\":0}\",\"leftPetDetail\":\"{\\\"isLocked\\\":false,\\\"passiveSkills\\\":[{\\\"level\\\":1,\\\"type\\\":10},{\\\"level\\\":1,\\\"type\\\":14}],\\\"exp\\\":1018,\\\"levelEvolution\\\":2,\\\"level\\\":8,\\\"id\\\":\\\"586621f8d524f26ed24e771f\\\",\\\"petType\\\":9}\",\"quadeviaDetail\":\"{\\\"jewelId\\\":\\\"58660de6d524f26ed24e17fc\\\",\\\"hatId\\\":\\\"586620a6d524f26ed24e76fe\\\",\\\"weaponId\\\":\\\"586624cad524f26ed24e775d\\\",\\\"hasSummoned\\\":true,\\\"levelSkills\\\":[1,1,1,1,1],\\\"soulStone\\\":3,\\\"exp\\\":0,\\\"levelEvolution\\\":1,\\\"level\\\":9,\\\"mountType\\\":1}\",\"rightPetDetail\":\"{\\\"isLocked\\\":false,\\\"passiveSkills\\\":[{\\\"level\\\":1,\\\"type\\\":25},{\\\"level\\\":1,\\\"type\\\":7},{\\\"level\\\":1,\\\"type\\\":17}],\\\"exp\\\":322,\\\"levelEvolution\\\":3,\\\"level\\\":9,\\\"id\\\":\\\"58661aa0d524f26ed24e7663\\\",\\\"petType\\\":4}\",\"weaponDetail\":\"{\\\"substats\\\":[{\\\"value\\\":5.9,\\\"id\\\":27},{\\\"value\\\":1,\\\"id\\\":53}],\\\"primaryStat\\\":{\\\"value\\\":9.4,\\\"id\\\":20},\\\"id\\\":\\\"586624cad524f26ed24e775d\\\",\\\"infoId\\\":103,\\\"rarity\\\":2}\",\"vipLevel\":0,\"rightPetLevel\":7,\"rightPetLevelEvolution\":3,\"rightPetType\":4,\"leftPetLevel\":7,\"leftPetLevelEvolution\":2,\"leftPetType\":9,\"jewelRarity\":0,\"jewelType\":300,\"hatRarity\":2,\"hatType\":204,\"weaponRarity\":0,\"weaponType\":104,\"quadeviaLevel\":6,\"quadeviaLevelEvolution\":1,\"quadeviaType\":1,\"friendHelp\":[],\"sentStamina\":[],\"level\":4,\"score\":1158,\"block\":24,\"id\":\"58660c51d524f26ed24e17b5\",\"canReceiveStamina\":false,\"canRequestHelp\":true},{\"updatedAt\":\"2017-01-06T17:00:00.245Z\",\"playerId\":\"5866105cd524f26ed24e1818\",\"name\":\"Player Two\",\"fbId\":\"1000000000000002\",\"avatar\":\"https://avatars.example/player2.jpg\",\"hatDetail\":\"{\\\"substats\\\":[{\\\"value\\\":3.6,\\\"id\\\":25},{\\\"value\\\":1.4,\\\"id\\\":52}],\\\"primaryStat\\\":{\\\"value\\\":8.3,\\\"id\\\":24},\\\"id\\\":\\\"58662a34d524f26ed24ea76f\\\",\\\"infoId\\\":204,\\\"rarity\\\":2}\",\"jewelDetail\":\"{\\\"substats\\\":[],\\\"primaryStat\\\":{\\\"value\\\":5,\\\"id\\\":21},\\\"id\\\":\\\"58661186d524f26ed24e1863\\\",\\\"infoId\\\":300,\\\"rarity\\\":0}\",\"leftPetDetail\":\"{\\\"isLocked\\\":false,\\\"passiveSkills\\\":[{\\\"level\\\":1,\\\"type\\\":15},{\\\"level\\\":1,\\\"type\\\":5},{\\\"level\\\":1,\\\"type\\\":12}],\\\"exp\\\":1228,\\\"levelEvolution\\\":3,\\\"level\\\":7,\\\"id\\\":\\\"58662a2dd524f26ed24ea767\\\",\\\"petType\\\":3}\",\"quadeviaDetail\":\"{\\\"jewelId\\\":\\\"58661186d524f26ed24e1863\\\",\\\"hatId\\\":\\\"58662a34d524f26ed24ea76f\\\",\\\"weaponId\\\":\\\"58662fccd524f26ed24ea802\\\",\\\"hasSummoned\\\":true,\\\"levelSkills\\\":[1,1,1,1,1],\\\"soulStone\\\":0,\\\"exp\\\":0,\\\"levelEvolution\\\":1,\\\"level\\\":3,\\\"mountType\\\":1}\",\"rightPetDetail\":\"{\\\"isLocked\\\":false,\\\"passiveSkills\\\":[{\\\"level\\\":1,\\\"type\\\":16},{\\\"level\\\":1,\\\"type\\\":7},{\\\"level\\\":1,\\\"type\\\":10}],\\\"exp\\\":459,\\\"levelEvolution\\\":3,\\\"level\\\":3,\\\"id\\\":\\\"58662fccd524f26ed24ea801\\\",\\\"petType\\\":13}\",\"weaponDetail\":\"{\\\"substats\\\":[{\\\"value\\\":36.7,\\\"id\\\":28},{\\\"value\\\":1.4,\\\"id\\\":50}],\\\"primaryStat\\\":{\\\"value\\\":10.2,\\\"id\\\":20},\\\"id\\\":\\\"58662fccd524f26ed24ea802\\\",\\\"infoId\\\":102,\\\"rarity\\\":2}\",\"vipLevel\":0,\"rightPetLevel\":5,\"rightPetLevelEvolution\":2,\"rightPetType\":14,\"leftPetLevel\":5,\"leftPetLevelEvolution\":3,\"leftPetType\":3,\"jewelRarity\":0,\"jewelType\":300,\"hatRarity\":2,\"hatType\":204,\"weaponRarity\":-1,\"weaponType\":-1,\"quadeviaLevel\":3,\"quadeviaLevelEvolution\":1,\"quadeviaType\":1,\"friendHelp\":[],\"sentStamina\":[],\"level\":2,\"score\":1051,\"block\":22,\"id\":\"5866105cd524f26ed24e181a\",\"canReceiveStamina\":false,\"canRequestHelp\":true},{\"playerId\":\"586f15751a19c411ba94fd99\",\"name\":\"Player Three\",\"fbId\":\"1000000000000003\",\"avatar\":\"https://avatars.example/player3.jpg\",\"sentStamina\":[\"1000000000000004\",\"1000000000000005\",\"1000000000000002\",\"1000000000000001\",\"1000000000000006\"],\"friendHelp\":[]}]}";

	/// <summary>
	/// Builds the list without a server call. The order matters: Init clears the list, so the fixed
	/// partner is appended after it and the sort runs last.
	/// </summary>
	public static void InitTest () {
		var _leaderBoardData = JsonMapper.ToObject<WSFriendLeaderboardResponse> (infoTest);
		Init(_leaderBoardData);
		InitMasterKosa(true);
		SortListPartnerAgain ();
	}

	/// <summary>
	/// Appends one hard-coded partner with a fixed mount, two fixed pets and no equipment, named
	/// from a localization term. It does not clear the list, so calling it twice adds the partner
	/// twice.
	/// </summary>
	public static void InitMasterKosa (bool _canUseInGame) {
		MonsterTrainer.WSMountDetail _tmpMountDetail = new WSMountDetail ();
		_tmpMountDetail.mountType = IMountInfo.MountType.Quadevia_09;
		_tmpMountDetail.level = 35;
		_tmpMountDetail.levelEvolution = 3;
		_tmpMountDetail.levelSkills = new System.Collections.Generic.List<int> ();
		for (int i = 0; i < 5; i++)
			_tmpMountDetail.levelSkills.Add (1);
		MountDetail _tmpMount = new MountDetail(_tmpMountDetail);

		MonsterTrainer.WSPetDetail _tmpPetOnLeftDetail = new WSPetDetail ();
		_tmpPetOnLeftDetail.petType = IPetInfo.PetType.Pet_03;
		_tmpPetOnLeftDetail.level = 30;
		_tmpPetOnLeftDetail.levelEvolution = 3;
		// The pets get empty passive skill lists rather than null.
		_tmpPetOnLeftDetail.passiveSkills = new System.Collections.Generic.List<WSPassiveSkillDetail> ();
		PetDetail _tmpPetOnLeft = new PetDetail (_tmpPetOnLeftDetail, true);

		MonsterTrainer.WSPetDetail _tmpPetOnRightDetail = new WSPetDetail ();
		_tmpPetOnRightDetail.petType = IPetInfo.PetType.Pet_05;
		_tmpPetOnRightDetail.level = 37;
		_tmpPetOnRightDetail.levelEvolution = 3;
		_tmpPetOnRightDetail.passiveSkills = new System.Collections.Generic.List<WSPassiveSkillDetail> ();
		PetDetail _tmpPetOnRight = new PetDetail (_tmpPetOnRightDetail, true);

		if (partnersInfo == null)
			partnersInfo = new List<PartnerInfo> ();
		// Built from ready objects instead of JSON, so no lazy parsing applies and mountDetail is
		// the mount made above. fbID is the fixed string "1".
		var _tmpPartner = new PartnerInfo (LocalizationManager.GetTermTranslation ("Names/MasterKosa_Partner"), "1", _tmpMount, _tmpPetOnLeft, _tmpPetOnRight, _tmpWeaponData: null, _tmpHatData: null, _tmpJewelData: null, _canUseIngame: _canUseInGame);
		if (_tmpPartner.mountDetail != null)
			partnersInfo.Add (_tmpPartner);
	}

	/// <summary>
	/// Leaves an empty list in place, creating it if needed, so later reads of partnersInfo do not
	/// see null.
	/// </summary>
	public static void ClearList (){
		if (partnersInfo == null)
			partnersInfo = new List<PartnerInfo> ();
		else
			partnersInfo.Clear ();
	}
}	

/// <summary>
/// Holds one partner's name, id, mount, two pets and three equipment items, given either as objects
/// or as JSON strings parsed on demand.
/// </summary>
[System.Serializable]
public class PartnerInfo
{
	public string myName;
	public string fbID;
	MountDetail _mountDetail;
	PetDetail _petOnLeftDetail, _petOnRightDetail;
	EquipmentItemData _weaponData, _hatData, _jewelData;

	/// <summary>
	/// These are the JSON sources for the lazy properties. When one is empty there is nothing to
	/// parse, so its property returns whatever object was set, possibly null.
	/// </summary>
	string mountDetailJson = string.Empty;
	string petOnLeftDetailJson = string.Empty;
	string petOnRightDetailJson = string.Empty;
	string weaponDataJson = string.Empty;
	string hatDataJson = string.Empty;
	string jewelDataJson = string.Empty;

	/// <summary>
	/// Leaves every detail null and canUseInGame false.
	/// </summary>
	public PartnerInfo () {
	}

	/// <summary>
	/// Stores the JSON strings without parsing them. Parsing waits until each property is first
	/// read, so malformed JSON surfaces there and not here. canUseInGame defaults to true.
	/// </summary>
	public PartnerInfo (string _myName, string _fbID, string _mountDetailJson, string _petOnLeftDetailJson, string _petOnRightDetailJson, string _weaponDataJson, string _hatDataJson, string _jewelDataJson, bool _canUseIngame = true) {
		var _webserviceHelper = WebserviceHelper.Instance;

		myName = _myName;
		fbID = _fbID;
		mountDetailJson = _mountDetailJson;
		petOnLeftDetailJson = _petOnLeftDetailJson;
		petOnRightDetailJson = _petOnRightDetailJson;
		weaponDataJson = _weaponDataJson;
		hatDataJson = _hatDataJson;
		jewelDataJson = _jewelDataJson;
		canUseInGame = _canUseIngame;
	}

	/// <summary>
	/// Takes ready objects and leaves the JSON fields empty, so the getters return exactly what was
	/// set here. Pets and equipment default to null.
	/// </summary>
	public PartnerInfo (string _myName, string _fbID, MountDetail _tmpMountDetail, PetDetail _tmpPetOnLeftDetail = null, PetDetail _tmpPetOnRightDetail = null, EquipmentItemData _tmpWeaponData = null, EquipmentItemData _tmpHatData = null, EquipmentItemData _tmpJewelData = null, bool _canUseIngame = true) {
		var _webserviceHelper = WebserviceHelper.Instance;

		myName = _myName;
		fbID = _fbID;
		mountDetail = _tmpMountDetail;
		petOnLeftDetail = _tmpPetOnLeftDetail;
		petOnRightDetail = _tmpPetOnRightDetail;
		weaponData = _tmpWeaponData;
		hatData = _tmpHatData;
		jewelData = _tmpJewelData;
		canUseInGame = _canUseIngame;
	}

	/// <summary>
	/// Parses mountDetailJson into a WSMountDetail and wraps it in a MountDetail only while no
	/// mount is cached; later reads return the cached object. Setting it to null while the JSON is
	/// non-empty makes the next read parse again.
	/// </summary>
	public MountDetail mountDetail {
		get {
			if (_mountDetail == null && !string.IsNullOrEmpty (mountDetailJson)) {
				var _tmpMountDetail = JsonMapper.ToObject<WSMountDetail> (mountDetailJson);	
				_mountDetail = new MountDetail (_tmpMountDetail);
			}
			return _mountDetail;
		}
		set {
			_mountDetail = value;
		}
	}

	/// <summary>
	/// Same lazy parse-and-cache pattern as mountDetail, for the left pet.
	/// </summary>
	public PetDetail petOnLeftDetail {
		get {
			if (_petOnLeftDetail == null && !string.IsNullOrEmpty (petOnLeftDetailJson)) {
				var _tmpPetDetail = JsonMapper.ToObject<WSPetDetail> (petOnLeftDetailJson);	
				_petOnLeftDetail = new PetDetail (_tmpPetDetail, true);
			}
			return _petOnLeftDetail;
		}
		set {
			_petOnLeftDetail = value;
		}
	}

	/// <summary>
	/// Same lazy parse-and-cache pattern, for the right pet.
	/// </summary>
	public PetDetail petOnRightDetail {
		get {
			if (_petOnRightDetail == null && !string.IsNullOrEmpty (petOnRightDetailJson)) {
				var _tmpPetDetail = JsonMapper.ToObject<WSPetDetail> (petOnRightDetailJson);	
				_petOnRightDetail = new PetDetail (_tmpPetDetail, true);
			}
			return _petOnRightDetail;
		}
		set {
			_petOnRightDetail = value;
		}
	}

	/// <summary>
	/// Equipment JSON maps straight onto EquipmentItemData, with no wrapper object, unlike the
	/// mount and the pets.
	/// </summary>
	public EquipmentItemData weaponData {
		get {
			if (_weaponData == null && !string.IsNullOrEmpty (weaponDataJson)) {
				_weaponData = JsonMapper.ToObject<EquipmentItemData> (weaponDataJson);
			}
			return _weaponData;
		}
		set {
			_weaponData = value;
		}
	}

	public EquipmentItemData hatData {
		get {
			if (_hatData == null && !string.IsNullOrEmpty (hatDataJson)) {
				_hatData = JsonMapper.ToObject<EquipmentItemData> (hatDataJson);
			}
			return _hatData;
		}

		set {
			_hatData = value;
		}
	}

	public EquipmentItemData jewelData {
		get {
			if (_jewelData == null && !string.IsNullOrEmpty (jewelDataJson)) {
				_jewelData = JsonMapper.ToObject<EquipmentItemData> (jewelDataJson);
			}
			return _jewelData;
		}

		set {
			_jewelData = value;
		}
	}

	/// <summary>
	/// A plain auto-property, not lazy. Both filling constructors set it; after the parameterless
	/// one it is false.
	/// </summary>
	public bool canUseInGame {
		get;
		set;
	}
}
