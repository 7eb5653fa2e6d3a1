/*
 * Returns either to the stack's root or one level back, destroying this panel's object after the
 * pop's callback runs.
 */
using UnityEngine;
 
public class Panel3Controller : PanelController
{
	public void OnButtonNextClicked()
	{
		this.panelNavigationController.PopToPanelController (this.panelNavigationController.rootPanel, true, () => {
			Destroy(this.gameObject);
		});
	}

	public void OnButtonBackClicked()
	{
		this.panelNavigationController.PopPanelController (true, () => {
			Destroy(this.gameObject);
		});
	}
	
}
