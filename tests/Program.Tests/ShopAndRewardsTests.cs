// Eggs, the shop, the treasure hunt, missions and the mailbox, played through the game's own controllers on the
// MainMenu scene's part that Menu (below) builds.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using GameServerStandIn;
using PathologicalGames;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static MainMenuScene;

public class ShopAndRewardsTests
{
    // The cash shop from the home screen's gold button: diamonds for gold and for wings, too few diamonds for the biggest
    // gold pack (the game offers the diamond tab), then a store purchase of diamonds that the store first refuses, then pays.
    [Fact]
    public void Shop_CashShopExchangesDiamondsAndBuysDiamondsFromTheStore()
    {
        GameSession.SignInWithAccount("Shopper");
        // Tab index 0 is the shop, because Build orders the tab bar's items as shop, home,
        // treasure hunt.
        Menu.Build(0);
        // Lets a second of the loop pass so the menu's startup runs before any button handler is
        // called.
        GameSession.Step(1f);
        Menu.menu.OnButtonBuyGoldClicked();
        BuyCoinController buyCoin = Menu.cashShop.buyCoinPanel;
        // The gold packs fill in after the shop opens, so the test polls until the first pack
        // reads "1,000" instead of checking at once.
        Assert.True(GameSession.Run(() => buyCoin.txtCoin[0].text == "1,000"), "the gold packs did not load");
        Assert.True(buyCoin.gameObject.activeSelf);
        Assert.Equal("10", buyCoin.txtDiamondCosts[0].text);

        // The purchase waits for the confirm popup, so nothing changes until its OK is tapped.
        buyCoin.OnButtonBuyClickedAtIndex(0);
        GameSession.Tap(Popup().btnOk);
        // Pack 0 shows 1,000 gold for 10 diamonds, and the expected totals afterwards are 2000
        // gold and 40 diamonds.
        Assert.True(GameSession.Run(() => DataManager.Instance.playerData.gold == 2000));
        Assert.Equal(40, DataManager.Instance.playerData.diamond);
        Assert.Equal("2000", Menu.menu.txtGold.text);
        Assert.Equal("40", Menu.menu.txtDiamond.text);
        // The same totals are checked on the server side, so client and server must agree after
        // the exchange.
        Assert.Equal(2000, GameSession.Player.gold);
        Assert.Equal(40, GameSession.Player.diamond);

        // The tab is chosen by the enum's int value, as the cash shop's toggles would.
        Menu.cashShop.SwitchToTab((int)CashShopManager.TabId.Wing);
        BuyWingController buyWing = Menu.cashShop.buyWingPanel;
        Assert.True(buyWing.gameObject.activeSelf);
        Assert.Equal("5", buyWing.txtWings[0].text);
        buyWing.OnButtonBuyClickedAtIndex(0);
        GameSession.Tap(Popup().btnOk);
        // Wing pack 0 shows 5 wings and costs 10 diamonds, which takes the player from 40 to 30
        // diamonds.
        Assert.True(GameSession.Run(() => DataManager.Instance.playerData.diamond == 30), "the wings were not bought");
        Assert.Equal(25, DataManager.Instance.playerData.staminaInfo.stamina);
        // Stamina reads 25 against a shown maximum of 20, so bought wings may push stamina past
        // that maximum.
        Assert.Equal("25/20", Menu.menu.txtEnergy.text);
        Assert.Equal(25, GameSession.Player.Stamina);
        Assert.Equal(30, GameSession.Player.diamond);
        // Going back to the gold tab makes the coin panel active again before its third pack is
        // tried.
        Menu.cashShop.SwitchToTab((int)CashShopManager.TabId.Gold);

        // Pack index 2 costs more than the 30 diamonds left, so the game answers with a message
        // instead of a confirm.
        buyCoin.OnButtonBuyClickedAtIndex(2);
        PopupMessageController tooFew = Popup();
        Assert.Equal("Not enough diamonds.", tooFew.txtMessage.text);
        GameSession.Tap(tooFew.btnOk);
        // Tapping OK on that message moves the cash shop to the diamond tab, and the gold panel is
        // hidden.
        BuyDiamondController buyDiamond = Menu.cashShop.buyDiamondPanel;
        Assert.True(GameSession.Run(() => buyDiamond.gameObject.activeSelf && !buyCoin.gameObject.activeSelf));
        Assert.Equal(30, GameSession.Player.diamond);

        // No purchase approval is set up yet, so the store refuses this one and only the failure
        // message follows.
        buyDiamond.OnButtonBuyClickedAtIndex(0);
        GameSession.Tap(Popup().btnOk);
        // The failure arrives a few frames later, so the popup is polled for until it shows the
        // failure text.
        Assert.True(GameSession.Run(() => Popup() != null && Popup().txtMessage.text == "The purchase failed."), "the unpaid purchase did not fail");
        GameSession.Tap(Popup().btnOk);
        Assert.Equal(30, GameSession.Player.diamond);

        // Approves only the next purchase of this product, so it must come before the buy click it
        // is meant for.
        UnityEngine.Purchasing.UnityPurchasing.ApproveNextPurchase("co.drasato.quadevia.pack1");
        buyDiamond.OnButtonBuyClickedAtIndex(0);
        GameSession.Tap(Popup().btnOk);
        // The first diamond pack adds 60 diamonds, taking the player from 30 to 90.
        Assert.True(GameSession.Run(() => DataManager.Instance.playerData.diamond == 90));
        Assert.Equal(90, GameSession.Player.diamond);
        Assert.Equal("90", Menu.menu.txtDiamond.text);
    }

    // The special packs on the cash shop's diamond tab: the starter pack is bought once (its diamonds and gold at once,
    // its soul stones by mail) and then no longer offered; the weekly pack's diamonds come by mail and it can't be bought again that week.
    [Fact]
    public void Shop_StarterAndWeeklyPacksAreBoughtFromTheStore()
    {
        GameSession.SignInWithAccount("Collector");
        // While starter packs are on offer, the home screen marks the diamond button.
        Menu.Build(1);
        // Build(1) opens on the home tab. The badge comes up a little after startup, so the wait
        // is given 3 seconds.
        Assert.True(GameSession.Run(() => Menu.menu.noticeBadgeManager.IsShowingBadgeForPanel(Menu.menu.btnBuyDiamond), 3f), "no special pack mark");
        Menu.menu.OnButtonBuyDiamondClicked();
        SpecialPackController packs = Menu.cashShop.specialPackController;
        // PacksShown gives 0 until every page is active, so reaching 6 means all six pages were
        // built and shown.
        Assert.True(GameSession.Run(() => PacksShown(packs) == 6), "the special packs did not show");
        StarterPackController starter = packs.specialPacks.OfType<StarterPackController>().First();
        WeeklyPackController weekly = packs.specialPacks.OfType<WeeklyPackController>().First();
        // Three of the six pages are starter packs, and the first one is the one bought below.
        Assert.Equal(3, packs.specialPacks.OfType<StarterPackController>().Count());
        Assert.StartsWith("Starter Pack ", starter.txtName.text);
        Assert.Equal("$0.01", starter.txtPrice.text);
        Assert.Equal("50 diamonds a day for 7 days.", weekly.txtDescription.text);
        Assert.True(weekly.btnBuy.interactable);

        // The approval is set before the click, because the confirm's OK starts the store purchase
        // at once.
        UnityEngine.Purchasing.UnityPurchasing.ApproveNextPurchase("co.drasato.quadevia.starterpack1");
        starter.OnClickBuy();
        Assert.Equal("Buy Starter Pack?", Popup().txtMessage.text);
        GameSession.Tap(Popup().btnOk);
        // Diamonds go from 50 to 150 and gold from 1000 to 6000, as later lines check. The mailbox
        // notice comes after them.
        Assert.True(GameSession.Run(() => DataManager.Instance.playerData.diamond == 150), "the starter pack's diamonds did not arrive");
        Assert.True(GameSession.Run(() => Popup() != null && Popup().txtMessage.text == "Please check your mailbox."));
        GameSession.Tap(Popup().btnOk);
        Assert.Equal(6000, DataManager.Instance.playerData.gold);
        Assert.Equal("6000", Menu.menu.txtGold.text);
        Assert.Equal(150, GameSession.Player.diamond);
        Assert.Equal(6000, GameSession.Player.gold);
        // The starter pack also adds 2 VIP points on the server.
        Assert.Equal(2, GameSession.Player.vipPoint);
        // The pack's soul stones arrive as a mail of 10 instead of being added to the mount.
        Assert.Contains(GameSession.Player.mails, m => m.rewardItem == (int)ItemInfo.ItemID.SoulStone_Quadevia_00 && m.rewardQuantity == 10);
        // The bought starter page is removed, so the pages drop to 5 and the starter packs to 2.
        Assert.True(GameSession.Run(() => PacksShown(packs) == 5 && packs.specialPacks.OfType<StarterPackController>().Count() == 2), "the starter pack is still offered");

        // The weekly pack is looked up again after the pages changed, so the click goes to a page
        // that is still shown.
        weekly = packs.specialPacks.OfType<WeeklyPackController>().First();
        UnityEngine.Purchasing.UnityPurchasing.ApproveNextPurchase("co.drasato.quadevia.weeklypack1");
        weekly.OnClickBuy();
        GameSession.Tap(Popup().btnOk);
        Assert.True(GameSession.Run(() => Popup() != null && Popup().txtMessage.text == "Please check your mailbox."), "the weekly pack was not bought");
        // Diamonds stay at 150 because the weekly pack sends its 50 diamonds by mail.
        Assert.Equal(150, GameSession.Player.diamond);
        Assert.Contains(GameSession.Player.mails, m => m.rewardItem == (int)ItemInfo.ItemID.diamond && m.rewardQuantity == 50);
        // The weekly page stays in the list with its buy button turned off for the rest of the
        // week.
        Assert.True(GameSession.Run(() => PacksShown(packs) == 5 && !packs.specialPacks.OfType<WeeklyPackController>().First().btnBuy.interactable), "the weekly pack can still be bought");
    }

    // The special pack pages once they show (each page refreshed and active).
    static int PacksShown(SpecialPackController packs)
    {
        // Gives 0 while the list is null or any page is null or inactive, and otherwise the number
        // of pages. With six pages of which one is still inactive, it gives 0, not 5.
        return packs.specialPacks == null || packs.specialPacks.Any(p => p == null || !p.gameObject.activeSelf) ? 0 : packs.specialPacks.Count;
    }

    // The shop tab with 1500 gold: a pet egg from the pet tab for 1000 gold hatches a pet, a soul stone from the soul
    // stone tab costs 500, and the next one is too dear.
    [Fact]
    public void Shop_EggAndSoulstoneTabsSellForGold()
    {
        GameSession.SignInWithAccount("Merchant");
        // Client and server gold are both set to 1500 so they agree before the shop opens.
        GameSession.Player.gold = DataManager.Instance.playerData.gold = 1500;
        // Keeps the pet count before buying, so the hatched pet can be counted afterwards.
        int pets = DataManager.Instance.petData.listPetDetail.Count;
        Menu.Build(0);
        GameSession.Step(1f);
        // Controller 0 is the soul stone tab, which is the one shown first. Controller 1 is the
        // pet egg tab.
        ShopSoulstoneTabController soulstones = (ShopSoulstoneTabController)Menu.shop.controllers[0];
        ShopEggTabController petEggs = (ShopEggTabController)Menu.shop.controllers[1];
        Assert.True(soulstones.gameObject.activeSelf);
        Assert.Equal(3, soulstones.rows.Count);
        Assert.Equal("500", soulstones.rows[0].txtPrice.text);

        Menu.shop.SwitchToTab(1);
        Assert.True(petEggs.gameObject.activeSelf);
        Assert.False(soulstones.gameObject.activeSelf);
        Assert.Equal(2, petEggs.rows.Count);
        Assert.Equal("1000", petEggs.rows[0].txt1WhiteEggPrice.text);
        // One white egg costs 1000 gold, which takes the player from 1500 to 500.
        petEggs.rows[0].OnButtonBuy1WhiteEggClick();
        PanelEggOpener opener = Menu.menu.eggOpener;
        Assert.True(GameSession.Run(() => DataManager.Instance.playerData.gold == 500), "the egg was not bought");
        Assert.Equal(500, GameSession.Player.gold);
        // The opener's animation does not run in the test loop, so its events are sent by hand
        // before the reward can show.
        PlayOpening(opener);
        CloseReward();
        Assert.True(GameSession.Run(() => Menu.menu.txtGold.text == "500"), "the gold shown did not change");
        // One pet more on both sides shows that the egg hatched into a pet.
        Assert.Equal(pets + 1, DataManager.Instance.petData.listPetDetail.Count);
        Assert.Equal(pets + 1, GameSession.Player.pets.Count);

        Menu.shop.SwitchToTab(0);
        ShopSoulstoneRowController row = soulstones.rows[0];
        int stones = DataManager.Instance.mountData.GetMountDetail(IMountInfo.MountType.Quadevia_00).soulStone;
        // The client adds the stone and takes the gold at once, as the next checks show without
        // waiting; the server's answer comes later.
        row.OnButtonBuyClick();
        Assert.Equal(stones + 1, DataManager.Instance.mountData.GetMountDetail(IMountInfo.MountType.Quadevia_00).soulStone);
        Assert.Equal("0", Menu.menu.txtGold.text);
        Assert.True(GameSession.Run(() => GameSession.Player.Mount((int)IMountInfo.MountType.Quadevia_00).soulStone == stones + 1), "the server did not sell the soul stone");
        Assert.Equal(0, GameSession.Player.gold);
        // The server's offer loses one stone from ShopApi.SoulStonesPerOffer, and the player's
        // gold goes from 500 to 0.
        Assert.Equal(ShopApi.SoulStonesPerOffer - 1, GameSession.Player.soulStoneShop[0].quantity);

        // With 0 gold the next stone at 500 is refused by a message, and the row's remaining
        // quantity stays the same.
        row.OnButtonBuyClick();
        Assert.Equal("Not enough gold.", Popup().txtMessage.text);
        Assert.Equal(ShopApi.SoulStonesPerOffer - 1, row.itemData.quantity);
    }

    // The mailbox from the home screen: the welcome mail and a friend's gift of social points are listed and marked seen;
    // a double tap on the first one claims it once (the second tap is told the mail is gone), then the second one is
    // claimed too, its reward shown.
    [Fact]
    public void Mailbox_ListsMailsMarksThemSeenAndClaimsEachOnce()
    {
        GameSession.SignInWithAccount("Postie");
        // The gift mail is put on the server before Build, so the mailbox lists it alongside the
        // welcome mail.
        GameSession.Player.mails.Add(new MailState { id = "gift", name = "Friend", kind = (int)MailDetail.MailType.Person, rewardItem = (int)ItemInfo.ItemID.socialPoint, rewardQuantity = 300 });
        DataManager.Instance.luckyWheelData.dontShowAgainToday = true;
        Menu.Build(1);
        GameSession.Step(1f);
        Menu.home.OnButtonMailsClicked();
        UIMailboxItemController[] items = null;
        // items is set inside the lambda, so it keeps the array from the poll that found two
        // mails.
        Assert.True(GameSession.Run(() => (items = MailItems()).Length == 2), "the mails were not listed");
        UIMailBoxController box = Menu.mailBox.controller;
        Assert.False(box.panelEmpty.gameObject.activeSelf);
        // The welcome mail comes first and the friend's gift second, in the order the list shows
        // them.
        Assert.Equal(new[] { "Welcome", "Friend" }, items.Select(i => i.messageView.textUserName.text));
        Assert.Equal("50", items[0].messageView.textQuantity.text);
        Assert.Equal("Friend", items[1].messageView.textMessage.text);
        Assert.Equal("300", items[1].messageView.textQuantity.text);
        // Opening the list marks every mail as seen on the server.
        Assert.All(GameSession.Player.mails, m => Assert.True(m.hasSeen));

        // Both taps come before any frame runs, so the second one claims a mail the server has
        // already handed out.
        GameSession.Tap(AcceptButton(items[0]));
        GameSession.Tap(AcceptButton(items[0]));
        Assert.True(GameSession.Run(() => Toast() != null), "the second tap was not answered");
        Assert.Equal("This mail is no longer available.", Toast().txtMessage.text);
        // Only one claim paid: the welcome mail's 50 diamonds took the player from 50 to 100.
        Assert.Equal(100, DataManager.Instance.playerData.diamond);
        Assert.Equal(100, GameSession.Player.diamond);
        Assert.Equal("100", Menu.menu.txtDiamond.text);
        // The claimed mail leaves the list, which shrinks to the gift alone.
        Assert.True(GameSession.Run(() => MailItems().Length == 1));

        GameSession.Tap(AcceptButton(MailItems()[0]));
        // Claiming the last mail empties the list, and the empty panel shows.
        Assert.True(GameSession.Run(() => box.panelEmpty.gameObject.activeSelf), "the empty mailbox did not show");
        // The reward panel shows the gift's quantity of 300 social points.
        Assert.Equal("300", Reward().txtRewardQuantity.text);
        Assert.Equal(300, DataManager.Instance.playerData.socialPoint);
        Assert.Equal(300, GameSession.Player.socialPoint);
        Assert.Empty(GameSession.Player.mails);
        Assert.Empty(DataManager.Instance.mailBoxData.listMails);
    }

    // Three silver eggs that earlier games brought, and 8 diamonds: the first egg hatches, the second opens now for
    // 6 diamonds, the third is too dear to open now, and an hour later the first one opens by itself.
    [Fact]
    public void Eggs_HatchOpenNowAndOpenOnceHatched()
    {
        GameSession.SignInWithAccount("Hatcher");
        // Each of the three slots is set up on both sides: the server's slot state and the
        // client's egg store get the same silver egg.
        for (int i = 0; i < 3; i++)
        {
            GameSession.Player.eggs[i].status = Egg.NewEgg;
            GameSession.Player.eggs[i].egg = (int)ItemInfo.ItemID.silverEgg;
            DataManager.Instance.inventoryData.eggStoreData.AddEgg(ItemInfo.ItemID.silverEgg);
        }
        // Gives 8 diamonds, enough for one open-now at 6 but not for a second.
        GameSession.Player.diamond = DataManager.Instance.playerData.diamond = 8;
        DataManager.Instance.luckyWheelData.dontShowAgainToday = true;
        int pets = DataManager.Instance.petData.listPetDetail.Count;
        Menu.Build(1);
        GameSession.Step(1f);
        List<EggController> eggs = Menu.home.eggs;
        // A new silver egg shows a one-hour hatch time.
        Assert.Equal("1h", eggs[0].txtDuration.text);

        eggs[0].OnClick();
        EggDetailController detail = Menu.home.eggDetail;
        Assert.True(detail.newEggContainer.activeSelf);
        Assert.Equal("Silver Egg", detail.txtName.text);
        // Starting the hatch closes the detail, and the slot then counts down from under an hour.
        detail.OnButtonHatchClick();
        Assert.True(GameSession.Run(() => !detail.gameObject.activeSelf), "the egg did not start hatching");
        Assert.Equal(Egg.Hatching, (int)eggs[0].data.status);
        Assert.Equal(Egg.Hatching, GameSession.Player.eggs[0].status);
        Assert.True(eggs[0].txtCountdown.gameObject.activeSelf);
        // The countdown has already begun, so it reads 00:59 and some seconds.
        Assert.StartsWith("00:59:", eggs[0].txtCountdown.text);

        eggs[1].OnClick();
        // Only one egg hatches at a time, so the second egg's detail offers only opening now. The
        // price is 6 diamonds.
        Assert.True(detail.anotherEggIsBeingHatchedContainer.activeSelf);
        Assert.Equal("6", detail.txtOpenNowDiamond.text);
        detail.OnButtonOpenNowClick();
        PanelEggOpener opener = Menu.menu.eggOpener;
        // The opener shows right away, before the server has confirmed the opening.
        Assert.True(opener.isShowing());
        Assert.True(GameSession.Run(() => GameSession.Player.eggs[1].status == Egg.Empty && (int)eggs[1].data.status == Egg.Empty));
        PlayOpening(opener);
        CloseReward();
        Assert.True(GameSession.Run(() => DataManager.Instance.petData.listPetDetail.Count == pets + 1));
        // Opening now took 6 of the 8 diamonds, leaving 2.
        Assert.Equal(2, DataManager.Instance.playerData.diamond);
        Assert.Equal(2, GameSession.Player.diamond);
        Assert.True(GameSession.Run(() => Menu.menu.txtDiamond.text == "2"), "the diamonds shown did not change");
        // The opened slot's content is hidden, so the slot reads as empty.
        Assert.False(eggs[1].content.activeSelf);

        eggs[2].OnClick();
        // 2 diamonds are below the 6 needed, so a message comes up instead of the opener.
        detail.OnButtonOpenNowClick();
        PopupMessageController tooFew = Popup();
        Assert.Equal("Not enough diamonds.", tooFew.txtMessage.text);
        // Cancel leaves the third egg new on the server and the diamonds untouched.
        GameSession.Tap(tooFew.btnCancel);
        Assert.Equal(Egg.NewEgg, GameSession.Player.eggs[2].status);
        Assert.Equal(2, GameSession.Player.diamond);
        detail.OnButtonBackClicked();

        // An hour goes by (on the player's clock and the server's).
        GameSession.Player.eggs[0].end = DateTime.UtcNow;
        // The server's time is in UTC and the client's in local time, so each one's end is set to
        // its own now for the hour to be up on both sides.
        eggs[0].data.endTime = DateTime.Now;
        // Its detail, opened while it still reads hatching, waits for it to hatch.
        eggs[0].OnClick();
        // The detail opens while the slot still reads hatching, then switches to hatched within 3
        // seconds without being reopened.
        Assert.True(detail.hatchingInProgressContainer.activeSelf);
        Assert.True(GameSession.Run(() => detail.hatchedContainer.activeSelf, 3f), "the detail did not show the egg hatched");
        detail.OnButtonBackClicked();
        Assert.True(GameSession.Run(() => !detail.gameObject.activeSelf));
        // After the detail closes, the slot itself shows the hatched state and its open button.
        Assert.True(GameSession.Run(() => (int)eggs[0].data.status == Egg.Hatched && eggs[0].btnOpen.gameObject.activeSelf), "the egg did not hatch");
        // Tapping a hatched egg opens it with no popup and no diamonds spent.
        eggs[0].OnClick();
        Assert.True(GameSession.Run(() => (int)eggs[0].data.status == Egg.Empty), "the egg did not open");
        Assert.Equal(Egg.Empty, GameSession.Player.eggs[0].status);
        PlayOpening(opener);
        CloseReward();
        Assert.True(GameSession.Run(() => DataManager.Instance.petData.listPetDetail.Count == pets + 2));
        Assert.Equal(pets + 2, GameSession.Player.pets.Count);
        // Diamonds stay at 2, because opening a hatched egg costs nothing.
        Assert.Equal(2, GameSession.Player.diamond);
        Assert.True(GameSession.Run(() => !eggs[0].content.activeSelf), "the opened egg still shows");
    }

    // The treasure hunt tab with 60 diamonds: the locked third land is unlocked for 50, a hunt starts (once a Quadevia is
    // chosen) and is finished now for 6, the next hunt is too dear to finish now, and an hour later it is claimed.
    [Fact]
    public void TreasureHunt_UnlockStartFinishNowAndClaim()
    {
        GameSession.SignInWithAccount("Hunter");
        // Gives 60 diamonds on both sides: enough for the unlock at 50 and one finish-now at 6,
        // but not a second finish-now.
        GameSession.Player.diamond = DataManager.Instance.playerData.diamond = 60;
        // Build(2) opens on the treasure hunt tab.
        Menu.Build(2);
        GameSession.Step(1f);
        TreasureHuntPanelController hunt = Menu.hunt;
        Assert.Equal(3, hunt.rows.Count);
        Assert.Equal("Fire Land", hunt.rows[0].txtName.text);
        Assert.True(hunt.rows[0].btnStart.gameObject.activeSelf);
        // The third land starts locked, so it offers an unlock button instead of a start button.
        Assert.True(hunt.rows[2].btnUnlockThisLand.gameObject.activeSelf);
        Assert.Equal("50", hunt.rows[2].txtUnlockPrice.text);

        hunt.rows[2].OnUnlockClicked();
        GameSession.Tap(Popup().btnOk);
        Assert.True(GameSession.Run(() => hunt.rows[2].btnStart.gameObject.activeSelf), "the land was not unlocked");
        Assert.True(GameSession.Player.lands[2].isUnlocked);
        // The unlock took 50 of the 60 diamonds, leaving 10.
        Assert.Equal(10, GameSession.Player.diamond);
        Assert.Equal("10", Menu.menu.txtDiamond.text);

        // The first visit to a land tells how the treasure hunt goes; once the player has tapped through it, the red
        // notice is gone.
        Assert.Equal(1, hunt.NumberOfRedNotice());
        // Keeps the first land's data, so a new land with a different id can be seen after the
        // hunt ends.
        TreasureLandData first = hunt.rows[0].data;
        hunt.rows[0].OnStartClicked();
        TreasureHuntDetailController detail = hunt.treasureHuntDetail;
        Assert.True(detail.gameObject.activeSelf);
        // The shared helper taps through the dialogue until the tutorial flag is set, and returns
        // the lines that were shown.
        List<string> lines = StartAndHomeTests.PlayTutorial(null, () => DataManager.Instance.didShowTreasureHuntTutorial);
        Assert.Equal(3, lines.Count);
        // Each line is the speaker's name followed by the localized term for that line.
        Assert.Equal("Professor: " + Term("Dialogue/TreasureHuntTut_1"), lines[0]);
        Assert.Equal(0, hunt.NumberOfRedNotice());
        // Starting before any Quadevia is chosen gets a message, and the land does not start.
        detail.OnStartClicked();
        Assert.Equal("Please select a Quadevia.", Popup().txtMessage.text);
        GameSession.Tap(Popup().btnOk);
        detail.idleQuadeviaCells[0].OnClick();
        // Choosing the Quadevia shows a one-hour hunt.
        Assert.Equal("01:00:00", detail.txtTimeMining.text);
        detail.OnStartClicked();
        Assert.True(GameSession.Run(() => hunt.rows[0].btnClaimNow.gameObject.activeSelf), "the hunt did not start");
        // On the server a hunting land has status 1 and records the chosen mount.
        Assert.Equal(1, GameSession.Player.lands[0].status);
        Assert.Equal((int)IMountInfo.MountType.Quadevia_00, GameSession.Player.lands[0].mountType);

        hunt.rows[0].OnClaimNowClicked();
        // Finishing now asks for 6 diamonds before anything is spent.
        Assert.Equal("Finish now for 6 diamonds?", Popup().txtMessage.text);
        GameSession.Tap(Popup().btnOk);
        CloseReward();
        // The hunt's gold takes the player from 1000 to 1200. On failure, the message gives the
        // shown, client and server gold so the three can be compared.
        Assert.True(GameSession.Run(() => Menu.menu.txtGold.text == "1200"), "the hunt's gold did not arrive: " + Menu.menu.txtGold.text + " " + DataManager.Instance.playerData.gold + " " + GameSession.Player.gold);
        // 10 diamonds less the 6 for finishing now leaves 4.
        Assert.Equal(4, DataManager.Instance.playerData.diamond);
        Assert.Equal(4, GameSession.Player.diamond);
        Assert.Equal(1200, GameSession.Player.gold);
        // The finished land is replaced by a new one with its own id, which can be started again.
        Assert.NotEqual(first.id, hunt.rows[0].data.id);
        Assert.True(hunt.rows[0].btnStart.gameObject.activeSelf);

        hunt.rows[1].OnStartClicked();
        detail.idleQuadeviaCells[0].OnClick();
        detail.OnStartClicked();
        Assert.True(GameSession.Run(() => hunt.rows[1].btnClaimNow.gameObject.activeSelf), "the second hunt did not start");
        hunt.rows[1].OnClaimNowClicked();
        // 4 diamonds are below the 6 needed, so finishing the second hunt now is refused.
        Assert.Equal("Not enough diamonds.", Popup().txtMessage.text);
        GameSession.Tap(Popup().btnCancel);
        Assert.Equal(1, GameSession.Player.lands[1].status);

        // An hour goes by (on the player's clock and the server's).
        GameSession.Player.lands[1].end = DateTime.UtcNow;
        // The same clock change as for the eggs: the client's end time is moved to local now, the
        // server's to UTC now.
        hunt.rows[1].data.endTime = DateTime.Now;
        // The row switches from claim-now to claim by itself once the time is up, so it is polled
        // without reopening.
        Assert.True(GameSession.Run(() => hunt.rows[1].btnClaim.gameObject.activeSelf), "the hunt did not end");
        hunt.rows[1].OnClaimClicked();
        CloseReward();
        // The second hunt adds another 200 gold, taking the player from 1200 to 1400 and costing
        // no diamonds.
        Assert.True(GameSession.Run(() => Menu.menu.txtGold.text == "1400"), "the claimed gold did not arrive");
        Assert.Equal(1400, GameSession.Player.gold);
        Assert.Equal(4, GameSession.Player.diamond);
        // Claiming puts the land back to status 0, which is idle.
        Assert.Equal(0, GameSession.Player.lands[1].status);
    }

    // The first mission (hatch an egg): hatching shows its progress bar filling, the missions panel offers the reward, a
    // double tap on Collect claims it once (the server refuses the second), and the next mission follows.
    [Fact]
    public void Missions_ProgressShowsAndTheRewardIsClaimedOnce()
    {
        GameSession.SignInWithAccount("Quester");
        // With the tutorial's missions claimed and a fresh sign-in, the client starts at ordered
        // mission 1.
        SignInWithMissionsClaimed("11", "12", "13");
        GameSession.Player.eggs[0].status = Egg.NewEgg;
        GameSession.Player.eggs[0].egg = (int)ItemInfo.ItemID.silverEgg;
        DataManager.Instance.inventoryData.eggStoreData.AddEgg(ItemInfo.ItemID.silverEgg);
        DataManager.Instance.luckyWheelData.dontShowAgainToday = true;
        Menu.Build(1);
        GameSession.Step(1f);
        Assert.Equal(1, DataManager.Instance.missionData.currentMission.missionId);

        Menu.home.eggs[0].OnClick();
        Menu.home.eggDetail.OnButtonHatchClick();
        OrderedMissionProgressManager progress = Menu.missionProgress;
        // Hatching completes mission 1, and the progress bar shows 1/1.
        Assert.True(GameSession.Run(() => progress.gameObject.activeSelf && progress.txtProgress.text == "1/1"), "the mission's progress did not show");
        Assert.Equal("Hatch an egg", progress.txtName.text);
        Assert.Equal(1f, progress.sliderProgress.value);

        Menu.home.OnButtonMissionsClicked();
        OrderedMissionDetailController missions = Menu.home.missionDetailController;
        Assert.Equal("Hatch an egg", missions.txtName.text);
        Assert.Equal("Hatch 1 egg.", missions.txtDescription.text);
        Assert.Equal("1/1", missions.txtProgress.text);
        Assert.True(missions.btnCollect.gameObject.activeSelf);
        Assert.False(missions.btnGo.gameObject.activeSelf);
        Assert.Equal(2, missions.rewardCells.Count);

        // The second call comes before the first claim has been answered, so only the server can
        // stop it.
        missions.OnButtonCollectClick();
        missions.OnButtonCollectClick();
        // The answer to the second claim (the home screen's rating reminder may come up beside it).
        Assert.True(GameSession.Run(() => PopupManager.Instance.GetComponentsInChildren<PopupMessageController>().Any(p => p.txtMessage.text == "This cannot be done now.")), "the second claim was not refused");
        // The claim paid once: gold goes from 1000 to 1100 and diamonds from 50 to 55.
        Assert.Equal(1100, DataManager.Instance.playerData.gold);
        Assert.Equal(55, DataManager.Instance.playerData.diamond);
        Assert.Equal("1100", Menu.menu.txtGold.text);
        // The server appends mission 1 after the three tutorial missions, and only once.
        Assert.Equal(new[] { "11", "12", "13", "1" }, GameSession.Player.claimedMissions);
        Assert.Equal(1100, GameSession.Player.gold);
        Assert.Equal(55, GameSession.Player.diamond);
        Assert.Equal(2, DataManager.Instance.missionData.currentMission.missionId);
        // The panel's scale returning to 1 marks the end of its change-over to the next mission.
        Assert.True(GameSession.Run(() => missions.txtName.text == "Open an egg" && missions.panelContents.localScale.x == 1f), "the next mission did not show");
        Assert.Equal("0/1", missions.txtProgress.text);
        Assert.True(missions.btnGo.gameObject.activeSelf);

        // Signing in again reloads from the server, so these checks show the claim was kept there.
        GameSession.SignIn();
        Assert.Equal(1100, DataManager.Instance.playerData.gold);
        Assert.Equal(55, DataManager.Instance.playerData.diamond);
        Assert.Equal(2, DataManager.Instance.missionData.currentMission.missionId);
    }

    // A player who finished the ordered missions yesterday gets the daily missions with the new day: a row not yet done
    // only says so, hatching an egg completes its row, and claiming it pays and leaves the other row.
    [Fact]
    public void Missions_DailyMissionsProgressAndClaim()
    {
        GameSession.SignInWithAccount("Daily");
        // Once missions 1 and 2 are also claimed, no ordered mission is current, as the next check
        // confirms.
        SignInWithMissionsClaimed("11", "12", "13", "1", "2");
        GameSession.Player.eggs[0].status = Egg.NewEgg;
        GameSession.Player.eggs[0].egg = (int)ItemInfo.ItemID.silverEgg;
        DataManager.Instance.inventoryData.eggStoreData.AddEgg(ItemInfo.ItemID.silverEgg);
        DataManager.Instance.luckyWheelData.dontShowAgainToday = true;
        MissionData missionData = DataManager.Instance.missionData;
        Assert.Null(missionData.currentMission);
        // The finish date is moved to the day before the last login, so the reset check sees a new
        // day and gives out the daily missions.
        missionData.finishedMainMissionDate = DataManager.Instance.lastLogedInDate.AddDays(-1);
        missionData.CheckForResetDailyMission();
        Menu.Build(1);
        GameSession.Step(1f);
        // The two daily missions are 101 and 102, in that order, so index 0 further down is the
        // hatch mission.
        Assert.Equal(new[] { 101, 102 }, missionData.dailyMissions.Select(m => m.missionId));

        Menu.home.OnButtonMissionsClicked();
        OrderedMissionDetailController missions = Menu.home.missionDetailController;
        Assert.True(missions.dailyMissionContainer.activeSelf);
        Assert.False(missions.mainMissionContainer.activeSelf);
        List<DailyMissionListRowController> rows = missions.dailyMissionList.listItem;
        Assert.Equal(2, rows.Count);
        DailyMissionListRowController hatchRow = rows.Single(r => r.missionDetail.missionId == 101);
        Assert.Equal("Hatch an egg", hatchRow.textName.text);
        Assert.Equal("0/1", hatchRow.txtProgress.text);
        Assert.True(hatchRow.buttonGo.gameObject.activeSelf);
        Assert.False(hatchRow.buttonClaim.gameObject.activeSelf);
        // Clicking a row that is not completed only shows a toast; nothing is claimed.
        hatchRow.OnClickItem();
        Assert.Equal("Mission not completed", Toast().txtMessage.text);
        missions.OnButtonOKClick();
        Assert.True(GameSession.Run(() => !missions.gameObject.activeSelf));

        Menu.home.eggs[0].OnClick();
        Menu.home.eggDetail.OnButtonHatchClick();
        // Hatching with the missions panel closed still counts toward the daily mission.
        Assert.True(GameSession.Run(() => missionData.dailyMissions[0].IsCompleted()), "hatching did not count");
        // The same progress bar used for ordered missions shows the daily progress.
        Assert.True(GameSession.Run(() => Menu.missionProgress.txtProgress.text == "1/1"), "the mission's progress did not show");

        Menu.home.OnButtonMissionsClicked();
        // The row is looked up again after the panel reopens, in case the list was rebuilt.
        hatchRow = rows.Single(r => r.missionDetail.missionId == 101);
        Assert.Equal("1/1", hatchRow.txtProgress.text);
        Assert.True(hatchRow.buttonClaim.gameObject.activeSelf);
        hatchRow.OnClickButtonClaim();
        Assert.True(GameSession.Run(() => missionData.dailyMissions.Count == 1), "the daily mission was not claimed");
        // The daily mission pays 50 gold, taking the player from 1000 to 1050.
        Assert.Equal(1050, DataManager.Instance.playerData.gold);
        Assert.Equal("1050", Menu.menu.txtGold.text);
        Assert.Contains("101", GameSession.Player.claimedMissions);
        Assert.Equal(1050, GameSession.Player.gold);
        // The claimed row leaves the list, and only mission 102 remains.
        Assert.True(GameSession.Run(() => rows.Count == 1 && rows[0].missionDetail.missionId == 102), "the claimed row still shows");
        Assert.Equal("Open an egg", rows[0].textName.text);

        // A fresh sign-in keeps the 1050 gold, so the server recorded the claim.
        GameSession.SignIn();
        Assert.Equal(1050, DataManager.Instance.playerData.gold);
    }

    // The egg slots' rules: four slots at most, one egg hatching at a time, an egg is hatched once its time is up, and a
    // slot whose egg was opened takes the next egg (before any later slot).
    [Fact]
    public void Eggs_SlotRules()
    {
        GameSession.SignInWithAccount("Keeper");
        EggStoreData store = DataManager.Instance.inventoryData.eggStoreData;
        // Five eggs are added to four slots, and the fifth is not kept.
        for (int i = 0; i < 5; i++) store.AddEgg(ItemInfo.ItemID.silverEgg);
        Assert.Equal(4, store.numberOfEgg);
        Assert.False(store.canAddEgg);
        Assert.All(store.slots, s => Assert.Equal(Egg.NewEgg, (int)s.status));

        Assert.True(store.canHatchEgg);
        // Index 1 is slot2, the second slot.
        store.HatchEgg(1);
        Assert.Equal(Egg.Hatching, (int)store.slot2.status);
        // While one egg is hatching, no other egg can start.
        Assert.False(store.canHatchEgg);
        // Recalculating with time still left leaves the egg hatching.
        store.ReCalculateHatchTime();
        Assert.Equal(Egg.Hatching, (int)store.slot2.status);
        // A negative time left means the hatch time is up, so the next recalculation marks the egg
        // as hatched.
        store.slot2.timeLeft = -1;
        store.ReCalculateHatchTime();
        Assert.Equal(Egg.Hatched, (int)store.slot2.status);
        Assert.Equal(1, store.numberOfHatchedEgg);
        // A hatched egg no longer blocks starting another hatch.
        Assert.True(store.canHatchEgg);

        // Emptying slot2 stands for the egg being opened, which frees one slot.
        store.slot2.status = EggStatus.Empty;
        Assert.True(store.canAddEgg);
        store.AddEgg(ItemInfo.ItemID.silverEgg);
        // The new egg goes into slot2, the only empty slot at this point.
        Assert.Equal(Egg.NewEgg, (int)store.slot2.status);
        Assert.Equal(4, store.numberOfEgg);
    }

    // Only a mission's own kind of deed counts for it, its progress stops at the target, and each step shows once.
    [Fact]
    public void Missions_ProgressCountsOnlyItsKindUpToTheTarget()
    {
        GameSession.SignInWithAccount("Counter");
        SignInWithMissionsClaimed("11", "12", "13");
        DataManager.Instance.luckyWheelData.dontShowAgainToday = true;
        Menu.Build(1);
        GameSession.Step(1f);
        MissionData missionData = DataManager.Instance.missionData;
        // OpenEgg does not count for mission 1, which needs HatchEgg, so its value stays 0 and no
        // bar shows.
        missionData.AddValueToOrderedMission(MissionInfomation.MissionValueType.OpenEgg, 1);
        Assert.Equal(0, missionData.currentMission.currentValue);
        Assert.False(Menu.missionProgress.gameObject.activeSelf);

        // Adding 3 to a target of 1 stops at 1.
        missionData.AddValueToOrderedMission(MissionInfomation.MissionValueType.HatchEgg, 3);
        Assert.Equal(1, missionData.currentMission.currentValue);
        Assert.True(missionData.currentMission.IsCompleted());
        Assert.True(Menu.missionProgress.gameObject.activeSelf);
        Assert.True(GameSession.Run(() => Menu.missionProgress.txtProgress.text == "1/1"));
        // The bar hides by itself, given up to 10 seconds.
        Assert.True(GameSession.Run(() => !Menu.missionProgress.gameObject.activeSelf, 10f), "the progress bar did not go");

        // More hatches on a finished mission change nothing and queue no progress to show.
        missionData.AddValueToOrderedMission(MissionInfomation.MissionValueType.HatchEgg, 1);
        Assert.Equal(1, missionData.currentMission.currentValue);
        Assert.Empty(missionData.missionProgresses);
        Assert.False(Menu.missionProgress.gameObject.activeSelf);
    }

    // A Quadevia hunts on one land at a time: while it hunts, another land offers no Quadevia to send.
    [Fact]
    public void TreasureHunt_AQuadeviaHuntsOneLandAtATime()
    {
        GameSession.SignInWithAccount("Tracker");
        Menu.Build(2);
        GameSession.Step(1f);
        TreasureHuntPanelController hunt = Menu.hunt;
        hunt.rows[0].OnStartClicked();
        TreasureHuntDetailController detail = hunt.treasureHuntDetail;
        // The chosen Quadevia is sent to the first land.
        detail.idleQuadeviaCells[0].OnClick();
        detail.OnStartClicked();
        Assert.True(GameSession.Run(() => hunt.rows[0].btnClaimNow.gameObject.activeSelf), "the hunt did not start");
        Assert.True(GameSession.Run(() => !detail.gameObject.activeSelf));

        hunt.rows[1].OnStartClicked();
        // Every idle cell is empty on the second land, because the Quadevia is already hunting.
        Assert.All(detail.idleQuadeviaCells, c => Assert.Null(c.data));
        detail.OnStartClicked();
        Assert.Equal("Please select a Quadevia.", Popup().txtMessage.text);
        GameSession.Tap(Popup().btnOk);
        // The refused start leaves the second land idle on the server.
        Assert.Equal(0, GameSession.Player.lands[1].status);
    }

    // A store receipt pays once: the same transaction sent again is refused.
    [Fact]
    public void Shop_AReceiptPaysOnce()
    {
        GameSession.SignInWithAccount("Replayer");
        Menu.Build(0);
        GameSession.Step(1f);
        Menu.menu.OnButtonBuyDiamondClicked();
        // Waits until the first diamond pack shows its cost of 60, which means the products have
        // loaded.
        Assert.True(GameSession.Run(() => Menu.cashShop.buyDiamondPanel.diamondCosts[0].text == "60"), "the cash shop did not load");

        // The purchase is sent without a confirm popup, and 60 diamonds take the player from 50 to
        // 110.
        Menu.cashShop.BuyProductIdTest("co.drasato.quadevia.pack1");
        Assert.True(GameSession.Run(() => DataManager.Instance.playerData.diamond == 110));
        // The same transaction is sent a second time.
        Menu.cashShop.BuyProductIdTest("co.drasato.quadevia.pack1");
        Assert.True(GameSession.Run(() => Popup() != null), "the replayed receipt was not answered");
        Assert.Equal("This cannot be done now.", Popup().txtMessage.text);
        GameSession.Tap(Popup().btnOk);
        // The refusal leaves 110 diamonds on both sides, so the replayed receipt paid nothing.
        Assert.Equal(110, GameSession.Player.diamond);
        Assert.Equal(110, DataManager.Instance.playerData.diamond);
    }

    // The egg slots' states (EggStatus), as both the game and the server stand-in number them.
    static class Egg
    {
        /// <summary>
        /// Plain ints, so the server's int status can be compared with EggStatus values cast to
        /// int.
        /// </summary>
        public const int Empty = 0, NewEgg = 1, Hatching = 2, Hatched = 3;
    }

    // The egg opener's animation: its events end the start animation, then (after "Open") the whole opening.
    static void PlayOpening(PanelEggOpener opener)
    {
        // SendMessage calls the opener's animation-event method by name. The short step lets what
        // it starts run before the closing event is sent.
        EngineLoop.SendMessage(opener, "OnFinishStartAnim");
        GameSession.Step(0.1f);
        EngineLoop.SendMessage(opener, "OnFinish");
    }

    // The server keeps these missions claimed (the tutorial's are the first three); the player signs in again.
    static void SignInWithMissionsClaimed(params string[] ids)
    {
        // UnionWith adds the ids without duplicates. The sign-in that follows loads the client
        // from the server's new state.
        GameSession.Player.claimedMissions.UnionWith(ids);
        GameSession.SignIn();
    }

    // Waits for the reward panel, lets its show animation end and taps OK.
    static void CloseReward()
    {
        // Waits until a reward panel exists before anything is tapped.
        Assert.True(GameSession.Run(() => Reward() != null), "no reward showed");
        // One second lets the panel's show animation end before its button is tapped.
        GameSession.Step(1f);
        // Taps the first Button under the newest reward panel, which is its OK.
        GameSession.Tap(Reward().GetComponentInChildren<Button>());
        Assert.True(GameSession.Run(() => Reward() == null), "the reward did not close");
    }

    static RewardDetailPanelController Reward()
    {
        // Gives the last reward panel in hierarchy order under the popup manager, or null when
        // none is open.
        return PopupManager.Instance.GetComponentsInChildren<RewardDetailPanelController>().LastOrDefault();
    }

    static Button AcceptButton(UIMailboxItemController item)
    {
        // Finds the mail item's accept button by the child name "BtnAccept".
        return item.transform.Find("BtnAccept").GetComponent<Button>();
    }

    static UIMailboxItemController[] MailItems()
    {
        UIMailBoxController box = Menu.mailBox.controller;
        // Gives an empty array while the mailbox controller is not loaded yet. Items that are
        // destroyed or inactive are left out, so only the mails on screen are counted.
        return box == null ? new UIMailboxItemController[0] : box.listController.listItemController.Where(i => i != null && i.gameObject.activeInHierarchy).ToArray();
    }

    static PopupToastController Toast()
    {
        // Gives the last toast under the popup manager, or null when none is showing.
        return PopupManager.Instance.GetComponentsInChildren<PopupToastController>().LastOrDefault();
    }

    // The message box on top (the last one the game opened that is still showing).
    static PopupMessageController Popup()
    {
        return PopupManager.Instance.GetComponentsInChildren<PopupMessageController>().LastOrDefault();
    }

    // The MainMenu scene's part (the host's): the menu with its shop, home and treasure hunt tabs, the cash shop, the
    // mission progress bar, the mailbox, the dialogues and the notice badges' pool. Fields that the scene sets and a test
    // does not name get plain objects, as an editor-made scene holds them: a child with the field's component, an
    // inactive template for a prefab, an empty list.
    static class Menu
    {
        /// <summary>
        /// These fields are set by each Build and replace those of the previous test, so they are
        /// read only after Build.
        /// </summary>
        public static MainMenuScreenController menu;
        public static ShopPanelController shop;
        public static HomePanelController home;
        public static TreasureHuntPanelController hunt;
        public static CashShopManager cashShop;
        public static UIMailBoxManager mailBox;
        public static OrderedMissionProgressManager missionProgress;

        public static void Build(int firstTab)
        {
            // Builds the notice badge pool, named "NoticeBadge", apart from the menu. It is
            // switched on with the rest at the end.
            GameObject pool = new GameObject("NoticeBadgePool");
            pool.AddComponent<SpawnPool>().poolName = "NoticeBadge";

            GameObject root = new GameObject("MainMenu", typeof(RectTransform));
            // The root stays inactive while its fields are wired, so its components do not wake
            // before their fields are set.
            root.SetActive(false);
            root.AddComponent<Canvas>();
            menu = root.AddComponent<MainMenuScreenController>();
            VipUiInfo vipUi = ScriptableObject.CreateInstance<VipUiInfo>();
            // Gives one sprite slot for each VIP level in the game's data.
            vipUi.vipLevelSprites = new Sprite[GameInformation.instance.vipInfo.levels.Count];
            menu.vipUiInfo = vipUi;

            TabbarPanelController tabBar = GameSession.Child<TabbarPanelController>(root, "TabBar");
            shop = GameSession.Child<ShopPanelController>(tabBar.gameObject, "Shop");
            home = GameSession.Child<HomePanelController>(tabBar.gameObject, "Home");
            hunt = GameSession.Child<TreasureHuntPanelController>(tabBar.gameObject, "TreasureHunt");
            // The order of these items is what a tab index refers to: 0 is the shop, 1 home, 2 the
            // treasure hunt.
            tabBar.tabItems = new PanelController[] { shop, home, hunt };
            tabBar.tabButtons = new[] { "BtnShop", "BtnHome", "BtnTreasureHunt" }.Select(n => (RectTransform)GameSession.Child<Button>(tabBar.gameObject, n).transform).ToArray();
            // Tab badges are placed on the tab buttons themselves.
            tabBar.badgeContainers = tabBar.tabButtons;
            // firstTab is the tab shown when the menu starts.
            tabBar.defaultTabIndex = firstTab;
            menu.tabBarPanelController = tabBar;

            // Builds four egg slots, Egg0 to Egg3, which tests reach by index through home.eggs.
            home.eggs = Enumerable.Range(0, 4).Select(i => Fill(GameSession.Child<EggController>(home.gameObject, "Egg" + i))).ToList();
            Fill(home);
            MainMenuScene.ShopTabs(shop);
            Fill(hunt);
            // The tutorial dialogue is loaded from Resources, so the treasure hunt detail can play
            // it on the first visit.
            hunt.treasureHuntDetail.treasureHuntTut = Resources.Load<DataDialogueList>("Data/Dialogues/TreasureHuntTut");
            // Gives one background for each TreasureLandType value.
            hunt.backgrounds = Enum.GetValues(typeof(TreasureLandType)).Cast<TreasureLandType>().Select(t => new BackGroundTreasureLand { type = t }).ToList();
            Fill(menu);
            // The badge prefabs get a NoticeBadgeController, so badges spawned from them have one.
            Fill(menu.noticeBadgeManager.prefabNormal.gameObject.AddComponent<NoticeBadgeController>());
            Fill(menu.noticeBadgeManager.prefabSmall.gameObject.AddComponent<NoticeBadgeController>());

            // Each test is a new start of the app: the store connection that an earlier test's cash shop made is gone.
            foreach (string name in new[] { "m_StoreController", "m_StoreExtensionProvider" })
            {
                // Sets the cash shop's private static store fields to null, so the next cash shop
                // connects to the store again. GetField gives null if a name does not match, and
                // SetValue then throws.
                typeof(CashShopManager).GetField(name, BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
            }
            GameObject cash = new GameObject("CashShop", typeof(RectTransform));
            // The cash shop is also wired while inactive and switched on afterwards.
            cash.SetActive(false);
            cashShop = cash.AddComponent<CashShopManager>();
            cashShop.buyCoinPanel = GameSession.Child<BuyCoinController>(cash, "BuyCoin");
            cashShop.buyDiamondPanel = GameSession.Child<BuyDiamondController>(cash, "BuyDiamond");
            cashShop.buyWingPanel = GameSession.Child<BuyWingController>(cash, "BuyWing");
            // Builds 3 gold packs and 3 wing packs, each with an amount text and a diamond-cost
            // text named name0, name1 and so on.
            cashShop.buyCoinPanel.txtCoin = Texts(cash, "Coin", 3);
            cashShop.buyCoinPanel.txtDiamondCosts = Texts(cash, "CoinCost", 3);
            cashShop.buyWingPanel.txtWings = Texts(cash, "Wing", 3);
            cashShop.buyWingPanel.txtDiamondCosts = Texts(cash, "WingCost", 3);
            // Builds 6 diamond packs, each with a price, VIP point and diamond text.
            cashShop.buyDiamondPanel.prices = Texts(cash, "Price", 6);
            cashShop.buyDiamondPanel.vipPoints = Texts(cash, "VipPoint", 6);
            cashShop.buyDiamondPanel.diamondCosts = Texts(cash, "DiamondCost", 6);
            // The three tab toggles share one group, so turning one on turns the others off.
            ToggleGroup group = cash.AddComponent<ToggleGroup>();
            cashShop.buyCoinToggle = Tab(cash, "ToggleCoin", group, cashShop.OnBuyCoinToggleValueChanged);
            cashShop.buyDiamondToggle = Tab(cash, "ToggleDiamond", group, cashShop.OnBuyDiamondToggleValueChanged);
            cashShop.buyWingToggle = Tab(cash, "ToggleWing", group, cashShop.OnBuyWingToggleValueChanged);
            // Each panel points back to the cash shop it buys through.
            cashShop.buyCoinPanel.cashShop = cashShop;
            cashShop.buyDiamondPanel.cashShop = cashShop;
            cashShop.buyWingPanel.cashShop = cashShop;
            Fill(cashShop);
            SpecialPackController specialPacks = cashShop.specialPackController;
            specialPacks.cashShop = cashShop;
            specialPacks.specialPackUIInfo = Resources.Load<SpecialPackUIInfo>("Data/SpecialPackUIInfo");
            // The special pack scroller gets a ScrollRect whose content is the pack container, so
            // its pages lie inside it.
            specialPacks.horizontalScrollSnap.gameObject.AddComponent<ScrollRect>().content = (RectTransform)specialPacks.specialPackContainer;

            GameObject progress = new GameObject("MissionProgress", typeof(RectTransform));
            progress.SetActive(false);
            // The mission progress bar gets its own inactive object, switched on at the end.
            missionProgress = Fill(progress.AddComponent<OrderedMissionProgressManager>());

            GameObject mail = new GameObject("MailBox", typeof(RectTransform));
            mail.SetActive(false);
            mailBox = mail.AddComponent<UIMailBoxManager>();
            // The mailbox's controller comes from this prefab path later on, which is why
            // MailItems allows a null controller.
            mailBox.pathController = new DelayedAsset { assetPath = "Prefabs/UI/MailBox/UIMailBox", assetType = "UIMailBoxController" };

            GameObject dialogues = new GameObject("DialogueCanvas", typeof(RectTransform), typeof(Canvas));
            dialogues.SetActive(false);
            DialogueManager dialogueManager = dialogues.AddComponent<DialogueManager>();
            // The left and right dialogue panels come from DialoguePanel. The Overlay image is a
            // plain child.
            dialogueManager.prefabDialogue = DialoguePanel("DialogueLeft");
            dialogueManager.prefabDialogueRight = DialoguePanel("DialogueRight");
            dialogueManager.image = GameSession.Child<Image>(dialogues, "Overlay");

            // The parts are switched on in this order, with the menu root last, so the pool, cash
            // shop, progress bar, mailbox and dialogues are awake before the menu's components
            // run.
            pool.SetActive(true);
            cash.SetActive(true);
            progress.SetActive(true);
            mail.SetActive(true);
            dialogues.SetActive(true);
            root.SetActive(true);
        }

        static Text[] Texts(GameObject parent, string name, int count)
        {
            // Makes count Text children named name0 to name(count-1); for example "Coin", 3 gives
            // Coin0, Coin1 and Coin2.
            return Enumerable.Range(0, count).Select(i => GameSession.Child<Text>(parent, name + i)).ToArray();
        }
    }
}
