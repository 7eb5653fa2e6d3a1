/*
 * Serializable group of gameplay sound clips, assigned in the Inspector and held by DataAudioList.
 * Header captions group the fields for collecting items, skills, mounts and pets, monsters,
 * bosses, miscellaneous hits and end-of-game screens.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class ListAudioInGamePlay
{
    public List<AudioClip> playback;
    /// <summary>
    /// Header only adds an Inspector caption; renaming a field below loses its assigned clip in
    /// saved assets unless FormerlySerializedAs keeps the old name.
    /// </summary>
    [Header("Collect Item")]
    public AudioClip collectCoint;
    public AudioClip collectPowerUp;
    public AudioClip collectItem;
    public AudioClip collectItemEvent;

    [Header("For Skill")]
    public AudioClip usingSkillAlchemyBang;
    public AudioClip usingSkillBlazingClaw;
    public AudioClip usingSkillFireWhale;
    public AudioClip usingSkillFrostBlast;
    public AudioClip usingSkillLovelyKiss;
    public AudioClip usingSkillMarchOfTheSheeps;
    public AudioClip usingSkillPsychoStorm;
    public AudioClip usingSkillSuperCrunch;
    public AudioClip usingSkillSwitchElement;
    public AudioClip usingSkillTriBlast;
    public AudioClip usingSkillWindSlashs;
    public AudioClip breakShield;
    public AudioClip createShield;

    [Header("For Mount And Pet")]
    public AudioClip playerHit;
    public AudioClip playerDie;
    public AudioClip explosionBomb;
    public AudioClip lightning;
    public AudioClip darkHole;
    public AudioClip frozenOrb;
    public AudioClip fullMana;

    [Header("For Monster")]
    public AudioClip monsterDie;

    [Header("For Boss")]
    public AudioClip bossWarning;
    public AudioClip bossComing;
    public AudioClip bossAtk;
    public AudioClip bossSummon;
    public AudioClip bossDie;
    public AudioClip bossMove;
    public AudioClip bossChargeEnergy;

    [Header("Others")]
    public AudioClip hit;
    public AudioClip critical;
    public AudioClip throwItem;
    public AudioClip freezeStart;
    public AudioClip freezeFinish;
    public AudioClip throughTheCloud;

    [Header("EndGame")]
    public AudioClip showResult;
    public AudioClip soundGiftBoxCharge;
    public AudioClip soundBeginShowGiftBox;
    public AudioClip soundGiftBoxLane;
    public AudioClip soundGiftBoxJump;
    public AudioClip soundPetLevelUp;
    public AudioClip soundRewardAppear;
    public AudioClip soundNewBest;
}
