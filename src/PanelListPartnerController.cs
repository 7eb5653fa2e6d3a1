/*
 * Manages a scrolling list of partner cards. Install hands the partner list to
 * OptimizedScrollRect, which calls back with a row object and an index so the matching
 * PanelPartnerInfoController can be initialised. It also holds the currently selected card, which
 * the cards update themselves. Show does nothing until Install has run. Show and Hide switch the
 * list instantly or fade it over 0.2 seconds.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class PanelListPartnerController : MonoBehaviour {
    public CanvasGroup myCanvasGroup;
    public MyCollider2D myCollider;
    /// <summary>
    /// Null means no card is selected. Install clears it, and PanelPartnerInfoController.OnSelected
    /// sets or clears it.
    /// </summary>
    public PanelPartnerInfoController panelPartnerSelected { get; set; }
    public OptimizedScrollRect myOptimizedScrollRect;

    public bool isInstalled { get; set; }

    void Awake() {
		myCanvasGroup.alpha = 0;
		myCanvasGroup.blocksRaycasts = false;
	}

    public void Install(List<PartnerInfo> _listPartnerInfo) {
        isInstalled = true;
        panelPartnerSelected = null;

        myOptimizedScrollRect.StartShow(_listPartnerInfo.Count, (_gameobject, _index) => {
            // Indices past the end of the list are skipped, leaving those row objects untouched.
            if(_index < _listPartnerInfo.Count) {
                PanelPartnerInfoController _temp = _gameobject.GetComponent<PanelPartnerInfoController>();
                _temp.Init(this, _listPartnerInfo[_index]);
                _gameobject.SetActive(true);
            }
        });
    }

    public void Show(bool _isShowNow) {
        if(isInstalled == false) {
            return;
        }

        if (gameObject.activeSelf == false) {
            gameObject.SetActive(true);
        }
        // Input is enabled right away, before the fade finishes; Hide disables it just as early.
        myCanvasGroup.blocksRaycasts = true;

        if (_isShowNow == true) {
            myCanvasGroup.alpha = 1;
        }
        else {
            LeanTween.value(gameObject, myCanvasGroup.alpha, 1, 0.2f).setOnUpdate((float _value) => {
                myCanvasGroup.alpha = _value;
            });
        }
    }

    public void Hide(bool _isHideNow, Action _onFinished = null) {
        myCanvasGroup.blocksRaycasts = false;
        if (_isHideNow == true) {
            gameObject.SetActive(false);
        }
        else {
            LeanTween.value(gameObject, myCanvasGroup.alpha, 0, 0.2f).setOnUpdate((float _value) => {
                myCanvasGroup.alpha = _value;
            }).setOnComplete(() => {
                gameObject.SetActive(false);
            });
        }
    }
}
