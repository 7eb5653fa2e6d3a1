/*
 * Formats the collected gold amount into a text label, and adds a second bonus line when a bonus
 * above zero is given.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class GoldCollectedController : MonoBehaviour
{
    #region Setup

    public Text txtQuantity;

    #endregion

    public void Set(int _quantity, int _bonus)
    {
        // A quantity of zero or less shows "0" and drops any bonus.
        if (_quantity > 0)
        {
            if (_bonus <= 0)
            {
                txtQuantity.text = string.Empty + _quantity;
            }
            else
            {
                // Example: 150 and 20 give "150", a line break, then "+20" inside a rich-text
                // colour tag.
                txtQuantity.text = String.Format(
                    "{0}\n<color=#48FF00FF>+{1}</color>",
                    _quantity,
                    _bonus
                );
            }
        }
        else
        {
            txtQuantity.text = "0";
        }
    }
}
