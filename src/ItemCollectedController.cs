/*
 * Shows an item icon with its count as "x" followed by the number; a count of zero or less, such
 * as the -1 used for non-stackable items, leaves the count blank.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemCollectedController : MonoBehaviour
{
    #region Setup

    public Image image;
    public Text txtQuantity;

    #endregion

    public void Set(Sprite _sprite, int _quantity)
    {
        image.sprite = _sprite;

        if (_quantity > 0)
        {
            txtQuantity.text = "x" + _quantity;
        }
        else
        {
            txtQuantity.text = string.Empty;
        }
    }
}
