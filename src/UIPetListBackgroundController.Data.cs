/*
 * Holds the values recorded at Awake that background commands fall back to: mist positions and
 * colors in list order, and cloud scale and color keyed by component.
 */
using UnityEngine;
using System.Collections.Generic;
using I2.Loc;
using UnityEngine.UI;
using DarkTonic.MasterAudio;

public partial class UIPetListBackgroundController : MonoBehaviour {
		[System.Serializable]
		public class Data {
		public List<Vector2> listPositionCloud;
		public List<Color> listColorClould;
		public Dictionary<RectTransform, Vector2> dictScale = new Dictionary<RectTransform, Vector2>();
		public Dictionary<Image, Color> dictColor = new Dictionary<Image, Color>();
	}
}
