/*
 * Holds an error code and builds its message from the localization term "Error/" plus the code,
 * falling back to "Error code " plus the code when no translation comes back.
 */
using I2.Loc;

public class WSError
{
    public int code;

    public WSError()
    {
    }

    public WSError(int code)
    {
        this.code = code;
    }

    public string message
    {
        get
        {
            string translation = LocalizationManager.GetTermTranslation("Error/" + code);
            return string.IsNullOrEmpty(translation) ? "Error code " + code : translation;
        }
    }
}
