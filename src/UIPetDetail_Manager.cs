/*
 * Opens the pet detail screen through a lazy singleton. On first show it spawns the controller
 * prefab from a delayed asset under itself, then reuses that controller. It activates and enables
 * the controller before starting the controller's show coroutine.
 */
using System;
using UnityEngine;
using System.Collections;
using I2.Loc;
using DarkTonic.MasterAudio;

public class UIPetDetail_Manager : MonoBehaviour {
    public static UIPetDetail_Manager Instance
    {
        get
        {
            // If the property is read before Awake has run, FindObjectOfType locates an existing
            // manager in the scene.
            if(instance == null) {
                instance = FindObjectOfType<UIPetDetail_Manager>();
            }

            return instance;
        }
    }

    private static UIPetDetail_Manager instance;
	
	[Header("[Setup]")]
	[DelayedAssetType(typeof(UIPetDetail_Controller))] [SerializeField] public DelayedAsset pathController;
	
	[Header("[Debug]")]
	public UIPetDetail_Controller controller;

	//================================================================================
	public UIPetDetail_Controller SpawnController () {
		// The controller is spawned inactive and parented with its local transform kept; Show
		// activates it later.
		UIPetDetail_Controller retVal = UIPetDetail_Controller.Instantiate((UIPetDetail_Controller)pathController.Load());
		
		retVal.gameObject.SetActive(false);
		retVal.transform.SetParent (this.transform, false);
		
		return retVal;
	}

	//================================================================================
	public void Awake () {
		// A second manager destroys its own GameObject, so the first instance is kept.
		if (instance != null) {
			Destroy(gameObject);
			return;
		}

        instance = this;
	}

	//================================================================================
	public Coroutine StartShow (PetDetail petDetail, Action onClose = null) {
		return StartCoroutine(Show(petDetail, onClose));
	}

	//================================================================================
	protected IEnumerator Show (PetDetail petDetail, Action onClose) {
		// Tells the main menu that a popup is about to open before the controller is spawned or
		// shown.
		MainMenuScreenController.instance.WillShowPopUp();

		if (controller == null) {
			controller = SpawnController();
		}

		// The controller must be active before its StartShow, because that method starts a
		// coroutine on the controller itself.
		controller.gameObject.SetActive(true);
		controller.enabled = true;
		// Finishes when the controller's 0.4 s show ends.
		yield return controller.StartShow(petDetail, onClose);
	}
}
