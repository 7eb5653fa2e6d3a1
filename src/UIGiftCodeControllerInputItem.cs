/*
 * Keeps one input box's text to word characters in upper case by listening to its value changes.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(InputField))]
public class UIGiftCodeControllerInputItem : MonoBehaviour
{
    #region Setup

    public InputField inputCode;

    #endregion

    private void Awake()
    {
        InputField.OnChangeEvent newOnValueChangeEvent = inputCode.onValueChanged;
        newOnValueChangeEvent.AddListener(OnValueChange);
        inputCode.onValueChanged = newOnValueChangeEvent;
    }

    private void OnDestroy()
    {
        InputField.OnChangeEvent newOnValueChangeEvent = inputCode.onValueChanged;
        // This removes every listener on the field, not only OnValueChange.
        newOnValueChangeEvent.RemoveAllListeners();
        inputCode.onValueChanged = newOnValueChangeEvent;
    }

    /// <summary>
    /// Removes everything that is not a letter, digit or underscore and upper-cases the rest; for
    /// example, "ab-1 c" becomes "AB1C".
    /// </summary>
    public void OnValueChange(string value)
    {
        inputCode.text = Regex.Replace(value, @"[^\d\w]", string.Empty).ToUpper();
    }

    public void ClearText()
    {
        inputCode.text = string.Empty;
    }
}
