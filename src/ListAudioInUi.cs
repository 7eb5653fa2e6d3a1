/*
 * Serializable group of interface sound clips held by DataAudioList, covering background music and
 * the login, mission, reward, upgrade, shop, popup and other feedback sounds.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Serialization;

[System.Serializable]
public class ListAudioInUi
{
    /// <summary>
    /// Clips saved under the old field name playback still load into backgroundMusic; dropping the
    /// attribute can lose them in assets still stored under that name.
    /// </summary>
    [FormerlySerializedAs("playback")]
    public List<AudioClip> backgroundMusic;

    [Header("For Login Screen")]
    public AudioClip cloudFly;

    [Header("Mission")]
    public AudioClip soundProgress;
    public AudioClip missionProgress;
    public AudioClip missionSuccess;
    public AudioClip missionSuccessRewardBox;
    public AudioClip collectReward;
    public AudioClip mission_collectExp;

    [Header("Reward")]
    public AudioClip showRewardPanel;

    [Header("Mount, pet and equipment")]
    public AudioClip[] feed;
    public AudioClip feedToUpLevel;
    public AudioClip mountEvolution;
    public AudioClip petEvolution;
    public AudioClip petSacrifice;
    public AudioClip equipPetVsMount;
    public AudioClip equipEquipment;
    public AudioClip unEquipEquipment;

    [Header("Shop")]
    public AudioClip shopCoin;
    public AudioClip shopDiamond;
    public AudioClip shopWing;

    [Header("Popup")]
    public AudioClip popupToast;
    public AudioClip popupMessage;
    public AudioClip dialoguePopup;

    [Header("Others")]
    public AudioClip buttonClicked;
    public AudioClip levelProgress;
    public AudioClip levelUp;
    public AudioClip storyPieceFly;
    public AudioClip storyPieceReach;
    public AudioClip storyPieceUnlock;
    public AudioClip rankUp;
    public AudioClip switchTab;
    public AudioClip luckyWheelRolling;
    public AudioClip luckWheelSuccess;
}
