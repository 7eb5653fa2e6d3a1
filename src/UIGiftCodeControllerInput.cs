/*
 * Holds the gift code input boxes and joins their texts, in list order, into one code.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIGiftCodeControllerInput : MonoBehaviour
{
    #region Setup

    [Header("Setup")]
    public List<UIGiftCodeControllerInputItem> listInputItem;

    #endregion

    [ContextMenu("Assign Items")]
    public void AssignItems()
    {
        // An editor context-menu action that rebuilds the list from the direct children in sibling
        // order.
        listInputItem.Clear();
        for (int i = 0; i < transform.childCount; i++)
        {
            listInputItem.Add(transform.GetChild(i).GetComponent<UIGiftCodeControllerInputItem>());
        }
    }

    public void ClearInput()
    {
        for (int i = 0; i < listInputItem.Count; i++)
        {
            listInputItem[i].ClearText();
        }
    }

    public string GetCode()
    {
        string code = string.Empty;

        for (int i = 0; i < listInputItem.Count; i++)
        {
            // Example: boxes holding "AB12" and "CD34" give "AB12CD34"; if every box is empty, the
            // result is an empty string.
            code += listInputItem[i].inputCode.text;
        }

        return code;
    }
}
