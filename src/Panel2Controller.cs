/*
 * Pushes a new instance of the third panel prefab onto the navigation stack, or pops itself to
 * return one level.
 */
using UnityEngine;
 
public class Panel2Controller : PanelController
{
	public GameObject panel3;

	public void OnButtonNextClicked()
	{
		PanelController controller = GameObject.Instantiate (panel3).GetComponent<PanelController> ();
		this.panelNavigationController.pushPanelController (controller, true);
	}

	public void OnButtonBackClicked()
	{
		this.panelNavigationController.PopPanelController (true);
	}
 
	void Start ()
	{

	}

	void Update ()
	{
	}

}
