/*
 * Shows one dialogue line in a panel. It sets the avatar and speaker name, types the message out a
 * few characters at a time while keeping rich-text tags whole, then waits for a Fire1 press.
 * GetRoutineShow drives the sequence and GetRoutineShowMessage does the typing, while
 * GetRoutineWaitForSpeedUp runs alongside it and switches to faster typing after a press. The key
 * name in both the speaker name and the message is replaced with the player's name.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

public class DialogueController : MonoBehaviour {

    public Image            imageAvatar;
    public Text         textMessage;
    public Text         textName;
    public GameObject       objectCursor;
    public Image   imageCover;
    public string keyUserName = "Jack";

    public void Awake()
    {
        // Panels start hidden, and the manager activates the one it picks for a line.
        gameObject.SetActive(false);
    }

    public IEnumerator GetRoutineShow(Dialogue dialogue, float duration = -1)
    {
		AudioManager.PlaySound (DataAudioList.Instance.listAudioInUi.dialoguePopup);

        // Clears any fade left from an earlier line, so a reused panel shows at full colour.
        Fade(false);

        imageAvatar.sprite = dialogue.spriteAvatar;
        imageAvatar.SetNativeSize();

        textMessage.text = string.Empty;
        textName.text = dialogue.GetName().Replace(keyUserName, DataManager.Instance.playerData.name);

        objectCursor.gameObject.SetActive(false);
        yield return StartCoroutine(GetRoutineShowMessage(dialogue.GetMessage()));
        objectCursor.gameObject.SetActive(true);

 
        yield return new WaitUntil(() => Input.GetButtonDown("Fire1"));
    }

    public void Fade(bool isFade) {
        imageAvatar.color = isFade ? new Color(0.75f, 0.75f, 0.75f) : Color.white;
        imageCover.enabled = isFade;

    }
    
    IEnumerator GetRoutineShowMessage(string message)
    {
 // Each match is a run of letters, digits and whitespace that lies outside the angle-bracket tags;
 // a message with no tags matches as a whole.
 string pattern = @"((?<=^)([\w\s]+?)(?=\<))|((?<=\>)([\w\s]+?)(?=\<))|((?<=\>)([\w\s]+?)(?=$))|(^[^\<\>]+?$)";
        string userName = DataManager.Instance.playerData.name;
        List<string> listPart = new List<string>();
        // Plain-text runs become numbered placeholders: "Hi <b>there</b>" turns into
        // "{0}<b>{1}</b>" with the parts "Hi " and "there", so tags are never cut in half while
        // typing.
        message = Regex.Replace(message, pattern, match =>
        {
            string part = match.ToString();
            part = part.Replace(keyUserName, userName);
            listPart.Add(part);
            return "{" + (listPart.Count - 1) + "}";
        });

        string[] arrayPart = listPart.ToArray();
        string[] currentArrayPart = new string[arrayPart.Length];

        float delay = 0.03f;
        int increment = 1;

        Coroutine coroutineWaitForInput = StartCoroutine(
            GetRoutineWaitForSpeedUp(() =>
            {
                increment = 3;
                delay = 0.01f;
            })
        );

        for (int i = 0; i < arrayPart.Length; i++)
        {
            string part = arrayPart[i];

            for (int j = 0; ; )
            {
                // The clamp keeps at least one character and stops at the end of the part: a
                // 5-character part at increment 3 shows 3 characters, then 5, then breaks.
                j = Mathf.Clamp(j + increment, 1, part.Length);

                currentArrayPart[i] = part.Substring(0, j);
                // Parts not reached yet are still null and format as empty, so only text typed so
                // far appears.
                textMessage.text = string.Format(message, currentArrayPart);

                yield return CoroutineUtilities.WaitForRealTime(delay);

                if (j == part.Length)
                {
                    break;
                }
            }
        }
        StopCoroutine(coroutineWaitForInput);
    }

    IEnumerator GetRoutineWaitForSpeedUp(System.Action onPressed)
    {
        // The short delay keeps a press in the first 0.1 s, such as the one that closed the
        // previous line, from counting as a speed-up.
        yield return new WaitForSeconds(0.1f);
        yield return new WaitUntil(() => Input.GetButtonDown("Fire1"));

        onPressed.Invoke();
    }
}
