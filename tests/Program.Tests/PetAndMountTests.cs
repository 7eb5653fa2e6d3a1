/*
 * Drives the main menu's pet list, pet detail, pettodex, Quadevia detail and equipment screens end
 * to end through GameSession, and also starts the tutorial's game and an endless stage to watch
 * Quadevias and pets fly. Most tests first give a fresh account its pets, gold, soul stones or
 * equipment in SignInHolding and sign it in again, so the client loads exactly that state; others
 * start as new guests. They then build the scene, tap controls, step game time and compare the
 * server's player record (GameSession.Player) with the client's copy (DataManager) and the texts
 * on screen. The helpers that open screens or find a cell by id are used in a set order: open the
 * list, then the detail, then its sub-panels. FailureOf wraps whole sequences so a failing check
 * is reported together with the first exception the game logged.
 */
using GameServerStandIn;
using System;
using System.Collections.Generic;
using System.Linq;
using PathologicalGames;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static MainMenuScene;

/// <summary>
/// Term, Popups and ClosePopups are not declared in this class; they come in through the static
/// import of MainMenuScene. Several tests read popup texts after a step and close them before the
/// next action, so a popup left open does not block or confuse the taps that follow.
/// </summary>
public class PetAndMountTests
{
    /// <summary>
    /// Gives the player a pet on the server side; it must run inside SignInHolding's callback so
    /// the following sign-in loads it. Level and evolution default to 1, which is the state the
    /// sacrifice tests use for fodder pets.
    /// </summary>
    static PetState Pet(Player player, int petType, int level = 1, int levelEvolution = 1)
    {
        // Each pet gets a fresh token as its id, and every helper that taps a cell finds it by
        // that id, so two pets of the same type stay distinguishable.
        PetState pet = new PetState { id = Players.NewToken(), petType = petType, level = level, levelEvolution = levelEvolution };
        player.pets.Add(pet);
        // The type is also recorded as seen; the pettodex test relies on this to show exactly the
        // types given here as met.
        player.petTypesSeen.Add(petType);
        return pet;
    }

    // An account that already holds what give puts on the server: it signs in again, as a player coming back would.
    static void SignInHolding(Action<Player> give)
    {
        // The account name is "Pet" plus the first eight hex digits of a new Guid, so each test
        // starts on its own fresh account; a first sign-in that does not land on MainMenu stops
        // the test here.
        Assert.Equal("MainMenu", GameSession.SignInWithAccount("Pet" + Guid.NewGuid().ToString("N").Substring(0, 8)));
        // give changes the server's player record directly, after the account exists but before
        // the client has loaded anything.
        give(GameSession.Player);
        // The second sign-in makes the client fetch the record as give left it, just as a
        // returning player's would.
        Assert.Equal("MainMenu", GameSession.SignIn());
    }

    // ---- Pets ----

    [Fact]
    public void PetsLevelUpSellLockTeamAndSlots()
    {
        // These locals are filled inside the callback; SignInHolding calls it before returning, so
        // they are set when the checks below use them.
        PetState main = null, left = null, food1 = null, food2 = null, extra = null;
        SignInHolding(player =>
        {
            // The main pet starts at level 3 so the feed step below can show 3 → 4; the two type-3
            // pets are the fodder and the type-2 ones fill the team place and the sale.
            main = Pet(player, 1, 3);
            left = Pet(player, 2);
            food1 = Pet(player, 3);
            food2 = Pet(player, 3);
            extra = Pet(player, 2);
        });
        MainMenuScene scene = MainMenuScene.Build();
        // The client has loaded all five pets given on the server.
        Assert.Equal(5, DataManager.Instance.petData.listPetDetail.Count);

        scene.petList.StartShow();
        // Run waits until the list's controller and its scroll view exist; the one-second step
        // then lets the list's opening fade finish, which the alpha check confirms.
        Assert.True(GameSession.Run(() => scene.petList.controller != null && scene.petList.controller.scrollviewController != null));
        GameSession.Step(1f);
        UIPetListController list = scene.petList.controller;
        Assert.Equal(1f, list.canvasGroup.alpha);
        // Cells without a pet detail are empty places in the grid, so they are filtered out before
        // counting.
        List<UIPetScrollViewItemController> items = list.scrollviewController.GetComponentsInChildren<UIPetScrollViewItemController>()
            .Where(i => i.petDetail != null).ToList();
        Assert.Equal(5, items.Count);
        UIPetExpandButtonController expand = list.scrollviewController.GetComponentInChildren<UIPetExpandButtonController>();
        // The amount text carries a trailing space and the limit its own "/ " prefix; 30 is the
        // slot count the fresh account starts with.
        Assert.Equal("5 ", expand.textItemAmount.text);
        Assert.Equal("/ 30", expand.textItemLimit.text);

        // Put a pet in the team's left place: the place's button, then the pet.
        UIPetUsingController petLeft = list.groupPetUsingController.petLeft;
        // An empty team place labels its button Select; once filled, the same button reads Change.
        Assert.Equal(Term("MountPetDetail/Select"), petLeft.buttonChange.textValue.text);
        GameSession.Tap(petLeft.buttonChange);
        GameSession.Step(0.2f);
        // Tapping the place puts the list into choose mode, which shows the guide text until a pet
        // is tapped.
        Assert.True(list.textGuide.gameObject.activeSelf);
        TapPet(list, left.id);
        // Both the server record and the client's pet data must name the same pet for the left
        // place.
        Assert.True(GameSession.Run(() => GameSession.Player.petOnLeftId == left.id && DataManager.Instance.petData.petOnLeftId == left.id));
        GameSession.Step(0.5f);
        Assert.Equal(string.Format(Term("MountPetDetail/LVPet"), 1), petLeft.textLevel.text);
        Assert.Equal(Term("MountPetDetail/Change"), petLeft.buttonChange.textValue.text);
        // The pet in the team is no longer counted in the list, so the amount falls from 5 to 4.
        Assert.Equal("4 ", expand.textItemAmount.text);

        // Take it out again.
        GameSession.Tap(petLeft.buttonChange);
        // The first tap on Change opens the place's choice again; the second tap takes the pet
        // out, and "-1" is the value both sides use for an empty place.
        GameSession.Step(0.2f);
        GameSession.Tap(petLeft.buttonChange);
        Assert.True(GameSession.Run(() => GameSession.Player.petOnLeftId == "-1" && DataManager.Instance.petData.petOnLeftId == "-1"));

        // Extend the slots: 50 diamonds for 5 more.
        int diamonds = GameSession.Player.diamond;
        GameSession.Tap(expand.GetComponent<Button>());
        GameSession.Step(0.2f);
        PopupMessageController dialog = UnityEngine.Object.FindObjectOfType<PopupMessageController>();
        // The confirmation states the price, 50, and the currency word "diamond".
        Assert.Equal(string.Format(Term("MountPetDetail/DialogueExpandPetList"), 50, "diamond"), dialog.txtMessage.text);
        GameSession.Tap(dialog.btnOk);
        // The extension adds 5 slots: 30 + 5 = 35 on the client, then on the server and in the
        // limit text.
        Assert.True(GameSession.Run(() => DataManager.Instance.petData.basicSlotPetInfo.currentSlot == 35));
        GameSession.Step(0.5f);
        Assert.Equal(35, GameSession.Player.petSlots);
        Assert.Equal(diamonds - 50, GameSession.Player.diamond);
        Assert.Equal((diamonds - 50).ToString(), scene.screen.txtDiamond.text);
        // The expand cell is looked up again because the limit is read from the list as it stands
        // after the extension.
        Assert.Equal("/ 35", list.scrollviewController.GetComponentInChildren<UIPetExpandButtonController>().textItemLimit.text);
        ClosePopups();

        // The pet's detail: lock it.
        PetDetail mainPet = DataManager.Instance.petData.GetPetDetail(main.id);
        TapPet(list, main.id);
        Assert.True(GameSession.Run(() => scene.petDetail.controller != null && scene.petDetail.controller.statusController.statsController != null));
        GameSession.Step(1f);
        UIPetDetail_Controller detail = scene.petDetail.controller;
        UIPetDetailStatusStats_Controller stats = detail.statusController.statsController;
        // Pet type 1 is shown under the Pet_00 name key.
        Assert.Equal(Term("PetInfo/Pet_00_Info_Name"), detail.mainController.viewObject.textName.text);
        // Level 3 of 10: the maximum level at the pet's first evolution, which the evolve test
        // raises to 20 and 30.
        Assert.Equal("3/10", stats.levelController.textQuantity.text);
        Assert.Equal(Term("MountPetDetail/Lock"), stats.textLock.text);
        GameSession.Tap(stats.buttonsController.buttonLock);
        // The wait is on the client's PetDetail; the server record and the texts are checked only
        // after the short step.
        Assert.True(GameSession.Run(() => mainPet.isLocked));
        GameSession.Step(0.2f);
        Assert.True(GameSession.Player.Pet(main.id).isLocked);
        Assert.Contains(Term("MountPetDetail/PetLocked"), Popups());
        Assert.Equal(Term("MountPetDetail/UnLock"), stats.textLock.text);
        Assert.True(detail.mainController.viewObject.imageLock.enabled);
        ClosePopups();

        // Feed it two pets: first an empty cell (no pet chosen), then the two.
        GameSession.Tap(stats.buttonFeed);
        Assert.True(GameSession.Run(() => detail.levelingController != null && detail.levelingController.scrollviewController != null));
        GameSession.Step(1f);
        UIPetDetailUpgrade_Controller_Leveling leveling = detail.levelingController;
        List<UIPetScrollViewItemController> cells = leveling.scrollviewController.GetComponentsInChildren<UIPetScrollViewItemController>().ToList();
        // Tapping an empty cell only shows the "select a pet" prompt: nothing is selected and
        // Accept stays off.
        GameSession.Tap(cells.First(c => c.petDetail == null).button);
        GameSession.Step(0.2f);
        Assert.Contains(Term("MountPetDetail/Please select Pettomon to sacrifice"), Popups());
        Assert.Empty(leveling.selectionController.listPetSelected);
        Assert.False(leveling.buttonAccept.interactable);
        ClosePopups();
        GameSession.Tap(cells.First(c => c.petDetail != null && c.petDetail.id == food1.id).button);
        GameSession.Step(0.5f);
        // The cells are collected again before the second pick, so the tap goes to a cell as the
        // list stands after the first pick.
        cells = leveling.scrollviewController.GetComponentsInChildren<UIPetScrollViewItemController>().ToList();
        GameSession.Tap(cells.First(c => c.petDetail != null && c.petDetail.id == food2.id).button);
        GameSession.Step(0.5f);
        Assert.Equal(2, leveling.selectionController.listPetSelected.Count);
        // Two level-1 pets take level 3 to 4 for 100 gold; the estimate shows this before anything
        // is sent.
        Assert.Equal("3", leveling.estimateController.levelController.textValueCurrent.text);
        Assert.Equal("4", leveling.estimateController.levelController.textValueEstimate.text);
        Assert.Equal("100", leveling.estimateController.textCost.text);
        Assert.True(leveling.buttonAccept.interactable);
        int gold = GameSession.Player.gold;
        GameSession.Tap(leveling.buttonAccept);
        // The wait watches the client's level; the four-second step covers the level-up animation
        // before the server and screen are checked.
        Assert.True(GameSession.Run(() => mainPet.level == 4));
        GameSession.Step(4f);
        Assert.Equal(4, GameSession.Player.Pet(main.id).level);
        // Both fodder pets are gone from the server record and, below, from the client's pet data.
        Assert.Null(GameSession.Player.Pet(food1.id));
        Assert.Null(GameSession.Player.Pet(food2.id));
        Assert.Equal(gold - 100, GameSession.Player.gold);
        Assert.Equal((gold - 100).ToString(), scene.screen.txtGold.text);
        Assert.Null(DataManager.Instance.petData.GetPetDetail(food1.id));
        // After the feed, the estimate starts again from the new level with an empty selection.
        Assert.Equal("4", leveling.estimateController.levelController.textValueCurrent.text);
        Assert.Empty(leveling.selectionController.listPetSelected);

        // Back to the list, and sell another pet from its detail.
        GameSession.Tap(CloseButton(detail));
        GameSession.Step(1f);
        GameSession.Tap(CloseButton(detail));
        GameSession.Step(1f);
        Assert.False(detail.gameObject.activeSelf);
        Assert.Equal(1f, list.canvasGroup.alpha);
        TapPet(list, extra.id);
        GameSession.Step(1f);
        gold = GameSession.Player.gold;
        // The sell dialog's text holds the sale price that the client's PetDetail reports for this
        // pet.
        GameSession.Tap(stats.buttonsController.buttonSell);
        GameSession.Step(0.2f);
        dialog = UnityEngine.Object.FindObjectOfType<PopupMessageController>();
        Assert.Equal(string.Format(Term("MountPetDetail/SellPet"), DataManager.Instance.petData.GetPetDetail(extra.id).GetSalePrice()), dialog.txtMessage.text);
        GameSession.Tap(dialog.btnCancel);
        // The wait is for the client to drop the pet; the gold then rises by 100 on both the
        // server and the gold text, and the detail closes by itself.
        Assert.True(GameSession.Run(() => DataManager.Instance.petData.GetPetDetail(extra.id) == null));
        GameSession.Step(1f);
        Assert.Null(GameSession.Player.Pet(extra.id));
        Assert.Equal(gold + 100, GameSession.Player.gold);
        Assert.Equal((gold + 100).ToString(), scene.screen.txtGold.text);
        Assert.False(detail.gameObject.activeSelf);

        // Back on the list, the back key closes it.
        Assert.Equal(1f, list.canvasGroup.alpha);
        // The Escape key is held for one short step and released; the list then fades out, alpha
        // 0, within Run's wait.
        Input.SetKey(KeyCode.Escape, true);
        GameSession.Step(0.1f);
        Input.SetKey(KeyCode.Escape, false);
        Assert.True(GameSession.Run(() => list.canvasGroup.alpha == 0f), "the back key did not close the list");
    }

    // Opens the pet list, then the pet's detail.
    static UIPetDetail_Controller OpenPetDetail(MainMenuScene scene, string petId)
    {
        // The list must be shown and its scroll view built before TapPet can find a cell, and the
        // detail is ready only once its stats controller exists.
        scene.petList.StartShow();
        Assert.True(GameSession.Run(() => scene.petList.controller != null && scene.petList.controller.scrollviewController != null));
        GameSession.Step(1f);
        TapPet(scene.petList.controller, petId);
        Assert.True(GameSession.Run(() => scene.petDetail.controller != null && scene.petDetail.controller.statusController.statsController != null));
        GameSession.Step(1f);
        return scene.petDetail.controller;
    }

    // Taps the pet's cell in the pet list.
    static void TapPet(UIPetListController list, string petId)
    {
        // First throws when no cell holds a pet with this id, which fails the test at the tap
        // rather than later.
        GameSession.Tap(list.scrollviewController.GetComponentsInChildren<UIPetScrollViewItemController>().First(c => c.petDetail != null && c.petDetail.id == petId).button);
    }

    // The pet detail's back button.
    static Button CloseButton(UIPetDetail_Controller detail)
    {
        // The back button is found by its path under the detail; a missing path makes Find return
        // null and GetComponent throw.
        return detail.transform.Find("Background/Back").GetComponent<Button>();
    }

    /// <summary>
    /// Picks a pet from whichever upgrade panel is passed: the evolution and skill-up panels both
    /// use it. The half-second step lets the selection and the estimate update before the caller
    /// reads them.
    /// </summary>
    static void Pick(UIPetDetailUpgrade_Controller upgrade, string petId)
    {
        // Like TapPet, First fails at once if the panel does not offer this pet.
        GameSession.Tap(upgrade.scrollviewController.GetComponentsInChildren<UIPetScrollViewItemController>().First(c => c.petDetail != null && c.petDetail.id == petId).button);
        GameSession.Step(0.5f);
    }

    /// <summary>
    /// The main pet is at level 10, the maximum for one star, so the detail offers Evolve instead
    /// of Feed. The two type-1 pets serve as skill fodder, one of them at two stars, and 2000 gold
    /// covers exactly the evolution and the first skill level.
    /// </summary>
    [Fact]
    public void PetsEvolveAndSkillUpBySacrifice()
    {
        PetState main = null, evolveFood = null, skillFood1 = null, skillFood2 = null;
        SignInHolding(player =>
        {
            main = Pet(player, 1, 10);
            evolveFood = Pet(player, 2);
            skillFood1 = Pet(player, 1);
            skillFood2 = Pet(player, 1, 1, 2);
            player.gold = 2000;
        });
        MainMenuScene scene = MainMenuScene.Build();
        UIPetDetail_Controller detail = OpenPetDetail(scene, main.id);
        PetDetail mainPet = detail.petDetail;
        UIPetDetailStatusStats_Controller stats = detail.statusController.statsController;
        Assert.True(stats.buttonEvolve.gameObject.activeSelf);
        // At maximum level the Feed button is hidden and Evolve shown.
        Assert.False(stats.buttonFeed.gameObject.activeSelf);

        // Evolve: one pet of the same evolution for 1000 gold; the pet starts again at level 1 of 20 with a passive skill.
        GameSession.Tap(stats.buttonEvolve);
        Assert.True(GameSession.Run(() => detail.evolutionController != null && detail.evolutionController.scrollviewController != null));
        GameSession.Step(1f);
        UIPetDetailUpgrade_Controller_Evolution evolution = detail.evolutionController;
        // Accept stays off until a fodder pet is picked.
        Assert.False(evolution.buttonAccept.interactable);
        Pick(evolution, evolveFood.id);
        UIPetDetailUpgradeEstimate_Controller_Evolution estimate = evolution.estimateController;
        // One evolution raises the maximum level from 10 to 20 and the passive skill count from 0
        // to 1, for 1000 gold.
        Assert.Equal("10", estimate.maxLevelController.textValueCurrent.text);
        Assert.Equal("20", estimate.maxLevelController.textValueEstimate.text);
        Assert.Equal("0", estimate.skillCountController.textValueCurrent.text);
        Assert.Equal("1", estimate.skillCountController.textValueEstimate.text);
        Assert.Equal("1000", estimate.textCost.text);
        Assert.True(evolution.buttonAccept.interactable);
        GameSession.Tap(evolution.buttonAccept);
        Assert.True(GameSession.Run(() => mainPet.levelEvolution == 2));
        GameSession.Step(4f);
        Assert.Equal(2, GameSession.Player.Pet(main.id).levelEvolution);
        Assert.Equal(1, GameSession.Player.Pet(main.id).level);
        Assert.Null(GameSession.Player.Pet(evolveFood.id));
        // 2000 - 1000 = 1000 gold left, on the server and in the gold text.
        Assert.Equal(1000, GameSession.Player.gold);
        Assert.Equal("1000", scene.screen.txtGold.text);
        Assert.Equal("20", estimate.maxLevelController.textValueCurrent.text);
        Assert.True(estimate.skillController.gameObject.activeSelf);
        Assert.Equal(Term("PassiveSkillInfo/PassiveSkill_GreatAmmunition_Name"), estimate.skillController.textLabel.text);
        // Two stars are shown for the second evolution.
        Assert.Equal(2, detail.mainController.viewObject.GetComponentsInChildren<UIStarItem>().Length);
        // Single fails unless the pet now has exactly one passive skill; that skill object is held
        // so a later wait can watch its level.
        PassiveSkillDetail skill = Assert.Single(mainPet.passiveSkills);
        Assert.Equal(IPassiveSkillInfo.Type.GreatAmmunition, skill.myType);
        Assert.Equal(1, skill.level);
        // Back closes the evolution panel and returns to the detail's status view.
        GameSession.Tap(CloseButton(detail));
        GameSession.Step(1f);

        // The skills tab lists it; upgrading it eats a pet of the same kind for 1000 gold.
        detail.statusController.tabsController.tabSkills.isOn = true;
        GameSession.Step(1f);
        UIPetDetailStatusSkillItem_Controller skillItem = detail.statusController.skillListController.listItem.Single();
        Assert.Equal(Term("PassiveSkillInfo/PassiveSkill_GreatAmmunition_Name"), skillItem.textName.text);
        Assert.Equal(string.Format(Term("MountPetDetail/LevelSkill"), 1), skillItem.textLevel.text);
        GameSession.Tap(skillItem.buttonUpgrage);
        Assert.True(GameSession.Run(() => detail.skillupController != null && detail.skillupController.scrollviewController != null));
        GameSession.Step(1f);
        UIPetDetailUpgrade_Controller_Skillup skillup = detail.skillupController;
        // Only the two pets of the main pet's type are offered, the two-star one first; the used
        // evolution fodder is gone and the main pet itself is not listed.
        List<string> offered = skillup.listPetDetailAll.Where(p => p != null).Select(p => p.id).ToList();
        Assert.Equal(new[] { skillFood2.id, skillFood1.id }, offered);
        Pick(skillup, skillFood1.id);
        Assert.Equal("1", skillup.estimateController.levelController.textValueCurrent.text);
        Assert.Equal("2", skillup.estimateController.levelController.textValueEstimate.text);
        // Level 1 → 2 of this skill shows as 5% → 10% for 1000 gold.
        Assert.Equal("5%", skillup.estimateController.statController.textValueCurrent.text);
        Assert.Equal("10%", skillup.estimateController.statController.textValueEstimate.text);
        Assert.Equal("1000", skillup.estimateController.textCost.text);
        GameSession.Tap(skillup.buttonAccept);
        Assert.True(GameSession.Run(() => skill.level == 2));
        GameSession.Step(4f);
        Assert.Equal(2, GameSession.Player.Pet(main.id).passiveSkills[0].level);
        Assert.Null(GameSession.Player.Pet(skillFood1.id));
        // The last 1000 gold is spent, leaving 0; the next level's cost shows as 3000.
        Assert.Equal(0, GameSession.Player.gold);
        Assert.Equal("0", scene.screen.txtGold.text);
        Assert.Equal("2", skillup.estimateController.levelController.textValueCurrent.text);
        Assert.Equal("3000", skillup.estimateController.textCost.text);

        // Too little gold for the next level: the game says so and asks to buy gold; nothing is spent.
        Pick(skillup, skillFood2.id);
        // Accept is still enabled with 0 gold; the shortage is only reported after the tap.
        Assert.True(skillup.buttonAccept.interactable);
        GameSession.Tap(skillup.buttonAccept);
        GameSession.Step(0.5f);
        Assert.Contains(Term("Error/NotEnoughGold"), Popups());
        // The refused upgrade changes nothing: the skill level, the fodder pet and the client's
        // skill all stay as they were.
        Assert.Equal(2, GameSession.Player.Pet(main.id).passiveSkills[0].level);
        Assert.NotNull(GameSession.Player.Pet(skillFood2.id));
        Assert.Equal(2, skill.level);
    }

    // Evolving takes exactly as many pets as the stars, all of the same evolution and free; each evolution adds a
    // passive skill the pet does not have yet.
    [Fact]
    public void PetsEvolveOnlyWithEnoughFreePetsOfTheSameStarsAndGainANewSkill()
    {
        // The main pet is at level 20 with two stars and one skill. Of the two-star pets one is
        // locked and one is in the team; one pet has only one star. Only food1 and food2 should be
        // usable.
        PetState main = null, food1 = null, food2 = null, locked = null, inTeam = null, lower = null;
        SignInHolding(player =>
        {
            main = Pet(player, 1, 20, 2);
            main.passiveSkills.Add(new SkillState { type = (int)IPassiveSkillInfo.Type.GreatAmmunition, level = 1 });
            food1 = Pet(player, 2, 1, 2);
            food2 = Pet(player, 3, 5, 2);
            locked = Pet(player, 2, 1, 2);
            locked.isLocked = true;
            inTeam = Pet(player, 2, 1, 2);
            player.petOnRightId = inTeam.id;
            lower = Pet(player, 2);
            player.gold = 5000;
        });
        MainMenuScene scene = MainMenuScene.Build();
        UIPetDetail_Controller detail = OpenPetDetail(scene, main.id);
        PetDetail mainPet = detail.petDetail;
        GameSession.Tap(detail.statusController.statsController.buttonEvolve);
        Assert.True(GameSession.Run(() => detail.evolutionController != null && detail.evolutionController.scrollviewController != null));
        GameSession.Step(1f);
        UIPetDetailUpgrade_Controller_Evolution evolution = detail.evolutionController;
        // The offer leaves out the locked pet, the pet in the team and the one-star pet, and lists
        // food2 before food1.
        Assert.Equal(new[] { food2.id, food1.id }, evolution.listPetDetailAll.Where(p => p != null).Select(p => p.id).ToArray());
        // Two stars need two sacrifices.
        Assert.Equal(2, evolution.selectionController.maxAmount);

        Pick(evolution, food1.id);
        // With one pet picked, the estimate's result reports too few sacrifices and Accept stays
        // off.
        Assert.Equal(EvolvePetResult.Status.NotEnoughPetSacrifice, evolution.result.status);
        Assert.False(evolution.buttonAccept.interactable);
        Pick(evolution, food2.id);
        // The third star costs 3000 gold and raises the maximum level to 30.
        Assert.Equal("3000", evolution.estimateController.textCost.text);
        Assert.Equal("30", evolution.estimateController.maxLevelController.textValueEstimate.text);
        Assert.True(evolution.buttonAccept.interactable);
        GameSession.Tap(evolution.buttonAccept);
        Assert.True(GameSession.Run(() => mainPet.levelEvolution == 3));
        GameSession.Step(4f);

        PetState after = GameSession.Player.Pet(main.id);
        // The new skill is added after the existing one, on the server and in the client, and it
        // is not a type the pet already held.
        Assert.Equal(new[] { (int)IPassiveSkillInfo.Type.GreatAmmunition, (int)IPassiveSkillInfo.Type.ElementalAbuse }, after.passiveSkills.Select(k => k.type).ToArray());
        Assert.Equal(new[] { IPassiveSkillInfo.Type.GreatAmmunition, IPassiveSkillInfo.Type.ElementalAbuse }, mainPet.passiveSkills.Select(k => k.myType).ToArray());
        Assert.Equal(Term("PassiveSkillInfo/PassiveSkill_ElementalAbuse_Name"), evolution.estimateController.skillController.textLabel.text);
        Assert.Equal(1, mainPet.level);
        // 5000 - 3000 = 2000 gold left, and level restarts at 1.
        Assert.Equal(2000, GameSession.Player.gold);
        Assert.NotNull(GameSession.Player.Pet(locked.id));
        Assert.NotNull(GameSession.Player.Pet(inTeam.id));
        Assert.NotNull(GameSession.Player.Pet(lower.id));
        // Of six pets only the two sacrificed are gone: the locked, team and one-star pets remain,
        // leaving 4.
        Assert.Equal(4, GameSession.Player.pets.Count);
    }

    // A pet in the team or locked can't be sold, and no pet leaves the team while every free slot is taken.
    [Fact]
    public void PetsInTheTeamOrLockedStayAndAFullListKeepsTheTeam()
    {
        // Three pets, one in the left place and one locked, against a limit of only 2 slots.
        PetState inTeam = null, locked = null;
        SignInHolding(player =>
        {
            inTeam = Pet(player, 1);
            locked = Pet(player, 2);
            locked.isLocked = true;
            Pet(player, 3);
            player.petOnLeftId = inTeam.id;
            player.petSlots = 2;
        });
        MainMenuScene scene = MainMenuScene.Build();
        scene.petList.StartShow();
        Assert.True(GameSession.Run(() => scene.petList.controller != null && scene.petList.controller.scrollviewController != null));
        GameSession.Step(1f);
        UIPetListController list = scene.petList.controller;
        // The team pet is not counted, so the list shows 2 pets in 2 slots: full.
        Assert.Equal("2 ", list.scrollviewController.GetComponentInChildren<UIPetExpandButtonController>().textItemAmount.text);

        TapPet(list, locked.id);
        Assert.True(GameSession.Run(() => scene.petDetail.controller != null && scene.petDetail.controller.statusController.statsController != null));
        GameSession.Step(1f);
        UIPetDetailStatusStats_Controller stats = scene.petDetail.controller.statusController.statsController;
        // A locked pet cannot be sold, and its lock button offers UnLock.
        Assert.False(stats.buttonsController.buttonSell.interactable);
        Assert.Equal(Term("MountPetDetail/UnLock"), stats.textLock.text);
        GameSession.Tap(CloseButton(scene.petDetail.controller));
        GameSession.Step(1f);

        // Tapping the left place's image opens the team pet's detail; the same stats controller is
        // reused, so the earlier reference still reads it.
        GameSession.Tap(list.groupPetUsingController.petLeft.imageView.GetComponent<Button>());
        GameSession.Step(1f);
        Assert.False(stats.buttonsController.buttonSell.interactable);
        // A team pet offers Remove instead of the place buttons, and Sell stays off.
        Assert.True(stats.buttonsController.buttonRemove.gameObject.activeSelf);
        Assert.False(stats.buttonsController.buttonUseLeft.gameObject.activeSelf);
        GameSession.Tap(stats.buttonsController.buttonRemove);
        GameSession.Step(0.5f);
        // Removing would bring a third pet into a two-slot list, so the game reports a full list
        // and the pet stays in the left place on both sides.
        Assert.Contains(Term("Error/FullPetSlot"), Popups());
        Assert.Equal(inTeam.id, GameSession.Player.petOnLeftId);
        Assert.Equal(inTeam.id, DataManager.Instance.petData.petOnLeftId);
        Assert.Equal(3, GameSession.Player.pets.Count);
    }

    // ---- Pettodex ----

    // The pettodex's part of the MainMenu scene: its controller with the list, detail and background panels.
    static Pettodex_Manager BuildPettodex(GameObject parent)
    {
        // The pettodex is assembled by hand under the scene root. The root stays inactive while
        // components are added and wired, since a component added to an inactive object only
        // starts up when it is activated, and its fields must be set by then.
        GameObject root = GameSession.Child<RectTransform>(parent, "Pettodex").gameObject;
        root.SetActive(false);
        Pettodex_Manager manager = root.AddComponent<Pettodex_Manager>();
        Pettodex_Controller controller = GameSession.Child<Pettodex_Controller>(root, "Controller");
        // The controller starts hidden; StartShow opens it and its Back closes it again, as the
        // test checks.
        controller.gameObject.SetActive(false);

        PettodexList_Controller list = GameSession.Child<PettodexList_Controller>(controller.gameObject, "List");
        list.viewObject = list.gameObject.AddComponent<PettodexList_Panel>();
        list.viewObject.scrollrectPetList = GameSession.Child<OptimizedScrollRect>(list.gameObject, "ScrollView");
        list.viewObject.scrollrectPetList.content = GameSession.Child<RectTransform>(list.viewObject.scrollrectPetList.gameObject, "Content");
        // The row prefab comes from Resources; the list builds its rows from it.
        list.prefabRow_Controller = Resources.Load<PettodexListRow_Controller>("Prefabs/UI/Pettodex/PettodexRow");
        controller.pettodexListController = list;

        PettodexDetail_Controller detail = GameSession.Child<PettodexDetail_Controller>(controller.gameObject, "Detail");
        PettodexDetail_Panel detailPanel = detail.gameObject.AddComponent<PettodexDetail_Panel>();
        detailPanel.canvasGroup = detail.gameObject.AddComponent<CanvasGroup>();
        detailPanel.imagePetCard = GameSession.Child<Image>(detail.gameObject, "Card");
        detailPanel.imagePetAvatar = GameSession.Child<Image>(detail.gameObject, "Avatar");
        detailPanel.imagePetElemental = GameSession.Child<Image>(detail.gameObject, "Element");
        detailPanel.imageSkillIcon = GameSession.Child<Image>(detail.gameObject, "SkillIcon");
        detailPanel.textPetName = GameSession.Child<Text>(detail.gameObject, "TxtName");
        detailPanel.textPetDescription = GameSession.Child<Text>(detail.gameObject, "TxtDescription");
        detailPanel.textSkillName = GameSession.Child<Text>(detail.gameObject, "TxtSkillName");
        detailPanel.textSkillDescription = GameSession.Child<Text>(detail.gameObject, "TxtSkillDescription");
        detail.viewObject = detailPanel;
        controller.pettodexDetailController = detail;

        PettodexBackground_Controller background = GameSession.Child<PettodexBackground_Controller>(controller.gameObject, "Background");
        background.viewObject = background.gameObject.AddComponent<PettodexBackground_Panel>();
        background.viewObject.imageSky = GameSession.Child<Image>(background.gameObject, "Sky");
        background.viewObject.imageCloud = GameSession.Child<Image>(background.gameObject, "Cloud");
        controller.pettodexBackgroundController = background;

        manager.controller = controller;
        // Activating the root last starts the manager with every reference already in place.
        root.SetActive(true);
        return manager;
    }

    [Fact]
    public void PettodexShowsThePetsMetAndTheirDetails()
    {
        // Only a pet of type 2 is met, so the pettodex should know Pet_01 alone.
        SignInHolding(player => Pet(player, 2));
        MainMenuScene scene = MainMenuScene.Build();
        Pettodex_Manager pettodex = BuildPettodex(scene.root);
        // Three pet types can be shown in the pettodex.
        Assert.Equal(3, pettodex.listPetCanShow.Count);

        // Nothing chosen yet: the detail shows no pet.
        bool closed = false;
        pettodex.controller.StartShow(() => closed = true);
        // The wait ends once the game has fetched the pettodex; the step lets the list build its
        // items.
        Assert.True(GameSession.Run(() => GameInformation.instance.GetPettoDex() != null));
        GameSession.Step(1f);
        List<PettodexListItem_Controller> items = pettodex.controller.pettodexListController.GetComponentsInChildren<PettodexListItem_Controller>().Take(5).ToList();
        // The first three items are the pet types in order, and the rest are empty items with the
        // None type.
        Assert.Equal(new[] { IPetInfo.PetType.Pet_00, IPetInfo.PetType.Pet_01, IPetInfo.PetType.Pet_02, IPetInfo.PetType.None, IPetInfo.PetType.None },
            items.Select(i => i.petType).ToArray());
        // A null name text is treated as empty, so the check holds whether the text was never set
        // or set to empty.
        Assert.Equal(string.Empty, pettodex.controller.pettodexDetailController.viewObject.textPetName.text ?? string.Empty);
        Assert.Equal(new List<IPetInfo.PetType> { IPetInfo.PetType.Pet_01 }, GameInformation.instance.GetPettoDex());
        // A pet not met shows a black avatar, a met one a white avatar, and an empty item shows
        // none.
        Assert.Equal(Color.black, items[0].viewObject.imagePetAvatar.color);
        Assert.Equal(Color.white, items[1].viewObject.imagePetAvatar.color);
        Assert.False(items[3].viewObject.imagePetAvatar.enabled);

        // Choosing a pet met shows it.
        GameSession.Tap(items[1].GetComponent<Button>());
        GameSession.Step(1f);
        PettodexDetail_Panel detail = pettodex.controller.pettodexDetailController.viewObject;
        Assert.Equal(Term("PetInfo/Pet_01_Info_Name"), detail.textPetName.text);
        Assert.Equal(Term("PetInfo/Pet_01_Info_BasicAtk_Name"), detail.textSkillName.text);
        Assert.Equal(Color.white, detail.imagePetAvatar.color);
        Assert.True(items[1].viewObject.imageItemSelect.enabled);
        Assert.False(items[0].viewObject.imageItemSelect.enabled);

        // Back runs the close callback given to StartShow and hides the controller.
        pettodex.controller.OnClickButtonBack();
        GameSession.Step(1f);
        Assert.True(closed);
        Assert.False(pettodex.controller.gameObject.activeSelf);
    }

    // ---- Quadevia care ----

    const int Quadevia01 = (int)IMountInfo.MountType.Quadevia_01;

    static UIMountDetailController OpenMountDetail(MainMenuScene scene, IMountInfo.MountType type)
    {
        // The detail manager is created under the scene root, and its controller prefab is loaded
        // from the asset path only when it is shown.
        UIMountDetailManager manager = GameSession.Child<UIMountDetailManager>(scene.root, "MountDetail");
        manager.pathController = new DelayedAsset { assetPath = "Prefabs/UI/UIMountDetail", assetType = "UIMountDetailController" };
        // The detail is shown for the client's MountDetail of this type, and is ready once the
        // stats controller exists.
        manager.StartShow(DataManager.Instance.mountData.GetMountDetail(type));
        Assert.True(GameSession.Run(() => manager.controller != null && manager.controller.detailsController.statsController != null));
        GameSession.Step(1f);
        return manager.controller;
    }

    [Fact]
    public void QuadeviaSummonSelectFeedEvolveAndSkillUp()
    {
        // 100 soul stones and 20000 gold pay for the summon, the feeds, one evolution and both
        // skill upgrades below.
        SignInHolding(player =>
        {
            player.Mount(Quadevia01).soulStone = 100;
            player.gold = 20000;
        });
        MainMenuScene scene = MainMenuScene.Build();
        UIMountDetailController detail = OpenMountDetail(scene, IMountInfo.MountType.Quadevia_01);
        MountDetail mount = detail.mountDetail;
        UIMountDetailStatsController stats = detail.detailsController.statsController;
        Assert.Equal(Term("MountInfo/Quadevia_01_Info_Name"), detail.mainController.textName.text);
        Assert.True(stats.buttonSummon.gameObject.activeSelf);
        // Summoning costs 5000 gold, and the progress reads 100 stones held against 10 needed; the
        // leading space is part of the text.
        Assert.Equal("5000", stats.buttonSummon.textValue.text);
        Assert.Equal(" 100/10", stats.progressEvolution.textQuantity.text);

        // Summon for 10 soul stones and 5000 gold, then ride it.
        GameSession.Tap(stats.buttonSummon);
        // The wait watches the client's MountDetail; the server then holds 100 - 10 = 90 stones
        // and 20000 - 5000 = 15000 gold.
        Assert.True(GameSession.Run(() => mount.hasSummoned));
        GameSession.Step(3f);
        Assert.True(GameSession.Player.Mount(Quadevia01).hasSummoned);
        Assert.Equal(90, GameSession.Player.Mount(Quadevia01).soulStone);
        Assert.Equal(15000, GameSession.Player.gold);
        Assert.Equal("15000", scene.screen.txtGold.text);
        Assert.True(stats.buttonSelect.gameObject.activeSelf);
        Assert.Equal(Term("MountPetDetail/Select"), stats.buttonSelect.textValue.text);
        GameSession.Tap(stats.buttonSelect);
        // Select makes this the client's current mount and the server's current one, shows a popup
        // naming it and relabels the button Selected.
        Assert.True(GameSession.Run(() => DataManager.Instance.mountData.currentMountDetail == mount));
        GameSession.Step(0.5f);
        Assert.Equal(Quadevia01, GameSession.Player.currentMount);
        Assert.Contains(string.Format(Term("MountPetDetail/Is Main Quadevia now"), mount.myInfo.mountName), Popups());
        Assert.Equal(Term("MountPetDetail/Selected"), stats.buttonSelect.textValue.text);
        ClosePopups();

        // Four feeds of a quarter level each (25 gold) make level 2.
        Assert.Equal("25", stats.buttonFeed.textValue.text);
        for (int i = 0; i < 4; i++)
        {
            GameSession.Tap(stats.buttonFeed);
            GameSession.Step(0.5f);
        }
        Assert.True(GameSession.Run(() => GameSession.Player.Mount(Quadevia01).level == 2));
        GameSession.Step(2f);
        Assert.Equal(2, mount.level);
        Assert.Equal(0, GameSession.Player.Mount(Quadevia01).exp);
        Assert.Equal(14900, GameSession.Player.gold);
        Assert.Equal("14900", scene.screen.txtGold.text);
        // Level 2 of a maximum of 50.
        Assert.Equal(" 2/50", stats.progressLeveling.textQuantity.text);

        // Evolve: 30 soul stones and 10000 gold; the second star unlocks the first passive skill.
        GameSession.Tap(stats.buttonEvolve);
        Assert.True(GameSession.Run(() => detail.evolutionController != null));
        GameSession.Step(1f);
        UIMountDetailEvolutionController evolution = detail.evolutionController;
        // The second star costs 10000 gold and 30 soul stones: 90 - 30 = 60 stones and 14900 -
        // 10000 = 4900 gold remain.
        Assert.Equal("10000", evolution.textCost.text);
        Assert.Equal(Term("PassiveSkillInfo/PassiveSkill_Leadership_Name"), evolution.skillsController.textLabel.text);
        Assert.True(evolution.buttonEvolve.interactable);
        GameSession.Tap(evolution.buttonEvolve);
        Assert.True(GameSession.Run(() => mount.levelEvolution == 2));
        GameSession.Step(3f);
        Assert.Equal(2, GameSession.Player.Mount(Quadevia01).levelEvolution);
        Assert.Equal(60, GameSession.Player.Mount(Quadevia01).soulStone);
        Assert.Equal(4900, GameSession.Player.gold);
        Assert.Equal("4900", scene.screen.txtGold.text);
        Assert.Equal(2, detail.mainController.starsController.listStarPanel.Count(s => s.gameObject.activeSelf));
        // The second star unlocks only the first passive skill.
        Assert.True(mount.passiveSkills[0].unLocked);
        Assert.False(mount.passiveSkills[1].unLocked);

        // The skills tab: upgrade the active skill, then the passive one, 30 soul stones and 1000 gold each.
        detail.tabsController.tabSkills.isOn = true;
        // Both the toggle and its change handler are set so the skills list is built before the
        // step.
        detail.tabsController.OnChangeTabSkill(true);
        GameSession.Step(1f);
        List<UIMountDetailStatusSkillItemController> skills = detail.detailsController.skillsController.listItem;
        // Five skills are listed: the active one first, then the passive ones, and only the
        // unlocked passive skill shows an upgrade button.
        Assert.Equal(5, skills.Count);
        Assert.Equal(Term("ActiveSkillInfo/ActiveSkill_WindSlashs_Name"), skills[0].textName.text);
        Assert.Equal(Term("PassiveSkillInfo/PassiveSkill_Leadership_Name"), skills[1].textName.text);
        Assert.True(skills[1].buttonUpgrage.gameObject.activeSelf);
        Assert.False(skills[2].buttonUpgrage.gameObject.activeSelf);
        GameSession.Tap(skills[0].buttonUpgrage);
        Assert.True(GameSession.Run(() => detail.skillupController != null && detail.skillupController.activeSkillResult != null));
        GameSession.Step(1f);
        UIMountDetailSkillupController skillup = detail.skillupController;
        Assert.Equal("1", skillup.levelController.textValueCurrent.text);
        Assert.Equal("2", skillup.levelController.textValueEstimate.text);
        // Upgrading a skill needs 30 of the 60 stones held plus 1000 gold.
        Assert.Equal("60/30", skillup.soulStoneController.textQuantity.text);
        Assert.Equal("1000", skillup.textCost.text);
        GameSession.Tap(skillup.buttonSubmit);
        Assert.True(GameSession.Run(() => mount.activeSkills[0].level == 2));
        GameSession.Step(2f);
        // The same skill-up panel is reused for the passive skill, now with 30 of 30 stones.
        GameSession.Tap(skills[1].buttonUpgrage);
        GameSession.Step(1f);
        Assert.Equal(Term("PassiveSkillInfo/PassiveSkill_Leadership_Name"), skillup.skillController.textLabel.text);
        Assert.Equal("30/30", skillup.soulStoneController.textQuantity.text);
        GameSession.Tap(skillup.buttonSubmit);
        Assert.True(GameSession.Run(() => mount.passiveSkills[0].level == 2));
        GameSession.Step(2f);
        // Both upgraded skills are at level 2 on the server, the stones are spent to 0 and 4900 -
        // 2000 = 2900 gold remain.
        Assert.Equal(new List<int> { 2, 2, 1, 1, 1 }, GameSession.Player.Mount(Quadevia01).levelSkills);
        Assert.Equal(0, GameSession.Player.Mount(Quadevia01).soulStone);
        Assert.Equal(2900, GameSession.Player.gold);
        Assert.Equal("2900", scene.screen.txtGold.text);

        // Too few soul stones for the third star: the evolve button is off and offers to buy some.
        GameSession.Tap(detail.mountDetaiPanel.buttonClose.GetComponent<Button>());
        GameSession.Step(1f);
        detail.tabsController.tabStat.isOn = true;
        detail.tabsController.OnChangeTabStat(true);
        GameSession.Step(1f);
        // The third star needs 90 stones and none are left, so Evolve is off; its disabled-click
        // handler is called directly and reports the shortage without evolving.
        Assert.Equal(" 0/90", stats.progressEvolution.textQuantity.text);
        Assert.False(stats.buttonEvolve.interactable);
        stats.OnClickButtonEvolveDisabled();
        GameSession.Step(0.5f);
        Assert.Contains(Term("Error/NotEnoughSoulStone"), Popups());
        Assert.Equal(2, GameSession.Player.Mount(Quadevia01).levelEvolution);
    }

    // A feed the server refuses (the gold it holds is short of what the client shows) takes back the client's feed:
    // the Quadevia's level, exp and gold are fetched again from the server.
    [Fact]
    public void QuadeviaFeedRefusedByTheServerIsRefreshed()
    {
        // Nothing is given, so the account keeps its starting gold for the client to load.
        SignInHolding(player => { });
        MainMenuScene scene = MainMenuScene.Build();
        UIMountDetailController detail = OpenMountDetail(scene, IMountInfo.MountType.Quadevia_00);
        MountDetail mount = detail.mountDetail;
        UIMountDetailStatsController stats = detail.detailsController.statsController;
        // The server's gold is lowered after the client has loaded it, so the two now disagree.
        GameSession.Player.gold = 10;

        GameSession.Tap(stats.buttonFeed);
        GameSession.Step(0.5f);
        // The client applies the feed before the server answers: 25 exp and 1000 - 25 = 975 gold
        // on its side.
        Assert.Equal(25, mount.exp);
        Assert.Equal(975, DataManager.Instance.playerData.gold);
        // After the server refuses, the client fetches the mount and gold again, landing on exp 0
        // and 10 gold.
        Assert.True(GameSession.Run(() => mount.exp == 0 && DataManager.Instance.playerData.gold == 10));
        GameSession.Step(1f);
        Assert.Equal(1, mount.level);
        Assert.Equal(0, GameSession.Player.Mount((int)IMountInfo.MountType.Quadevia_00).exp);
        Assert.Equal(10, GameSession.Player.gold);
        Assert.Equal("10", scene.screen.txtGold.text);
        Assert.Equal(" 1/50", stats.progressLeveling.textQuantity.text);

        // Now the client knows the gold is short: a feed asks to buy gold and sends nothing.
        GameSession.Tap(stats.buttonFeed);
        GameSession.Step(0.5f);
        Assert.Contains(Term("Error/NotEnoughGold"), Popups());
        Assert.Equal(0, mount.exp);
    }

    // What went wrong in a part: its failed check and the first exception the game logged while it ran; null if nothing.
    static string FailureOf(Action part)
    {
        // The part runs inside GameSession.Logged, which returns what the game logged meanwhile,
        // while the catch keeps a failed check's message.
        string failure = null;
        string log = GameSession.Logged(() =>
        {
            try
            {
                part();
            }
            catch (Exception e)
            {
                failure = e.Message;
            }
        });
        // Only the first logged line containing "Exception" is kept.
        string logged = log.Split('\n').FirstOrDefault(line => line.Contains("Exception"));
        // Both found gives "message; logged line"; only one gives that one; neither gives null,
        // which callers treat as success.
        return failure != null && logged != null ? failure + "; " + logged : failure ?? logged;
    }

    // The mount, once it appears, flies (a touch starts it when it waits for one), its own controller's particle gun
    // shoots with its attack power, and its active skill is installed.
    static void AssertFlies(IMountController mount, IMountInfo.MountType type)
    {
        // A mount waiting for a touch gets one: a touch begins at (200, 300), lasts one short step
        // and is then cleared.
        if (mount.currentState != IMountController.State.fly)
        {
            Input.SetTouches(new Touch { fingerId = 0, phase = TouchPhase.Began, position = new Vector2(200, 300) });
            GameSession.Step(0.2f);
            Input.SetTouches();
        }
        // Up to three seconds are allowed for the mount to reach the fly state.
        Assert.True(GameSession.Run(() => mount.currentState == IMountController.State.fly, 3f), "it does not fly");
        // The expected controller name comes from the type's suffix: Quadevia_07 gives
        // Mount07Controller.
        string controller = "Mount" + type.ToString().Substring("Quadevia_".Length) + "Controller";
        Assert.True(mount.GetType().Name == controller, "its view carries " + mount.GetType().Name);
        // The cast throws if the gun is not a particle gun, which FailureOf then reports.
        ParticleSystem shots = ((GunParticleController)mount.gunController).guns[0].gunDetail;
        // Up to two seconds for the first gun's particle system to hold any particle.
        Assert.True(GameSession.Run(() => shots.particleCount > 0, 2f), "it does not shoot");
        float power = DataManager.Instance.mountData.currentMountDetail.currentAtkPower;
        // The gun's basic damage must equal the attack power of the client's current mount, and
        // that power must be above zero.
        Assert.True(power > 0 && mount.gunController.basicDamage == power, "its gun does not shoot with its attack power");
        Assert.True(mount.GetComponentInChildren<IQuadeviaSkillController>() != null, "its active skill is not installed");
    }

    // Each Quadevia that the register screen offers is chosen and flies in the tutorial's game; another, summoned, fed
    // past level 2 and evolved to two stars, shows its detail panels' texts and flies in a stage beside each pet (one at
    // level 10).
    [Fact]
    public void EveryQuadeviaAndPetOfTheShippedDataFlies()
    {
        // Three new guests each pick a different Quadevia from the register screen's offer, by the
        // same index into its items and buttons.
        for (int i = 0; i < 3; i++)
        {
            Assert.Equal("Intro", GameSession.SignInAsNewGuest());
            StartAndHomeIntro intro = StartAndHomeIntro.Build();
            IMountInfo.MountType type = intro.chooseQuadevia.chooseQuadeviaSelectionController.listItemController[i].mountType;
            Assert.True(GameSession.Run(() => intro.chooseQuadevia.chooseQuadeviaPanel.gameObject.activeSelf));
            GameSession.Tap(intro.quadevias[i]);
            GameSession.Step(0.5f);
            GameSession.Tap(intro.chooseQuadevia.chooseQuadeviaPanel.buttonSubmit);
            PanelInputNickName namePanel = intro.inputNickName.inputNickNamePanel;
            Assert.True(GameSession.Run(() => namePanel.gameObject.activeSelf));
            // A random name keeps each guest's nickname different.
            namePanel.inputFieldName.text = "Rider" + Guid.NewGuid().ToString("N").Substring(0, 8);
            GameSession.Tap(namePanel.buttonSubmit);
            // The wait ends once the server holds the name and no scene is loading; the chosen
            // type must then be the current mount.
            Assert.True(GameSession.Run(() => GameSession.Player.name != null && !SceneLoader.isLoading));
            Assert.Equal((int)type, GameSession.Player.currentMount);

            // An account past the home tutorial (played through in StartAndHomeTests): the next start goes into its game.
            GameSession.Player.tutorialStage = (int)StepByStepTutorialStage.GamePlay;
            StartAndHomeTutorialGame game = null;
            // The handler builds the tutorial game's test view as soon as its scene loads, with
            // the tutorial scenes listed.
            UnityEngine.Events.UnityAction<UnityEngine.SceneManagement.Scene, UnityEngine.SceneManagement.LoadSceneMode> build = (s, mode) =>
            {
                if (s.name == "GamePlay_Tutorial") game = StartAndHomeTutorialGame.Build(TutorialInGameController.NameScene.TurnOnTheLight,
                    TutorialInGameController.NameScene.PlayerAppear, TutorialInGameController.NameScene.ShowColliderOfMount,
                    TutorialInGameController.NameScene.PlayNormal);
            };
            UnityEngine.SceneManagement.SceneManager.sceneLoaded += build;
            string failure = FailureOf(() =>
            {
                try
                {
                    Assert.Equal("GamePlay_Tutorial", GameSession.SignIn());
                }
                finally
                {
                    // The handler is removed even when SignIn fails, so the next guest's loop does
                    // not run a second one.
                    UnityEngine.SceneManagement.SceneManager.sceneLoaded -= build;
                }
                // Up to ten seconds for the tutorial to focus on the mount's collider.
                Assert.True(GameSession.Run(() => game.tutorial.focusColliderOfMount.activeSelf, 10f), "it does not appear");
                AssertFlies(game.manager.playerManager.mountController, type);
            });
            // The message names the Quadevia, so a failure tells which one did not fly.
            Assert.True(failure == null, type + " in the tutorial's game: " + failure);
        }

        const IMountInfo.MountType summoned = IMountInfo.MountType.Quadevia_07;
        PetState[] pets = null;
        SignInHolding(player =>
        {
            // 40 soul stones: 10 for the summon and 30 for the second star, leaving none.
            player.Mount((int)summoned).soulStone = 40;
            player.gold = 20000;
            // The second pet is at level 10; the others stay at level 1.
            pets = new[] { Pet(player, (int)IPetInfo.PetType.Pet_00), Pet(player, (int)IPetInfo.PetType.Pet_01, 10),
                Pet(player, (int)IPetInfo.PetType.Pet_02) };
        });
        MainMenuScene scene = MainMenuScene.Build();
        string failed = FailureOf(() =>
        {
            UIMountDetailController detail = OpenMountDetail(scene, summoned);
            MountDetail mount = detail.mountDetail;
            UIMountDetailStatsController stats = detail.detailsController.statsController;
            GameSession.Tap(stats.buttonSummon);
            Assert.True(GameSession.Run(() => mount.hasSummoned && stats.buttonSelect.gameObject.activeInHierarchy), "not summoned");
            GameSession.Tap(stats.buttonSelect);
            Assert.True(GameSession.Run(() => GameSession.Player.currentMount == (int)summoned), "not selected");
            GameSession.Step(0.5f);
            ClosePopups();
            // Eight feeds are given, and the wait then requires level 3.
            for (int i = 0; i < 8; i++)
            {
                GameSession.Tap(stats.buttonFeed);
                GameSession.Step(0.5f);
            }
            Assert.True(GameSession.Run(() => GameSession.Player.Mount((int)summoned).level == 3), "not fed to level 3");
            GameSession.Step(2f);
            // The three texts are compared as one array so a mismatch shows all of them at once.
            Assert.Equal(new[] { " 3/50", mount.currentAtkPower.ToString(), "5" },
                new[] { stats.progressLeveling.textQuantity.text, stats.textDamage.text, stats.textSpeed.text });

            GameSession.Tap(stats.buttonEvolve);
            Assert.True(GameSession.Run(() => detail.evolutionController != null), "no evolution panel");
            GameSession.Step(1f);
            Assert.Equal(new[] { "10000", Term("PassiveSkillInfo/PassiveSkill_Leadership_Name") },
                new[] { detail.evolutionController.textCost.text, detail.evolutionController.skillsController.textLabel.text });
            GameSession.Tap(detail.evolutionController.buttonEvolve);
            Assert.True(GameSession.Run(() => GameSession.Player.Mount((int)summoned).levelEvolution == 2), "not evolved");
            GameSession.Step(3f);
            Assert.Equal(2, detail.mainController.starsController.listStarPanel.Count(s => s.gameObject.activeSelf));

            detail.tabsController.tabSkills.isOn = true;
            detail.tabsController.OnChangeTabSkill(true);
            GameSession.Step(1f);
            // The first two skill names are the active skill and the passive skill unlocked by the
            // second star.
            Assert.Equal(new[] { Term("ActiveSkillInfo/ActiveSkill_FireWhale_Name"), Term("PassiveSkillInfo/PassiveSkill_Leadership_Name") },
                detail.detailsController.skillsController.listItem.Take(2).Select(s => s.textName.text));
        });
        Assert.True(failed == null, summoned + " in its detail panels: " + failed);

        // Two stages: the first two pets in the team, then the third.
        foreach (PetState[] team in new[] { new[] { pets[0], pets[1] }, new[] { pets[2] } })
        {
            GameSession.Player.petOnLeftId = team[0].id;
            GameSession.Player.petOnRightId = team.Length > 1 ? team[1].id : "-1";
            failed = FailureOf(() =>
            {
                // The new team is set on the server, so signing in again makes the client load it
                // before the stage starts.
                Assert.Equal("MainMenu", GameSession.SignIn());
                PlayTests.PlayScene play = PlayTests.StartEndless();
                Assert.True(GameSession.Run(() => play.Mount.canTouch), "it does not appear");
                AssertFlies(play.Mount, summoned);
                // The stage's pet controllers must match the team's types in order, and each must
                // be active.
                Assert.Equal(team.Select(p => (IPetInfo.PetType)p.petType), play.manager.playerManager.petControllers.Select(p => p.petDetail.petType));
                Assert.All(play.manager.playerManager.petControllers, p => Assert.True(p.gameObject.activeInHierarchy));
                GameSession.Step(1f);
            });
            string names = string.Join(", ", team.Select(p => (IPetInfo.PetType)p.petType));
            Assert.True(failed == null, summoned + " at two stars with " + names + ": " + failed);
        }
    }

    // ---- Equipment ----

    static EquipmentScrollviewItemController EquipmentCell(UIMountDetailController detail, string id)
    {
        // FirstOrDefault returns null when the equipment is not in the bag list, which the tests
        // use to check that an equipped or sold item has left it.
        return detail.detailsController.equipsController.GetComponentsInChildren<EquipmentScrollviewItemController>()
            .FirstOrDefault(c => c.equipmentData != null && c.equipmentData.id == id);
    }

    [Fact]
    public void EquipmentEquipUnequipSellAndExtendSlots()
    {
        // Two pieces of equipment from the rewards helper: one to equip, one to sell.
        EquipmentState sword = null, spare = null;
        SignInHolding(player =>
        {
            sword = Rewards.NewEquipment(player);
            spare = Rewards.NewEquipment(player);
        });
        MainMenuScene scene = MainMenuScene.Build();
        UIMountDetailController detail = OpenMountDetail(scene, IMountInfo.MountType.Quadevia_00);
        MountDetail mount = detail.mountDetail;
        detail.tabsController.tabEquip.isOn = true;
        detail.tabsController.OnChangeTabEquipment(true);
        // Both the toggle and its change handler are set, and the longer step lets the equipment
        // list build.
        GameSession.Step(1.5f);
        EquipmentScrollviewExpandController expand = detail.detailsController.equipsController.GetComponentInChildren<EquipmentScrollviewExpandController>();
        Assert.Equal("2 ", expand.textItemAmount.text);
        Assert.Equal("/ 30", expand.textItemLimit.text);
        // No weapon is worn yet, so the weapon place shows no icon.
        Assert.False(detail.equipmentController.weapon.imageIcon.enabled);

        // Equip the sword from the list.
        GameSession.Tap(EquipmentCell(detail, sword.id).button);
        Assert.True(GameSession.Run(() => detail.equipmentDetailController != null && detail.equipmentDetailController.gameObject.activeSelf));
        GameSession.Step(1f);
        EquipmentDetailController equipment = detail.equipmentDetailController;
        // The detail shows the item's name, a 5 mount-attack bonus and a sale price of 100.
        Assert.Equal(Term("Item/Equipment_Weapon_00_Name"), equipment.txtName.text);
        Assert.Equal(string.Format(Term("EquipmentStat/IncreaseMountAttack"), 5), equipment.txtPrimaryStat.text);
        Assert.Equal("100", equipment.txtSellPrice.text);
        Assert.True(equipment.btnEquip.gameObject.activeSelf);
        GameSession.Tap(equipment.btnEquip);
        // The wait watches the client's MountDetail; the server then records the weapon, the
        // detail closes, the icon appears and the item leaves the bag, leaving 1.
        Assert.True(GameSession.Run(() => mount.weaponId == sword.id));
        GameSession.Step(1.5f);
        Assert.Equal(sword.id, GameSession.Player.Mount((int)IMountInfo.MountType.Quadevia_00).weaponId);
        Assert.False(equipment.gameObject.activeSelf);
        Assert.True(detail.equipmentController.weapon.imageIcon.enabled);
        Assert.Null(EquipmentCell(detail, sword.id));
        Assert.Equal("1 ", expand.textItemAmount.text);

        // Take it off again from the Quadevia's weapon place.
        GameSession.Tap(detail.equipmentController.weapon.GetComponent<Button>());
        GameSession.Step(1f);
        Assert.True(equipment.btnUnEquip.gameObject.activeSelf);
        GameSession.Tap(equipment.btnUnEquip);
        Assert.True(GameSession.Run(() => !mount.IsEquipEquipment(sword.id)));
        GameSession.Step(1.5f);
        // Unequipping clears the server's weapon id, hides the icon and puts the item back in the
        // bag list.
        Assert.Null(GameSession.Player.Mount((int)IMountInfo.MountType.Quadevia_00).weaponId);
        Assert.False(detail.equipmentController.weapon.imageIcon.enabled);
        Assert.NotNull(EquipmentCell(detail, sword.id));

        // Sell the spare for 100 gold.
        int gold = GameSession.Player.gold;
        GameSession.Tap(EquipmentCell(detail, spare.id).button);
        GameSession.Step(1f);
        // The sale price text doubles as the sell button.
        GameSession.Tap(equipment.txtSellPrice.GetComponent<Button>());
        GameSession.Step(0.2f);
        PopupMessageController dialog = UnityEngine.Object.FindObjectOfType<PopupMessageController>();
        Assert.Equal(string.Format(Term("Error/SellEquipment"), 100), dialog.txtMessage.text);
        GameSession.Tap(dialog.btnOk);
        // The wait ends once the server has dropped the item; gold rises by 100 and the client's
        // inventory and list no longer hold it.
        Assert.True(GameSession.Run(() => GameSession.Player.Equipment(spare.id) == null));
        GameSession.Step(1.5f);
        Assert.Equal(gold + 100, GameSession.Player.gold);
        Assert.Equal((gold + 100).ToString(), scene.screen.txtGold.text);
        Assert.Null(DataManager.Instance.inventoryData.equipments.Find(e => e.id == spare.id));
        Assert.Null(EquipmentCell(detail, spare.id));
        ClosePopups();

        // Five more slots for 50 diamonds; a second time the diamonds are short.
        int diamonds = GameSession.Player.diamond;
        GameSession.Tap(expand.GetComponent<Button>());
        GameSession.Step(0.2f);
        dialog = UnityEngine.Object.FindObjectOfType<PopupMessageController>();
        Assert.Equal(string.Format(Term("MountPetDetail/DialogueExpandEquipmentList"), 50, "diamond"), dialog.txtMessage.text);
        GameSession.Tap(dialog.btnOk);
        Assert.True(GameSession.Run(() => GameSession.Player.equipmentSlots == 35));
        GameSession.Step(1.5f);
        Assert.Equal(diamonds - 50, GameSession.Player.diamond);
        Assert.Equal((diamonds - 50).ToString(), scene.screen.txtDiamond.text);
        Assert.Equal("/ 35", detail.detailsController.equipsController.GetComponentInChildren<EquipmentScrollviewExpandController>().textItemLimit.text);
        ClosePopups();
        // The expand cell is looked up again rather than reusing the reference taken before the
        // slot change.
        expand = detail.detailsController.equipsController.GetComponentInChildren<EquipmentScrollviewExpandController>();
        GameSession.Tap(expand.GetComponent<Button>());
        GameSession.Step(0.2f);
        // The diamonds left after the first extension do not cover a second: a shortage popup
        // appears and both slots and diamonds stay as they were.
        GameSession.Tap(UnityEngine.Object.FindObjectOfType<PopupMessageController>().btnOk);
        GameSession.Step(1f);
        Assert.Contains(Term("Error/NotEnoughDiamond"), Popups());
        Assert.Equal(35, GameSession.Player.equipmentSlots);
        Assert.Equal(diamonds - 50, GameSession.Player.diamond);
    }

    // Taking equipment off needs a free slot in the bag; a full bag keeps it on the Quadevia.
    [Fact]
    public void EquipmentStaysOnWhenTheBagIsFull()
    {
        // One item is worn and one carried in a bag of one slot, so the bag is full.
        EquipmentState worn = null, carried = null;
        SignInHolding(player =>
        {
            worn = Rewards.NewEquipment(player);
            carried = Rewards.NewEquipment(player);
            player.Mount((int)IMountInfo.MountType.Quadevia_00).weaponId = worn.id;
            player.equipmentSlots = 1;
        });
        MainMenuScene scene = MainMenuScene.Build();
        UIMountDetailController detail = OpenMountDetail(scene, IMountInfo.MountType.Quadevia_00);
        Assert.True(detail.equipmentController.weapon.imageIcon.enabled);
        GameSession.Tap(detail.equipmentController.weapon.GetComponent<Button>());
        Assert.True(GameSession.Run(() => detail.equipmentDetailController != null && detail.equipmentDetailController.gameObject.activeSelf));
        GameSession.Step(1f);
        GameSession.Tap(detail.equipmentDetailController.btnUnEquip);
        GameSession.Step(0.5f);
        // Unequipping would need a second bag slot, so the game reports a full bag; the item stays
        // worn on both sides and its detail stays open.
        Assert.Contains(Term("Error/FullEquipmentSlot"), Popups());
        Assert.Equal(worn.id, GameSession.Player.Mount((int)IMountInfo.MountType.Quadevia_00).weaponId);
        Assert.True(detail.mountDetail.IsEquipEquipment(worn.id));
        Assert.True(detail.equipmentDetailController.gameObject.activeSelf);
    }
}
