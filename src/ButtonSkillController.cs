/*
 * Runs a skill button whose bar fills over timeDelay seconds. Once the bar is full and at least
 * one potion remains, the button turns interactable with a particle and a sound. A click spends a
 * potion, triggers the mount's skill, empties the bar, restarts the refill coroutine and fires
 * onButtonClicked. Install must run first, because most methods return early until isInstalled is
 * set. While actionRegenerateMana is non-null a refill is in progress, which changes how
 * SetQuantityAgain and CollectSpecialSkillItem behave.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

public class ButtonSkillController : MonoBehaviour {
    public CanvasGroup myCanvasGroup;
	public Transform holderBottomLeft;
	public Transform holderBottomRight;
	public Transform holderMiddleLeft;
	public Transform holderMiddleRight;
	public Button myButton;
	public Image delayBar;
	public Image imgProgress;
	public Text txtQuantity;
	public MyCollider2D myCollider;
	public float timeDelay;
	float lastPercent;
	float currentPercent;
	public GameObject fullManaParticle;

    public System.Action onButtonClicked;

    /// <summary>
    /// Set by Install and cleared by SetDisableForever. Show, Hide, SetProgress and most other
    /// public entry points ignore calls while it is false.
    /// </summary>
    bool isInstalled;

    bool disableForever;
    public void SetDisableForever() {
        disableForever = true;
        isInstalled = false;
        Hide(true);
        gameObject.SetActive(false);
    }
    /// <summary>
    /// Only the first call takes effect. It stores the potion count, disables the button, hides the
    /// particle and empties the bar immediately.
    /// </summary>
    public void Install(int _numSpecialSkillPotion = 0) {
        if (disableForever) {
            return;
        }
        if (!isInstalled) {
            totalQuantitySpecialSkillPotion = _numSpecialSkillPotion;

            fullManaParticle.SetActive(false);
            myButton.interactable = false;
            isInstalled = true;
            SetProgress(0, true);
            UpdateUI();
        }
    }

	public int totalQuantitySpecialSkillPotion{get;set;}

	void Awake()
    {
		// Places the button on one of four holder transforms chosen by the saved DataManager
		// setting; any other value leaves the scene position unchanged.
		switch (DataManager.Instance.positionOfButtonSkillInGame) {
		case DataManager.PositionOfButtonSkillInGame.BottomLeft:
			{
				transform.position = holderBottomLeft.position;
			}
			break;
		case DataManager.PositionOfButtonSkillInGame.BottomRight:
			{
				transform.position = holderBottomRight.position;
			}
			break;
		case DataManager.PositionOfButtonSkillInGame.MiddleLeft:
			{
				transform.position = holderMiddleLeft.position;
			}
			break;
		case DataManager.PositionOfButtonSkillInGame.MiddleRight:
			{
				transform.position = holderMiddleRight.position;
			}
			break;
		}

		txtQuantity.text = "0";
		myButton.interactable = false;
		fullManaParticle.SetActive (false);

		actionRegenerateMana = null;
    }

	public bool canBeTouched {
		get {
            if (disableForever) {
                return false;
            }
            if (!isInstalled) {
                return false;
            }
            if (!gameObject.activeSelf) {
				return false;
			}
			if (!myButton.interactable) {
				return false;
			}

            // Uses the current alpha rather than a state flag, so a button that is fading out
            // stays touchable until alpha reaches exactly 0.
            if (myCanvasGroup.alpha == 0) {
				return false;
			}

			return true;
		}
	}
    public void Show(bool _setNow = true) {
        if (!gameObject.activeSelf) {
            return;
        }

        if (!isInstalled) {
            return;
        }

		if (totalQuantitySpecialSkillPotion > 0 && myButton.interactable && imgProgress.fillAmount>=1 && fullManaParticle!=null) {
			fullManaParticle.gameObject.SetActive (true);
		}

        if (_setNow) {
            myCanvasGroup.alpha = 1f;
        } else {
            LeanTween.value(gameObject, myCanvasGroup.alpha, 1f, GamePlayManager.timeToShowOrHidePanel).setOnUpdate((float _value) => {
                myCanvasGroup.alpha = _value;
            });
        }
    }
    public void Hide(bool _setNow = true) {
        if (!gameObject.activeSelf) {
            return;
        }

        if (!isInstalled) {
            return;
        }

		fullManaParticle.SetActive (false);

        if (_setNow) {
            myCanvasGroup.alpha = 0f;
        } else {
            LeanTween.value(gameObject, myCanvasGroup.alpha, 0f, GamePlayManager.timeToShowOrHidePanel).setOnUpdate((float _value) => {
                myCanvasGroup.alpha = _value;
            });
        }
    }

    public void SetQuantityAgain(int _numSpecialSkillPotion) {
        if (!gameObject.activeSelf) {
            return;
        }

        if (!isInstalled) {
            return;
        }

        // Calls made during a refill are ignored, so the count keeps its value until the coroutine
        // clears actionRegenerateMana.
        if (actionRegenerateMana != null) {
            return;
        }
        totalQuantitySpecialSkillPotion = _numSpecialSkillPotion;
        UpdateUI();
    }

    public void StartRegenerateManaFirstTime() {
        if (!gameObject.activeSelf) {
            return;
        }

        if (!isInstalled) {
            return;
        }

        actionRegenerateMana = DoActionRegenerateMana(timeDelay);
        StartCoroutine(actionRegenerateMana);
    }
    void AddProgress(float _percent, bool _setNow = false){
        float nextPercent = currentPercent;
        nextPercent += _percent;
        SetProgress (nextPercent, _setNow);
    }
    public void SetProgress(float _percent, bool _setNow = false)
    {
        if (!gameObject.activeSelf) {
            return;
        }

        if (!isInstalled) {
            return;
        }

        // Immediate mode clamps to 0..1 and updates both stored percents at once. Tweened mode
        // keeps the displayed fill as lastPercent and tweens toward the clamped target over 0.1 s,
        // running CheckEnable on every update.
        if (_setNow) {
            imgProgress.fillAmount = Mathf.Clamp(_percent, 0f, 1f);
			lastPercent = currentPercent = imgProgress.fillAmount;
			CheckEnable ();
		} else {
			lastPercent = imgProgress.fillAmount;
			currentPercent = Mathf.Clamp(_percent, 0f, 1f);
			LeanTween.value(gameObject, lastPercent, currentPercent, 0.1f).setOnUpdate((float _value) => {
				imgProgress.fillAmount = _value;
				CheckEnable();
			});
        }
    }

	void CheckEnable(){
        if (!gameObject.activeSelf) {
            return;
        }

        // With no potions the button is never enabled, even when the bar is full.
        if (totalQuantitySpecialSkillPotion <= 0) {
			return;
		}

		// Fires only on the change from disabled to enabled, so the sound plays once per full bar
		// rather than on every update.
		if (!myButton.interactable && imgProgress.fillAmount >= 1f) {
			myButton.interactable = true;
			if (fullManaParticle != null) {
				fullManaParticle.gameObject.SetActive (true);
			}

			if (DataAudioList.Instance.listAudioInGamePlay.fullMana != null) {
				AudioManager.PlaySound (DataAudioList.Instance.listAudioInGamePlay.fullMana, 1f);
			}
		}
	}

	public void OnBtnSkillClicked()
    {
        if (!canBeTouched) {
            return;
        }
        if (totalQuantitySpecialSkillPotion <= 0) {
			return;
		}

		// Nothing is spent unless a mount exists and its controller reports that the skill can be
		// set up.
		if (GamePlayManager.instance.playerManager.GetMount() != null && GamePlayManager.instance.playerManager.mountController.CanBeSetUpSkill()) {
			totalQuantitySpecialSkillPotion--;
			UpdateUI ();
			GamePlayManager.instance.collectionInfo.specialSkillUsedCount++;
			GamePlayManager.instance.playerManager.mountController.SetUpSkill ();
			myButton.interactable = false;
			fullManaParticle.SetActive (false);

			// The bar is emptied before the refill starts, so the coroutine's loop begins from 0
			// instead of exiting at once on a full bar.
			SetProgress (0, true);

			actionRegenerateMana = DoActionRegenerateMana(timeDelay);
			StartCoroutine(actionRegenerateMana);

            if (onButtonClicked != null) {
                onButtonClicked();
            }
		}
	}

	void UpdateUI(){
		txtQuantity.text = totalQuantitySpecialSkillPotion.ToString ();
	}

	System.Collections.IEnumerator actionRegenerateMana;
	System.Collections.IEnumerator DoActionRegenerateMana(float _timedelay){
		// Adds 1/_timedelay per second in fixed-update steps. For example, timeDelay 5 with a 0.02
		// s fixed step adds 0.004 per step and reaches 1 after about 250 steps (5 s). A timeDelay
		// of 0 gives an infinite delta, which SetProgress clamps to 1 on the first step.
		float _delta = 1.0f / _timedelay;
		while (currentPercent < 1) {
			
			yield return Yielders.FixedUpdate;
			AddProgress (_delta*Time.fixedDeltaTime, true);
		}

		actionRegenerateMana = null;
	}

	public void CollectSpecialSkillItem(){
        if (!gameObject.activeSelf) {
            return;
        }

        if (!isInstalled) {
            return;
        }

        totalQuantitySpecialSkillPotion++;
		UpdateUI ();
		// Outside a refill, picking up an item fills the bar at once so the button can enable
		// immediately; during a refill only the count changes.
		if (actionRegenerateMana == null) {
			SetProgress (1f, true);
			CheckEnable ();
		}
	}
}
