/*
 * Shared static helpers: UI strings with English defaults, store link building, number formatting,
 * Resources loading, camera extents and centred-box overlap tests. The strings keep their defaults
 * until InitConstantString runs, and each one keeps its previous value when the localization
 * manager has no text for its term.
 */
using System.Globalization;
using UnityEngine;
using I2.Loc;

public static class Constant
{
    public static string kOk = "OK";
    public static string kCancel = "Cancel";
    public static string kClose = "Close";
    public static string kYes = "Yes";
    public static string kNo = "No";
    public static string kError = "Error";
    public static string kWarning = "Warning";
    public static string kQuit = "Quit";
    public static string kTryAgain = "Try again";
    public static string kUpdate = "Update";

    public const string kApplinkUrl = "https://fb.me/monstertrainer.example";
    const string kAndroidPackageName = "com.example.monstertrainer";

    /// <summary>
    /// World size returned when there is no main camera.
    /// </summary>
    public static Vector2 sizeOfSceneGamePlay = new Vector2(5.76f, 10.24f);

    public static void InitConstantString()
    {
        kOk = GetTerm("UI/Ok", kOk);
        kCancel = GetTerm("UI/Cancel", kCancel);
        kClose = GetTerm("UI/Close", kClose);
        kYes = GetTerm("UI/Yes", kYes);
        kNo = GetTerm("UI/No", kNo);
        kError = GetTerm("UI/Error", kError);
        kWarning = GetTerm("UI/Warning", kWarning);
        kQuit = GetTerm("UI/Quit", kQuit);
        kTryAgain = GetTerm("UI/TryAgain", kTryAgain);
        kUpdate = GetTerm("UI/Update", kUpdate);
    }

    static string GetTerm(string term, string fallback)
    {
        string translation = LocalizationManager.GetTermTranslation(term);
        // A null or empty translation keeps the value that was passed in instead of showing a
        // blank.
        return string.IsNullOrEmpty(translation) ? fallback : translation;
    }

    public static string androidRatingURL()
    {
        return "https://play.google.com/store/apps/details?id=" + kAndroidPackageName;
    }

    public static string convertMoneyToLocalLocale(double value)
    {
        // "#,##0" groups thousands with the current culture's separator and rounds away the
        // decimals, so 1234567.8 becomes 1,234,568 under an English culture.
        return value.ToString("#,##0", CultureInfo.CurrentCulture);
    }

    public static T GetAssest<T>(string path) where T : Object
    {
        // A null or empty path returns null without calling Resources.
        if (string.IsNullOrEmpty(path))
        {
            return null;
        }
        return Resources.Load<T>(path);
    }

    public static Vector2 SizeOfCamera()
    {
        Camera cam = Camera.main;
        if (cam == null)
        {
            return sizeOfSceneGamePlay;
        }
        // View height is twice orthographicSize, and width is height times aspect; a size of 5.12
        // at aspect 0.5625 gives 5.76 by 10.24.
        float height = cam.orthographicSize * 2f;
        return new Vector2(height * cam.aspect, height);
    }

    public static Vector2 HalfSizeOfCamera()
    {
        return SizeOfCamera() / 2f;
    }

    public static bool isVector3Valid(Vector3 v)
    {
        return !(float.IsNaN(v.x) || float.IsNaN(v.y) || float.IsNaN(v.z) ||
            float.IsInfinity(v.x) || float.IsInfinity(v.y) || float.IsInfinity(v.z));
    }

    public static bool IsOverLap(Vector2 posA, Rect rectA, Vector2 posB, Rect rectB)
    {
        // Rect x and y are the box centre's offset from its position, and width and height are
        // full sizes. Boxes overlap when the centre gap on each axis is at most half the summed
        // sizes, so touching edges count. Two boxes 2 wide overlap with centres 1.9 apart but not
        // 2.1 apart.
        float dx = Mathf.Abs((posA.x + rectA.x) - (posB.x + rectB.x));
        float dy = Mathf.Abs((posA.y + rectA.y) - (posB.y + rectB.y));
        return dx <= (rectA.width + rectB.width) / 2f && dy <= (rectA.height + rectB.height) / 2f;
    }

    public static bool IsOverLap(Vector3 point, Vector3 position, Rect rect)
    {
        // The same centred-box rule, tested for one point against half the box size.
        return Mathf.Abs(point.x - (position.x + rect.x)) <= rect.width / 2f
            && Mathf.Abs(point.y - (position.y + rect.y)) <= rect.height / 2f;
    }
}
