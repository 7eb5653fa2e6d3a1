/*
 * Fills one partner card and handles taps on it. Init copies the name, a two-digit level, the
 * mount icon, a border chosen by element and the evolution stars from PartnerInfo. It also
 * disables the card when the partner cannot be used in game. OnSelected toggles this card in
 * listManager.panelPartnerSelected, so at most one card shows its highlight at a time.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using I2.Loc;

public class PanelPartnerInfoController : MonoBehaviour {
	public PartnerInfo partnerInfo{ get; set;}
	public PanelListPartnerController listManager;
	public Button myButton;
	public Text txtName;
	public Text txtLevel;
	public Image imgAvatarQuadevia;
	public Image imgSelected;
	public Image shadow;
	public List<Image> stars;

	//Khởi tạo Boder Avatar Quadevia
	[Header ("Boder Avatar Quadevia Setting")]
	public Image imgBoderAvatarQuadevia;
	public Sprite imgBoderStyleFire;
	public Sprite imgBoderStyleWater;
	public Sprite imgBoderStyleWood;

	//Method
	public void Init(PanelListPartnerController _listManager, PartnerInfo _partnerInfo) {
        listManager = _listManager;
        partnerInfo = _partnerInfo;

		txtName.text = partnerInfo.myName;
		// The "00" format pads to two digits, for example level 7 becomes "07".
		txtLevel.text = string.Format ("{0:00}", partnerInfo.mountDetail.level);
		imgAvatarQuadevia.sprite = partnerInfo.mountDetail.GetCurrentModelInfo ().icon;

        //UpdateBoderAvatarQuadevia
        switch(partnerInfo.mountDetail.element) {
            case ICharacterController.Element.fire:
			// Unknown elements share the fire border. An element with no case leaves the border
			// sprite unchanged.
			case ICharacterController.Element.unknown:
                imgBoderAvatarQuadevia.sprite = imgBoderStyleFire;
                break;
            case ICharacterController.Element.water:
                imgBoderAvatarQuadevia.sprite = imgBoderStyleWater;
                break;
            case ICharacterController.Element.wood:
                imgBoderAvatarQuadevia.sprite = imgBoderStyleWood;
                break;
        }

		for (int i = 0; i < stars.Count; i++) {
			// Star i is shown only while i is below levelEvolution. For example, levelEvolution 2
			// shows the first two stars.
			stars [i].gameObject.SetActive (i < partnerInfo.mountDetail.levelEvolution);
		}

        // Every card starts unhighlighted; Install also clears the list's selection to match.
        imgSelected.gameObject.SetActive(false);

        // An unusable partner gets a disabled button and a shadow overlay, and OnSelected refuses
        // it as well.
        if(partnerInfo.canUseInGame == false) {
            myButton.interactable = false;
            shadow.gameObject.SetActive(true);
        } else {
            myButton.interactable = true;
            shadow.gameObject.SetActive(false);
        }
	}

	/// <summary>
	/// There are three cases. With nothing selected, this card is selected. Tapping the selected
	/// card deselects it. Tapping another card moves the highlight from the old card to this one.
	/// </summary>
	public void OnSelected () {
        if (partnerInfo.canUseInGame == false) {
            return;
        }

        if (listManager.panelPartnerSelected == null) {
			//Show ra giao diện kích hoạt
			listManager.panelPartnerSelected = this;
			listManager.panelPartnerSelected.imgSelected.gameObject.SetActive (true);
		} else {
			//Tắt giao diện kích hoạt ở phần cũ
			listManager.panelPartnerSelected.imgSelected.gameObject.SetActive (false);
			if (listManager.panelPartnerSelected == this) {//Bỏ chọn
				listManager.panelPartnerSelected = null;
			} else {//Chọn cái mới
				listManager.panelPartnerSelected = this;
				//Show ra giao diện kích hoạt
				listManager.panelPartnerSelected.imgSelected.gameObject.SetActive (true);
			}
		}
	}
}
