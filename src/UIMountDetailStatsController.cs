/*
 * Drives the stats panel of a mount's detail view from the shared mountDetail. It fills the
 * damage, speed and bullet image, the select button, the leveling bar with its feed button, and
 * the evolution or summon bar, and it forwards button clicks to callbacks set by the owner.
 * Refresh runs the four refresh steps one frame apart. A feed flows OnFeed, then StartFeed, then
 * Feed, then AnimateExpProgress. The coroutine handles and the isLevelup flag are shared along
 * that path, so a new feed can cut off an animation still running and still play a pending
 * level-up.
 */
using System.Collections;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

public class UIMountDetailStatsController : UIPanel
{
    [Header("[Setup]")]
    public RawImage imageGun;
	public ImageTextButton buttonSelect;
    public Vector3 badgePosition = new Vector3(20, 10, 0);
    public ParticleSystem particleBullet;
    public TextButton buttonFeed;
    public TextButton buttonSummon;
    public Button buttonEvolve;
    public Text textDamage;
    public Text textSpeed;
    public Text textPowerUp;
    public Sprite spriteButtonRed;
    public Sprite spriteButtonGreen;
    public Sprite spriteButtonYellow;
    public UIMountProgessController progressLeveling;
    public UIMountProgessController progressEvolution;

	[Header("[Debug]")]
    public MountDetail mountDetail;
    public System.Action callbackOnEvolve;
    public System.Action callbackOnSummon;
    public System.Action callbackOnFeed;
    public System.Action callbackOnLevelUp;
    public System.Action callbackOnClickButtonSelect;

    /// <summary>
    /// Non-null only while the bar animation runs. AnimateExpProgress clears it itself when it
    /// finishes, and Feed polls for that null to know the animation is over.
    /// </summary>
    public Coroutine behaviorAnimateExpProgress;
    public Coroutine behaviorFeed;
    public Coroutine behaviorLevelup;
    /// <summary>
    /// Set by OnFeed when the level rose. It is cleared either by Feed after the animation or by
    /// the next OnFeed when it interrupts that animation, so the refresh and effect for one
    /// level-up run only once.
    /// </summary>
    public bool isLevelup = false;
    
    public void OnClickButtonSelect()
    {
        if(callbackOnClickButtonSelect != null)
        {
            callbackOnClickButtonSelect();
        }
    }

    public void OnClickButtonFeed()
    {
        // The cost is a quarter of the current level's exp limit; for example, an expLimit of 400
        // costs 100 gold. With less gold the buy-gold prompt opens and the feed callback is not
        // called.
        float feedCost = mountDetail.expLimit / 4;
        if (DataManager.Instance.playerData.gold < feedCost)
        {
            ApplicationManager.instance.PromptForBuyGold(null);
            return;
        }
        if (this.callbackOnFeed != null)
        {
            this.callbackOnFeed();
        }
    }

    public void OnClickButtonEvolve()
    {
        // Evolve is forwarded only for a summoned mount, and summon only for an unsummoned one, so
        // at most one of the two ever reaches its callback.
        if (mountDetail.hasSummoned && callbackOnEvolve != null)
        {
            callbackOnEvolve();
        }
    }
    
    public void OnClickButtonSummon()
    {
        if (!mountDetail.hasSummoned && callbackOnSummon != null)
        {
            callbackOnSummon();
        }
    }

    public void OnClickButtonSummonDisabled()
    {
        // The disabled summon button skips the callbacks and goes straight to the detail manager's
        // controller.
        UIMountDetailManager.instance.controller.OnClickButtonSummon();
    }

    public void OnClickButtonEvolveDisabled()
    {
        // At maximum evolution only a toast is shown; below it, the player is sent to the
        // soulstone purchase prompt.
        if (mountDetail.levelEvolution == mountDetail.levelEvolutionMax)
        {
            PopupManager.Instance.CreateToast(LocalizationManager.GetTermTranslation("MountPetDetail/QuadeviaReachedMaxEvolution"));
        }
        else
        {
            UIMountDetailManager.instance.controller.StartPromtForBuySoulstone();
        }
    }

    /// <summary>
    /// Called after the feed has already changed mountDetail. The arguments are the level and exp
    /// values from before the feed, and the bar animates from them.
    /// </summary>
    public void OnFeed(int levelBefore, int expBefore, int expLimitBefore)
    {   
        if(MainMenuScreenController.instance != null)
        {
            MainMenuScreenController.instance.UpdateCashValue();
        }
        // The previous Feed coroutine is stopped so two coroutines never wait on the same
        // animation handle.
        StopFeed();

        if (behaviorAnimateExpProgress != null)
        {
            // The interrupted Feed can no longer reach its level-up step, so a pending level-up
            // gets its refresh and effect here before the old animation is stopped.
            if (this.isLevelup)
            {
                StartRefresh();
                StartLevelupEffect();
                isLevelup = false;
            }
            StopAnimateExpProgress();
        }

        // A level rise is only flagged here; Feed plays the effect once the new animation ends.
        if(mountDetail.level > levelBefore)
        {
            isLevelup = true;
            if(GoogleAnalyticsV4.instance != null)
            {
                GoogleAnalyticsV4.instance.LogEvent("Progression", "MountLevelUp", mountDetail.mountType.ToString(), mountDetail.level);
            }
        }

        StartFeed(levelBefore, expBefore, expLimitBefore);
    }

    public Coroutine StartRefresh()
    {
        // The object is activated first because Unity cannot start a coroutine on an inactive
        // GameObject.
        gameObject.SetActive(true);
        return StartCoroutine(Refresh());
    }

    public IEnumerator Refresh()
    {
		if (mountDetail == null)
		{
			yield break;
		}

        yield return RefreshStats();
        // Each refresh step is followed by a one-frame wait, which spreads the work over several
        // frames.
        yield return null;
        yield return RefreshButtonSelect();
        yield return null;
        yield return RefreshLevelingProgress();
        yield return null;
        yield return RefreshEvolutionProgress();
    }

    public IEnumerator RefreshLevelingProgress()
    {
		float feedCost = mountDetail.expLimit / 4;
		// This is the gold needed to cover the rest of this level's exp. For example, with
		// expLimit 400 and exp 300 it is 100, and the feed button is highlighted only when gold is
		// at least 100.
		float feedCostToLevelup = mountDetail.expLimit - mountDetail.exp;
		
		if (mountDetail.hasSummoned)
        {
            if (mountDetail.level < mountDetail.levelMax)
            {
                // Below the level cap, the bar shows progress within the current level; for
                // example, 150 of 400 exp gives a fill of 0.375.
                progressLeveling.imageValue.fillAmount = (float)(mountDetail.exp) / (float)(mountDetail.expLimit);
                progressLeveling.textQuantity.text = string.Format(" {0}/{1}", mountDetail.level, mountDetail.levelMax);

                buttonFeed.interactable = true;

                HighlighterManager.StartSetVisible(buttonFeed.image, (DataManager.Instance.playerData.gold >= feedCostToLevelup));
                buttonFeed.textValue.text = feedCost.ToString();
            }
            else
            {
                progressLeveling.imageValue.fillAmount = 1;
                progressLeveling.textQuantity.text = LocalizationManager.GetTermTranslation("MountPetDetail/MAX");

                buttonFeed.interactable = false;
                buttonFeed.textValue.text = "0";

                HighlighterManager.StartSetVisible(buttonFeed.image, false);
            }
        }
        else
        {
            // For an unsummoned mount, leveling shows N/A with an empty bar, and feeding is
            // disabled and unhighlighted.
            progressLeveling.textQuantity.text = LocalizationManager.GetTermTranslation("MountPetDetail/NA");
            progressLeveling.imageValue.fillAmount = 0;

            buttonFeed.textValue.text = "0";
            buttonFeed.interactable = false;

            HighlighterManager.StartSetVisible(buttonFeed.image, false);
        }
        yield break;
    }

    public IEnumerator RefreshEvolutionProgress()
    {
        if (mountDetail.hasSummoned)
        {
            buttonEvolve.gameObject.SetActive(true);
            buttonSummon.gameObject.SetActive(false);

            // At maximum evolution the bar is full, shows only the soulstone count, and evolving
            // is disabled.
            if (mountDetail.levelEvolution == mountDetail.levelEvolutionMax)
            {
                progressEvolution.imageValue.fillAmount = 1;
                progressEvolution.textQuantity.text = string.Format(" {0}", mountDetail.soulStone);

                buttonEvolve.interactable = false;
            }
            else
            {
                var soulStoneRequired = mountDetail.numSoulStoneNeedToEvolve;

                progressEvolution.imageValue.fillAmount = (float)(mountDetail.soulStone) / (float)soulStoneRequired;
                progressEvolution.textQuantity.text = string.Format(" {0}/{1}", mountDetail.soulStone, soulStoneRequired);

                buttonEvolve.interactable = mountDetail.soulStone >= mountDetail.numSoulStoneNeedToEvolve;

                // The highlight needs all three conditions: evolution below maximum, enough gold,
                // and enough soulstones, the last taken from the interactable state set just
                // above.
                var isShowHighliter = mountDetail.levelEvolution < mountDetail.levelEvolutionMax && DataManager.Instance.playerData.gold >= mountDetail.goldNeedToEvolve && buttonEvolve.interactable;
                HighlighterManager.StartSetVisible(buttonEvolve.image, isShowHighliter);
                HighlighterManager.StartSetVisible(buttonSummon.image, false);
            }
        }
        else
        {
            // An unsummoned mount shows the summon button priced in gold. The bar tracks
            // soulstones toward summoning; for example, 3 of 10 gives a fill of 0.3.
            buttonSummon.gameObject.SetActive(true);
            buttonEvolve.gameObject.SetActive(false);   

            buttonSummon.textValue.text = mountDetail.goldNeedToSummon.ToString();
            buttonSummon.interactable = mountDetail.soulStone >= mountDetail.numSoulStonesNeedToSummon;

            progressEvolution.textQuantity.text = string.Format(" {0}/{1}", mountDetail.soulStone, mountDetail.numSoulStonesNeedToSummon);
            progressEvolution.imageValue.fillAmount = (float)(mountDetail.soulStone) / (float)(mountDetail.numSoulStonesNeedToSummon);

            HighlighterManager.StartSetVisible(buttonSummon.image, mountDetail.CanSummon());
            HighlighterManager.StartSetVisible(buttonEvolve.image, false);
        }
        yield break;
    }

    public IEnumerator RefreshStats()
    {
        var gunInfo   = mountDetail.myInfo.gunInfo;
        // Bullet data is indexed by level minus one, so level 1 uses the first entry and the level
        // must lie between 1 and the list length.
        var gunDetail = gunInfo.bulletsInfo[(mountDetail.level - 1)];
        textDamage.text = mountDetail.currentAtkPower.ToString();
        textSpeed.text = gunInfo.atkSpeed.ToString();
        textPowerUp.text = GameSetting.TODO;

        imageGun.texture = gunDetail.bulletSprite;
        imageGun.SetNativeSize();
        yield break;
    }

    public IEnumerator RefreshButtonSelect()
    {
		if (mountDetail.hasSummoned)
		{
			buttonSelect.gameObject.SetActive(true);

			// When this mount is the current one, the button is yellow with "Selected" and a full
			// icon; otherwise it is green with a faded, hidden icon. It stays clickable in both
			// cases.
			if (DataManager.Instance.mountData.currentMountDetail == mountDetail)
            {
                buttonSelect.image.sprite = spriteButtonYellow;
                buttonSelect.textValue.text = LocalizationManager.GetTermTranslation("MountPetDetail/Selected");
                buttonSelect.imageIcon.color = Color.white;
                buttonSelect.imageIcon.gameObject.SetActive(true);
                buttonSelect.interactable = true;
			}
			else
			{
                buttonSelect.image.sprite = spriteButtonGreen;
                buttonSelect.textValue.text = LocalizationManager.GetTermTranslation("MountPetDetail/Select");
                buttonSelect.imageIcon.color = new Color(1, 1, 1, 0.25f);
                buttonSelect.imageIcon.gameObject.SetActive(false);
                buttonSelect.interactable = true;
			}
		}
		else
		{
			// An unsummoned mount cannot be selected, so the button is hidden.
			buttonSelect.gameObject.SetActive(false);
		}
		yield break;
    }
    
    public Coroutine StartLevelupEffect()
    {
        return behaviorLevelup = StartCoroutine(LevelupEffect());
    }

    public IEnumerator LevelupEffect()
    {
		if (callbackOnLevelUp != null)
		{
			callbackOnLevelUp();
		}

		AudioManager.PlaySound(DataAudioList.Instance.listAudioInUi.feedToUpLevel, 1f);
		particleBullet.Play();
		// The one-second wait keeps Feed, which yields on this coroutine, running until the effect
		// has had time to play.
		yield return new WaitForSeconds(1);
    }
    
    public Coroutine StartFeed(int levelBefore, int expBefore, int expLimitBefore)
    {
        return behaviorFeed = StartCoroutine(Feed(levelBefore, expBefore, expLimitBefore));
    }

    public void StopFeed()
    {
        if (behaviorFeed != null)
        {
            StopCoroutine(behaviorFeed);
            behaviorFeed = null;
        }
    }

    public IEnumerator Feed(int levelBefore, int expBefore, int expLimitBefore)
    {
        StartAnimateExpProgress(levelBefore, expBefore, expLimitBefore);
        // Feed polls until AnimateExpProgress clears its handle, either by finishing or through
        // StopAnimateExpProgress.
        yield return new WaitUntil(() =>
        {
            return behaviorAnimateExpProgress == null;
        });

        if (isLevelup)
        {
            isLevelup = false;
            // Refresh sets the bar to the new level's real value after the animation has filled
            // it.
            StartRefresh();
            yield return StartLevelupEffect();
        }
    }
    
    public Coroutine StartAnimateExpProgress(int levelBefore, int expBefore, int expLimitBefore)
    {
        return behaviorAnimateExpProgress = StartCoroutine(AnimateExpProgress(levelBefore, expBefore, expLimitBefore));
    }

    public void StopAnimateExpProgress()
    {
        if (behaviorAnimateExpProgress != null)
        {
            StopCoroutine(behaviorAnimateExpProgress);
            behaviorAnimateExpProgress = null;
        }
    }

    IEnumerator AnimateExpProgress(int levelBefore, int expBefore, int expLimitBefore)
    {
        float duration = 0.2f;
        var level = mountDetail.level;
        var levelLimit = mountDetail.levelMax;
        // On a level-up the target is the old limit, which gives a full bar (1.0); otherwise it is
        // the new exp over the old limit. For example, exp 200 of 400 animates to 0.5.
        var exp = (level > levelBefore) ? expLimitBefore : mountDetail.exp;
        progressLeveling.textQuantity.text = string.Format(" {0}/{1}", mountDetail.level, levelLimit);
        // The bar starts from empty when the mount had no exp before; otherwise it starts from the
        // fill currently shown.
        var fromPercent = (expBefore == 0) ? 0 : progressLeveling.imageValue.fillAmount;
        var toPercent = (float)exp / (float)expLimitBefore;
        var percent = fromPercent;
        var t = 0f;
        while (t < 1)
        {
            // t reaches 1 after about 0.2 seconds of frames. SmoothStep clamps t, so the last
            // frame lands exactly on toPercent.
            t += Time.deltaTime / duration;
            percent = Mathf.SmoothStep(fromPercent, toPercent, t);
            progressLeveling.imageValue.fillAmount = percent;
            yield return null;
        }
        // Clearing the handle is the signal that Feed waits for.
        behaviorAnimateExpProgress = null;
    }
}
