/*
 * Instantiates prefabs on button clicks: the next panel is pushed onto this panel's navigation
 * stack, while the detail panel is presented over this one.
 */
using UnityEngine;

public class Panel1Controller : PanelController
{
	public GameObject panel2;
	public GameObject panelDetail;

	public void OnButtonNextClicked()
	{
		PanelController controller = GameObject.Instantiate (panel2).GetComponent<PanelController> ();
		this.panelNavigationController.pushPanelController (controller, true);
	}

	public void OnButtonDetailClicked()
	{
		PanelController controller = GameObject.Instantiate (panelDetail).GetComponent<PanelController> ();
		this.PresentPanel (controller, true);
	}
}
