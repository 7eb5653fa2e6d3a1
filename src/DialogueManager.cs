/*
 * Plays lists of dialogue lines through one persistent manager, then hands out rewards and mission
 * updates. ShowDialogueList starts GetRoutineShowDialogueList, which shows each line in turn
 * through GetRoutineShowDialogue. That routine picks one of the four panels built in Awake and
 * waits on the panel's own GetRoutineShow. After the lines finish, the list's rewards are shown
 * and added to the inventory, missions are registered, the time scale is restored if it was
 * stopped, and all panels are hidden. The static isShow flag is true while a list is running.
 */
using System.Collections;
using System.Collections.Generic;
using MonsterTrainer;
using UnityEngine;
using UnityEngine.UI;

public class DialogueManager : MonoBehaviour {

    public Canvas canvas;

    /// <summary>
    /// Backing field for Instance, set by Awake or by the first lookup.
    /// </summary>
    static DialogueManager instance;
	public DialogueController prefabDialogue;
	public DialogueController prefabDialogueRight;
    public Image      image;

	[Header("[Variables]")]
    public DialogueController panelDialogueTopLeft;
    public DialogueController panelDialogueBottomLeft;
    public DialogueController panelDialogueTopRight;
    public DialogueController panelDialogueBottomRight;

    /// <summary>
    /// Raised once per granted reward, after its popup closes and the item is added, with the item
    /// and its count.
    /// </summary>
    public System.Action<ItemInfo,int> didReceiveRewardEvent;
    [Header("[Settings]")]
    public string keyUserName = "Jack";

    /// <summary>
    /// Finds a manager in the scene when none is set yet, and returns null if the scene has none.
    /// </summary>
    public static DialogueManager Instance {
		get {
			if (instance == null) {
				instance = FindObjectOfType<DialogueManager>();

				if (instance != null) {
					DontDestroyOnLoad(instance.gameObject);
				}
			}

			return instance;
		}
	}

    public static void StopDialog()
    {
        Instance.StopAllCoroutines();
        Instance.panelDialogueTopLeft.gameObject.SetActive(false);
        Instance.panelDialogueBottomLeft.gameObject.SetActive(false);
        Instance.panelDialogueTopRight.gameObject.SetActive(false);
        Instance.panelDialogueBottomRight.gameObject.SetActive(false);
        Instance.image.enabled = false;
    }

    void Awake () {
        // The first manager keeps itself across scene loads; a later copy destroys itself before
        // building any panels.
        if (instance == null)
        {
            instance = this;
            canvas = GetComponent<Canvas>();
            DontDestroyOnLoad(gameObject);
        }
        else if (this != instance)
        {
            Destroy(gameObject);
            return;
        }

        // Top panels sit at y 150 and bottom panels at y -300. Left panels come from
        // prefabDialogue and right panels from prefabDialogueRight, and each is given the key name
        // to replace.
        panelDialogueTopLeft = Instantiate(prefabDialogue);
        panelDialogueTopLeft.transform.SetParent(transform, false);
        panelDialogueTopLeft.transform.localPosition = new Vector2(0, 150);
        panelDialogueTopLeft.keyUserName = keyUserName;

        panelDialogueTopRight = Instantiate(prefabDialogueRight);
        panelDialogueTopRight.transform.SetParent(transform, false);
        panelDialogueTopRight.transform.localPosition = new Vector2(0, 150);
        panelDialogueTopRight.keyUserName = keyUserName;

        panelDialogueBottomLeft = Instantiate(prefabDialogue);
        panelDialogueBottomLeft.transform.SetParent (transform, false);
        panelDialogueBottomLeft.transform.localPosition = new Vector2(0, -300);
        panelDialogueBottomLeft.keyUserName = keyUserName;

        panelDialogueBottomRight = Instantiate(prefabDialogueRight);
        panelDialogueBottomRight.transform.SetParent(transform, false);
        panelDialogueBottomRight.transform.localPosition = new Vector2(0, -300);
        panelDialogueBottomRight.keyUserName = keyUserName;

        // The image stays off until a line is being shown.
        image.enabled = false;
    }

	public static Coroutine ShowDialogueList(DataDialogueList dataDialogueList, bool stopTime = false, int fromIndex = 0, int toIndex = -1) {
		Instance.gameObject.SetActive (true);

        // The main camera is assigned only when the canvas has none, so a camera already set is
        // kept.
        if (Instance.canvas.worldCamera == null)
        {
            Instance.canvas.worldCamera = Camera.main;
        }
		// Returns the Coroutine so a caller can yield on it and resume after rewards and missions
		// are processed.
		return Instance.StartCoroutine(Instance.GetRoutineShowDialogueList(dataDialogueList, stopTime, fromIndex, toIndex));
	}

    public static bool isShow = false;
    public IEnumerator GetRoutineShowDialogueList(DataDialogueList dataDialogueList, bool stopTime = false, int fromIndex = 0, int toIndex = -1) {
        isShow = true;
        List<Dialogue> listDiagolue = dataDialogueList.listDialogue;

        // Both indexes are clamped into the list. With 5 lines, fromIndex 7 becomes 4, toIndex -1
        // means the last line, and toIndex 2 with fromIndex 3 becomes 3.
        fromIndex = Mathf.Clamp(fromIndex, 0, listDiagolue.Count - 1);
        toIndex = toIndex < 0 ? listDiagolue.Count - 1 : Mathf.Clamp(toIndex, fromIndex, listDiagolue.Count - 1);

        // The current scale is saved before any change, so the same value can be put back at the
        // end.
        float timeScale = TimeScaleManager.timeScale;
        if (stopTime)
        {
            
            TimeScaleManager.timeScale = 0;
        }

        for (int i = fromIndex; i <= toIndex; i++)
        {
            float duration = i == toIndex ? -1 : 2;
            // Each line is awaited, so lines appear strictly one after another.
            yield return StartCoroutine(GetRoutineShowDialogue(listDiagolue[i], duration));
        }


        // Rewards with no item are skipped. Each popup is awaited before its item is added and the
        // event raised, so popups show one at a time.
        if (dataDialogueList.rewards != null && dataDialogueList.rewards.Count > 0)
        {
            for (int i = 0; i < dataDialogueList.rewards.Count; i++)
            {
                if (dataDialogueList.rewards[i].rewardItem != null)
                {
                    StackableItemData itemData = new StackableItemData(dataDialogueList.rewards[i].rewardItem.id, dataDialogueList.rewards[i].numberOfRewardItem);
                    yield return PopupManager.Instance.CreatePopupReward(itemData);
                    DataManager.Instance.inventoryData.AddStackableItem(dataDialogueList.rewards[i].rewardItem.id, dataDialogueList.rewards[i].numberOfRewardItem);
                    if (didReceiveRewardEvent != null)
                    {
                        didReceiveRewardEvent.Invoke(dataDialogueList.rewards[i].rewardItem, dataDialogueList.rewards[i].numberOfRewardItem);
                    }
                }
            }
        }

        // check MISSION COMPLETE           
        List<WSDailyMissionDetail> _listMissionComplete = new List<WSDailyMissionDetail>();
        // Each mission id is registered first. Then the daily missions with those ids that are
        // already complete are gathered into _listMissionComplete.
        if (dataDialogueList.missionId != null && dataDialogueList.missionId.Count > 0)
        {
            for (int i = 0; i < dataDialogueList.missionId.Count; i++)
            {
                var _wSMissionDetail = new WSDailyMissionDetail(dataDialogueList.missionId[i]);
                if (_wSMissionDetail != null)
                {
                    DataManager.Instance.missionData.AddNewMission(_wSMissionDetail);
                }
            }
            var listMission = DataManager.Instance.missionData.dailyMissions.FindAll(item => dataDialogueList.missionId.Contains(item.missionId));
            for (int i = 0; i < listMission.Count; i++)
            {
                if (listMission[i].IsCompleted())
                    _listMissionComplete.Add(listMission[i]);
            }
        }

        // A follow-up dialogue mission is registered only when it names a dialogue id.
        if (!string.IsNullOrEmpty(dataDialogueList.nextDialogMission.dialogueId))
        {
            DataManager.Instance.missionData.AddNewDialogueMission(dataDialogueList.nextDialogMission);
        }

        // The scale is restored only when this call set it to zero.
        if (stopTime)
        {
            TimeScaleManager.timeScale = timeScale;
        }

            // All four panels are hidden here because earlier lines may have left faded panels in
            // the other row.
            panelDialogueTopLeft.gameObject.SetActive(false);
            panelDialogueBottomLeft.gameObject.SetActive(false);
            panelDialogueTopRight.gameObject.SetActive(false);
            panelDialogueBottomRight.gameObject.SetActive(false);

        isShow = false;
    }

    /// <summary>
    /// Chooses the panel for one line: the row comes from dialogPosition and the side from
    /// avatarPosition, with Bottom and Right used for any other value. The other row is hidden when
    /// isDestroyLastDialogue is set; otherwise it is faded, so its last line stays visible but
    /// greyed. In the chosen row, the panel on the other side is always hidden.
    /// </summary>
    IEnumerator GetRoutineShowDialogue(Dialogue dialogue, float duration)
    {
        DialogueController panelDialogue;
        switch (dialogue.dialogPosition)
        {
            case Dialogue.DialogPosition.Top:
                if (dialogue.isDestroyLastDialogue)
                {
                    panelDialogueBottomRight.gameObject.SetActive(false);
                    panelDialogueBottomLeft.gameObject.SetActive(false);

                }
                else
                {
                    panelDialogueBottomRight.Fade(true);
                    panelDialogueBottomLeft.Fade(true);
                }
                switch (dialogue.avatarPosition)
                {
                    case Dialogue.AvatarPosition.Left:
                        panelDialogueTopRight.gameObject.SetActive(false);
                        panelDialogue = panelDialogueTopLeft;
                        break;
                    case Dialogue.AvatarPosition.Right:
                    default:
                        panelDialogueTopLeft.gameObject.SetActive(false);
                        panelDialogue = panelDialogueTopRight;
                        break;
                }
                break;
            case Dialogue.DialogPosition.Bottom:
            default:
                if (dialogue.isDestroyLastDialogue)
                {
                    panelDialogueTopLeft.gameObject.SetActive(false);
                    panelDialogueTopRight.gameObject.SetActive(false);
                }
                else
                {
                    panelDialogueTopLeft.Fade(true);
                    panelDialogueTopRight.Fade(true);
                }
                switch (dialogue.avatarPosition)
                {
                    case Dialogue.AvatarPosition.Left:
                        panelDialogueBottomRight.gameObject.SetActive(false);
                        panelDialogue = panelDialogueBottomLeft;
                        break;
                    case Dialogue.AvatarPosition.Right:
                    default:
                        panelDialogueBottomLeft.gameObject.SetActive(false);
                        panelDialogue = panelDialogueBottomRight;
                        break;
                }
                break;
        }

        panelDialogue.gameObject.SetActive(true);
        image.enabled = true;

        // Stops any routine still running on the reused panel before starting the new line.
        panelDialogue.StopAllCoroutines();
        yield return panelDialogue.StartCoroutine(panelDialogue.GetRoutineShow(dialogue, duration));
        image.enabled = false;
    }


    /// <summary>
    /// Editor context-menu action that shows a reward popup for the first known item with quantity
    /// 500.
    /// </summary>
    [ContextMenu("Show Reward Panel")]
    public void TestShowRewardPanel()
    {
        StartCoroutine(this.showRewardPanel());
    }

    private IEnumerator showRewardPanel()
    {
        yield return PopupManager.Instance.CreatePopupReward(new StackableItemData(GameInformation.instance.itemInfos[0].id, 500));
        // The log appears only in test game mode, after the popup's routine ends.
        if (GameSetting.gameMode == GameSetting.GameMode.test)
        {
            UnityEngine.Debug.Log("Reward Panel Closed");

        }
    }
}
