/*
 * Drives the in-game pause button. It fades the button's canvas group in or out and tracks a
 * Show/Hide state. On click it opens the pause screen through GamePlayManager only when
 * canBeTouched allows it. After SetDisableForever the object is deactivated and every later Show
 * or Hide call returns early.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonPauseController : MonoBehaviour {
    public CanvasGroup myCanvasGroup;
    public Button myButton;
    public MyCollider2D myCollider;

    public enum State {
        Show,
        Hide
    }
    public State currentState {get;set;}
    bool isHide;

    bool disableForever;
    public void SetDisableForever() {
        disableForever = true;
        Hide(true);
        gameObject.SetActive(false);
    }

    /// <summary>
    /// True only when none of these hold: disabled forever, inactive object, non-interactable
    /// button, or state Hide. Any one of them blocks the click.
    /// </summary>
    public bool canBeTouched {
        get {
            if (disableForever) {
                return false;
            }
            if (!gameObject.activeSelf) {
                return false;
            }
            if (!myButton.interactable) {
                return false;
            }
            if (currentState == State.Hide) {
                return false;
            }
            return true;
        }
    }

    void Start()
    {
        // When the current game-play info forbids attacking and a fight-boss progress bar exists,
        // the pause button is moved onto that bar's position.
        if (!GamePlayManager.instance.currentGamePlayInfo.canAttack)
        {
            if (GamePlayManager.instance.fightBossProgressBar != null)
            {
                this.transform.position = GamePlayManager.instance.fightBossProgressBar.transform.position;
            }
        }
    }

    public void Show(bool _setNow = true) {
        if (!gameObject.activeSelf) {
            return;
        }

        if (disableForever) {
            return;
        }

        if (_setNow) {
            myCanvasGroup.alpha = 1f;
            currentState = State.Show;           
        } else {
            // State switches to Show as the fade starts, so the button becomes clickable while
            // alpha is still rising.
            currentState = State.Show;
            LeanTween.value(gameObject, myCanvasGroup.alpha, 1f, GamePlayManager.timeToShowOrHidePanel).setOnUpdate((float _value) => {
                myCanvasGroup.alpha = _value;
            });
        }
    }
    public void Hide(bool _setNow = true) {
        if (!gameObject.activeSelf) {
            return;
        }

        if (disableForever) {
            return;
        }

        if (_setNow) {
            myCanvasGroup.alpha = 0f;
            currentState = State.Hide; 
        } else {
            // State switches to Hide before the fade starts, so clicks are refused at once even
            // though the button is still visible.
            currentState = State.Hide; 
            LeanTween.value(gameObject, myCanvasGroup.alpha, 0f, GamePlayManager.timeToShowOrHidePanel).setOnUpdate((float _value) => {
                myCanvasGroup.alpha = _value;
            });
        }
    }

   
	public void OnButtonPauseClicked(){
		if (!canBeTouched) {
			return;
		}

        GamePlayManager.instance.OpenPauseScreen();
	}
}
