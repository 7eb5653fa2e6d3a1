/*
 * Controls the in-game consumable item panel. It holds the buy buttons and shows the player's gold
 * and diamond balances. Awake starts it invisible and not blocking input. Show and Hide either
 * switch it instantly or fade the canvas group and shadow over 0.2 seconds with LeanTween. Hide
 * also locks every item's buy button. SetData copies each item's bought quantity into
 * GamePlayManager's collectionInfo and then applies the effect of every entry that has a positive
 * quantity.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class ConsumableItemPanelInGameController : MonoBehaviour {
    public CanvasGroup myCanvasGroup;
    public SpriteRenderer myShadow;
    public MyCollider2D myCollider;
    public List<ConsumableItemInGameController> items;
    public Text txtGoldInfo;
    public Text txtDiamondInfo;

	/// <summary>
	/// Starting at zero alpha means the first animated Show fades in from fully hidden.
	/// </summary>
	void Awake()
    {
        myCanvasGroup.alpha = 0;
        myCanvasGroup.blocksRaycasts = false;
        Color _tempColor = myShadow.color;
        _tempColor.a = 0;
        myShadow.color = _tempColor;
	}

    /// <summary>
    /// Show calls this, and so does each item after a successful purchase.
    /// </summary>
    public void RefreshGoldInfo() {
        txtGoldInfo.text = DataManager.Instance.playerData.gold.ToString();
        txtDiamondInfo.text = DataManager.Instance.playerData.diamond.ToString();
    }

    public void SetData() {
        // Quantities are added first; the loop below then walks collectionInfo's whole list, which
        // can hold more entries than this panel's items.
        for(int i=0; i<items.Count; i++) {
            GamePlayManager.instance.collectionInfo.AddConsumableItemUseInGame(items[i].myType, items[i].quantity);
        }

        foreach(ConsumableItemDetail _item in GamePlayManager.instance.collectionInfo.listConsumableItemUseInGame) {
            if(_item.quantity > 0) {
                switch (_item.type) {
                    case ConsumableItemInfo.Type.PettomonExpBoost:
                        // The exp bonus is wired only when the player has at least one pet and a
                        // callback manager exists.
                        if (GamePlayManager.instance.playerManager.petControllers != null && GamePlayManager.instance.playerManager.petControllers.Count > 0) {
                            if (GamePlayManager.instance.callbackManager != null) {
                                // Each time callbackBonusExpToPet fires, basicExp is added to exp
                                // once more.
                                GamePlayManager.instance.callbackManager.callbackBonusExpToPet += delegate () {
                                    GamePlayManager.instance.collectionInfo.exp += GamePlayManager.instance.collectionInfo.basicExp;
                                };
                            }
                        }
                        break;
                    case ConsumableItemInfo.Type.SpecialSkillPotion:
                        if (GamePlayManager.instance.btnSkill != null) {
                            // The skill button's count is set to the potion quantity, not added to
                            // it.
                            GamePlayManager.instance.btnSkill.SetQuantityAgain(_item.quantity);
                        }
                        break;
                }
            }
        }
    }

    //Method
    public void Show(bool _isShowNow, Action _onFinished = null) {
        // Hide deactivates both the panel and its shadow, so Show must turn them back on before
        // fading in.
        if (gameObject.activeSelf == false) {
            gameObject.SetActive(true);
        }

        if(myShadow.gameObject.activeSelf == false) {
            myShadow.gameObject.SetActive(true);
        }

        myCanvasGroup.blocksRaycasts = true;

        RefreshGoldInfo();

        // The instant path sets shadow alpha 0.6 and canvas alpha 1 and calls _onFinished
        // synchronously. The animated path tweens from the current alpha, so a half-finished fade
        // continues smoothly.
        if (_isShowNow == true) {
            Color _tempColor = myShadow.color;
            _tempColor.a = 0.6f;
            myShadow.color = _tempColor;
            myCanvasGroup.alpha = 1f;
            if (_onFinished != null) {
                _onFinished();
            }
        }
        else {
            LeanTween.alpha(myShadow.gameObject, 0.6f, 0.2f);
            LeanTween.value(gameObject, myCanvasGroup.alpha, 1, 0.2f).setOnUpdate((float _value) => {
                myCanvasGroup.alpha = _value;
            }).setOnComplete(() => {
                if (_onFinished != null) {
                    _onFinished();
                }
            });
        }
    }

    public void Hide(bool _isHideNow, Action _onFinished = null) {
        // Buy buttons are locked before the fade starts, so no purchase can land while the panel
        // is closing.
        for (int i = 0; i < items.Count; i++) {
            items[i].canPressBtnBuy = false;
        }

        myCanvasGroup.blocksRaycasts = false;
        if (_isHideNow == true) {
            myShadow.gameObject.SetActive(false);
            gameObject.SetActive(false);
            if (_onFinished != null) {
                _onFinished();
            }
        }
        else {
            LeanTween.alpha(myShadow.gameObject, 0, 0.2f);
            LeanTween.value(gameObject, myCanvasGroup.alpha, 0, 0.2f).setOnUpdate((float _value) => {
                myCanvasGroup.alpha = _value;
            }).setOnComplete(() => {
                // In the animated path _onFinished runs before the objects are deactivated; in the
                // instant path it runs after.
                if (_onFinished != null) {
                    _onFinished();
                }
                myShadow.gameObject.SetActive(false);
                gameObject.SetActive(false);
            });
        }
    }
}
