/*
 * Shows the mount and up to two pets after a run, and animates each pet's experience bar from its
 * stats before the run to its current level and experience. Install records the old levels and
 * experience, draws the bars at the old fill, and marks a missing or excluded pet as already
 * shown. Show starts one coroutine per present pet and waits until both done flags are true. Each
 * pet coroutine fills the bar to full once per level gained, with the level-up badge and sound,
 * and then fills from zero to the new fraction.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PanelCharacterController : MonoBehaviour
{
    public Image mount;
    public Image petOnLeft;
    public GameObject expBarOfPetOnLeft;
    public GameObject expBarOfPetOnRight;
    public Image expOfPetOnLeft;
    public Text txtLevelOfPetOnLeft;
    public Image petOnRight;
    public Image expOfPetOnRight;
    public Text txtLevelOfPetOnRight;
    public GameObject panelLevelUpOfPetOnLeft;
    public GameObject panelLevelUpOfPetOnRight;

    /// <summary>
    /// This is the level shown on screen. The add-exp coroutine raises it each time the bar wraps.
    /// </summary>
    private int lastLvOfPetOnLeft;
    private int lastExpOfPetOnLeft;

    private int lastLvOfPetOnRight;
    private int lastExpOfPetOnRight;

    private bool isInstalled;

    /// <summary>
    /// Show waits on these done flags. An absent pet starts as true, so it never blocks.
    /// </summary>
    private bool petOnLeftShowed;
    private bool petOnRightShowed;

    private PetDetail petOnLeftDetail;
    private PetDetail petOnRightDetail;

    /// <summary>
    /// Only the first call takes effect. The show flags let a caller leave out a pet even when one
    /// is equipped.
    /// </summary>
    public void Install(int _lastLvOfPetOnLeft, int _lastExpOfPetOnLeft, int _lastLvOfPetOnRight, int _lastExpOfPetOnRight, bool _showPetOnLeft = true, bool _showPetOnRight = true)
    {
        if (!isInstalled)
        {
            lastLvOfPetOnLeft = _lastLvOfPetOnLeft;
            lastExpOfPetOnLeft = _lastExpOfPetOnLeft;

            lastLvOfPetOnRight = _lastLvOfPetOnRight;
            lastExpOfPetOnRight = _lastExpOfPetOnRight;

            // Set Up Mount
            mount.sprite = DataManager.Instance.mountData.currentMountDetail.GetCurrentModelInfo().modelSprite;
            mount.SetNativeSize();

            // Set Up Pet
            var _currentPetData = DataManager.Instance.petData;
            // When a flag is false, the detail field stays null, and that pet is hidden below.
            if (_showPetOnLeft)
            {
                petOnLeftDetail = _currentPetData.currentPetOnLeftDetail;
            }
            if (_showPetOnRight)
            {
                petOnRightDetail = _currentPetData.currentPetOnRightDetail;
            }

            // SET UP PET ON LEFT
            if (petOnLeftDetail != null)
            {
                petOnLeft.sprite = petOnLeftDetail.GetCurrentModelInfo().modelSprite;

                // Set Last Exp
                float _oldPercentExp = (float)lastExpOfPetOnLeft / (float)PetData.ExpNeedToUpLevel(lastLvOfPetOnLeft);
                expOfPetOnLeft.fillAmount = _oldPercentExp;

                // Set Level Of Pet
                txtLevelOfPetOnLeft.text = lastLvOfPetOnLeft.ToString();
                petOnLeftShowed = false;
            }
            else
            {
                petOnLeft.gameObject.SetActive(false);
                expBarOfPetOnLeft.SetActive(false);
                petOnLeftShowed = true;
            }

            // SET UP PET ON RIGHT
            if (petOnRightDetail != null)
            {
                petOnRight.sprite = petOnRightDetail.GetCurrentModelInfo().modelSprite;

                // Set Last Exp
                float _oldPercentExp = (float)lastExpOfPetOnRight / (float)PetData.ExpNeedToUpLevel(lastLvOfPetOnRight);
                expOfPetOnRight.fillAmount = _oldPercentExp;

                // Set Level Of Pet
                txtLevelOfPetOnRight.text = lastLvOfPetOnRight.ToString();
                petOnRightShowed = false;
            }
            else
            {
                petOnRight.gameObject.SetActive(false);
                expBarOfPetOnRight.SetActive(false);
                petOnRightShowed = true;
            }
            // The level-up badges stay hidden until a coroutine reaches a new level.
            panelLevelUpOfPetOnLeft.SetActive(false);
            panelLevelUpOfPetOnRight.SetActive(false);

            isInstalled = true;
        }
    }

    public Coroutine Show()
    {
        if (!isInstalled)
        {
            return null;
        }
        return StartCoroutine(DoActionShow());
    }

    IEnumerator DoActionShow()
    {
        // Both pets animate at the same time, and the loop below waits for the slower one.
        if (petOnLeftDetail != null)
        {
            StartCoroutine(DoActionAddExpToPetOnLeft());
        }
        if (petOnRightDetail != null)
        {
            StartCoroutine(DoActionAddExpToPetOnRight());
        }
        while (!petOnLeftShowed || !petOnRightShowed)
        {
            yield return null;
        }
    }

    IEnumerator DoActionAddExpToPetOnLeft()
    {
        // Fill speed is in bar widths per second, so an empty-to-full pass takes about 0.67 s.
        float _deltaExpUp = 1.5f;

        int _currentLv = petOnLeftDetail.level;
        // This is the number of full bars to play. Zero or a negative value skips straight to the
        // final fill.
        int _numLevelUp = _currentLv - lastLvOfPetOnLeft;
        bool _hasLevelUp = false;
        while (_numLevelUp > 0)
        {
            _hasLevelUp = true;
            yield return Yielders.FixedUpdate;
            // A bar left full by the previous pass is emptied, and the shown level is raised at
            // the start of the next pass, so the full bar stays visible for one step.
            if (expOfPetOnLeft.fillAmount >= 1f)
            {
                expOfPetOnLeft.fillAmount = 0f;
                // Up Level On Screen
                lastLvOfPetOnLeft += 1;
                txtLevelOfPetOnLeft.text = lastLvOfPetOnLeft.ToString();
            }
            // Add Exp
            expOfPetOnLeft.fillAmount += _deltaExpUp * Time.fixedDeltaTime;
            // Each time the bar reaches 1, it is clamped and one pending level is used up.
            if (expOfPetOnLeft.fillAmount >= 1f)
            {
                _numLevelUp--;
                expOfPetOnLeft.fillAmount = 1f;
                panelLevelUpOfPetOnLeft.SetActive(true);
                AudioManager.PlaySound(DataAudioList.Instance.listAudioInGamePlay.soundPetLevelUp);
            }
        }

        // The last full bar is emptied and its level raised here, because the loop ends right
        // after clamping. Example: going from level 3 to 5, the loop shows 4 at the start of the
        // second pass, and this block shows 5.
        if (_hasLevelUp)
        {
            expOfPetOnLeft.fillAmount = 0f;
            // Up Level On Screen
            lastLvOfPetOnLeft += 1;
            txtLevelOfPetOnLeft.text = lastLvOfPetOnLeft.ToString();
        }

        // The target fill uses the requirement for the new level; for example, 60 of 200 gives
        // 0.3.
        float _currentPercentExp = (float)petOnLeftDetail.exp / (float)PetData.ExpNeedToUpLevel(petOnLeftDetail.level);

        // With no level gain and a target at or below the old fill, this loop is skipped and the
        // bar keeps the old fill.
        while (expOfPetOnLeft.fillAmount < _currentPercentExp)
        {
            yield return Yielders.FixedUpdate;
            expOfPetOnLeft.fillAmount += _deltaExpUp * Time.fixedDeltaTime;

            // CHECK OVER MAX EXP
            if (expOfPetOnLeft.fillAmount >= _currentPercentExp)
            {
                expOfPetOnLeft.fillAmount = _currentPercentExp;
            }
        }
        yield return null;
        // This sets the flag that Show is polling.
        petOnLeftShowed = true;
    }

    /// <summary>
    /// Mirrors the left-pet routine, using the right pet's bar, text, badge and stored old values.
    /// </summary>
    IEnumerator DoActionAddExpToPetOnRight()
    {
        float _deltaExpUp = 1.5f;

        int _currentLv = petOnRightDetail.level;
        int _numLevelUp = _currentLv - lastLvOfPetOnRight;
        bool _hasLevelUp = false;
        while (_numLevelUp > 0)
        {
            _hasLevelUp = true;
            yield return Yielders.FixedUpdate;
            if (expOfPetOnRight.fillAmount >= 1f)
            {
                expOfPetOnRight.fillAmount = 0f;
                // Up Level On Screen
                lastLvOfPetOnRight += 1;
                txtLevelOfPetOnRight.text = lastLvOfPetOnRight.ToString();
            }
            // Add Exp
            expOfPetOnRight.fillAmount += _deltaExpUp * Time.fixedDeltaTime;
            if (expOfPetOnRight.fillAmount >= 1f)
            {
                _numLevelUp--;
                expOfPetOnRight.fillAmount = 1f;
                panelLevelUpOfPetOnRight.SetActive(true);
                AudioManager.PlaySound(DataAudioList.Instance.listAudioInGamePlay.soundPetLevelUp);
            }
        }

        if (_hasLevelUp)
        {
            expOfPetOnRight.fillAmount = 0f;
            // Up Level On Screen
            lastLvOfPetOnRight += 1;
            txtLevelOfPetOnRight.text = lastLvOfPetOnRight.ToString();
        }

        float _currentPercentExp = (float)petOnRightDetail.exp / (float)PetData.ExpNeedToUpLevel(petOnRightDetail.level);

        while (expOfPetOnRight.fillAmount < _currentPercentExp)
        {
            yield return Yielders.FixedUpdate;
            expOfPetOnRight.fillAmount += _deltaExpUp * Time.fixedDeltaTime;

            // CHECK OVER MAX EXP
            if (expOfPetOnRight.fillAmount >= _currentPercentExp)
            {
                expOfPetOnRight.fillAmount = _currentPercentExp;
            }
        }
        yield return null;
        petOnRightShowed = true;
    }
}
