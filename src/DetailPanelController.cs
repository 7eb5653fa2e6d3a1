/*
 * Closes this presented panel, destroying it once dismissal finishes.
 */
using UnityEngine;

public class DetailPanelController : PanelController
{
	
	public void OnButtonDismissClicked()
	{
		this.presentingPanel.DismissPanel (true, () => {
			Destroy (gameObject);
		});
	}
}
