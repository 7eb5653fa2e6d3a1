/*
 * A UI Text that remembers the string set through OriginText, even if text changes later.
 */
using UnityEngine.UI;

public class Text_Extend : Text
{
    private string originText;

    public string OriginText
    {
        get { return originText; }
        set
        {
            originText = value;
            text = value;
        }
    }
}
