/*
 * Two-state button: each click flips IsOn, swaps which of the on and off images is active, and
 * reports the new state through callbackOnClick.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIToggleButtonController : MonoBehaviour
{
    public Button button;
    public Image imageOn, imageOff;
    [SerializeField] private bool isOn;

    public Action<bool> callbackOnClick;

    private void Awake()
    {
        //Attach callback event
        var onClick = button.onClick;
        onClick.AddListener(OnClick);
        button.onClick = onClick;
    }
    public void OnDestroy()
    {
        //De attach callback event
        var onClick = button.onClick;
        onClick.RemoveAllListeners();
        button.onClick = onClick;
    }
    public bool IsOn
    {
        get
        {
            return isOn;
        }
        set
        {
            // The images are updated only when the value changes, so setting the current value
            // does nothing.
            if (isOn != value)
            {
                isOn = value;
                imageOn.gameObject.SetActive(isOn);
                imageOff.gameObject.SetActive(!isOn);
            }
        }
    }
    void OnClick()
    {
        IsOn = !IsOn;
        if (callbackOnClick != null) callbackOnClick(isOn);
    }
}
