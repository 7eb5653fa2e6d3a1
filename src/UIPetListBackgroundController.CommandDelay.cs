/*
 * Coroutine commands that animate the pet list background. CommandTransition eases the cloud and
 * background scale and alpha, plus each mist image's alpha. CommandMoveCloud swings one mist image
 * back and forth around its recorded position, and CommandMoveCloudAll starts two such moves in
 * opposite directions. A null from/to value falls back to the values Awake recorded in Data.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using I2.Loc;
using UnityEngine.UI;
using DarkTonic.MasterAudio;

public partial class UIPetListBackgroundController : MonoBehaviour {
    // Command Down Below
	[Serializable]
    public class CommandTransition {
		/// <summary>
		/// Null means the value Awake recorded is used for that end of the transition.
		/// </summary>
		public Vector2? fromScale;
		public Vector2? toScale;
		public Color? fromColor;
		public Color? toColor;
        public float duration;
		
		public IEnumerator GetRoutine (UIPetListBackgroundController target) {
			Data data = target.data;
            RectTransform panel = target.imageCloud.rectTransform;
			List<Color> listFromColor = new List<Color>();
			List<Color> listToColor = new List<Color>();

			// Scale fallbacks are keyed by the cloud's RectTransform and color fallbacks by the
			// cloud Image; the scale is applied to both the cloud and the background.
			Vector2 fromScale = this.fromScale == null ? data.dictScale[panel] : this.fromScale.Value;
			Vector2 toScale = this.toScale == null ? data.dictScale[panel] : this.toScale.Value;
			Color fromColor = this.fromColor == null ? data.dictColor[target.imageCloud] : this.fromColor.Value;
			Color toColor = this.toColor == null ? data.dictColor[target.imageCloud] : this.toColor.Value;

			for (int i = 0; i < target.listImageMist.Count; i++) {
				listFromColor.Add(this.fromColor == null ? data.listColorClould[i] : this.fromColor.Value);
				listToColor.Add(this.toColor == null ? data.listColorClould[i] : this.toColor.Value);
			}

			Vector2 scale = panel.localScale;
			Color color = Color.white;
			// t grows by smoothDeltaTime/duration each frame. With duration 0.5 at about 0.0167 s
			// per frame, the transition takes about 30 frames. SmoothStep clamps t, so an
			// overshoot past 1 lands exactly on the end values.
			for (float t = 0; t < 1; ) {
				t += Time.smoothDeltaTime / duration;
				
				scale.x = Mathf.SmoothStep(fromScale.x, toScale.x, t);
				scale.y = Mathf.SmoothStep(fromScale.y, toScale.y, t);
				
				panel.localScale = scale;
				target.imageBackground.rectTransform.localScale = scale;
				
				// Only alpha is animated. RGB comes from the cloud's current color, and that same
				// color is written to the background, while each mist image keeps its recorded
				// RGB.
				color = target.imageCloud.color;
				color.a = Mathf.SmoothStep(fromColor.a, toColor.a, t);

				target.imageCloud.color = color;
				target.imageBackground.color = color;

				for (int i = 0; i < data.listColorClould.Count; i++) {
					color = data.listColorClould[i];
					color.a = Mathf.SmoothStep(listFromColor[i].a, listToColor[i].a, t);
					target.listImageMist[i].color = color;
				}
						
				yield return null;
			}
		}
    }

	[Serializable]
    public class CommandMoveCloudAll {
		public Vector2? fromPosition;
		public Vector2? toPosition;
		public float duration = 1f;

		public IEnumerator GetRoutine (UIPetListBackgroundController target) {
		// Needs at least two mist images and two recorded positions. The first moves with sign 1
		// and the second with sign -1, so they drift in opposite directions.
		CommandMoveCloud moveCloud = new CommandMoveCloud();
		moveCloud.duration = duration;
		moveCloud.fromPosition = fromPosition;
		moveCloud.toPosition = toPosition;

		moveCloud.panel = target.listImageMist[0].rectTransform;
		moveCloud.sign = 1;
		moveCloud.originalPosition = target.data.listPositionCloud[0];
		target.StartCoroutine(moveCloud.GetRoutine(target));

		// A memberwise copy is made because the first routine keeps reading its own object's panel
		// and sign each frame; reassigning those fields on that object would redirect it.
		moveCloud = moveCloud.Clone();
		moveCloud.panel = target.listImageMist[1].rectTransform;
		moveCloud.sign = -1;
		moveCloud.originalPosition = target.data.listPositionCloud[1];
		target.StartCoroutine(moveCloud.GetRoutine(target));
			yield break;
		}
	}

	[Serializable]
    public class CommandMoveCloud {
        public Vector2? fromPosition;
        public Vector2? toPosition;
        public Vector2 originalPosition;
		public RectTransform panel;
		public float duration = 1f;
		public float sign = 1f;

		public IEnumerator GetRoutine (UIPetListBackgroundController target) {
			Data data = target.data;
			// fromPosition and toPosition are offsets added to originalPosition, and null means
			// originalPosition itself.
			Vector2 fromPosition = this.fromPosition == null ? originalPosition : (originalPosition + this.fromPosition.Value);
			Vector2 toPosition = this.toPosition == null ? originalPosition : (originalPosition + this.toPosition.Value);
			Vector2 position = target.transform.localPosition;

			// Starts at the midpoint and never ends. When t leaves [0,1], sign flips on the object
			// itself and the motion reverses. Example: with duration 1, a full sweep from one end
			// to the other takes about one second. It stops only when the owner's coroutines stop.
			for(float	t = 0.5f;;) {
            	t += sign * Time.smoothDeltaTime / duration;
				if (t < 0 || t > 1) {
					sign = -sign;
				}
				position.x = Mathf.SmoothStep(fromPosition.x, toPosition.x, t);
				position.y = Mathf.SmoothStep(fromPosition.y, toPosition.y, t);
				
                panel.anchoredPosition = position;
				
				yield return null;
			}
		}

		public CommandMoveCloud Clone () {
			return (CommandMoveCloud)this.MemberwiseClone();
		}
    }
}
