/*
 * Builds a horizontally snapping carousel of special offer pages from the cash shop response.
 * RefreshData destroys the old cells and paging dots, then a coroutine filters and orders the
 * packs, creates one cell and one dot per usable pack, appends a lucky wheel page and initialises
 * the scroll snap. Cells send buy clicks to OnClickBuy, which confirms in a popup before calling
 * the cash shop, and send expiry to OnExpired, which rebuilds. After a completed purchase,
 * FinishBoughtSpecialPack updates that pack's remaining time and rebuilds.
 */
using DG.Tweening;
using I2.Loc;
using MonsterTrainer;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI.Extensions;

public class SpecialPackController : MonoBehaviour
{
    /// <summary>
    /// Invoked when the lucky wheel page is clicked; it may be left null.
    /// </summary>
    public Action onClickluckyWheelPage;
    public SpecialPackUIInfo specialPackUIInfo;
    public CashShopManager cashShop;
    public HorizontalScrollSnap horizontalScrollSnap;
    public OpenLuckyWheelPageController luckyWheelPagePrefab;
    public StarterPackController starterPackPrefab;
    public WeeklyPackController weeklyPackPrefab;
    public Transform specialPackContainer;
    /// <summary>
    /// Built cells in carousel order with the lucky wheel page last; null between RefreshData and
    /// the end of the rebuild coroutine's first frame.
    /// </summary>
    public List<ISpecialPackController> specialPacks;
    public GameObject pagingPrefab;
    public Transform pagingContainer;
    public List<GameObject> pages;

    public WSGetCashShopDataResponse response;
    private List<string> excludedIds = new List<string>(){
        "co.drasato.quadevia.pack1",
        "co.drasato.quadevia.pack2",
        "co.drasato.quadevia.pack3",
        "co.drasato.quadevia.pack4",
        "co.drasato.quadevia.pack5",
        "co.drasato.quadevia.pack6",
    };

    /// <summary>
    /// Sort key for the carousel: an id not in this list gets index -1, so it sorts ahead of every
    /// listed pack.
    /// </summary>
    private List<string> orderedPack = new List<string>(){
        "co.drasato.quadevia.saleoffpack5",
        "co.drasato.quadevia.saleoffpack4",
        "co.drasato.quadevia.saleoffpack3",
        "co.drasato.quadevia.saleoffpack2",
        "co.drasato.quadevia.saleoffpack1",
        "co.drasato.quadevia.starterpack1",
        "co.drasato.quadevia.starterpack2",
        "co.drasato.quadevia.starterpack3",
        "co.drasato.quadevia.weeklypack1",
        "co.drasato.quadevia.weeklypack2",
    };
    /// <summary>
    /// Weekly packs get the weekly prefab and are kept after expiry, while starter and sale-off
    /// packs are hidden once their expire time has passed.
    /// </summary>
    private List<string> weeklyPacks = new List<string>(){
        "co.drasato.quadevia.weeklypack1",
        "co.drasato.quadevia.weeklypack2",
    };
    private List<string> starterPacks = new List<string>(){
        "co.drasato.quadevia.starterpack1",
        "co.drasato.quadevia.starterpack2",
        "co.drasato.quadevia.starterpack3",
    };
    private List<string> saleOffPacks = new List<string>(){
        "co.drasato.quadevia.saleoffpack1",
        "co.drasato.quadevia.saleoffpack2",
        "co.drasato.quadevia.saleoffpack3",
        "co.drasato.quadevia.saleoffpack4",
        "co.drasato.quadevia.saleoffpack5",
    };

    public void RefreshData()
    {
        if (pages != null)
        {
            for (int i = 0; i < pages.Count; i++)
            {
                Destroy(pages[i].gameObject);
            }
        }
        if (specialPacks != null)
        {
            for (int i = 0; i < specialPacks.Count; i++)
            {
                Destroy(specialPacks[i].gameObject);
            }
        }

        pages = null;
        specialPacks = null;

        // A coroutine cannot start on an inactive object, so the carousel stays empty until
        // RefreshData runs again while active.
        if (gameObject.activeInHierarchy)
        {
            StartCoroutine(RefreshCoroutine());
        }
    }
    IEnumerator RefreshCoroutine()
    {
        // Waits a frame so the objects destroyed in RefreshData, which Unity removes at the end of
        // the frame, are gone before new children are added and counted.
        yield return null;
        if (response == null || response.specialPacks == null)
        {
            yield break;
        }
        if (specialPacks == null)
        {
            specialPacks = new List<ISpecialPackController>();
        }
        else
        {
            specialPacks.Clear();
        }
        if (pages == null)
        {
            pages = new List<GameObject>();
        }
        else
        {
            pages.Clear();
        }
        List<WSSpecialPack> packs = new List<WSSpecialPack>(response.specialPacks);
        packs.RemoveAll(x => excludedIds.Contains(x.packageId));
        packs.Sort((x, y) => orderedPack.IndexOf(x.packageId).CompareTo(orderedPack.IndexOf(y.packageId)));
        for (int i = 0; i < packs.Count; i++)
        {
            // Expired starter and sale-off packs get neither a cell nor a paging dot.
            if ((IsSaleOffPack(packs[i].packageId) || IsStarterPack(packs[i].packageId)) && packs[i].expireTime.CompareTo(DateTime.Now) <= 0)
            {
                continue;
            }
            ISpecialPackController prefab;
            // Every pack that is not weekly, sale-off packs included, uses the starter pack
            // prefab.
            if (IsWeeklyPack(packs[i].packageId))
            {
                prefab = weeklyPackPrefab;
            }
            else
            {
                prefab = starterPackPrefab;
            }
            SpecialPackUI uiInfo = specialPackUIInfo.packs.Find(x => x.packageId == packs[i].packageId);
            if (uiInfo == null)
            {
                continue;
            }
            ISpecialPackController cell = Instantiate(prefab);
            cell.transform.SetParent(specialPackContainer, false);
            cell.transform.localScale = Vector3.one;
            cell.SetData(uiInfo, packs[i], cashShop.localizedPriceStringForProduct(packs[i].packageId));
            cell.onClickBuy = OnClickBuy;
            cell.onExpired = OnExpired;
            // Cells stay hidden until the scroll snap has been initialised and are then shown and
            // refreshed together.
            cell.gameObject.SetActive(false);

            specialPacks.Add(cell);

            GameObject paging = Instantiate(pagingPrefab);
            paging.transform.SetParent(pagingContainer, false);
            paging.transform.localScale = Vector3.one;

            pages.Add(paging);
        }

        // The lucky wheel page is always added last, so the carousel has at least this page even
        // when no pack qualifies.
        OpenLuckyWheelPageController rouletPage = Instantiate(luckyWheelPagePrefab);
        rouletPage.transform.SetParent(specialPackContainer, false);
        rouletPage.transform.localScale = Vector3.one;
        rouletPage.onClick = () =>
        {
            if (onClickluckyWheelPage != null)
            {
                onClickluckyWheelPage();
            }
        };
        rouletPage.gameObject.SetActive(false);
        specialPacks.Add(rouletPage);

        GameObject paging1 = Instantiate(pagingPrefab);
        paging1.transform.SetParent(pagingContainer, false);
        paging1.transform.localScale = Vector3.one;

        pages.Add(paging1);

        // A second frame lets the new children settle in the layout before Init runs.
        yield return null;
        horizontalScrollSnap.Init();
        specialPacks.ForEach(x =>
        {
            x.gameObject.SetActive(true);
            x.Refresh();
        });
    }
    bool IsWeeklyPack(string productId)
    {
        return weeklyPacks.Contains(productId);
    }
    bool IsStarterPack(string productId)
    {
        return starterPacks.Contains(productId);
    }
    bool IsSaleOffPack(string productId)
    {
        return saleOffPacks.Contains(productId);
    }
    /// <summary>
    /// True when at least one starter or sale-off pack in the response has not expired; weekly
    /// packs and the excluded ids play no part here.
    /// </summary>
    public bool IsSpecialPackAvailable()
    {
        List<WSSpecialPack> packs = response.specialPacks;
        for (int i = 0; i < packs.Count; i++)
        {
            if (IsSaleOffPack(packs[i].packageId) || IsStarterPack(packs[i].packageId))
            {
                if (packs[i].expireTime.CompareTo(DateTime.Now) > 0)
                {
                    return true;
                }
            }
        }
        return false;
    }
    void OnClickBuy(WSSpecialPack pack)
    {
        SpecialPackUI uiInfo = specialPackUIInfo.packs.Find(x => x.packageId == pack.packageId);
        // The purchase starts only from the OK callback, with saving disabled, and test game mode
        // uses the test purchase call.
        PopupManager.Instance.CreatePopupDialog(Constant.kWarning, string.Format(LocalizationManager.GetTermTranslation("Error/BuySpecialPack"), uiInfo.myName), Constant.kOk, Constant.kCancel, () =>
        {
            ApplicationManager.instance.enableSave = false;
            if (GameSetting.gameMode == GameSetting.GameMode.test)
            {
                cashShop.BuyProductIdTest(pack.packageId);
            }
            else
            {
                cashShop.BuyProductID(pack.packageId);
            }
        }, null, true);
    }
    public void FinishBoughtSpecialPack(string productId)
    {
        if (response != null && response.specialPacks != null)
        {
            WSSpecialPack pack = response.specialPacks.Find(x => x.packageId == productId);
            if (pack != null)
            {
                if (IsWeeklyPack(pack.packageId))
                {
                    // The gap to server time is the server offset minus the local offset. For
                    // example, server +7 and local +2 give a gap of 5 hours, so a local 22:00
                    // becomes server 03:00 on the next day.
                    double localTimeZoneOffset = System.TimeZone.CurrentTimeZone.GetUtcOffset(DateTime.Now).TotalHours;
                    double differenceUTCServer = DataManager.Instance.timezoneOffset - localTimeZoneOffset;
                    DateTime serverDate = DateTime.Now.AddHours(differenceUTCServer);
                    // Takes the server date at midnight, adds durationInDays and shifts back by
                    // the gap to get local time; timeLeft is the number of seconds from now until
                    // then.
                    DateTime expiredDate = serverDate.Date.AddDays(pack.durationInDays).AddHours(-differenceUTCServer);

                    pack.timeLeft = (int)(expiredDate - System.DateTime.Now).TotalSeconds;
                }
                else if (IsStarterPack(pack.packageId) || IsSaleOffPack(pack.packageId))
                {
                    // Starter and sale-off packs have their remaining time set to zero.
                    pack.timeLeft = 0;
                }
                RefreshData();
            }
        }
    }
    void OnExpired()
    {
        // The rebuild leaves out a starter or sale-off pack that has just expired.
        RefreshData();
    }
}
