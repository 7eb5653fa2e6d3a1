/*
 * Shows a scrolling ticker of server announcements. AnnouncementListController fetches the list
 * once in Start and skips entries already shown their full repeat count. It creates one
 * AnnouncementController row per remaining entry under the layout group, then runs a scroll
 * coroutine that slides the whole strip across the panel, pass after pass. After each pass, every
 * limited entry's count in a static dictionary goes up and finished rows are destroyed. Because
 * the dictionary is static, the counts carry over to later instances.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AnnouncementController : MonoBehaviour
{
    public MonsterTrainer.WSAnnouncement announcement;
    public Text_Extend textMessage;
    public void StartShow(MonsterTrainer.WSAnnouncement newAnnouncementDetail)
    {
        announcement = newAnnouncementDetail;
        textMessage.OriginText = announcement.message;
    }
}
public class AnnouncementListController : MonoBehaviour
{
    [Header("[Setup]")]
    public AnnouncementController prefabController;
    public LayoutGroup layoutGroup;
    [Header("[Debug]")]
    public List<AnnouncementController> listAnnouncementController;
    /// <summary>
    /// Cached so OnEnable can resume the same enumerator, since Unity stops coroutines when the
    /// object is disabled; set back to null once the list empties.
    /// </summary>
    IEnumerator behaviorScroll;
    public float speed = 0.1f;

    /// <summary>
    /// Keyed by announcement id and counts finished passes; it is shared by every instance and kept
    /// after this one is destroyed.
    /// </summary>
    public static Dictionary<string, int> hashAnnouncementCount = new Dictionary<string, int>();
    public void OnEnable()
    {
        if (behaviorScroll != null)
        {
            StartCoroutine(behaviorScroll);
        }
    }
    public AnnouncementController CreateAnnouncementController(bool addToList = true)
    {
        AnnouncementController announcementController = Instantiate(prefabController);
        announcementController.transform.SetParent(layoutGroup.transform, false);
        if (addToList)
        {
            listAnnouncementController.Add(announcementController);
        }
        return announcementController;
    }
    public void Start()
    {
        
        WebserviceHelper.Instance.GetAnnouncement((bool isSuccess, WSError error, MonsterTrainer.WSAnnouncementResponse response) =>
        {
            if (!isSuccess)
            {
                return;
            }
            List<MonsterTrainer.WSAnnouncement> listAnnouncements = response.announcement;
            for (int i = 0; i < listAnnouncements.Count; ++i)
            {
                var data = listAnnouncements[i];
                // Seeding 0 here lets Scroll use ++ on the entry without a missing-key error.
                if (!hashAnnouncementCount.ContainsKey(data._id))
                {
                    hashAnnouncementCount[data._id] = 0;
                }
                var count = hashAnnouncementCount[data._id];

                // A repeat of 0 or less means no limit; with repeat 2 and count 2 the entry is
                // skipped.
                if (data.repeat > 0 && count>= data.repeat)
                {
                    continue;
                }

                AnnouncementController announcementController = CreateAnnouncementController();
                announcementController.StartShow(data);
            }
            StartScroll();
        });
    }
    public UnityEngine.Coroutine StartScroll()
    {
        if (behaviorScroll == null)
        {
            behaviorScroll = Scroll();
        }
        return StartCoroutine(behaviorScroll);
    }
    public IEnumerator Scroll()
    {
        RectTransform panelContent = layoutGroup.GetComponent<RectTransform>();
        RectTransform panelMain = GetComponent<RectTransform>();
        while (listAnnouncementController.Count>0)
        {
            // Waiting for the end of the frame lets the layout size the content before its width
            // is read.
            yield return new WaitForEndOfFrame();
            float maxPosition = -panelContent.rect.width;
            // The strip starts at x 0 and must move past its own width plus the panel width; for
            // example, content 800 and panel 400 give a target of -1200.
            float toPosition = maxPosition  - panelMain.rect.width;
            panelContent.localPosition = Vector3.zero;
            while (panelContent.localPosition.x > toPosition)
            {
                panelContent.Translate(new Vector3(-speed * Time.deltaTime, 0, 0), Space.Self);
                yield return null;
            }
            int i = 0;
            while (i < listAnnouncementController.Count)
            {
                AnnouncementController currentAnnouncement = listAnnouncementController[i];
                string currentId = currentAnnouncement.announcement._id;
                int currentTotalRepeat = currentAnnouncement.announcement.repeat;
                // Only limited entries are counted; with repeat 3 the row is removed after its
                // third pass, and continue skips ++i because RemoveAt shifts the next row into
                // slot i.
                if (currentTotalRepeat > 0 && ++hashAnnouncementCount[currentId] >= currentTotalRepeat)
                {
                    Destroy(currentAnnouncement.gameObject);
                    listAnnouncementController.RemoveAt(i);
                    continue;
                }
                ++i;
            }
        }
        behaviorScroll = null;
    }
}
