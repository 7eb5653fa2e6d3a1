/*
 * Builds the player's team, a mount plus up to two pets taken from DataManager, and ties their
 * bonuses into GamePlayManager callbacks and wave timers. It also swaps the active team for a
 * partner's team or for event interchange mounts. Install runs once and must precede SetUpStart.
 * Inside it InitMount comes before InitPet, because pets spawn at the mount's slots.
 * mountController and petControllers always name the active team. SetUpCallPartnerTeam and
 * SetUpCallMountInterChange reassign them, and the temp fields keep the replaced team so
 * SetUpCallBackCurrentTeam can restore it. Partner objects are built ahead of time by a coroutine
 * chain and kept hidden until called.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;
using System;

/// <summary>
/// PlayerManager là class Include Player
/// </summary>
public class PlayerManager : MonoBehaviour
{

    /// <summary>
    /// Copied from the current game play info at Install; the value -1 disables the partner
    /// auto-destroy timer in SetUpCallPartnerTeam.
    /// </summary>
    private float timePartnerActive;
    #region PartnerInfo

    /// <summary>
    /// Set by InitPartner and cleared by Install; havePartner is true exactly when this is
    /// non-null.
    /// </summary>
    public PartnerInfo partnerInfo { get; set; }

    /// <summary>
    /// False while DoActionInitPartner is still building the partner team, true once that team
    /// exists and is hidden.
    /// </summary>
    public bool loadPartnerInfoComplete { get; set; }

    public bool havePartner
    {
        get
        {
            if (partnerInfo == null)
            {
                return false;
            }
            else
            {
                return true;
            }
        }
    }

    /// <summary>
    /// Lets SetUpCallPartnerTeam run only once per Install; it is set as soon as the call starts,
    /// before the intro finishes.
    /// </summary>
    public bool hasCalledPartner { get; set; }

    #endregion


    #region PartnerController
    /// <summary>
    /// Created by DoActionInitMountOfPartner and kept inactive until SetUpCallPartnerTeam makes it
    /// the active mount.
    /// </summary>
    public IMountController mountOfParntnerController { get; set; }

    public List<IPetController> petsOfPartnerController { get; set; }
    #endregion


    #region Many controller

    /// <summary>
    /// During a partner call this holds the player's own mount for SetUpCallBackCurrentTeam.
    /// SetUpCallMountInterChange also overwrites it with the incoming interchange mount.
    /// </summary>
    public IMountController tempMountController { get; set; }
    public List<IPetController> tempPetControllers { get; set; }
    #endregion

    /// <summary>
    /// Spawn point for every mount created here, and the point SetUpCallBackCurrentTeam moves the
    /// active mount back to.
    /// </summary>
    [Space(10)]
    public Vector3 startPos;

    #region LocalController

    public PuppetController puppet { get; set; }

    /// <summary>
    /// The active mount. Lambdas registered in Install read this field when they run, so they see
    /// whichever mount is active at that moment.
    /// </summary>
    [System.NonSerialized]
    public IMountController mountController;

    [System.NonSerialized]
    public List<IPetController> petControllers;

    #endregion


    #region Init

    [System.NonSerialized]
    public List<ConsumableItemDetail> consumableItemUseInGame;//những cosumableitem dùng trong game , cần biết để trả lại khi thoát ra main menu

    /// <summary>
    /// Guards Install so its body runs once; SetUpStart does nothing until this is set.
    /// </summary>
    private bool isInstalled = false;

    public void Install()
    {
        if (!isInstalled)
        {
            partnerInfo = null;

            // Cleared here so subscribers from an earlier session do not carry over.
            callbackWhenHpMountIsOne = null;

            hasCalledPartner = false;

            timePartnerActive = GamePlayManager.instance.currentGamePlayInfo.timePartnerActive;

            #region MountController + PetController
            // InitPet reads the mount's pet slots, so the mount must exist first.
            InitMount();
            InitPet();
            #endregion


            #region Skill + Gun
            // Guns are installed after passive skills and equipment. InitGunToPetAndMount adds the
            // mount's buff-to-pet values into the pets before each pet's gun is installed.
            if (GamePlayManager.instance.currentGamePlayInfo.canAttack)
            {
                InitPassiveSkillToPetAndMount();
                InitEquipmentToMount();

                InitGunToPetAndMount();

                InitActiveSkillMount();
            }

            #endregion


            #region Buff

            // With interchange, each bonus below takes the largest value among the active mount,
            // the interchange mounts and the pets instead of a sum. Example: mount 10, interchange
            // mounts 5 and 20, pet 15 gives 20, not 50.
            if (GamePlayManager.instance.currentGamePlayInfo.canSetInterChange)//có interchange
            {

                mountController.isMountInterChange = true;
                // Builds the interchange list and always leaves it non-null, so the loops below
                // are safe even when the event data yields no mounts.
                SetUpListMountInterChange();

                if (GamePlayManager.instance.callbackManager != null)
                {
                    float _totalPercentGoldCollectedBonus = mountController.parameterBonus.percentGoldCollectedBonus;

                    foreach (var itemInItem in listMountInterChange)
                    {
                        if (itemInItem.parameterBonus.percentGoldCollectedBonus > _totalPercentGoldCollectedBonus)
                        {
                            _totalPercentGoldCollectedBonus = itemInItem.parameterBonus.percentGoldCollectedBonus;
                        }
                    }

                    if (petControllers != null && petControllers.Count > 0)
                    {
                        foreach (var itemInItem in petControllers)
                        {
                            if (itemInItem.parameterBonus.percentGoldCollectedBonus > _totalPercentGoldCollectedBonus)
                            {
                                _totalPercentGoldCollectedBonus = itemInItem.parameterBonus.percentGoldCollectedBonus;
                            }
                        }
                    }

                    if (_totalPercentGoldCollectedBonus > 0)
                    {
                        // The lambda captures the percentage computed now; later mount swaps do
                        // not change it.
                        GamePlayManager.instance.callbackManager.callbackBonusGold += () =>
                        {
                            // Adds a rounded-up percentage of the basic gold on each callback.
                            // Example: basicGold 37 at 20 percent gives 7.4, rounded up to 8.
                            GamePlayManager.instance.collectionInfo.gold += Mathf.CeilToInt((GamePlayManager.instance.collectionInfo.basicGold * _totalPercentGoldCollectedBonus) / 100f);
                        };
                    }
                }

                if (GamePlayManager.instance.callbackManager != null)
                {
                    float _totalPercentScoreCollectedBonus = mountController.parameterBonus.percentScoreCollectedBonus;

                    foreach (var itemInItem in listMountInterChange)
                    {
                        if (itemInItem.parameterBonus.percentScoreCollectedBonus > _totalPercentScoreCollectedBonus)
                        {
                            _totalPercentScoreCollectedBonus = itemInItem.parameterBonus.percentScoreCollectedBonus;
                        }
                    }

                    if (petControllers != null && petControllers.Count > 0)
                    {
                        foreach (var itemInItem in petControllers)
                        {
                            if (itemInItem.parameterBonus.percentScoreCollectedBonus > _totalPercentScoreCollectedBonus)
                            {
                                _totalPercentScoreCollectedBonus = itemInItem.parameterBonus.percentScoreCollectedBonus;
                            }
                        }
                    }

                    if (_totalPercentScoreCollectedBonus > 0)
                    {
                        GamePlayManager.instance.callbackManager.callbackBonusScore += () =>
                        {
                            GamePlayManager.instance.collectionInfo.score += Mathf.CeilToInt((GamePlayManager.instance.collectionInfo.basicScore * _totalPercentScoreCollectedBonus) / 100f);
                        };
                    }
                }

                //countdown magicchest
                float totalPercentDecreaseMagicalChestCountdown = mountController.parameterBonus.percentDecreaseMagicalChestCountdown;
                // Same largest-value rule as the gold and score bonuses, applied to the magic
                // chest countdown.
                foreach (var itemInItem in (listMountInterChange))
                {
                    if (itemInItem.parameterBonus.percentDecreaseMagicalChestCountdown > totalPercentDecreaseMagicalChestCountdown)
                    {
                        totalPercentDecreaseMagicalChestCountdown = itemInItem.parameterBonus.percentDecreaseMagicalChestCountdown;
                    }
                }

                if (petControllers != null && petControllers.Count > 0)
                {
                    foreach (var itemInItem in petControllers)
                    {
                        if (itemInItem.parameterBonus.percentDecreaseMagicalChestCountdown > totalPercentDecreaseMagicalChestCountdown)
                        {
                            totalPercentDecreaseMagicalChestCountdown = itemInItem.parameterBonus.percentDecreaseMagicalChestCountdown;
                        }
                    }
                }

                if (totalPercentDecreaseMagicalChestCountdown > 0)
                {
                    // Shrinks both ends of the summon interval by the same percentage, once per
                    // Install. Example: min 60 and max 90 at 25 percent become 45 and 67.5.
                    GamePlayManager.instance.waveManager.timeToSummonWaveMagicChest.min -= (GamePlayManager.instance.waveManager.timeToSummonWaveMagicChest.min * totalPercentDecreaseMagicalChestCountdown) / 100f; ;
                    GamePlayManager.instance.waveManager.timeToSummonWaveMagicChest.max -= (GamePlayManager.instance.waveManager.timeToSummonWaveMagicChest.max * totalPercentDecreaseMagicalChestCountdown) / 100f;
                }
            }
            else//nếu ko interchange
            {
                if (GamePlayManager.instance.callbackManager != null)
                {
                    // Without interchange, the mount's and every pet's percentages are added
                    // together. Example: mount 10 plus two pets of 5 gives 20.
                    float _totalPercentGoldCollectedBonus = 0;
                    float _mountPercentGoldCollectedBonus = mountController.parameterBonus.percentGoldCollectedBonus;
                    float _petPercentGoldCollectedBonus = 0;

                    _totalPercentGoldCollectedBonus += _mountPercentGoldCollectedBonus;

                    if (petControllers != null && petControllers.Count > 0)
                    {
                        for (int i = 0; i < petControllers.Count; i++)
                        {
                            _petPercentGoldCollectedBonus = petControllers[i].parameterBonus.percentGoldCollectedBonus;
                            _totalPercentGoldCollectedBonus += _petPercentGoldCollectedBonus;
                        }
                    }

                    if (_totalPercentGoldCollectedBonus > 0)
                    {
                        GamePlayManager.instance.callbackManager.callbackBonusGold += () =>
                        {
                            GamePlayManager.instance.collectionInfo.gold += Mathf.CeilToInt((GamePlayManager.instance.collectionInfo.basicGold * _totalPercentGoldCollectedBonus) / 100f);
                        };
                    }
                }

                if (GamePlayManager.instance.callbackManager != null)
                {
                    float _totalPercentScoreCollectedBonus = 0;
                    float _mountPercentScoreCollectedBonus = mountController.parameterBonus.percentScoreCollectedBonus;
                    float _petPercentScoreCollectedBonus = 0;

                    _totalPercentScoreCollectedBonus += _mountPercentScoreCollectedBonus;

                    if (petControllers != null && petControllers.Count > 0)
                    {
                        for (int i = 0; i < petControllers.Count; i++)
                        {
                            _petPercentScoreCollectedBonus = petControllers[i].parameterBonus.percentScoreCollectedBonus;
                            _totalPercentScoreCollectedBonus += _petPercentScoreCollectedBonus;
                        }
                    }

                    if (_totalPercentScoreCollectedBonus > 0)
                    {
                        GamePlayManager.instance.callbackManager.callbackBonusScore += () =>
                        {
                            GamePlayManager.instance.collectionInfo.score += Mathf.CeilToInt((GamePlayManager.instance.collectionInfo.basicScore * _totalPercentScoreCollectedBonus) / 100f);
                        };
                    }
                }

                // Registered only when at least one pet exists. The mount's pet exp percentage and
                // any positive event bonus are read when the callback fires. Example: basicExp 50
                // with mount 10 and event 5 percent adds 7.5, rounded up to 8.
                if (petControllers != null && petControllers.Count > 0 && GamePlayManager.instance.callbackManager != null) //bonus cho pet
                {

                    GamePlayManager.instance.callbackManager.callbackBonusExpToPet += () =>
                    {
                        var percentPetExpBonusByEvent = 0f;
                        if (GamePlayManager.instance.eventManager != null && GamePlayManager.instance.eventManager.myData != null && GamePlayManager.instance.eventManager.myData.percentPetExpBonus > 0)
                        {
                            percentPetExpBonusByEvent = GamePlayManager.instance.eventManager.myData.percentPetExpBonus;
                        }

                        GamePlayManager.instance.collectionInfo.exp += Mathf.CeilToInt((GamePlayManager.instance.collectionInfo.basicExp * (mountController.parameterBonus.percentExpBonusToPet + percentPetExpBonusByEvent)) / 100f);
                    };
                }

                // In this branch only the mount's countdown reduction counts; pets' values are
                // ignored.
                if (mountController.parameterBonus.percentDecreaseMagicalChestCountdown > 0)
                {
                    float _percent = mountController.parameterBonus.percentDecreaseMagicalChestCountdown;

                    GamePlayManager.instance.waveManager.timeToSummonWaveMagicChest.min -= (GamePlayManager.instance.waveManager.timeToSummonWaveMagicChest.min * _percent) / 100f; ;
                    GamePlayManager.instance.waveManager.timeToSummonWaveMagicChest.max -= (GamePlayManager.instance.waveManager.timeToSummonWaveMagicChest.max * _percent) / 100f;
                }

                // Copied only when positive, so a zero or negative value leaves the wave manager's
                // own setting in place.
                if (mountController.parameterBonus.percentValueDropEggEarly > 0)
                {
                    GamePlayManager.instance.waveManager.percentValueDropEggEarly = mountController.parameterBonus.percentValueDropEggEarly;
                }
            }



            // Registered in both branches, so collecting a special skill item always goes to the
            // skill button.
            if (GamePlayManager.instance.callbackManager != null)
            {
                GamePlayManager.instance.callbackManager.callbackGetSpecialSkillItem += () =>
                {
                    GamePlayManager.instance.btnSkill.CollectSpecialSkillItem();
                };
            }
            #endregion


            isInstalled = true;
        }
    }

    /// <summary>
    /// PlayerController này do LevelManager sẽ gọi trong hàm Awake nên từ bên ngoài hãy gọi hàm ini, ko nên gọi từ bên trong ini nữa
    /// Và cứ bị gọi lặp lại là ngáo đó
    /// </summary>
    public void SetUpStart(Action _onFinished = null)
    {
        if (!isInstalled)
        {
            return;
        }

        // Only forwards to the mount's intro; _onFinished runs when the mount calls it back.
        mountController.SetUpIntro(_onFinished);
    }



    /// <summary>
    /// thiết lập PlayerController chính dựa trên ItemPlayerDetail hiện tại
    /// </summary>
    void InitMount()
    {
        MountDetail mountDetail = DataManager.Instance.mountData.currentMountDetail;

        // The mount is parented under this manager and placed at startPos.
        GameObject _tmp =  (GameObject)Instantiate(mountDetail.GetCurrentModelInfo().prefab, startPos, Quaternion.identity);
        _tmp.transform.SetParent(this.transform);
        mountController = (IMountController)(_tmp).GetComponent<IMountController>();

        // Install runs before the health bar reads hp, so the bar gets the installed value,
        // truncated to int.
        mountController.Install(mountDetail);



        if (GamePlayManager.instance.mountHealthBar != null)//Đặt máu PlayerController cho healthbar , cả healthbar của Mount và của Player nên cùng lúc đặt ở đây
        {
            GamePlayManager.instance.mountHealthBar.Install((int)mountController.hp, false);
        }
    }

    /// <summary>
    /// thiết lập petController dựa trên PlayerData hiện tại
    /// </summary>
    public void InitPet()
    {
        // The list is recreated on every call and stays empty when pets may not be summoned. Later
        // null and Count checks therefore skip pet work instead of failing.
        petControllers = new List<IPetController>();

        if (GamePlayManager.instance.currentGamePlayInfo.canSummonMyPets == false)
        {
            return;
        }


        IPetController petController;

        if (DataManager.Instance.petData.currentPetOnLeftDetail != null)
        {
            PetDetail petDetail = DataManager.Instance.petData.currentPetOnLeftDetail;

            // The left pet spawns at the mount's left slot, follows that slot, and is registered
            // with the mount as well as in petControllers.
            GameObject _tmp = (GameObject)Instantiate(petDetail.GetCurrentModelInfo().prefab, mountController.slotPetOnLeft.transform.position, Quaternion.identity);
            _tmp.transform.SetParent(this.transform);
            petController = (IPetController)(_tmp).GetComponent<IPetController>();
            petController.Install(petDetail, mountController);
            petController.SetUpFollow(mountController.slotPetOnLeft);
            petControllers.Add(petController);

            if (mountController != null)
            {
                mountController.AddToMyListPet(petController);
            }

        }

        if (DataManager.Instance.petData.currentPetOnRightDetail != null)
        {
            PetDetail petDetail = DataManager.Instance.petData.currentPetOnRightDetail;

            // Mirrors the left pet, using the right slot.
            GameObject _tmp = (GameObject)Instantiate(petDetail.GetCurrentModelInfo().prefab, mountController.slotPetOnRight.transform.position, Quaternion.identity);
            _tmp.transform.SetParent(this.transform);
            petController = (IPetController)(_tmp).GetComponent<IPetController>();
            petController.Install(petDetail, mountController);
            petController.SetUpFollow(mountController.slotPetOnRight);
            petControllers.Add(petController);

            if (mountController != null)
            {
                mountController.AddToMyListPet(petController);
            }
        }



    }

    /// <summary>
    /// thiết lập Passive Skill dựa trên thông tin trong DataManager
    /// </summary>
    public void InitPassiveSkillToPetAndMount()
    {
        //tiến hành thiết lập các skill passive đăng ki vào trạng thái chơi game từ PlayerManager đến các pet và Mount

        if (mountController != null)
        {
            mountController.InstallPassiveSkill();
        }


        if (petControllers != null && petControllers.Count > 0)
        {
            for (int i = 0; i < petControllers.Count; i++)
            {
                petControllers[i].InstallPassiveSkill();
            }
        }
    }

    /// <summary>
    /// tương tự hàm trên , chỉ khác là từ PlayerManager đến Pet và Mount
    /// </summary>
    public void InitEquipmentToMount()
    {
        if (mountController != null)
        {
            mountController.InstallEquipment();
        }

    }

    public void InitActiveSkillMount()
    {
        if (mountController != null)
        {
            mountController.InstallActiveSkill();
        }

    }

    /// <summary>
    /// Installs the mount's gun first. Then each pet receives the mount's buff-to-pet values before
    /// its own gun is installed.
    /// </summary>
    public void InitGunToPetAndMount()
    {
        if (mountController != null)
        {
            mountController.InstallGun();
        }


        if (petControllers != null && petControllers.Count > 0)
        {
            /// 23/10/2018 : pet được thuần hóa nên mỗi pet sẽ giữ nguyên dmg/atkspeed từ bên ngoài
            /// 24/10/2018 : ok , nhưng vì skill của mount đã buff lên rồi nên pet sẽ được cộng tiếp chỉ số đó
            for (int i = 0; i < petControllers.Count; i++)
            {
                // These additions accumulate on the pet objects. Each call adds again, so the
                // partner and interchange swaps, which call this method too, raise the values
                // further. Example: a pet damage bonus of 10 with a mount buff of 5 becomes 15,
                // then 20 on a second call.
                petControllers[i].parameterBonus.percentDamageBonus += mountController.parameterBonus.percentDamageBonusBuffToPet;
                petControllers[i].parameterBonus.percentAtkSpeedBonus += mountController.parameterBonus.percentAtkSpeedBonusBuffToPet;
                petControllers[i].parameterBonus.criticalChanceBonus += mountController.parameterBonus.criticalChanceBonusBuffToPet;
            }

            for (int i = 0; i < petControllers.Count; i++)
            {
                petControllers[i].InstallGun();
            }
        }
    }
    #endregion




    #region Init Partner



    /// <summary>
    /// Stores the partner data and starts a coroutine that builds the partner team; poll
    /// loadPartnerInfoComplete to know when it is done.
    /// </summary>
    public void InitPartner(PartnerInfo _partnerInfo)
    {
        partnerInfo = _partnerInfo;
        loadPartnerInfoComplete = false;
        StartCoroutine(DoActionInitPartner());
    }

    /// <summary>
    /// khi start game hiện tại , bạn nên gọi hàm này trong 1 coroutine để ko bị block dòng lệnh
    /// </summary>
    /// <returns></returns>
    private IEnumerator DoActionInitPartner()
    {
        // Yielding the returned Coroutine waits until the mount is fully built. When no partner
        // exists the method returns null, and yielding null only waits one frame.
        yield return InitMountOfPartner();

        yield return Yielders.EndOfFrame;

        yield return InitPetOfPartner();

        yield return Yielders.EndOfFrame;

        // The partner team stays hidden until SetUpCallPartnerTeam activates it.
        mountOfParntnerController.gameObject.SetActive(false);

        foreach (var _tmpPet in petsOfPartnerController)
        {
            _tmpPet.gameObject.SetActive(false);
        }

        loadPartnerInfoComplete = true;
    }

    /// <summary>
    /// khởi tạo mountOfPartner , lưu ý bạn khi gọi xong ,bạn phải đợi mountOfParntnerController.loadPartnerComplete == true thì đoạn code dưới gọi đến Mount mới bắt đầu chạy
    /// </summary>
    private Coroutine InitMountOfPartner()
    {
        if (partnerInfo == null)
        {
            return null;
        }

        // Returns the running coroutine so the caller can wait for it.
        return StartCoroutine(DoActionInitMountOfPartner());
    }

    /// <summary>
    /// khởi tạo mountOfPartner , lưu ý bạn khi gọi xong ,bạn phải đợi mountOfParntnerController.loadPartnerComplete == true thì đoạn code dưới gọi đến Mount mới bắt đầu chạy
    /// </summary>
    private IEnumerator DoActionInitMountOfPartner()
    {
        // Defers the work by one frame, and the later end-of-frame yields spread instantiation,
        // lookup and install over several frames.
        yield return null;

        MountDetail _tmpMountDetail = partnerInfo.mountDetail;

        GameObject _tmp = (GameObject)Instantiate(_tmpMountDetail.GetCurrentModelInfo().prefab, startPos, Quaternion.identity);
        _tmp.transform.SetParent(this.transform);

        yield return Yielders.EndOfFrame;

        mountOfParntnerController = _tmp.GetComponent<IMountController>();

        yield return Yielders.EndOfFrame;

        mountOfParntnerController.InstallForPartner(_tmpMountDetail);

        // Only passive skills and equipment are set up now; the gun and active skill are installed
        // when SetUpCallPartnerTeam makes this the active mount.
        if (GamePlayManager.instance.currentGamePlayInfo.canAttack)
        {
            mountOfParntnerController.InstallPassiveSkill();
            mountOfParntnerController.InstallEquipmentForPartner(partnerInfo.weaponData, partnerInfo.hatData, partnerInfo.jewelData);
        }



        yield return Yielders.EndOfFrame;
    }

    /// <summary>
    /// khởi tạo petOfPartnerList , lưu ý bạn khi gọi xong ,bạn phải đợi foreach (var itemInItem in allPetOfPartner)  loadPartnerComplete == true thì đoạn code dưới gọi đến pet mới bắt đầu chạy
    /// </summary>
    private Coroutine InitPetOfPartner()
    {
        // Created before the early returns, so DoActionInitPartner can iterate an empty list when
        // pets are not allowed.
        petsOfPartnerController = new List<IPetController>();

        if (GamePlayManager.instance.currentGamePlayInfo.canSummonMyPets == false)
        {
            return null;
        }


        if (partnerInfo == null)
        {
            return null;
        }
        else
        {
            return StartCoroutine(DoActionInitPetOfPartner());
        }
    }

    /// <summary>
    /// khởi tạo petOfPartnerList , lưu ý bạn khi gọi xong ,bạn phải đợi foreach (var itemInItem in allPetOfPartner)  loadPartnerComplete == true thì đoạn code dưới gọi đến pet mới bắt đầu chạy
    /// </summary>
    private IEnumerator DoActionInitPetOfPartner()
    {
        yield return null;

        if (partnerInfo.petOnLeftDetail != null)
        {
            PetDetail _tmpPetDetail = partnerInfo.petOnLeftDetail;

            // Placement uses the partner mount's slot, so the partner mount must already exist.
            GameObject _tmpPet = (GameObject)Instantiate(_tmpPetDetail.GetCurrentModelInfo().prefab, mountOfParntnerController.slotPetOnLeft.transform.position, Quaternion.identity);
            _tmpPet.transform.SetParent(this.transform);

            yield return Yielders.EndOfFrame;

            IPetController _tmpController = _tmpPet.GetComponent<IPetController>();

            yield return Yielders.EndOfFrame;

            _tmpController.InstallForPartner(_tmpPetDetail, mountOfParntnerController);

            yield return Yielders.EndOfFrame;

            // Partner pets are attached through SetObjectToFollow, unlike the player's pets, which
            // use SetUpFollow.
            _tmpController.SetObjectToFollow(mountOfParntnerController.slotPetOnLeft);

            yield return Yielders.EndOfFrame;

            petsOfPartnerController.Add(_tmpController);

            if (mountOfParntnerController != null)
            {
                mountOfParntnerController.AddToMyListPet(_tmpController);
            }

        }

        yield return Yielders.EndOfFrame;

        if (partnerInfo.petOnRightDetail != null)
        {
            PetDetail _tmpPetDetail = partnerInfo.petOnRightDetail;

            GameObject _tmpPet = (GameObject)Instantiate(_tmpPetDetail.GetCurrentModelInfo().prefab, mountOfParntnerController.slotPetOnRight.transform.position, Quaternion.identity);
            _tmpPet.transform.SetParent(this.transform);

            yield return Yielders.EndOfFrame;

            IPetController _tmpController = _tmpPet.GetComponent<IPetController>();

            yield return Yielders.EndOfFrame;

            _tmpController.InstallForPartner(_tmpPetDetail, mountOfParntnerController);

            yield return Yielders.EndOfFrame;

            _tmpController.SetObjectToFollow(mountOfParntnerController.slotPetOnRight);

            yield return Yielders.EndOfFrame;

            petsOfPartnerController.Add(_tmpController);

            if (mountOfParntnerController != null)
            {
                mountOfParntnerController.AddToMyListPet(_tmpController);
            }
        }

        yield return Yielders.EndOfFrame;


        // Passive skills are installed only after both pets have been added, so each pet in the
        // list gets one.
        if (GamePlayManager.instance.currentGamePlayInfo.canAttack)
        {
            foreach (var _tmpPet in (petsOfPartnerController))
            {
                _tmpPet.InstallPassiveSkill();
            }
        }

    }

    #endregion




    #region Partner Developing

    /// <summary>
    /// Requires an active mount, no earlier partner call and partner data. It does not check
    /// loadPartnerInfoComplete.
    /// </summary>
    public void SetUpCallPartnerTeam()
    {
        if (this.GetMount() == null)
        {
            return;
        }


        if (hasCalledPartner == true)
        {
            return;
        }


        if (partnerInfo == null)
        {
            return;
        }


        //tạm lưu trữ cái team hiện tại
        tempMountController = mountController;
        // Keeps references to the player's team for SetUpCallBackCurrentTeam. That team is not
        // deactivated here.
        tempPetControllers = petControllers;




        mountOfParntnerController.gameObject.SetActive(true);

        foreach (var _tmpPet in petsOfPartnerController)
        {
            _tmpPet.gameObject.SetActive(true);
        }


        // From here on every method working on the active team acts on the partner team.
        mountController = mountOfParntnerController;
        petControllers = petsOfPartnerController;


        mountController.SetBeforeAppearingForPartner();//thiết lập trạng thái trước khi team của partner xuất hiện


        if (petControllers != null && petControllers.Count > 0)
        {
            for (int i = 0; i < petControllers.Count; i++)
            {
                petControllers[i].SetBeforeAppearingForPartner();
            }
        }



        if (GamePlayManager.instance.currentGamePlayInfo.canAttack)
        {
            // The deferred gun and active skill for the partner team are installed now. This adds
            // the partner mount's buffs into the partner pets.
            InitGunToPetAndMount();
            InitActiveSkillMount();
        }



        mountController.SetUpExplodeWhenRevive(0.5f);

        // After the intro finishes, the team flies and the mount becomes immortal with its effect.
        // Then the auto-destroy timer starts, unless timePartnerActive is -1.
        mountController.SetUpIntro(() =>
        {
            mountController.SetUpFly();


            if (petControllers != null && petControllers.Count > 0)
            {
                for (int i = 0; i < petControllers.Count; i++)
                {
                    petControllers[i].SetUpFly();
                }
            }


            mountController.SetImmortalAndEffect();

            ///SetUp thời gian dành cho Partner Active 
            if (timePartnerActive != -1f)
            {
                float percentTimePartnerActiveByEvent = 0f;

                if (GamePlayManager.instance.eventManager != null && GamePlayManager.instance.eventManager.myData != null && GamePlayManager.instance.eventManager.myData.percentTimePartnerActiveBonus > 0)
                {
                    // The event bonus is a percentage of the base time. Example: 20 seconds with a
                    // 50 percent bonus adds 10, so the timer gets 30.
                    percentTimePartnerActiveByEvent = timePartnerActive * GamePlayManager.instance.eventManager.myData.percentTimePartnerActiveBonus / 100;
                }

                mountController.SetUpPartnerAutoDestroy(timePartnerActive + percentTimePartnerActiveByEvent);
            }
        });

        hasCalledPartner = true;
    }

    /// <summary>
    /// Moves the current, partner team back into formation: mount to startPos, each pet to its
    /// follow target. Then it restores the saved team references. petControllers must be non-null
    /// here. The partner objects are otherwise left as they are.
    /// </summary>
    public void SetUpCallBackCurrentTeam()
    {
        if (this.GetMount() == null)
        {
            return;
        }

        mountController.transform.position = startPos;

        for (int i = 0; i < petControllers.Count; i++)
        {
            petControllers[i].transform.position = petControllers[i].objFollow.transform.position;
        }


        mountController = tempMountController;
        petControllers = tempPetControllers;
    }

    #endregion

    #region Interchange Developing

    /// <summary>
    /// thiết lập các thông tin Data để hiển thị
    /// </summary>
    public void SetUpListMountInterChange()
    {
        // The list is created lazily. The early return leaves it empty unless the current event is
        // a DungeonEvent_01 whose mount list has entries.
        if (listMountInterChange == null) { listMountInterChange = new List<IMountController>(); }

        if (DataManager.Instance.currentDungeonEventData == null || DataManager.Instance.currentDungeonEventData.myType != IEventData.Type.DungeonEvent_01 || ((DungeonEvent_01_Data)DataManager.Instance.currentDungeonEventData).listMountInterChange == null || ((DungeonEvent_01_Data)DataManager.Instance.currentDungeonEventData).listMountInterChange.Count == 0)
        {
            return;
        }


        foreach (var item in ((DungeonEvent_01_Data)DataManager.Instance.currentDungeonEventData).listMountInterChange)
        {
            // Null entries are skipped, so the list can be shorter than the event's list.
            if (item != null)
            {
                GameObject _tmp = (GameObject)Instantiate(item.GetCurrentModelInfo().prefab, startPos, Quaternion.identity);
                _tmp.transform.SetParent(this.transform);
                IMountController _tmpMount = (IMountController)(_tmp).GetComponent<IMountController>();

                _tmpMount.InstallForMountInterChange(item);

                // Interchange mounts get equipment and passive skills now but no gun. The gun
                // comes from InitGunToPetAndMount when SetUpCallMountInterChange swaps a mount in.
                if (GamePlayManager.instance.currentGamePlayInfo.canAttack)//sẽ ko cho Gun bắn , bởi vì chỉ muốn 1 con mount có thể bắn thôi , nên hàm InstallGun đó ko cần gọi
                {
                    _tmpMount.InstallEquipment();
                    _tmpMount.InstallPassiveSkill();
                }


                // Each interchange mount waits hidden until called; appending also means a second
                // call would add further mounts.
                _tmp.gameObject.SetActive(false);
                listMountInterChange.Add(_tmpMount);
            }
        }

        // Reset only when the list was actually filled.
        indexMountInterChange = 0;
    }

    /// <summary>
    /// Lưu ý 1 chú ý quan trọng : hàm SetUpCallMountInterChange này phải đặt phía sau 2 hàm Skill ở dưới !!!,nghe nói thế phải mua
    /// </summary>
    public void SetUpCallMountInterChange()
    {
        // Callers should check canSummonMountInterChange first, because indexMountInterChange is
        // not range-checked below.
        if (listMountInterChange == null || listMountInterChange.Count == 0)
        {
            Debug.LogError("SETUP Tào lao!!!");
            return;
        }
        tempMountController = listMountInterChange[indexMountInterChange];
        tempMountController.gameObject.SetActive(true);
        tempMountController.SetBeforeAppearingForMountInterChange();


        // The outgoing mount is destroyed and not kept anywhere, so unlike a partner call this
        // swap cannot be undone.
        mountController.SelfDestruction();//destroy thằng cũ , cái này hơi ẩu
        mountController = tempMountController;


        if (petControllers != null && petControllers.Count > 0)
        {
            foreach (IPetController _itemInItem in petControllers)
            {

                // Every pet is rebound to the new mount. A pet whose id matches the left pet id
                // goes to the left slot, and every other pet goes to the right slot.
                _itemInItem.InstallAgainForNewMountInterChange(this.mountController);


                if (_itemInItem.petDetail.id.Equals(DataManager.Instance.petData.petOnLeftId))
                {
                    _itemInItem.SetUpFollow(mountController.slotPetOnLeft);
                    _itemInItem.transform.position = mountController.slotPetOnLeft.transform.position;
                }
                else
                {
                    _itemInItem.SetUpFollow(mountController.slotPetOnRight);
                    _itemInItem.transform.position = mountController.slotPetOnRight.transform.position;
                }

                mountController.AddToMyListPet(_itemInItem);
            }
        }


        if (GamePlayManager.instance.currentGamePlayInfo.canAttack)
        {
            /// tương tự với các chỉ số vũ khí ,nó xài chỉ số của Mount mà đồng thời nó còn xài chỉ số % skin
            if (petControllers != null && petControllers.Count > 0)
            {

                foreach (IPetController _itemInItem in petControllers)
                {
                    // Passive skills are installed again on the pets. InitGunToPetAndMount then
                    // adds the new mount's buffs to them.
                    _itemInItem.InstallPassiveSkill();
                }
            }

            InitGunToPetAndMount();
            InitActiveSkillMount();
        }


        mountController.SetUpExplodeWhenRevive(0.5f);

        mountController.SetUpIntro(() =>
        {
            mountController.SetUpFly();

            if (petControllers != null && petControllers.Count > 0)
            {
                for (int i = 0; i < petControllers.Count; i++)
                {
                    petControllers[i].SetUpFly();
                }
            }
            mountController.SetImmortalAndEffect();
        });


        // Advancing the index after each swap allows one swap per list entry; with three mounts,
        // three calls succeed.
        indexMountInterChange += 1;
    }


    #endregion




    #region Helper
    public GameObject GetMount()
    {
        // Returns the active mount's GameObject only while it is active itself (activeSelf ignores
        // parents); otherwise null.
        if (mountController != null && mountController.gameObject != null && mountController.gameObject.activeSelf)
            return mountController.gameObject;

        return null;
    }
    #endregion


    #region Parameter and property of interchange
    public bool canSummonMountInterChange//là thuộc tính -> kiểm tra xem có thể gọi Mount chuyển đổi , nếu có , hãy gọi hàm SetUpCallMountInterChange
    {
        get
        {
            // True only while the list has an entry left at indexMountInterChange.
            if (listMountInterChange == null || listMountInterChange.Count == 0)
            {
                return false;
            }
            else
            {
                //chú ý điều kiện này , mốt mà add capacity mới sẽ bị lỗi
                if (indexMountInterChange >= listMountInterChange.Count)
                {
                    return false;
                }
            }

            return true;
        }
    }

    public List<IMountController> listMountInterChange { get; set; }//là danh sách những mount có thể chuyển đổi

    /// <summary>
    /// Position of the next interchange mount to call; set to 0 when the list is built and
    /// increased by each swap.
    /// </summary>
    private int indexMountInterChange;//thuộc tính giúp theo dõi số mount player có thể chuyển đổi

    //header system
    public System.Action callbackWhenHpMountIsOne;//--> Vũ khí artifactItem sẽ đăng kí vào hàm này gọi tới , đã thu gọn từ bên BulletproofShieldController gộp chung lại đây 
    #endregion
}
