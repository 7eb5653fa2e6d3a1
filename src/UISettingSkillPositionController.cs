/*
 * Settings toggles that choose where the in-game skill buttons sit, with toggle i standing for
 * PositionOfButtonSkillInGame value i. OnEnable checks the toggle that matches the saved choice;
 * turning a toggle on saves a changed choice and raises onPositionChanged.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UISettingSkillPositionController : MonoBehaviour
{
    public Toggle[] toggles;
    public UnityEvent onPositionChanged = new UnityEvent();

    void Awake()
    {
        for (int i = 0; i < toggles.Length; i++)
        {
            // Copied per iteration; without the copy, every listener would see the loop's final
            // value, toggles.Length.
            int index = i;
            toggles[i].onValueChanged.AddListener((isOn) =>
            {
                if (isOn)
                {
                    OnSelectPosition((DataManager.PositionOfButtonSkillInGame)index);
                }
            });
        }
    }

    void OnEnable()
    {
        int current = (int)DataManager.Instance.positionOfButtonSkillInGame;
        for (int i = 0; i < toggles.Length; i++)
        {
            // Setting isOn fires onValueChanged, but the saved position already matches, so
            // OnSelectPosition returns without saving.
            toggles[i].isOn = i == current;
        }
    }

    void OnSelectPosition(DataManager.PositionOfButtonSkillInGame position)
    {
        if (DataManager.Instance.positionOfButtonSkillInGame == position)
        {
            return;
        }
        DataManager.Instance.positionOfButtonSkillInGame = position;
        DataManager.Save();
        onPositionChanged.Invoke();
    }
}
