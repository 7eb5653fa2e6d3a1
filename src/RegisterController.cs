/*
 * Runs registration as an ordered list of steps in scenarioInfo. ActionWithIndexScene starts each
 * step, and the dialogue, mount-choice and nickname steps call PlayNextScene when done. The
 * nickname step sends the name and chosen mount type to the server and applies the result locally.
 * The GotoTutorial step marks registration as shown and loads the main menu scene, and the device
 * back key offers to quit while this object exists.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RegisterController : MonoBehaviour
{
    public List<NameScene> scenarioInfo;
    public DataDialogueList dialogue_1;
    public DataDialogueList dialogue_2;
    public ChooseQuadeviaController panelChooseQuadevia;
    public InputNickNameController panelInputNickName;
    
    public NameScene currentScene;
    public int indexScene;

    public enum NameScene
    {
        None,
        Dialogue_1,
        ChooseQuadevia,
        Dialogue_2,
        InputNickName,
        GotoTutorial,
    }

    void Start()
    {
        AudioManager.StopMusic(false, false);
        AudioManager.PlayMusic(DataAudioList.Instance.listAudioInUi.backgroundMusic[0]);

        Install();
        // Play begins one second after the scene loader's object becomes inactive.
        StartCoroutine(WaitToStartPlay());

        if (GoogleAnalyticsV4.instance != null)
        {
            GoogleAnalyticsV4.instance.LogScreen("PickQuadevia");
        }

        PressBackKeyController.instance.RegisterNewCallback(ShowQuit);
    }

    void ShowQuit()
    {
        PopupManager.Instance.CreatePopupDialog(Constant.kWarning, I2.Loc.LocalizationManager.GetTermTranslation("UI/QuitGameWarning"), Constant.kOk, Constant.kCancel
            , () => {
                Application.Quit();
            }, () => {
            }, true);
    }

    void OnDestroy()
    {
        PressBackKeyController.instance.RemoveCurrentCallback();
    }

    IEnumerator WaitToStartPlay()
    {
        while(SceneLoader.Controller.gameObject.activeSelf) {
            yield return null;
        }

        StartPlay(1);
    }

    public void Install()
    {
        currentScene = NameScene.None;
        indexScene = -1;
    }

    public void StartPlay(float _timeDelay = 0)
    {
        // With no steps configured nothing runs and indexScene stays -1.
        if(scenarioInfo == null || scenarioInfo.Count == 0) {
            return;
        }

        indexScene = 0;
        currentScene = scenarioInfo[indexScene];

        // Invoke calls the method by name, so renaming ActionWithIndexScene stops every step
        // change.
        Invoke("ActionWithIndexScene", _timeDelay);
    }

    public void PlayNextScene(float _timeDelay = 0) 
    {
        // On the last entry nothing happens: with five steps, indexScene 4 ends the sequence.
        if(indexScene >= scenarioInfo.Count -1) {
            return;
        }

        indexScene ++;
        currentScene = scenarioInfo[indexScene];

        Invoke("ActionWithIndexScene", _timeDelay);
    }

    void ActionWithIndexScene() 
    {
        // An entry of None, or any value without a case, does nothing and leaves the sequence
        // waiting.
        switch (currentScene) {
            case NameScene.Dialogue_1:
                StartCoroutine(ShowDialogue_1());
                
                break;
            case NameScene.ChooseQuadevia:
                panelChooseQuadevia.Show();
                // The finish callback is replaced each time this step runs, so only the newest one
                // is raised.
                panelChooseQuadevia.callbackOnFinished = delegate {
                    PlayNextScene();
                };
                break;
            case NameScene.Dialogue_2:
                StartCoroutine(ShowDialogue_2());
            break;
            case NameScene.InputNickName:
                panelInputNickName.callbackOnBack = delegate {
                    // Steps back one entry without running it: the index drops by one and
                    // currentScene points at that earlier entry, so a following PlayNextScene
                    // starts the nickname step again.
                    currentScene = scenarioInfo[indexScene -= 1];
                };
                panelInputNickName.callbackOnFinished = delegate {
                    LoadingCanvas.Instance.Show();
                    // The trimmed raw input text is sent, together with the mount type held by the
                    // choosing panel.
                    WebserviceHelper.Instance.ChooseName(panelInputNickName.inputNickNamePanel.inputFieldName.text.Trim(), panelChooseQuadevia.mountType, (bool success, WSError error, MonsterTrainer.WSSelectNameResponse response) => {
                        LoadingCanvas.Instance.Hide();
                        if (success) {
                            MountDetail mountDetail = DataManager.Instance.mountData.GetMountDetail(panelChooseQuadevia.mountType);

                            if (mountDetail != null) {
                                // The chosen mount is summoned and made current. If the mount data
                                // has no such detail, only an error is logged and the flow still
                                // continues.
                                mountDetail.ForcedSummon();
                                DataManager.Instance.mountData.currentMountDetail = mountDetail;
                            }
                            else { 
                                Debug.LogError("Choose Quadevia: SOMETHING WRONG!");
                            }

                            if (!string.IsNullOrEmpty(response.accessToken))
                            {
                                // An empty or missing access token in the reply keeps the current
                                // one.
                                WebserviceHelper.Instance.accessToken = response.accessToken;
                            }

                            panelInputNickName.StartHide();
                            // This overwrites the name InputNickNameController stored from the
                            // censor with the trimmed raw input.
                            DataManager.Instance.playerData.name = panelInputNickName.inputNickNamePanel.inputFieldName.text.Trim();
                            PlayNextScene();
                        } else {
                            if (error != null) {
                                PopupManager.Instance.CreatePopupMessage(Constant.kWarning, error.message, Constant.kOk);
                            }
                        }
                    });
                };
                panelInputNickName.StartShow();
            break;
            case NameScene.GotoTutorial:
                // The flag is set before the main menu scene starts loading.
                DataManager.Instance.showedRegister = true;
                SceneLoader.LoadLevel("MainMenu");
            break;
        }
    }

    IEnumerator ShowDialogue_1()
    {
        yield return DialogueManager.ShowDialogueList(dialogue_1, false);
        PlayNextScene();
    }

    IEnumerator ShowDialogue_2()
    {
        yield return DialogueManager.ShowDialogueList(dialogue_2, false);
        PlayNextScene();
    }
}
