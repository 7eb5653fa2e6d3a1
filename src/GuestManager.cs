/*
 * Reads the guest access token from PlayerPrefs, or returns accessTokenDefault when nothing has
 * been saved under the key yet.
 */
using UnityEngine;

public static class GuestManager
{
	public const string keyDatabase = "AccessTokenPlayAsGuest";
	public const string accessTokenDefault = "guest";

	public static string accessToken{
		get{
			if (!PlayerPrefs.HasKey (keyDatabase)) {
				return accessTokenDefault;
			} else {
				return PlayerPrefs.GetString (keyDatabase);
			}
		}

		set {
			PlayerPrefs.SetString (keyDatabase, value);
		}
	}
}
