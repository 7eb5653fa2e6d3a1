/*
 * Drives the endless-mode game-over screen. Install passes the run results, the reward progress,
 * the pet levels and the leaderboard rank changes to five child panels. Show then plays those
 * panels in order, and RoutineShow waits on each panel's coroutine, so the score count finishes
 * before the gift box, pets, rewards and buttons appear. OnGetGift asks the gameplay reward data
 * for the earned rewards, shows one popup per reward in sequence, and then refills the gift-box
 * bar. Install must run first, because Show plays nothing until then.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using MonsterTrainer;
using DG.Tweening;

public class ControlUIGameOver_EndLessMode : MonoBehaviour
{
    public CanvasGroup myCanvasGroup;

    [Header("Settings")]
    public PanelResultInfo_EndlessMode panelResult;
    public PanelCharacterController panelCharacter;
    public PanelGiftBox panelGiftBox;
    public PanelGiftBoxOpenerController panelGiftBoxOpener;
    public PanelItemCollectedController panelReward;
    public PanelButtonGameOver_EndlessMode panelButton;

    public WSRankChanged eventRankChanged;
    public WSRankChanged rankChanged;
    public WSRankChanged friendRankChanged;

    private bool isInstalled;

    private void Awake()
    {
        // Starts hidden. OnEnable resets the canvas alpha to 1 each time the object is activated
        // again.
        gameObject.SetActive(false);
    }

    private void OnEnable()
    {
        myCanvasGroup.alpha = 1f;
    }

    public void Install(EndlessModeRewardData _endlessModeRewardData, int _score, int _highScore, bool _hasNewBest, int _goldCollected, int _goldCollectedBonus, int _eggCollected, bool _isFullEgg, int _lastLvOfPetOnLeft, int _lastExpOfPetOnLeft, int _lastLvOfPetOnRight, int _lastExpOfPetOnRight)
    {
        // Runs only once. Later calls are ignored, so the panels keep the first call's values.
        if (!isInstalled)
        {
            panelResult.Install(_score, _highScore, _hasNewBest);
            panelGiftBox.Install(_endlessModeRewardData);
            panelCharacter.Install(_lastLvOfPetOnLeft, _lastExpOfPetOnLeft, _lastLvOfPetOnRight, _lastExpOfPetOnRight);
            panelReward.Install(_eggCollected, _isFullEgg, _goldCollected, _goldCollectedBonus, 0, null);
            panelButton.Install(rankChanged, friendRankChanged, eventRankChanged);
            isInstalled = true;
            if (GoogleAnalyticsV4.instance != null)
            {
                GoogleAnalyticsV4.instance.LogScreen("GameOver");
            }
        }
    }

    public Coroutine Show()
    {
        if (!isInstalled)
        {
            // Before Install this returns null, and a caller that yields null in its coroutine
            // only waits one frame.
            return null;
        }
        AudioManager.PlaySound(DataAudioList.Instance.listAudioInGamePlay.showResult, 1f);
        return StartCoroutine(RoutineShow());
    }

    IEnumerator RoutineShow()
    {
        // When a child Show returns null, this step only waits one frame. The gift box does this
        // while its reward is locked.
        yield return panelResult.Show();
        yield return panelGiftBox.Show();
        yield return panelCharacter.Show();
        yield return panelReward.Show();
        yield return panelButton.Show();
        yield return null;
    }

    public void OnGetGift()
    {
        GamePlayManager.instance.endlessModeRewardData.GetReward(_rewards =>
        {
            // A null reward list shows no popups and leaves the bar without a reset.
            if (_rewards != null)
            {
                StartCoroutine(DoActionGetReward(_rewards));
            }
        });
    }

    IEnumerator DoActionGetReward(List<WSRewardData> _rewards)
    {
        // Popups run one at a time. Equipment is checked first, then the stackable item, then the
        // pet, so a reward with several of these set shows only the first one.
        for (int i = 0; i < _rewards.Count; i++)
        {
            WSRewardData _tmpReward = _rewards[i];
            if (_tmpReward.equipment != null)
            {
                EquipmentItemData _equipment = _tmpReward.equipment;
                yield return PopupManager.Instance.CreatePopupReward(_equipment);
            }
            else if (_tmpReward.item != null)
            {
                StackableItemData _item = _tmpReward.item;
                yield return PopupManager.Instance.CreatePopupReward(_item);
            }
            else if (_tmpReward.pet != null)
            {
                PetDetail _pet = new PetDetail(_tmpReward.pet, true);
                yield return PopupManager.Instance.CreatePopupReward(_pet);
            }
            else
            {
                Debug.Log("WHAT THE FUCK IS THIS REWARD?");
            }
        }
        // Set Bar => Reset
        panelGiftBox.data.valueMax = GamePlayManager.instance.endlessModeRewardData.limitPoint;
        yield return panelGiftBox.ShowReset();
    }
}
