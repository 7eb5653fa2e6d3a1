/*
 * The game-over screen for the dungeon event mode. Install fills the result, character, reward and
 * button panels once, and Show plays a sound and then runs each panel's show routine in turn.
 * Start deactivates the object so it stays hidden until enabled, and each enable resets alpha to
 * 1.
 */
using System.Collections;
using System.Collections.Generic;
using MonsterTrainer;
using UnityEngine;
using UnityEngine.UI;

public class ControlUIGameOver_DungeonEventMode : MonoBehaviour
{
    public CanvasGroup myCanvasGroup;

    [Header("Settings")]
    public PanelResultInfo_EndlessMode panelResult;
    public PanelCharacterController panelCharacter;
    public PanelItemCollectedController panelReward;
    public PanelButtonGameOver_EndlessMode panelButton;

    public WSRankChanged eventRankChanged;
    public WSRankChanged rankChanged;
    public WSRankChanged friendRankChanged;

    /// <summary>
    /// Makes Install run only once. Show returns null until Install has run.
    /// </summary>
    bool isInstalled;

    void Start()
    {
        this.gameObject.SetActive(false);
    }

    private void OnEnable()
    {
        myCanvasGroup.alpha = 1;
    }

    public void Install(int _score, int _highScore, bool _hasNewBest, int _goldCollected, int _goldCollectedBonus, int _itemEventCollected)
    {
        if (!isInstalled)
        {
            //Panel Result Info
            panelResult.Install(_score, _highScore, _hasNewBest);

            // Defaults of level 1 and 0 exp are used for a side that has no pet.
            int petLevel = 1;
            int petExp = 0;
            int pet2Level = 1;
            int pet2Exp = 0;
            if (DataManager.Instance.petData.currentPetOnLeftDetail != null)
            {
                petLevel = DataManager.Instance.petData.currentPetOnLeftDetail.level;
                petExp = DataManager.Instance.petData.currentPetOnLeftDetail.exp;
            }
            if (DataManager.Instance.petData.currentPetOnRightDetail != null)
            {
                pet2Level = DataManager.Instance.petData.currentPetOnRightDetail.level;
                pet2Exp = DataManager.Instance.petData.currentPetOnRightDetail.exp;
            }

            // Panel Character
            if (GameSetting.gamePlayMode == GameSetting.GamePlayMode.SurvivalDodging)
            {
                panelCharacter.Install(petLevel, petExp, pet2Level, pet2Exp, false, false);
            }
            else
            {
                panelCharacter.Install(petLevel, petExp, pet2Level, pet2Exp, true, true);
            }
            

            // Panel Reward
            panelReward.Install(0, false, _goldCollected, _goldCollectedBonus, _itemEventCollected, (List<ItemData>)null);

            // Button at the bottom
            panelButton.Install(rankChanged, friendRankChanged, eventRankChanged);

            isInstalled = true;
        }
    }

    public Coroutine Show()
    {
        if (isInstalled == false) return null;

        AudioManager.PlaySound(DataAudioList.Instance.listAudioInGamePlay.showResult);
        return StartCoroutine(RoutineShow());
    }

    /// <summary>
    /// Each yield waits for the previous panel's show coroutine, so the panels appear one after
    /// another.
    /// </summary>
    IEnumerator RoutineShow()
    {
        yield return panelResult.Show();
        yield return panelCharacter.Show();
        yield return panelReward.Show();
        yield return panelButton.Show();
        yield return null;
    }
}
