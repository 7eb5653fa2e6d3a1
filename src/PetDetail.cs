/*
 * Represents one owned pet and runs its progression: local exp gain, plus leveling, evolving and
 * passive-skill upgrades that each pair a Check method with a server call. The Check methods read
 * this pet, player gold and the equipped slots from DataManager without changing anything, and
 * report a status with preview values through a callback. The matching action sends the pet and
 * sacrifice ids to WebserviceHelper; on success it copies the server's values into this pet and
 * player gold and removes the sacrificed pets locally. Rules such as exp per level, caps and costs
 * come from PetData, and per-type data from GameInformation.
 */
using MonsterTrainer;
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class PetDetail
{
    public bool isNew;
    public int level;
    public int levelEvolution;
    public string id;
    public int exp;
    public IPetInfo.PetType petType;
    /// <summary>
    /// Not serialized; the myInfo getter fetches it again by petType after loading.
    /// </summary>
    [NonSerialized]
    private IPetInfo _myInfo;
    /// <summary>
    /// Not serialized, so a loaded pet has no skills here until they are assigned; the
    /// passiveSkills getter turns null into an empty list.
    /// </summary>
    [NonSerialized]
    private List<PassiveSkillDetail> _passiveSkills;
    public bool isLocked;
    /// <summary>
    /// Sale price used when GameInformation has no price entry for this evolution level.
    /// </summary>
    private int salePriceDefault = 100;
    
    public PetDetail()
    {
        
    }

    /// <summary>
    /// Builds a fresh pet at level 1 with 0 exp, unlocked and with no passive skills; the default
    /// _levelEvolution of -1 gives evolution level 1.
    /// </summary>
    public PetDetail(IPetInfo.PetType _petType, string _id, int _levelEvolution = -1, bool _isNew = true)
    {
        isNew = _isNew;
        petType = _petType;
        myInfo = GameInformation.instance.GetPetInfo(petType);
        level = 1;
        if (_levelEvolution != -1)
        {
            levelEvolution = _levelEvolution;
        }
        else
        {
            levelEvolution = 1;
        }
        id = _id;
        exp = 0;
        isLocked = false;
        _passiveSkills = new List<PassiveSkillDetail>();
    }

    /// <summary>
    /// Copies a server pet; each passive skill gets its position in the server list as its index
    /// and is unlocked against the pet's current evolution level.
    /// </summary>
    public PetDetail(WSPetDetail _WSPetDetail, bool _isNew = true)
    {
        isNew = _isNew;
        level = _WSPetDetail.level;
        levelEvolution = _WSPetDetail.levelEvolution;
        id = _WSPetDetail.id;
        exp = _WSPetDetail.exp;
        petType = _WSPetDetail.petType;
        myInfo = GameInformation.instance.GetPetInfo(petType);
        isLocked = _WSPetDetail.isLocked;

        int skillIndex = 0;
        _passiveSkills = new List<PassiveSkillDetail>();
        for (int i = 0; i < _WSPetDetail.passiveSkills.Count; i++)
        {
            PassiveSkillDetail _tmpPS = new PassiveSkillDetail(id, _WSPetDetail.passiveSkills[i], skillIndex);
            _tmpPS.Unlock(levelEvolution, null);
            _passiveSkills.Add(_tmpPS);
            skillIndex++;
        }
    }
    
    /// <summary>
    /// Both maxima are read from PetData, so they are the same for every pet.
    /// </summary>
    public int levelMax {
        get
        {
            return PetData.levelMax;
        }
    }

    public int levelEvolutionMax {
        get
        {
            return PetData.levelEvolutionMax;
        }
    }

    /// <summary>
    /// Số exp cần để lên lv
    /// </summary>
    public int expLimit {
        get
        {
            return PetData.ExpNeedToUpLevel(level);
        }
    }

    /// <summary>
    /// Highest level reachable at the current evolution level: levelMax at the last evolution,
    /// otherwise the level PetData sets for the next evolution. Evolve reads it after updating
    /// levelEvolution, so its result reports the new cap.
    /// </summary>
    public int levelCap
    {
        get
        {
            if (levelEvolution == levelEvolutionMax)
            {
                return levelMax;
            }
            return PetData.NextLvToEvolve(levelEvolution);
        }
    }

    /// <summary>
    /// Gold cost of evolving from the current evolution level; CheckEvolve compares player gold
    /// against it.
    /// </summary>
    public int goldNeedToEvolve
    {
        get
        {
            return PetData.GoldNeedToEvolve(levelEvolution);
        }
    }

    /// <summary>
    /// Looked up lazily because _myInfo is not serialized; the constructors fill it directly
    /// through the setter.
    /// </summary>
    public IPetInfo myInfo { 
        get
        {
            if (_myInfo == null)
            {
                _myInfo = GameInformation.instance.GetPetInfo(petType);
            }
            return _myInfo;
        }
        set
        {
            _myInfo = value;
        }
    }

    public List<PassiveSkillDetail> passiveSkills
    {
        get
        {
            // Never returns null, so callers can read Count or Add directly, as Evolve and
            // AddNewPassiveSkill do.
            if (_passiveSkills == null)
            {
                _passiveSkills = new List<PassiveSkillDetail>();
            }
            return _passiveSkills;
        }
        set
        {
            _passiveSkills = value;
        }
    }

    /// <summary>
    /// Models are indexed from zero while evolution levels start at 1, so evolution 1 reads
    /// models[0]; CheckEvolve refuses an evolution that has no model.
    /// </summary>
    public ModelInfo GetCurrentModelInfo()
    {
        return myInfo.models[levelEvolution - 1];
    }

    /// <summary>
    /// Lấy giá tiền khi bán
    /// </summary>
    /// <returns></returns>
    public int GetSalePrice()
    {
        // Falls back to salePriceDefault when the price data or its pets list is missing, or when
        // the list has fewer entries than the evolution level; evolution 3 needs at least three
        // prices and reads pets[2].
        if (GameInformation.instance.salePriceInfo == null
            || GameInformation.instance.salePriceInfo.pets == null
            || GameInformation.instance.salePriceInfo.pets.Count < levelEvolution)
        {
            return salePriceDefault;
        }

        int _tmpPrice = GameInformation.instance.salePriceInfo.pets[levelEvolution - 1];

        return _tmpPrice;
    }


    #region Lock / Unlock
    /// <summary>
    /// Sends a lock request behind the loading overlay; on success isLocked takes the value the
    /// server returns and the callback runs, otherwise a popup shows the server message and the
    /// callback is not called.
    /// </summary>
    public void SetLockStatus(Action _onLockSucessfully)
    {
        LoadingCanvas.Instance.Show();
        WebserviceHelper.Instance.LockPet(this.id, (bool _isSuccess, WSError _error, WSLockPet _res) =>
        {
            LoadingCanvas.Instance.Hide();
            if (_isSuccess)
            {
                this.isLocked = _res.isLocked;
                if (_onLockSucessfully != null)
                {
                    _onLockSucessfully();
                }
            }
            else
            {
                PopupManager.Instance.CreatePopupMessage(Constant.kError, _error.message, Constant.kClose, null);
            }
        });
    }
    #endregion
    /// <summary>
    /// Read from myInfo, which is looked up by petType.
    /// </summary>
    public ICharacterController.Element element
    {
        get { return this.myInfo.element; }
    }
    #region Leveling

    /// <summary>
    /// Applies exp locally, with no server call, one level per pass: a pass either finishes the
    /// level by spending only the exp it lacked, or adds the rest to exp. It stops at max level, or
    /// at the evolve point, where _onCanEvolve runs; in both cases leftover exp is dropped.
    /// Example: exp 30, limit 100, bonus 150 levels up using 70, then 80 remain for the next level.
    /// </summary>
    public void AddExp(int _expBonus, Action _onExpUp = null, Action _onLevelUp = null, Action _onCanEvolve = null)
    {
        while (_expBonus > 0)
        {
            if (PetData.IsMaxLevel(level))
            {
                break;
            }
            if (PetData.CanEvolve(levelEvolution, level))
            {
                if (_onCanEvolve != null)
                {
                    _onCanEvolve();
                }
                break;
            }

            int _expLimit = expLimit;
            // Only whether the sum reaches the limit matters here; gaining several levels takes
            // several passes, each firing _onLevelUp.
            int divisions = (exp + _expBonus) / _expLimit;

            if (divisions >= 1)
            {
                int _remainExp = _expLimit - exp;
                level++;
                exp = 0;
                _expBonus = _expBonus - _remainExp;
                if (_onLevelUp != null)
                {
                    _onLevelUp();
                }
            }
            else
            {
                exp = exp + _expBonus;
                _expBonus = 0;
                if (_onExpUp != null)
                {
                    _onExpUp();
                }
            }
        }
    }

    /// <summary>
    /// Leveling Pet
    /// </summary>
    /// <param name="_listPetSacrifice">List mồi để level</param>
    /// <param name="_result">Nếu thành công kết quả trả về là LevelingPetResult.Status.Successful, nếu server trả về lỗi là LevelingPetResult.Status.ErrorFromServer.</param>
    public void Leveling(List<PetDetail> _listPetSacrifice, Action<LevelingPetResult.Status, WSError> _result)
    {
        // Only ids go to the server; a null list sends an empty id list.
        List<string> _tmpPetIdSacrificies = new List<string>();
        if (_listPetSacrifice != null)
        {
            for (int i = 0; i < _listPetSacrifice.Count; i++)
            {
                _tmpPetIdSacrificies.Add(_listPetSacrifice[i].id);
            }
        }
        LoadingCanvas.Instance.Show();
        WebserviceHelper.Instance.LevelingPet(this.id, _tmpPetIdSacrificies, (bool _isSuccess, WSError _error, WSLevelingPetResponse _res) =>
        {
            LoadingCanvas.Instance.Hide();
            if (_isSuccess)
            {
                // Level, exp and gold come from the server response rather than from the
                // CheckLeveling preview; each sacrificed pet is then removed from local pet data.
                this.level = _res.level;
                this.exp = _res.exp;
                DataManager.Instance.playerData.gold = _res.gold;
                for (int i = 0; i < _listPetSacrifice.Count; i++)
                {
                    DataManager.Instance.petData.RemovePet(_listPetSacrifice[i]);
                }
                if (_result != null)
                {
                    _result(LevelingPetResult.Status.Successful, null);
                }
            }
            else
            {
                if (_result != null)
                {
                    _result(LevelingPetResult.Status.ErrorFromServer, _error);
                }
            }
        });
    }

    /// <summary>
    /// Previews leveling without changing the pet or gold. A null or empty sacrifice list gives
    /// NotEnoughPetSacrifice, and a pet already at its evolve point gives CanEvolve; both report
    /// the current level and exp with a cost of 0. Otherwise the exp gain is simulated and its cost
    /// compared with the player's gold.
    /// </summary>
    public void CheckLeveling(List<PetDetail> _listPetSacrifice, Action<LevelingPetResult> _result)
    {
        LevelingPetResult _tmpResult = new LevelingPetResult();

        int _tmpLevel = this.level;
        int _tmpExp = this.exp;
        int _tmpCurrentExpTotal = 0;
        int _tmpNewGold = 0;
        int _tmpRealExpReceived = 0;
        int _tmpExpAdded = 0;

        if (_listPetSacrifice == null || _listPetSacrifice.Count == 0)
        {
            _tmpResult.Init(LevelingPetResult.Status.NotEnoughPetSacrifice, _tmpLevel, _tmpExp, _tmpNewGold);
            if (_result != null)
            {
                _result(_tmpResult);
            }
            return;
        }

        if (PetData.CanEvolve(levelEvolution, level))
        {
            _tmpResult.Init(LevelingPetResult.Status.CanEvolve, _tmpLevel, _tmpExp, _tmpNewGold);
            if (_result != null)
            {
                _result(_tmpResult);
            }
            return;
        }

        for (int i = 0; i < _listPetSacrifice.Count; i++)
        {
            // Each sacrifice gives 500 exp per evolution level plus half its total earned exp,
            // using integer division: evolution 2 with a total of 1001 gives 1000 + 500 = 1500.
            _tmpExpAdded = _tmpExpAdded + (_listPetSacrifice[i].levelEvolution * 500 + (PetData.TotalExpEarned(_listPetSacrifice[i].level, _listPetSacrifice[i].exp) / 2));
        }

        // While a MetaEvent_09 event is available, its percentage of the exp is added, rounded
        // down: a 10 percent bonus turns 1500 into 1650.
        IEventData _tmpActiveMetaEvent = DataManager.Instance.GetAvailableMetaEventWithType(IEventData.Type.MetaEvent_09);
        if (_tmpActiveMetaEvent != null)
        {
            float _percentBonus = ((WSEventMeta_09_Data)_tmpActiveMetaEvent.eventDetail).percentEXPReceivedInLevelingIncrease;
            _tmpExpAdded = _tmpExpAdded + (int)Math.Floor(_tmpExpAdded * _percentBonus / 100);
        }

        _tmpCurrentExpTotal = _tmpExpAdded;

        // Same stepping as AddExp, but on copies; the evolution level stays fixed, so the
        // simulation stops at the current evolve point.
        while (_tmpExpAdded > 0)
        {
            if (PetData.IsMaxLevel(_tmpLevel))
            {
                break;
            }
            if (PetData.CanEvolve(levelEvolution, _tmpLevel))
            {
                break;
            }

            int _expNeeded = PetData.ExpNeedToUpLevel(_tmpLevel);
            int divisions = (_tmpExp + _tmpExpAdded) / _expNeeded;

            if (divisions >= 1)
            {
                int _remainExp = _expNeeded - _tmpExp;
                _tmpLevel++;
                _tmpExp = 0;
                _tmpExpAdded = _tmpExpAdded - _remainExp;
            }
            else
            {
                _tmpExp = _tmpExp + _tmpExpAdded;
                _tmpExpAdded = 0;
            }
        }

        // The cost is based on all exp supplied, including any left over once the simulation
        // reached max level or the evolve point: 1650 exp costs 1650 / 10 = 165 gold.
        _tmpRealExpReceived = _tmpCurrentExpTotal;
        _tmpNewGold = (int)(_tmpRealExpReceived / 10);

        if (DataManager.Instance.playerData.gold < _tmpNewGold)
        {
            _tmpResult.Init(LevelingPetResult.Status.NotEnoughGold, _tmpLevel, _tmpExp, _tmpNewGold);
            if (_result != null)
            {
                _result(_tmpResult);
            }
            return;
        }
        
        _tmpResult.Init(LevelingPetResult.Status.Successful, _tmpLevel, _tmpExp, _tmpNewGold);
        if (_result != null)
        {
            _result(_tmpResult);
        }
    }
    #endregion

    #region Evolving
    /// <summary>
    /// Sends the pet and sacrifice ids to the server; the list must not be null. On success the pet
    /// takes the server's evolution level and level, exp resets to 0 and gold is replaced. Any new
    /// skill is appended with an index equal to its position, sacrifices are removed locally, and
    /// the result reports the new cap. On failure the result carries the unchanged values, a null
    /// skill list and the error.
    /// </summary>
    public void Evolve(List<PetDetail> _listPetSacrifice, Action<EvolvePetResult> _result = null)
    {

        List<string> _tmpPetIdSacrificies = new List<string>();
        for (int i = 0; i < _listPetSacrifice.Count; i++)
        {
            _tmpPetIdSacrificies.Add(_listPetSacrifice[i].id);
        }
        WebserviceHelper.Instance.EvolvePet(this.id, _tmpPetIdSacrificies, (bool _isSuccess, WSError _error, WSEvolvePetResponse _res) =>
        {
            EvolvePetResult _tmpResult = new EvolvePetResult();
            if (_isSuccess)
            {
                this.levelEvolution = _res.levelEvolution;
                this.level = _res.level;
                this.exp = 0;
                DataManager.Instance.playerData.gold = _res.gold;
                List<PassiveSkillDetail> listSkillUnlock = new List<PassiveSkillDetail>();
                if (_res.newPassiveSkill != null)
                {
                    PassiveSkillDetail _newSkillUnlock = new PassiveSkillDetail(this.id, _res.newPassiveSkill, this.passiveSkills.Count);
                    this.passiveSkills.Add(_newSkillUnlock);
                    listSkillUnlock.Add(_newSkillUnlock);
                }
                for (int i = 0; i < _listPetSacrifice.Count; i++)
                {
                    DataManager.Instance.petData.RemovePet(_listPetSacrifice[i]);
                }
                _tmpResult.Init(EvolvePetResult.Status.Successful, level, levelEvolution, levelCap, listSkillUnlock);
                if (_result != null)
                {
                    _result(_tmpResult);
                }
            }
            else
            {
                _tmpResult.Init(EvolvePetResult.Status.ErrorFromServer, level, levelEvolution, levelCap, null, _error);
                if (_result != null)
                {
                    _result(_tmpResult);
                }
            }
        });
    }

    /// <summary>
    /// Validates an evolution without changing anything and returns the first failing status. The
    /// checks run in this order: already at max evolution, no model for the next evolution (logged,
    /// Unknown), not at the evolve point, wrong sacrifice count, not enough gold, then the
    /// per-sacrifice checks.
    /// </summary>
    public void CheckEvolve(List<PetDetail> _listPetSacrifice, Action<EvolvePetResult> _result)
    {
        int _tmpLevel = this.level;
        int _tmpLevelEvolution = this.levelEvolution;
        int _tmpLevelCap = this.levelCap;
        List<PassiveSkillDetail> _tmpListPassiveSkillUnlocked = null;
        EvolvePetResult _tmpResult = new EvolvePetResult();

        if (levelEvolution >= levelEvolutionMax)
        {
            _tmpResult.Init(EvolvePetResult.Status.CanNotEvolve, _tmpLevel, _tmpLevelEvolution, _tmpLevelCap, _tmpListPassiveSkillUnlocked);
            if (_result != null)
            {
                _result(_tmpResult);
            }
            return;
        }

        if (levelEvolution + 1 > myInfo.models.Count)
        {
            Debug.LogError("Thiếu model của cấp tiến hóa tiếp theo!!!");
            _tmpResult.Init(EvolvePetResult.Status.Unknown, _tmpLevel, _tmpLevelEvolution, _tmpLevelCap, _tmpListPassiveSkillUnlocked);
            if (_result != null)
            {
                _result(_tmpResult);
            }
            return;
        }

        // From here on, every status reports the post-evolution preview: level 1, the next
        // evolution level and its cap. The two earlier returns report current values. With
        // levelEvolutionMax 5, evolution 2 previews 3 capped at NextLvToEvolve(3), and evolution 4
        // previews 5 capped at levelMax.
        _tmpLevel = 1;
        _tmpLevelEvolution = levelEvolution + 1;
        if (_tmpLevelEvolution >= levelEvolutionMax)
        {
            _tmpLevelCap = this.levelMax;
        }
        else
        {
            _tmpLevelCap = PetData.NextLvToEvolve(_tmpLevelEvolution);
        }

        if (!PetData.CanEvolve(levelEvolution, level))
        {
            _tmpResult.Init(EvolvePetResult.Status.CanNotEvolve, _tmpLevel, _tmpLevelEvolution, _tmpLevelCap, _tmpListPassiveSkillUnlocked);
            if (_result != null)
            {
                _result(_tmpResult);
            }
            return;
        }

        // The count must match PetData exactly, so extra sacrifices fail just as too few do.
        if (_listPetSacrifice == null || _listPetSacrifice.Count != PetData.PetsSacrificeNeedToEvolve(levelEvolution))
        {
            _tmpResult.Init(EvolvePetResult.Status.NotEnoughPetSacrifice, _tmpLevel, _tmpLevelEvolution, _tmpLevelCap, _tmpListPassiveSkillUnlocked);
            if (_result != null)
            {
                _result(_tmpResult);
            }
            return;
        }

        if (DataManager.Instance.playerData.gold < this.goldNeedToEvolve)
        {
            _tmpResult.Init(EvolvePetResult.Status.NotEnoughGold, _tmpLevel, _tmpLevelEvolution, _tmpLevelCap, _tmpListPassiveSkillUnlocked);
            if (_result != null)
            {
                _result(_tmpResult);
            }
            return;
        }

        // Each sacrifice is checked in turn: locked first, then equipped in the left or right
        // slot, where "-1" marks an empty slot and never matches, then a different evolution
        // level; the first pet that fails ends the check.
        foreach (PetDetail pet in _listPetSacrifice)
        {
            if (pet.isLocked)
            {
                _tmpResult.Init(EvolvePetResult.Status.PetSacrificeIsBeingLocked, _tmpLevel, _tmpLevelEvolution, _tmpLevelCap, _tmpListPassiveSkillUnlocked);
                if (_result != null)
                {
                    _result(_tmpResult);
                }
                return;
            }
            else if ((!DataManager.Instance.petData.petOnLeftId.Equals("-1")
                && DataManager.Instance.petData.petOnLeftId.Equals(pet.id))
                ||
                (!DataManager.Instance.petData.petOnRightId.Equals("-1")
                && DataManager.Instance.petData.petOnRightId.Equals(pet.id))

                )
            {
                _tmpResult.Init(EvolvePetResult.Status.PetSacrificeIsBeingEquipped, _tmpLevel, _tmpLevelEvolution, _tmpLevelCap, _tmpListPassiveSkillUnlocked);
                if (_result != null)
                {
                    _result(_tmpResult);
                }
                return;
            }
            else if (pet.levelEvolution != this.levelEvolution)
            {
                _tmpResult.Init(EvolvePetResult.Status.PetSacrificeIsNotEqualLevelEvolution, _tmpLevel, _tmpLevelEvolution, _tmpLevelCap, _tmpListPassiveSkillUnlocked);
                if (_result != null)
                {
                    _result(_tmpResult);
                }
                return;
            }
        }

        _tmpResult.Init(EvolvePetResult.Status.Successful, _tmpLevel, _tmpLevelEvolution, _tmpLevelCap, _tmpListPassiveSkillUnlocked);
        if (_result != null)
        {
            _result(_tmpResult);
        }
    }

    /// <summary>
    /// Unlocks the skill whatever the evolution level and gives it the next index, the same rule
    /// Evolve uses for a skill sent by the server.
    /// </summary>
    public void AddNewPassiveSkill(PassiveSkillDetail _skill)
    {
        _skill.ForcedUnlock();
        _skill.myIndex = passiveSkills.Count;
        passiveSkills.Add(_skill);
    }
    #endregion

    #region Skill
    /// <summary>
    /// Sends the skill's index and the sacrifice ids behind the loading overlay. On success the
    /// skill level and gold come from the server and sacrifices are removed locally. Both outcomes
    /// report the skill's level after the call, and a failure also carries the error.
    /// </summary>
    public void UpgradePassiveSkill(PassiveSkillDetail _passiveSkillDetail, List<PetDetail> _listPetSacrifice, Action<UpgradePassiveSkillPetResult> _result = null)
    {
        List<string> _tmpPetIdSacrificies = new List<string>();

        for (int i = 0; i < _listPetSacrifice.Count; i++)
        {
            _tmpPetIdSacrificies.Add(_listPetSacrifice[i].id);
        }

        UpgradePassiveSkillPetResult _tmpUpgradePassiveSkillPetResult = new UpgradePassiveSkillPetResult();

        LoadingCanvas.Instance.Show();
        WebserviceHelper.Instance.UpgradePassiveSkillPet(id, _passiveSkillDetail.myIndex, _tmpPetIdSacrificies, (bool _isSuccess, WSError _error, WSUpgradePassiveSkillPetResponse _res) =>
        {
            LoadingCanvas.Instance.Hide();
            if (_isSuccess)
            {
                _passiveSkillDetail.level = _res.level;
                DataManager.Instance.playerData.gold = _res.gold;
                for (int i = 0; i < _listPetSacrifice.Count; i++)
                {
                    DataManager.Instance.petData.RemovePet(_listPetSacrifice[i]);
                }
                _tmpUpgradePassiveSkillPetResult.Init(UpgradePassiveSkillPetResult.Status.Successful, _passiveSkillDetail.level);
                if (_result != null)
                {
                    _result(_tmpUpgradePassiveSkillPetResult);
                }
            }
            else
            {
                _tmpUpgradePassiveSkillPetResult.Init(UpgradePassiveSkillPetResult.Status.ErrorFromServer, _passiveSkillDetail.level, _error);
                if (_result != null)
                {
                    _result(_tmpUpgradePassiveSkillPetResult);
                }
            }
        });
    }

    /// <summary>
    /// Validates a skill upgrade without changing anything. newLevel in the result is -1 when the
    /// pet has no skills, the skill is not in this pet's list, or it is still locked. It is the
    /// current level when the skill is at max, and the current level plus 1 for every later status,
    /// including Successful.
    /// </summary>
    public void CheckUpgradePassiveSkill(PassiveSkillDetail _passiveSkillDetail, List<PetDetail> _listPetSacrifice, Action<UpgradePassiveSkillPetResult> _result)
    {
        UpgradePassiveSkillPetResult _tmpUpgradePassiveSkillPetResult = new UpgradePassiveSkillPetResult();
        int _tmpPassiveSkillLevel = -1;

        if (passiveSkills == null || passiveSkills.Count == 0)
        {
            _tmpUpgradePassiveSkillPetResult.Init(UpgradePassiveSkillPetResult.Status.PassiveSkillIsNull, _tmpPassiveSkillLevel);
            if (_result != null)
            {
                _result(_tmpUpgradePassiveSkillPetResult);
            }
            return;
        }

        if (_passiveSkillDetail == null || !passiveSkills.Contains(_passiveSkillDetail))
        {
            _tmpUpgradePassiveSkillPetResult.Init(UpgradePassiveSkillPetResult.Status.IndexSkillIsWrong, _tmpPassiveSkillLevel);
            if (_result != null)
            {
                _result(_tmpUpgradePassiveSkillPetResult);
            }
            return;
        }

        if (!_passiveSkillDetail.unLocked)
        {
            _tmpUpgradePassiveSkillPetResult.Init(UpgradePassiveSkillPetResult.Status.IndexSkillIsNotUnlocked, _tmpPassiveSkillLevel);
            if (_result != null)
            {
                _result(_tmpUpgradePassiveSkillPetResult);
            }
            return;
        }

        _tmpPassiveSkillLevel = _passiveSkillDetail.level;

        if (_passiveSkillDetail.IsMaxLevel())
        {
            _tmpUpgradePassiveSkillPetResult.Init(UpgradePassiveSkillPetResult.Status.IndexSkillIsMax, _tmpPassiveSkillLevel);
            if (_result != null)
            {
                _result(_tmpUpgradePassiveSkillPetResult);
            }
            return;
        }

        _tmpPassiveSkillLevel = _passiveSkillDetail.level + 1;

        // The sacrifice count must equal PetData's fixed number exactly, and the gold cost is
        // looked up by the skill's current level.
        if (_listPetSacrifice == null || _listPetSacrifice.Count != PetData.PetsSacrificeNeedToUpgradePassiveSkill())
        {
            _tmpUpgradePassiveSkillPetResult.Init(UpgradePassiveSkillPetResult.Status.NotEnoughPetSacrifice, _tmpPassiveSkillLevel);
            if (_result != null)
            {
                _result(_tmpUpgradePassiveSkillPetResult);
            }
            return;
        }

        if (DataManager.Instance.playerData.gold < PetData.GoldNeedToUpgradePassiveSkill(_passiveSkillDetail.level))
        {
            _tmpUpgradePassiveSkillPetResult.Init(UpgradePassiveSkillPetResult.Status.NotEnoughGold, _tmpPassiveSkillLevel);
            if (_result != null)
            {
                _result(_tmpUpgradePassiveSkillPetResult);
            }
            return;
        }
        
        // Sacrifices are checked for lock, then for being equipped in either slot, then for
        // sharing this pet's type; unlike evolution, their evolution level is not checked.
        foreach(PetDetail pet in _listPetSacrifice)
        {
            if (pet.isLocked)
            {
                _tmpUpgradePassiveSkillPetResult.Init(UpgradePassiveSkillPetResult.Status.PetSacrificeIsBeingLocked, _tmpPassiveSkillLevel);
                if (_result != null)
                {
                    _result(_tmpUpgradePassiveSkillPetResult);
                }
                return;
            }
            else if ((!DataManager.Instance.petData.petOnLeftId.Equals("-1")
                && DataManager.Instance.petData.petOnLeftId.Equals(pet.id))
                ||
                (!DataManager.Instance.petData.petOnRightId.Equals("-1")
                && DataManager.Instance.petData.petOnRightId.Equals(pet.id)))
            {
                _tmpUpgradePassiveSkillPetResult.Init(UpgradePassiveSkillPetResult.Status.PetSacrificeIsBeingEquipped, _tmpPassiveSkillLevel);
                if (_result != null)
                {
                    _result(_tmpUpgradePassiveSkillPetResult);
                }
                return;
            }
            else if (pet.petType != this.petType)
            {
                _tmpUpgradePassiveSkillPetResult.Init(UpgradePassiveSkillPetResult.Status.PetSacrificeIsNotSameType, _tmpPassiveSkillLevel);
                if (_result != null)
                {
                    _result(_tmpUpgradePassiveSkillPetResult);
                }
                return;
            }
        }
        
        _tmpUpgradePassiveSkillPetResult.Init(UpgradePassiveSkillPetResult.Status.Successful, _tmpPassiveSkillLevel);
        if (_result != null)
        {
            _result(_tmpUpgradePassiveSkillPetResult);
        }
    }
    #endregion
}
