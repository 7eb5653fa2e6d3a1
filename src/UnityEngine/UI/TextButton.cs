/*
 * A Button subclass that adds a text reference and no extra behaviour.
 */
using UnityEngine;
namespace UnityEngine.UI
{
    public class TextButton : Button
    {
        public Text textValue;
    }
}
