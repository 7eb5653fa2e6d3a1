/*
 * Shows one pet or mount sprite at its native size, with a flat shadow sized from the sprite. Both
 * are scaled by evolution level. CommandMove moves the object to a random point inside its holder
 * rect.
 */
using UnityEngine;
using System.Collections;
using System;
using UnityEngine.UI;

public class MonsterFarmControllerMonster : MonoBehaviour
{
	[Header("[Settings]")]
	public Image imageMonster;
	public Image imageShadow;

	[Header("[Variables]")]
	public PetDetail petDetail;
	public MountDetail mountDetail;

	public RectTransform rectHolder;

	#region PUBLIC_METHODS

	/// <summary>
	/// The shadow is 55% of the sprite's width and 5% of its height, and both images get the same
	/// scale. Scale is 0.6 plus 0.01 per evolution level, so level 10 gives 0.7.
	/// </summary>
	public void StartShow(MountDetail newMountDetail)
	{
			mountDetail = newMountDetail;

			ModelInfo currentModel = mountDetail.GetCurrentModelInfo();
			imageMonster.sprite = currentModel.modelSprite;
			imageMonster.SetNativeSize();

			imageShadow.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal,imageMonster.rectTransform.rect.width*0.55f);
			imageShadow.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical,imageMonster.rectTransform.rect.height*0.05f);

			Vector3 currentLocalScale = imageShadow.transform.localScale;
			currentLocalScale.x = 0.6f+mountDetail.levelEvolution*0.01f;
			currentLocalScale.y = 0.6f+mountDetail.levelEvolution*0.01f;
			imageShadow.transform.localScale = currentLocalScale;
			imageMonster.transform.localScale = currentLocalScale;
	}

	/// <summary>
	/// Pets grow faster than mounts: 0.4 plus 0.03 per level, so level 10 also gives 0.7. The z
	/// scale is taken from the shadow's current scale.
	/// </summary>
	public void StartShow(PetDetail newPetDetail)
	{
		petDetail = newPetDetail;

		ModelInfo currentModel = petDetail.GetCurrentModelInfo();
		imageMonster.sprite = currentModel.modelSprite;
		imageMonster.SetNativeSize();

		imageShadow.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal,imageMonster.rectTransform.rect.width*0.55f);
		imageShadow.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical,imageMonster.rectTransform.rect.height*0.05f);

		Vector3 currentLocalScale = imageShadow.transform.localScale;
		currentLocalScale.x = 0.4f+petDetail.levelEvolution*0.03f;
		currentLocalScale.y = 0.4f+petDetail.levelEvolution*0.03f;
		imageShadow.transform.localScale = currentLocalScale;
		imageMonster.transform.localScale = currentLocalScale;
	}

	#endregion

	[Serializable]
	public class CommandMove
	{
		public float duration=0.5f;

		/// <summary>
		/// Waits one frame, then picks a target within half the holder's size of its pivot on each
		/// axis and moves there with SmoothStep over about duration seconds. t grows by frame time
		/// divided by duration, so a 1.5 s move at 60 fps takes about 90 frames.
		/// </summary>
		public IEnumerator GetRoutine(MonsterFarmControllerMonster target)
		{
			yield return null;

			float duration = this.duration;
			
			Vector2 size = target.rectHolder.sizeDelta;
			size.Scale(new Vector2(0.5f,0.5f));

			//in center area
			Vector2 toPosition = new Vector2(UnityEngine.Random.Range(-size.x,size.x),UnityEngine.Random.Range(-size.y,size.y));
			Vector2 fromPosition = target.transform.localPosition;
			
			Vector2 position = Vector2.zero;
			float t = 0.0f;
			// The last step can push t past 1, but SmoothStep clamps t, so the monster ends
			// exactly on the target.
			while (t <= 1.0f) {
				t += (Time.smoothDeltaTime / duration);

				position.x = Mathf.SmoothStep(fromPosition.x, toPosition.x,  t);
				position.y = Mathf.SmoothStep(fromPosition.y, toPosition.y,  t);
				// Writing the Vector2 into localPosition sets z to 0. A destroyed target is
				// skipped, but the loop keeps running until t passes 1.
				if (target != null) {
					target.transform.localPosition = position;
				}
				yield return null;
			}
		}
	}
}
