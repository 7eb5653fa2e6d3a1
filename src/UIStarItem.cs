/*
 * Holds the background and star images of one star icon.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIStarItem : MonoBehaviour
{
    public Image imageBackground, imageStar;
}
