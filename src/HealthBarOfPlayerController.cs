/*
 * Draws the player's health as a row of icons. Install builds one icon per hit point from hpPrefab
 * as children of this object. SetHp then tints the first icons solid and greys out the rest. Every
 * method does nothing while the object is inactive, and SetHp also waits until Install has run.
 * Show and Hide only change the canvas group's alpha.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class HealthBarOfPlayerController : MonoBehaviour {
    public CanvasGroup myCanvasGroup;
    public GameObject hpPrefab;
    public List<Image> currentHp;
    /// <summary>
    /// Set by Install and reset by a forced Install; SetHp ignores calls while it is false.
    /// </summary>
    bool isInstalled = false;

	//Method
    public void Show(bool _setNow = true) {
        if (gameObject.activeSelf == false) {
            return;
        }

        if (_setNow == true) {
            myCanvasGroup.alpha = 1;
        }
        else {
            // The fade length comes from GamePlayManager.timeToShowOrHidePanel.
            LeanTween.value(gameObject, myCanvasGroup.alpha, 1, GamePlayManager.timeToShowOrHidePanel).setOnUpdate((float _value) => {
                myCanvasGroup.alpha = _value;
            });
        }
    }

    public void Hide(bool _setNow = true) {
        if (gameObject.activeSelf == false) {
            return;
        }

        if (_setNow == true) {
            myCanvasGroup.alpha = 0;
        }
        else {
            LeanTween.value(gameObject, myCanvasGroup.alpha, 0, GamePlayManager.timeToShowOrHidePanel).setOnUpdate((float _value) => {
                myCanvasGroup.alpha = _value;
            });
        }
    }

    public void Install(int _hp, bool _forceInstall = false) {
        if (gameObject.activeSelf == false) {
            return;
        }

        if(_forceInstall == true) {
            isInstalled = false;
        }

        if(isInstalled == false) {
            //Xóa tất cả cái máu hiện tại đi
            if (currentHp == null || currentHp.Count != _hp) {
                if (currentHp != null) {
                    for (int i = 0; i < currentHp.Count; i++) {
                        Destroy(currentHp[i].gameObject);
                    }
                }

                //Khởi tạo mới currentHp
                currentHp = new List<Image>();
                //Tạo lại UI Hp
                GameObject _temp = null;
                for (int i = 0; i < _hp; i++) {
                    _temp = Instantiate(hpPrefab) as GameObject;
                    // Passing false keeps the prefab's local layout under this transform instead
                    // of its world position.
                    _temp.transform.SetParent(transform, false);
                    currentHp.Add(_temp.GetComponent<Image>());
                }
            }

            isInstalled = true;
        }
    }

    public void SetHp(int _value) {
        if (gameObject.activeSelf == false) {
            return;
        }

        if(isInstalled == false) {
            return;
        }

        // Values outside 0..Count are ignored, so the previous colours stay.
        if(currentHp == null || _value < 0 || _value > currentHp.Count) {
            return;
        }

        // For example, with 5 icons and _value 3, icons 0 to 2 become opaque white and icons 3 and
        // 4 become translucent grey.
        for (int i = 0; i < currentHp.Count; i++) {
            if(i < _value) {
                currentHp[i].color = new Color(1, 1, 1, 1);
            }
            else {
                currentHp[i].color = new Color(159 / 255f, 159 / 255f, 159 / 255f, 150 / 255f);
            }
        }
    }
}
