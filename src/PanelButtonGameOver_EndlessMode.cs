/*
 * Slides the game-over button row in from below the screen and decides where the Next button
 * leads. Install stores three rank-change records once. OnClickButtonNext compares each record's
 * rankMe with the player's entry in the leaderboard data. It opens the rank-up panel when rankMe
 * is the smaller number, and otherwise loads the main menu. Inside a dungeon event only the event
 * leaderboard is checked; outside one, the global top 100 is checked before the friends list. Any
 * exception in this path falls back to loading the main menu.
 */
using UnityEngine;
using System.Collections;
using MonsterTrainer;
using System.Collections.Generic;

public class PanelButtonGameOver_EndlessMode : MonoBehaviour
{
    public RectTransform buttonShare;
    public RectTransform buttonNext;

    private WSRankChanged rankChanged;
    private WSRankChanged friendRankChanged;
    private WSRankChanged eventRankChanged;

    public EndlessModeRankUpController rankUpPanel;

    private bool isInstalled;
    private float saveY;

    private void Awake()
    {
        // The height set in the editor is saved as the slide-in target. The row is then moved to y
        // = -(camera height / 2) - 2; for example, a camera height of 10 puts it at -7.
        saveY = transform.position.y;
        Vector3 _pos = transform.position;
        _pos.y = -Constant.SizeOfCamera().y / 2f - 2f;
        transform.position = _pos;
    }

    public void Install(WSRankChanged _rankChanged, WSRankChanged _friendRankChanged, WSRankChanged _eventRankChanged)
    {
        if (!isInstalled)
        {
            rankChanged = _rankChanged;
            friendRankChanged = _friendRankChanged;
            eventRankChanged = _eventRankChanged;

            isInstalled = true;
        }
    }

    public Coroutine Show()
    {
        return StartCoroutine(DoActionShow());
    }

    IEnumerator DoActionShow()
    {
        // The back key is routed to Next only after the 0.4 s slide completes. The coroutine
        // itself returns after one frame, without waiting for the tween.
        LeanTween.moveY(gameObject, saveY, 0.4f)
            .setEase(LeanTweenType.easeOutBack)
            .setOnComplete(() =>
            {
                PressBackKeyController.instance.RegisterNewCallback(OnClickButtonNext);
            });
        yield return null;
    }

    public void OnClickButtonShare()
    {
        // Shares a screenshot with a fixed new-best caption.
        FacebookAPI.DoPostScreenShot("Yay, I have just reached new best score!");
    }

    public void OnClickButtonNext()
    {
        try
        {
            // The main menu opens on its home tab whichever branch runs below.
            DataManager.mainMenuDefaultTab = DataManager.MainMenuTab.home;

            // INDUNGEON EVENT
            if (DataManager.Instance.currentDungeonEventData != null)
            {
                WSLeaderBoardItem _itemMeInEvent = null;
                List<WSLeaderBoardItem> _listOfEventWithKey;
                // TryGetValue leaves the list null when the event id has no entry. The player
                // entry then stays null, and the main menu is loaded.
                DataManager.Instance.leaderboardData.leaderboardDic.TryGetValue(DataManager.Instance.currentDungeonEventData.eventId, out _listOfEventWithKey);
                if (_listOfEventWithKey != null)
                {
                    _itemMeInEvent = _listOfEventWithKey.Find(x => x.isMe());
                }

                // Back-key callbacks are cleared before either leaving the scene or opening the
                // rank-up panel.
                PressBackKeyController.instance.ClearAllCallback();
                // Example: rankMe 5 against a listed rank of 8 opens the league rank-up panel and
                // hides the whole game-over screen. A rankMe of 8 against 5, or a missing entry,
                // loads the main menu.
                if (eventRankChanged != null && _itemMeInEvent != null && eventRankChanged.rankMe < _itemMeInEvent.rank)
                {
                    rankUpPanel.Show(EndlessModeRankUpController.Type.League, eventRankChanged);
                    GamePlayManager.instance.gameOverScreen_EndlessMode.gameObject.SetActive(false);
                }
                else
                {
                    SceneLoader.LoadLevel("MainMenu");
                }
            }
            // OUT DUNGEON EVENT
            else
            {
                WSLeaderBoardItem _itemMeInFriends = null;
                if (DataManager.Instance.leaderboardData.top100Friend != null)
                {
                    _itemMeInFriends = DataManager.Instance.leaderboardData.top100Friend.Find(x => x.isMe());
                }

                WSLeaderBoardItem _itemMeInTop100 = null;
                if (DataManager.Instance.leaderboardData.top100 != null)
                {
                    _itemMeInTop100 = DataManager.Instance.leaderboardData.top100.Find(x => x.isMe());
                }

                PressBackKeyController.instance.ClearAllCallback();
                // The global rank is checked before the friends rank, so when both qualify only
                // the league panel opens.
                if (rankChanged != null && _itemMeInTop100 != null && rankChanged.rankMe < _itemMeInTop100.rank)
                {
                    rankUpPanel.Show(EndlessModeRankUpController.Type.League, rankChanged);
                    GamePlayManager.instance.gameOverScreen_EndlessMode.gameObject.SetActive(false);
                }
                else if (friendRankChanged != null && _itemMeInFriends != null && friendRankChanged.rankMe < _itemMeInFriends.rank)
                {
                    rankUpPanel.Show(EndlessModeRankUpController.Type.Friend, friendRankChanged);
                    GamePlayManager.instance.gameOverScreen_EndlessMode.gameObject.SetActive(false);
                }
                else
                {
                    SceneLoader.LoadLevel("MainMenu");
                }
            }
        }
        catch
        {
            // Any exception above ends in the same main-menu load, with callbacks cleared and the
            // home tab set.
            Debug.LogError("SomeThing Wrong!");
            PressBackKeyController.instance.ClearAllCallback();
            DataManager.mainMenuDefaultTab = DataManager.MainMenuTab.home;
            SceneLoader.LoadLevel("MainMenu");
        }
    }
}
