/*
 * A Button subclass that adds text and icon references and no extra behaviour.
 */
using UnityEngine;
namespace UnityEngine.UI
{
    public class ImageTextButton : Button
    {
        public Text textValue;
        public Image imageIcon;
    }
}
