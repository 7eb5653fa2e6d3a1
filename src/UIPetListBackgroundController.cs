/*
 * Awake records the cloud's original scale and color, and each mist image's position and color in
 * listImageMist order, into data so commands can fall back to them.
 */
using UnityEngine;
using System.Collections.Generic;
using I2.Loc;
using UnityEngine.UI;
using DarkTonic.MasterAudio;

public partial class UIPetListBackgroundController : MonoBehaviour {
    // Inspector
    public Image imageBackground;
    public Image imageCloud;
    public List<Image> listImageMist;

	// Data
	public Data data;

	// Method
	private void Awake () {
		// Awake appends to the mist lists, so their indices match listImageMist only if the lists
		// start empty.
		data.dictScale[imageCloud.rectTransform] = imageCloud.rectTransform.localScale;
		data.dictColor[imageCloud] = imageCloud.color;
		for (int i = 0; i < listImageMist.Count; i++) {
			Image imageMist = listImageMist[i];
			data.listPositionCloud.Add(imageMist.rectTransform.anchoredPosition);
			data.listColorClould.Add(imageMist.color);
		}
	}
}
