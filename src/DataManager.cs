/*
 * Holds the player's save state as one process-wide instance that is read from a binary file under
 * the persistent data path on the first access to Instance, or rebuilt with defaults and written
 * back when that read fails. Each sub-data property with a lazy getter creates an empty object the
 * first time it is read, so callers get a usable object instead of null; eventInGameData,
 * listDungeonEventData and currentDungeonEventData have no such getter. Fields marked
 * NonSerialized, such as mail box, shop, inventory and event data, are left out of the file and
 * start empty after every load, while the other fields round-trip through Save and Load.
 * InitEventData sorts server event records into meta, in-game and dungeon lists, and
 * InitEventInGameData then builds the combined in-game event object from the in-game list.
 */
using UnityEngine;
using System;
using I2.Loc;
using System.IO;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;
using MonsterTrainer;
/// <summary>
/// Saved through stepByStepTutorialStage; InitEventInGameData compares against GamePlay to skip
/// in-game events during that stage.
/// </summary>
public enum StepByStepTutorialStage
{
	None,_01,_02,_03,_04,_05,_06,_07,_08,_09,_10,_11,_12,_13,_14,_15_16,_17,GamePlay,_18,_19,_20,_21,_22,End}

[System.Serializable]
public class DataManager
{
	public enum MainMenuTab
	{
		home,worldmapStory,				//only when game mode activataed
		worldMapEndless				    //only when Endless mode got unlock

	}
	/// <summary>
	/// Static, so BinaryFormatter never writes it; it starts at its default on every run.
	/// </summary>
	public static DataManager.MainMenuTab  mainMenuDefaultTab;
	public string gameId; //id of the game ( the first time when login, server will send there gameId to client)
	/// <summary>
	/// Static and unsaved, so every run starts on stage 1 until something changes it;
	/// GetCurrentStageData reads it.
	/// </summary>
	public static int selectedStageId=1;

	public enum PositionOfButtonSkillInGame
	{
		BottomLeft,MiddleLeft,BottomRight,MiddleRight
	}
	/// <summary>
	/// MinValue means no date was ever stored, and it compares earlier than any real date.
	/// </summary>
	public DateTime lastLogedInDate=DateTime.MinValue;

	static DataManager _instance;
	public bool showedRegister;
	public bool isEndlessModeUnlocked;
	public PositionOfButtonSkillInGame positionOfButtonSkillInGame;
	public float sensitivity;
	public bool canUseForceTouchForIOS;//this flag dereminds whether the game is using Force Touch to determine the battle Dash button for some devices
	public bool canUseDoubleFinger;
	public bool didShowTreasureHuntTutorial;

	public static DataManager Instance {
		get {
			// Only the first access triggers loading; a failed read goes through ResetToDefault,
			// so Instance is not null after Init.
			if(_instance ==null)
			{
				Init ();
			}
			return _instance;
		}
	}

	/// <summary>
	/// Always return a valid instance of current stage data, because the _storyModeData always return a valid 
	/// object.
	/// </summary>
	/// <returns>The current stage data.</returns>
	public static StageData GetCurrentStageData()
	{
		// The story data is created on demand and the stage is chosen by the static
		// selectedStageId, so this depends on that id being set before the call.
		return Instance.storyModeData.GetStageDataWithId(selectedStageId);
	}

	//all id of local notification create by Android device
	List<int> _androidLocalNotificationIds;
	public List<int> androidLocalNotificationIds {
		get {
			if(_androidLocalNotificationIds == null)
			{
				_androidLocalNotificationIds = new List<int>();
			}
			return _androidLocalNotificationIds;
		}
		set {
			_androidLocalNotificationIds = value;
		}
	}

	//leaderboardData
	LeaderboardData _leaderboardData;
	public LeaderboardData leaderboardData {
		get {
			if(_leaderboardData == null)
			{
				_leaderboardData = new LeaderboardData();
			}
			return _leaderboardData;
		}
		set {
			_leaderboardData = value;
		}
	}

	//story mode data
	//it contains every stages, which had divided to each episodes
	StoryModeData _storyModeData;
	public StoryModeData storyModeData
	{
		get
		{
			if (_storyModeData == null)
			{
				_storyModeData = new StoryModeData();
			}
			return _storyModeData;
		}
		set
		{
			_storyModeData = value;
		}
	}
	

	//tutorial data
	//saved
	public StepByStepTutorialStage stepByStepTutorialStage;

	MountData _mountData;
	public MountData mountData
	{
		get
		{
			if (_mountData == null)
			{
				_mountData = new MountData();
			}
			return _mountData;
		}
		set
		{
			_mountData = value;
		}
	}

	//pet data
	//saved
	PetData _petData;
	public PetData petData
	{
		get
		{
			if (_petData == null)
			{
				_petData = new PetData();
			}
			return _petData;
		}
		set
		{
			_petData = value;
		}
	}
	//player data
	//saved
	PlayerData _playerData;
	public PlayerData playerData
	{
		get
		{
			if (_playerData == null)
			{
				_playerData = new PlayerData();
			}
			return _playerData;
		}
		set
		{
			_playerData = value;
		}
	}
	//mission data
	//saved
	MissionData _missionData;
	public MissionData missionData
	{
		get
		{
			if (_missionData == null)
			{
				_missionData = new MissionData();
			}
			return _missionData;
		}
		set
		{
			_missionData = value;
		}
	}
	//mailBox data
	//unsave
	[NonSerialized]MailBoxData _mailBoxDataData;
	public MailBoxData mailBoxData
	{
		get
		{
			if (_mailBoxDataData == null)
			{
				_mailBoxDataData = new MailBoxData();
			}
			return _mailBoxDataData;
		}
		set
		{
			_mailBoxDataData = value;
		}
	}
	//shopData
	//unsave
	[NonSerialized]ShopData _shopData;
	public ShopData shopData
	{
		get
		{
			if (_shopData == null)
			{
				_shopData = new ShopData();
			}
			return _shopData;
		}
		set
		{
			_shopData = value;
		}
	}
	//inventoryData
	//unsave
	[NonSerialized]InventoryData _inventoryData;
	public InventoryData inventoryData
	{
		get
		{
			if (_inventoryData == null)
			{
				_inventoryData = new InventoryData ();
			}
			return _inventoryData;
		}
		set
		{
			_inventoryData = value;
		}
	}

	//consumableItemData
	//unsave
	[NonSerialized]ConsumableItemData _consumableItemData;
	public ConsumableItemData consumableItemData
	{
		get
		{
			if (_consumableItemData == null)
			{
				_consumableItemData = new ConsumableItemData ();
			}
			return _consumableItemData;
		}
		set
		{
			_consumableItemData = value;
		}
	}

	//treaureHuntData
	//unsave
	[NonSerialized]TreasureHuntData _treasureHuntData;
	public TreasureHuntData treasureHuntData
	{
		get
		{
			if (_treasureHuntData == null)
			{
				_treasureHuntData = new TreasureHuntData ();
			}
			return _treasureHuntData;
		}
		set
		{
			_treasureHuntData = value;
		}
	}
	/// <summary>
	/// Not saved; InitEventData clears and refills it from the server list.
	/// </summary>
	[NonSerialized]List<IEventData> _listMetaEventData;
	public List<IEventData> listMetaEventData
	{
		get
		{
			if (_listMetaEventData == null)
			{
				_listMetaEventData = new List<IEventData>();
			}
			return _listMetaEventData;
		}
		set
		{
			_listMetaEventData = value;
		}
	}

	public IEventData GetAvailableMetaEventWithType(IEventData.Type type)
	{
		// Find stops at the first entry of the type, so an inactive first match returns null even
		// if a later entry of that type is active.
		IEventData result = listMetaEventData.Find(x => x.myType == type);
		if (result != null && result.isStillActive)
		{
			return result;
		}
		return null;
	}
	
	[NonSerialized]List<IEventData> _listEventInGameData;
	public List<IEventData> listEventInGameData
	{
		get
		{
			if (_listEventInGameData == null)
			{
				_listEventInGameData = new List<IEventData>();
			}
			return _listEventInGameData;
		}
		set
		{
			_listEventInGameData = value;
		}
	}

	/// <summary>
	/// No lazy creation: stays null until InitEventInGameData finds at least one in-game event.
	/// </summary>
	[NonSerialized]EventInGameData _eventInGameData;
	public EventInGameData eventInGameData
	{
		get
		{
			return _eventInGameData;
		}
		set
		{
			_eventInGameData = value;
		}
	}
	
	//unsave
	[NonSerialized]List<DungeonEventData> _listDungeonEventData;
	/// <summary>
	/// No lazy getter, so this is null until InitEventData first runs.
	/// </summary>
	public List<DungeonEventData> listDungeonEventData
	{
		get
		{
			return _listDungeonEventData;
		}
		set
		{
			_listDungeonEventData = value;
		}
	}
	
	/// <summary>
	/// Cleared by InitEventData each time the event lists are rebuilt.
	/// </summary>
	[NonSerialized]public DungeonEventData currentDungeonEventData;
	public void InitEventData(List<WSEventData> _listEventData)
	{
		// The lazy getter already returns a list here, so in practice the existing list is cleared
		// rather than replaced.
		if (listMetaEventData == null)
		{
			listMetaEventData = new List<IEventData>();
		}
		else
		{
			listMetaEventData.Clear();
		}
		
		if (listEventInGameData == null)
		{
			listEventInGameData = new List<IEventData>();
		}
		else
		{
			listEventInGameData.Clear();
		}
		
		// This list has no lazy getter, so on the first call this branch is the one that creates
		// it.
		if (listDungeonEventData == null)
		{
			listDungeonEventData = new List<DungeonEventData>();
		}
		else
		{
			listDungeonEventData.Clear();
		}
		
		// Derived objects are dropped so nothing built from the previous lists survives;
		// InitEventInGameData has to run again afterwards to rebuild eventInGameData.
		eventInGameData = null;
		currentDungeonEventData = null;
			
		
		// On null or empty input the three lists are left empty and both event references null.
		if (_listEventData == null || _listEventData.Count == 0)
		{
			return;
		}
	
		
		for (int i = 0; i < _listEventData.Count; i++)
		{
			// Each record goes to exactly one list by its type; a type without a case here is
			// dropped. The dungeon constructors only copy the raw record, so their JSON payload is
			// not parsed at this point.
			switch (_listEventData[i].eventType) 
			{
				case IEventData.Type.EventInGame_00:
					EventInGame_00_Data temp_00 = new EventInGame_00_Data(_listEventData[i]);
					listEventInGameData.Add(temp_00);
					break;
				case IEventData.Type.EventInGame_01:
					EventInGame_01_Data temp_01 = new EventInGame_01_Data(_listEventData[i]);
					listEventInGameData.Add(temp_01);
					break;
				case IEventData.Type.EventInGame_02:
					EventInGame_02_Data temp_02 = new EventInGame_02_Data(_listEventData[i]);
					listEventInGameData.Add(temp_02);
					break;
				case IEventData.Type.EventInGame_03:
					EventInGame_03_Data temp_03 = new EventInGame_03_Data(_listEventData[i]);
					listEventInGameData.Add(temp_03);
					break;
				case IEventData.Type.EventInGame_04:
					EventInGame_04_Data temp_04 = new EventInGame_04_Data(_listEventData[i]);
					listEventInGameData.Add(temp_04);
					break;
				case IEventData.Type.EventInGame_06:
					EventInGame_06_Data temp_06 = new EventInGame_06_Data(_listEventData[i]);
					listEventInGameData.Add(temp_06);
					break;
				case IEventData.Type.EventInGame_07:
					EventInGame_07_Data temp_07 = new EventInGame_07_Data(_listEventData[i]);
					listEventInGameData.Add(temp_07);
					break;
				case IEventData.Type.DungeonEvent_00:
					DungeonEvent_00_Data temp_Dungeon00 = new DungeonEvent_00_Data(_listEventData[i]);
					listDungeonEventData.Add(temp_Dungeon00);
					break;
				case IEventData.Type.DungeonEvent_01:
					DungeonEvent_01_Data temp_Dungeon01 = new DungeonEvent_01_Data(_listEventData[i]);
					listDungeonEventData.Add(temp_Dungeon01);
					break;
				case IEventData.Type.DungeonEvent_02:
					DungeonEvent_02_Data temp_Dungeon02 = new DungeonEvent_02_Data(_listEventData[i]);
					listDungeonEventData.Add(temp_Dungeon02);
					break;
				// All meta event types share the base IEventData wrapper and land in the same
				// list, which GetAvailableMetaEventWithType later searches by type.
				case IEventData.Type.MetaEvent_00:
				case IEventData.Type.MetaEvent_01:
				case IEventData.Type.MetaEvent_02:
				case IEventData.Type.MetaEvent_03:
				case IEventData.Type.MetaEvent_04:
				case IEventData.Type.MetaEvent_05:
				case IEventData.Type.MetaEvent_06:
				case IEventData.Type.MetaEvent_07:
				case IEventData.Type.MetaEvent_08:
				case IEventData.Type.MetaEvent_09:
				case IEventData.Type.MetaEvent_10:
				case IEventData.Type.MetaEvent_11:
				case IEventData.Type.MetaEvent_12:
				case IEventData.Type.MetaEvent_13:
				case IEventData.Type.MetaEvent_14:
				case IEventData.Type.MetaEvent_15:
				case IEventData.Type.MetaEvent_16:
				case IEventData.Type.MetaEvent_17:
					IEventData temp = new IEventData(_listEventData[i]);
					listMetaEventData.Add(temp);
					break;
			}
		}
		
	}

	public void InitEventInGameData()
	{
		// Reset first so the tutorial case and the empty-list case both leave it null.
		eventInGameData = null;
		if (Instance.stepByStepTutorialStage == StepByStepTutorialStage.GamePlay)
		{
			//don't have event inGame when tutorial
			return;
		}
		if (listEventInGameData != null && listEventInGameData.Count > 0)
		{
			// A single EventInGameData is built from the whole in-game list, not one per event.
			eventInGameData = new EventInGameData(listEventInGameData);
		}
	}



	[NonSerialized] RemindRatingData _remindRatingData;
	public RemindRatingData remindRatingData
	{
		get
		{
			if (_remindRatingData == null)
			{
				_remindRatingData = new RemindRatingData();
			}
			return _remindRatingData;
		}
		set
		{
			_remindRatingData = value;
		}
	}

	//luckyWheelData
	//saved
	LuckyWheelData _luckyWheelData;
	public LuckyWheelData luckyWheelData
	{
		get
		{
			if (_luckyWheelData == null)
			{
				_luckyWheelData = new LuckyWheelData();
			}
			return _luckyWheelData;
		}
		set
		{
			_luckyWheelData = value;
		}
	}


	public float timezoneOffset;

	/// <summary>
	/// Load runs only while no instance exists, so repeated calls do nothing.
	/// </summary>
	public static void Init()
	{
		if (_instance == null)
		{
			Load();
		}
	}

	/// <summary>
	/// One fixed file: Save overwrites it and Load reads it back.
	/// </summary>
	static string filePath = Application.persistentDataPath + "/PlayerInfo.dat";

	/// <summary>
	/// Writes the current _instance; errors are logged with their inner exceptions and then
	/// swallowed, so callers cannot tell whether the write succeeded.
	/// </summary>
	public static void Save() 
	{
		FileStream file = null;
		try
		{
			BinaryFormatter bf = new BinaryFormatter();

			// FileMode.Create truncates an existing file, so a write that fails partway can leave
			// a partial save that Load will then fail to read.
			file = File.Open(filePath,FileMode.Create);
			// Only instance fields without NonSerialized are written; static fields such as
			// selectedStageId are never included.
			bf.Serialize(file, _instance);
			file.Close();
			if (GameSetting.gameMode == GameSetting.GameMode.test)
			{
				Debug.Log("Save Success to:" + filePath);
			}
		}
		catch (Exception e)
		{
			Debug.Log(e.ToString());
			// Walks the inner-exception chain so a nested cause of a serialization error is logged
			// too.
			for (Exception inner = e.InnerException; inner !=null; inner= inner.InnerException)
			{
				Debug.Log(inner.ToString());
			}
			if (file!=null)
			{
				file.Close();
			}
		}
	}
	public static void Load() 
	{
		// A second Load after a successful one only logs and keeps the in-memory state.
		if (_instance!=null)
		{
			Debug.Log("Already loaded");
		}
		else
		{
			FileStream file = null;
			try
			{
				BinaryFormatter bf = new BinaryFormatter();
				// FileMode.Open throws when the file does not exist, as on a first launch, which
				// sends that case through the catch to ResetToDefault.
				file = File.Open(filePath,FileMode.Open);
				// NonSerialized fields come back as null here; their lazy getters rebuild them on
				// first read.
				_instance = (DataManager)bf.Deserialize(file);
				file.Close();
				if (GameSetting.gameMode == GameSetting.GameMode.test)
				{
					Debug.Log("Load Success:" + filePath);
				}
			}
			catch(Exception e)
			{
				Debug.LogError("Error loading file:" + e.ToString());
				for (Exception inner = e.InnerException; inner !=null; inner= inner.InnerException)
				{
					Debug.Log(inner.ToString());
				}
				if (file!=null)
				{
					file.Close();
				}
				// Any read or deserialization failure discards the file's contents and writes a
				// fresh default save in its place.
				ResetToDefault();
			}
		}
	}

	/// <summary>
	/// Fills mount and consumable data from game information defaults; neither Load nor
	/// ResetToDefault calls this.
	/// </summary>
	public void LoadDefaultFromGameInfomation()
	{
		mountData.LoadDefaultFromGameInfomation();
		consumableItemData.LoadDefaultFromGameInfomation();
	}

	public static void ResetToDefault()
	{
		// Defaults are sensitivity 1.5, skill button at the bottom left and the first mission
		// prepared.
		_instance = new DataManager();
		_instance.sensitivity = 1.5f;
		_instance.positionOfButtonSkillInGame = PositionOfButtonSkillInGame.BottomLeft;
		_instance.missionData.InitFirstMission();
		// _instance is assigned before Save, so the newly built object is the one written to disk.
		Save();
	}



	public void LoadMountAndPetWithTeamData()
	{
	}

	/// <summary>
	/// Scans every mount and returns true when the item's id matches that mount's weapon, clothes
	/// or jewelry slot; it reads the singleton's mount data, not this object's.
	/// </summary>
	public bool isEquipmentUsed(EquipmentItemData data)
	{
		List<MountDetail> mountDetails = DataManager.Instance.mountData.listMountDetail;
		for (int i = 0; i < mountDetails.Count; i++) {
			if (data.id == mountDetails[i].weaponId || data.id == mountDetails[i].clothesId || data.id == mountDetails[i].jewelryId) {
				return true;
			}
		}
		return false;
	}

}
