/*
 * Links a slider to a displayed value. Slider positions map to values through valuePerUnit, value
 * changes are reported through callbackOnChangeValue, and a toggle click applies totalValue to the
 * slider and the text again.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;

public class UILabelSlider : MonoBehaviour
{
    [Header ("Settings")]
    public Slider slider;
    public Text textValue;

    public float totalValue;
    public float valuePerUnit = 10;
    public string pattern = "{0}%";

    [Header("Debug")]
    public Action<float> callbackOnChangeValue;
    public Action<bool> callbackOnClickToggleButton;

    [NonSerialized]
    public CommandRefresh actionRefresh;

    public void Awake()
    {
        this.slider.onValueChanged.AddListener(OnChangeValue);
    }
    public void OnDestroy()
    {
        this.slider.onValueChanged.RemoveAllListeners();
    }
    /// <summary>
    /// For example, a slider at 5 with valuePerUnit 10 gives 50.
    /// </summary>
    public float GetTotalValue(float sliderValue)
    {
        return sliderValue * valuePerUnit;
    }
    public void OnChangeValue(float sliderValue)
    {
        if (callbackOnChangeValue != null)
        {
            callbackOnChangeValue.Invoke(GetTotalValue(sliderValue));
        }
    }
    public void OnClickToggleButton(bool isOn)
    {
        if (callbackOnClickToggleButton != null) 
        {
            callbackOnClickToggleButton.Invoke(isOn);
        }
        // A command with no totalValue keeps the current totalValue, so this only redraws.
        CommandRefresh command = new CommandRefresh();
        StartCoroutine(command.GetRoutine(this));
    }
    public void Refresh()
    {
        
    }
    [Serializable]
    public class CommandRefresh
    {
        public float? totalValue;
        public IEnumerator GetRoutine(UILabelSlider target)
        {
            // actionRefresh is set only while the routine runs, so a refresh started from inside
            // it, for example through the slider callback, returns at once.
            if (target.actionRefresh != null)
                yield break;
            target.actionRefresh = this;
            target.totalValue = this.totalValue.HasValue ? this.totalValue.Value : target.totalValue;
            // Setting the slider can fire onValueChanged and so callbackOnChangeValue. With
            // totalValue 50 and valuePerUnit 10, the slider moves to 5 and the default pattern
            // shows 50%.
            target.slider.value = target.totalValue / target.valuePerUnit;
            target.textValue.text = string.Format(target.pattern, target.GetTotalValue(target.totalValue / target.valuePerUnit));
            target.actionRefresh = null;
            yield break;
        }
    }
}
