/*
 * Keeps a player's owned pets, pet inventory slot info and the ids of the pets equipped on the
 * left and right, with the string "-1" meaning an empty equip slot. The equip, unequip, sell and
 * slot-extension operations check local state first, then call the web service behind a loading
 * overlay and update local state only in the success callback. The cached equipped-pet properties
 * stay tied to petOnLeftId and petOnRightId: the getters look pets up by id, and the setters
 * rewrite the ids. Static tables give level, evolution and upgrade costs.
 */
using UnityEngine;
using System.Collections.Generic;
using I2.Loc;
using System;
using MonsterTrainer;

[System.Serializable]
public class PetData
{
	public List<PetDetail>	listPetDetail;		//chua nhung pet thuoc so huu
	/// <summary>
	/// Price and slot count for the inventory; the default constructor leaves it null, while
	/// limitPetSlot and ExtendPetSlot read it without checking.
	/// </summary>
	public BasicSlotInfo	basicSlotPetInfo;
	/// <summary>
	/// Next local id handed out by AddNewPet; starts at 100 in the default constructor and is not
	/// set by the web-service constructor.
	/// </summary>
	public int 				currentIdCreated;
	/// <summary>
	/// Id of the pet equipped on the left, or "-1" when that slot is empty; kept in step with
	/// currentPetOnLeftDetail by its setter.
	/// </summary>
	public string			petOnLeftId;
	public string			petOnRightId;
	
	public PetData()
	{
		// Both equip slots start empty.
		this.petOnLeftId    = this.petOnRightId = "-1";
		this.currentIdCreated = 100;
		listPetDetail		= new List<PetDetail>();
	}

	//-------------

	public PetData(WSPetData _WSPetData)
	{
		listPetDetail = new List<PetDetail>();
		// Each pet is rebuilt through PetDetail's own constructor rather than reusing the service
		// object.
		for(int i=0;i<_WSPetData.listPetDetail.Count;i++)
		{
			PetDetail tmpPetDetail = new PetDetail(_WSPetData.listPetDetail[i], false);
			listPetDetail.Add(tmpPetDetail);
		}
		
		petOnLeftId = _WSPetData.petOnLeftId;
		// A missing id from the service is turned into "-1" so the Equals calls in the getters and
		// totalPetNotUsed do not meet null.
		if(petOnLeftId==null)
		{
			petOnLeftId = "-1";
		}

		petOnRightId = _WSPetData.petOnRightId;
		if(this.petOnRightId == null)
		{
			petOnRightId = "-1";
		}
		
		this.basicSlotPetInfo =_WSPetData.basicSlotPetInfo;
	}

#region Upgrade
	/// <summary>
	/// Experience needed at each level, indexed by current level: 200 per level, 50 entries, so
	/// levelMax is 50 and index 0 costs nothing.
	/// </summary>
	private static int[] _expNeedToUpLevel = new int[]
	{
		 0,200,400,600,800,1000,1200,1400,1600,1800,
		2000,2200,2400,2600,2800,3000,3200,3400,3600,3800,
		4000,4200,4400,4600,4800,5000,5200,5400,5600,5800, 
		6000,6200,6400,6600,6800,7000,7200,7400,7600,7800, 
		8000,8200,8400,8600,8800,9000,9200,9400,9600,9800
	};
	
	/// <summary>
	/// Level a pet must reach at each evolution stage; five stages, so levelEvolutionMax is 5.
	/// </summary>
	private static int[] _nextLvToEvolve  = new int[]
	{
		0, 10, 20, 30, 40
	};
	
	private static int[] _goldNeedToEvolve = new int[] 
	{
		0, 1000, 3000, 9000, 27000
	};
	    
	/// <summary>
	/// Gold per level of passive skill, indexed by the skill's current level.
	/// </summary>
	private static int[] _goldNeedToUpgradePassiveSkill = new int[] //cost on 1 lv skill
	{
		0, 1000, 3000, 9000, 27000
	};
	
    private static int[] _petsSacrificeNeedToEvolve = new int[]
	{
		0, 1, 2, 3, 4
	};

	private static int _petsSacrificeNeedToUpgradePassiveSkill = 1;   
    
	
	/// <summary>
	/// True when there is no slot info, no extension price, or a price of exactly -1, all read as
	/// "cannot extend further".
	/// </summary>
	public bool petSlotHasExtendedMax
	{
		get{
			if(basicSlotPetInfo == null ||basicSlotPetInfo.priceInfoNeedToExtend == null ||basicSlotPetInfo.priceInfoNeedToExtend.price == -1)
			{
				return true;
			}else{
				return false;
			}
		}
	}
	
	public int limitPetSlot
	{
		get{
			// Base slot count plus the bonus from the player's current VIP level; e.g. 20 slots
			// with a VIP bonus of 5 gives 25.
			int resultLimit = this.basicSlotPetInfo.currentSlot;
			resultLimit = resultLimit + DataManager.Instance.playerData.vipData.GetCurrentLevelInfo().inventoryLimitBonus;			
			return resultLimit;
		}
	}

	public int totalPetNotUsed
	{
		get{
			// Equipped pets are subtracted, so only pets in the inventory count against the slot
			// limit; e.g. 7 pets with both slots filled gives 5.
			if(listPetDetail==null || listPetDetail.Count == 0){return 0;}
			int remainingPetSlot = 0;
			// Counts a slot as filled by its id alone, without checking that the pet is in the
			// list.
			if(!this.petOnLeftId.Equals("-1"))remainingPetSlot++;
			if(!this.petOnRightId.Equals("-1"))remainingPetSlot++;
			return listPetDetail.Count - remainingPetSlot;
		}
	}
	
	public int totalPetSlotsEmpty
	{
		get{
			// Slots left in the inventory; e.g. limit 25 minus 5 unequipped pets gives 20.
			// Unequipping needs this above zero.
			return this.limitPetSlot - this.totalPetNotUsed;
		}
	}

	public PetDetail CreateNewPet(IPetInfo.PetType _idName, int levelEvolution=-1)
	{
		// Builds a pet with the current id but neither stores it nor advances currentIdCreated, so
		// the next AddNewPet gives out the same id.
		PetDetail tmpNewPetDetail = new PetDetail(_idName, currentIdCreated.ToString(), levelEvolution, true);
		return tmpNewPetDetail;

	}
	
	public PetDetail AddNewPet(IPetInfo.PetType _idName, int levelEvolution=-1)
	{
		PetDetail tmpNewPetDetail = new PetDetail(_idName, currentIdCreated.ToString(), levelEvolution, true);
		listPetDetail.Add(tmpNewPetDetail);
		// Advanced after the add so every pet created here gets a distinct local id.
		currentIdCreated++;
		GameInformation.instance.AddToPettoDex(_idName);
		return tmpNewPetDetail;
	}
	
	public void AddNewPet(PetDetail _petDetail)
	{
		// Adds an already built pet without touching currentIdCreated, so its id must come from
		// elsewhere.
		listPetDetail.Add(_petDetail);
		GameInformation.instance.AddToPettoDex(_petDetail.petType);
	}
	
	public PetDetail GetPetDetail(string _id)
	{
		// Linear search returning the first pet whose id matches, or null when none does.
		for(int i=0;i<listPetDetail.Count;i++)
		{
			if(listPetDetail[i].id == _id)
			{
				return listPetDetail[i];
			}
		}
		return null;
	}


	public void RemovePet(PetDetail _petDetail)
	{
		// Each refusal below only logs and returns; it does not throw.
		if(listPetDetail==null || listPetDetail.Count == 0)
		{
			Debug.LogError("Empty!");
			return;
		}
		if(!listPetDetail.Contains(_petDetail))
		{
			Debug.LogError("Không có pet này, xóa tào lao!");
			return;
		}
		if(_petDetail.isLocked)
		{
			Debug.LogError("Pet đang bị khóa");
			return;
		}
		// Only removes the pet from the list; petOnLeftId and petOnRightId are left as they are.
		listPetDetail.Remove(_petDetail);
	}

	public void SetPetOnLeftSlot(PetDetail _petDetail, Action _onEquipPetSuccessfully =null, bool _isFakeService=false)
	{
		// With the fake flag the pet is equipped locally and the callback runs at once, with no
		// server call and no loading overlay.
		if(_isFakeService)
		{
			this.currentPetOnLeftDetail = _petDetail;
			if(_onEquipPetSuccessfully!=null)
			{
				_onEquipPetSuccessfully();
			}
			return;
		}
		LoadingCanvas.Instance.Show();
		// Slot index 0 is the left slot here and in UnEquipPet; the right-slot methods pass 1.
		WebserviceHelper.Instance.EquipPet (_petDetail.id, 0, (_isSuccess, _error, _res) =>
		{
			LoadingCanvas.Instance.Hide();
			if(_isSuccess)
		    {
		       // Assigning through the property also writes petOnLeftId.
		       this.currentPetOnLeftDetail = _petDetail;
		       if(_onEquipPetSuccessfully!=null)
		       {
				   _onEquipPetSuccessfully();
		       }
		    }
		    else
		    {
		       PopupManager.Instance.CreatePopupMessage(Constant.kError, _error.message, Constant.kClose, null);
			}
		} );
	}

	public void SetUnEquipPetOnLeft(Action _onUnEquipPetSuccessfully =null)
	{
		if(this.currentPetOnLeftDetail == null)
		{
			return;
		}
		// The unequipped pet goes back into the inventory and counts against the limit, so a full
		// inventory blocks the request before any server call.
		if(this.totalPetSlotsEmpty<=0)
		{
			PopupManager.Instance.CreatePopupMessage(Constant.kWarning, LocalizationManager.GetTermTranslation("Error/FullPetSlot"), Constant.kOk, null);
			return;
		}
		LoadingCanvas.Instance.Show();
		WebserviceHelper.Instance.UnEquipPet (this.currentPetOnLeftDetail.id, 0, (_isSuccess, _error, _res) =>
		    {
				LoadingCanvas.Instance.Hide();
				if(_isSuccess)
			    {
			       // Clears the cache and sets petOnLeftId to "-1" through the setter.
			       this.currentPetOnLeftDetail = null;
			       if(_onUnEquipPetSuccessfully!=null)
			       {
					   _onUnEquipPetSuccessfully();
			       }
			    }
			    else
			    {
			       PopupManager.Instance.CreatePopupMessage(Constant.kError, _error.message, Constant.kClose, null);
					
			}
		} );
	}

	public void SetPetOnRightSlot(PetDetail _petDetail, Action _onEquipPetSuccessfully =null, bool _isFakeService=false)
	{
		if(_isFakeService)
		{
			this.currentPetOnRightDetail = _petDetail;
			if(_onEquipPetSuccessfully!=null)
			{
				_onEquipPetSuccessfully();
			}
			return;
		}
		LoadingCanvas.Instance.Show();
		// Same flow as SetPetOnLeftSlot with slot index 1.
		WebserviceHelper.Instance.EquipPet (_petDetail.id, 1, (_isSuccess, _error, _res) =>
		    {
				LoadingCanvas.Instance.Hide();
				if(_isSuccess)
			    {
			       this.currentPetOnRightDetail = _petDetail;
			       if(_onEquipPetSuccessfully!=null)
			       {
					   _onEquipPetSuccessfully();
			       }
			    }
			    else
			    {
			       PopupManager.Instance.CreatePopupMessage(Constant.kError, _error.message, Constant.kClose, null);
					
			    }
		} );
	}



	public void SetUnEquipPetOnRight(Action _onUnEquipPetSuccessfully =null)
	{
		if(this.currentPetOnRightDetail == null)
		{
			return;
		}
		
		// Same full-inventory rule as SetUnEquipPetOnLeft.
		if(this.totalPetSlotsEmpty<=0)
		{
			PopupManager.Instance.CreatePopupMessage(Constant.kWarning, LocalizationManager.GetTermTranslation("Error/FullPetSlot"), Constant.kOk, null);
			return;
		}
		LoadingCanvas.Instance.Show();
		WebserviceHelper.Instance.UnEquipPet (this.currentPetOnRightDetail.id, 1, (_isSuccess, _error, _res) =>
		    {
				LoadingCanvas.Instance.Hide();
				if(_isSuccess)
			    {
			       this.currentPetOnRightDetail = null;
			       if(_onUnEquipPetSuccessfully!=null)
			       {
					   _onUnEquipPetSuccessfully();
			       }
			    }
			    else
			    {
			       PopupManager.Instance.CreatePopupMessage(Constant.kError, _error.message, Constant.kClose, null);
					
			}
		} );
	}

	/// <summary>
	/// Not serialized; after loading it starts null and is rebuilt from petOnLeftId on first read.
	/// </summary>
	[System.NonSerializedAttribute]
	private PetDetail _currentPetOnLeftDetail;
	public PetDetail currentPetOnLeftDetail
	{
		get{
			// "-1" means empty, whatever the cache holds.
			if(this.petOnLeftId.Equals("-1"))
			{
				return null;
			}
			if(_currentPetOnLeftDetail == null)
			{
				// No break here, so if two pets share the id the last one wins; if none matches
				// the cache stays null and the search runs again on the next read.
				for(int i=0;i<listPetDetail.Count;i++)
				{
					if(listPetDetail[i].id == this.petOnLeftId)
					{
						_currentPetOnLeftDetail = listPetDetail[i];
					}
				}
			}
			return _currentPetOnLeftDetail;
		}
		set{
			_currentPetOnLeftDetail = value;
			if(_currentPetOnLeftDetail == null)
			{
				this.petOnLeftId = "-1";
			}else
			{
				// The setter is the only path that keeps the id and cached pet in step, so code
				// should assign this property rather than the id.
				this.petOnLeftId = _currentPetOnLeftDetail.id;
			}
		}
	}
	
	[System.NonSerializedAttribute]
	private PetDetail _currentPetOnRightDetail;
	public PetDetail currentPetOnRightDetail
	{
		get{
			if(this.petOnRightId=="-1")
			{
				return null;
			}
			if(_currentPetOnRightDetail == null)
			{
				// Unlike the left getter, this stops at the first matching pet.
				for(int i=0;i<this.listPetDetail.Count;i++)
				{
					if(listPetDetail[i].id == this.petOnRightId)
					{
						this._currentPetOnRightDetail = listPetDetail[i];
						break;
					}
				}
			}
			return _currentPetOnRightDetail;
		}
		set{
			_currentPetOnRightDetail = value;
			if(_currentPetOnRightDetail == null)
			{
				this.petOnRightId = "-1";
			}else
			{
				this.petOnRightId = _currentPetOnRightDetail.id;
			}
		}
	}
	
	public void Sell(PetDetail _petDetail, Action<SellPetResult> _result = null)
	{
		SellPetResult _tmpSellPetResult = new SellPetResult();
		// A pet not in the list is reported as Unknown without a server call; the callback is
		// optional at every exit.
		if(listPetDetail==null || listPetDetail.Count == 0 || !listPetDetail.Contains(_petDetail))
		{
			_tmpSellPetResult.Init(SellPetResult.Status.Unknown);
			if(_result != null)
			{
				_result.Invoke(_tmpSellPetResult);
			}
			return;
		}
		if(_petDetail.isLocked)
		{
			_tmpSellPetResult.Init(SellPetResult.Status.PetIsBeingLocked);
			if(_result != null)
			{
				_result.Invoke(_tmpSellPetResult);
			}
			return;
		}
		
		LoadingCanvas.Instance.Show();
		WebserviceHelper.Instance.SellPet (_petDetail.id, (_isSuccess, _error, _res) =>
		{
			LoadingCanvas.Instance.Hide();
			if(_isSuccess)
		    {
				// The left slot is checked first; a sold equipped pet has its slot cleared before
				// it leaves the list.
				if(_petDetail.id == this.petOnLeftId)
				{
					this.currentPetOnLeftDetail = null;
				}else if(_petDetail.id == this.petOnRightId)
				{
					this.currentPetOnRightDetail = null;
				}
				this.listPetDetail.Remove(_petDetail);
				// Gold is replaced with the server's total rather than adding the sale price
				// locally.
				DataManager.Instance.playerData.gold = _res.gold;
				_tmpSellPetResult.Init(SellPetResult.Status.Successful);
				if(_result != null)
				{
					_result.Invoke(_tmpSellPetResult);
				}
		    }
		    else
		    {
				_tmpSellPetResult.Init(SellPetResult.Status.ErrorFromServer, _error);
				if(_result != null)
				{
					_result.Invoke(_tmpSellPetResult);
				}
			}
		} );
	}
	
	public void ExtendPetSlot(Action<ExtendPetSlotResult> _result=null)
	{
		ExtendPetSlotResult _tmpExtendPetSlotResult = new ExtendPetSlotResult();
		// A negative price means the inventory is already at its maximum.
		if(this.basicSlotPetInfo.priceInfoNeedToExtend.price < 0)
		{
			_tmpExtendPetSlotResult.Init(ExtendPetSlotResult.Status.MaximumSlot);
			if(_result!=null)
			{
				_result(_tmpExtendPetSlotResult);
			}
			return;
		}
		
		// Only diamond and gold are checked locally; any other currency goes straight to the
		// server.
		switch(this.basicSlotPetInfo.priceInfoNeedToExtend.currency)
		{
		case PriceInfo.Currency.diamond: if(DataManager.Instance.playerData.diamond < this.basicSlotPetInfo.priceInfoNeedToExtend.price)
			{
				_tmpExtendPetSlotResult.Init(ExtendPetSlotResult.Status.NotEnoughDiamond);
				if(_result!=null)
				{
					_result(_tmpExtendPetSlotResult);
				}
				return;
			}
			break;
		case PriceInfo.Currency.gold: if(DataManager.Instance.playerData.gold < this.basicSlotPetInfo.priceInfoNeedToExtend.price)
			{
				_tmpExtendPetSlotResult.Init(ExtendPetSlotResult.Status.NotEnoughGold);
				if(_result!=null)
				{
					_result(_tmpExtendPetSlotResult);
				}
				return;
			}
			break;
		}
				
		
		LoadingCanvas.Instance.Show();
		WebserviceHelper.Instance.ExtendPetSlot ((_isSuccess, _error, _res) =>
		{
			LoadingCanvas.Instance.Hide();
			if(_isSuccess)
		    {
				// Slot info, gold and diamond are all overwritten with the server's values.
				this.basicSlotPetInfo = _res.basicSlotPetInfo;
				DataManager.Instance.playerData.gold = _res.gold;
				DataManager.Instance.playerData.diamond = _res.diamond;
				_tmpExtendPetSlotResult.Init(ExtendPetSlotResult.Status.Successful);
				
				//record payments in facebook
				if(this.basicSlotPetInfo.priceInfoNeedToExtend.currency == PriceInfo.Currency.diamond)
				{
					if(Facebook.Unity.FB.IsInitialized)
					{
						Dictionary<string, object> tracking = new Dictionary<string, object>();
						tracking["fb_description"] = "Extend Pet Inventory";
						tracking["Amount"] = this.basicSlotPetInfo.priceInfoNeedToExtend.price.ToString();
						Facebook.Unity.FB.LogAppEvent("fb_mobile_spent_credits", this.basicSlotPetInfo.priceInfoNeedToExtend.price, tracking);
					}
					//appflyer
					if(XCTManager.Instance != null)
					{
						Dictionary<string, string> appsflyerEventValues = new Dictionary<string, string>();
		       			appsflyerEventValues["af_content_type"] = "Extend Pet Inventory";
		      			appsflyerEventValues["af_price"] = this.basicSlotPetInfo.priceInfoNeedToExtend.price.ToString();
						XCTManager.Instance.TrackRichEvent ("af_spent_credits", appsflyerEventValues);
					}
				}
				if(_result!=null)
				{
					_result(_tmpExtendPetSlotResult);
				}
		    }
		    else
		    {
				_tmpExtendPetSlotResult.Init(ExtendPetSlotResult.Status.ErrorFromServer, _error);
				if(_result!=null)
				{
					_result(_tmpExtendPetSlotResult);
				}
				
		    }
		});
		
	}
	
    /// <summary>
	/// Exps the need to up level.
	/// </summary>
	/// <returns>The need to up level.</returns>
	/// <param name="_currentlevel">Currentlevel.</param>
	public static int ExpNeedToUpLevel(int _currentlevel)
	{
		// Returns -1 for a level outside the table; e.g. level 3 gives 600.
		if(_currentlevel < 0 ||  _currentlevel >= PetData._expNeedToUpLevel.Length)
		{
			return -1;
		}
		return PetData._expNeedToUpLevel[_currentlevel];
	}
	
	public static bool IsMaxLevel(int _currentlevel)
	{
		// True from level 50, the table's length, upward.
		if(_currentlevel >= PetData.levelMax)
		{
			return true;
		}
		return false;
	}
	
	public static bool IsMaxLevelEvolution(int _currentlevelEvolution)
	{
		if(_currentlevelEvolution >= PetData.levelEvolutionMax)
		{
			return true;
		}
		return false;
	}
	
	public static int levelMax
	{
		get{
			return PetData._expNeedToUpLevel.Length;
		}
	}
	
	public static int levelEvolutionMax
	{
		get{
			return PetData._nextLvToEvolve.Length;
		}
	}
	
	
	/// <summary>
	/// Nexts the Lv to evolve. (for evolution up) 
	/// </summary>
	/// <returns>The Level needed to next evolve.</returns>
	/// <param name="_currentLevelEvolution">Current level evolution.</param>
	public static int NextLvToEvolve(int _currentLevelEvolution)
	{
		// E.g. evolution stage 2 gives level 20; stages below 0 or from 5 up give -1.
		if(_currentLevelEvolution < 0 ||  _currentLevelEvolution >= PetData.levelEvolutionMax)
		{
			return -1;
		}
		return PetData._nextLvToEvolve[_currentLevelEvolution];
	}
	
	public static int GoldNeedToEvolve(int _currentLevelEvolution)
	{
		if(_currentLevelEvolution < 0 ||  _currentLevelEvolution >= _goldNeedToEvolve.Length)
		{
			return -1;
		}
		return PetData._goldNeedToEvolve[_currentLevelEvolution];
	}
	
	public static bool CanEvolve(int _currentLevelEvolution, int _currentLevel)
	{
		int nextLvToEvolve = PetData.NextLvToEvolve(_currentLevelEvolution);
		// Requires an exact match: stage 1 at level 10 can evolve, at level 11 cannot; at stage 5
		// the -1 from NextLvToEvolve never matches a valid level.
		if(_currentLevel == nextLvToEvolve)
		{
			return true;
		}
		return false;
	}
	
	public static int TotalExpEarned(int _currentLevel, int _currentExp)
	{ 
		int totalExp = 0;
		// Sums the table from index currentLevel-1 down to 1, then adds the current exp; e.g.
		// level 3 with 50 exp gives 400 + 200 + 50 = 650. There is no bounds check, so the level
		// must be at most 50.
		for(int i=_currentLevel-1; i>0; i--)
		{
			totalExp += PetData._expNeedToUpLevel[i];
		}
		totalExp +=  _currentExp;
		return totalExp;
	}

    public static int GoldNeedToUpgradePassiveSkill(int _currentLevelSkill)
    {
		// E.g. skill level 2 costs 3000 gold for one level; -1 outside the table.
		if(_currentLevelSkill < 0 ||  _currentLevelSkill >=  _goldNeedToUpgradePassiveSkill.Length)
		{
			return -1;
		}
		return  PetData._goldNeedToUpgradePassiveSkill[_currentLevelSkill];
    }
  
    public static int PetsSacrificeNeedToEvolve(int _currentLevelEvolution)
    {
        // E.g. evolution stage 3 needs 3 sacrificed pets; -1 outside the table.
        if(_currentLevelEvolution < 0 ||  _currentLevelEvolution >=  _petsSacrificeNeedToEvolve.Length)
        {
			return -1;
        }
       return  PetData._petsSacrificeNeedToEvolve[_currentLevelEvolution];
    }
  
    public static int PetsSacrificeNeedToUpgradePassiveSkill()
    {
        // Fixed count, the same at every skill level.
        return _petsSacrificeNeedToUpgradePassiveSkill;
    }
	
	
#endregion
	
}
