/*
 * Rebuilds a hierarchy of SpriteRenderers as UI Images under a given GameObject. CopyAsImage walks
 * the source's children, orders them with TransformComparer, creates one new child per kept source
 * child and recurses into it. It then turns the target into an Image, copying sprite, colour,
 * pivot, scale, position and flips. A target that ends up with neither a sprite nor any children
 * is destroyed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public static class GameObjectExtension
{
	/// <summary>
	/// Orders by sortingOrder, then by sibling index, so sprites drawn later become later UI
	/// siblings and draw on top. Pairs where a renderer is missing compare as equal.
	/// </summary>
	public class TransformComparer : IComparer<Transform> {
		public int Compare(Transform x, Transform y) {
			if (x == null || y == null) {
				return 0;
			}

			SpriteRenderer renderX = x.GetComponent<SpriteRenderer>();
			SpriteRenderer renderY = y.GetComponent<SpriteRenderer>();
			if (renderX != null && renderY != null) {
				if (renderX.sortingOrder == renderY.sortingOrder) {
					return x.GetSiblingIndex() > y.GetSiblingIndex() ? 1 : -1;
				}

				return renderX.sortingOrder > renderY.sortingOrder ? 1 : -1;
			}
			return 0;
		}
	}

	public static void CopyAsImage(this GameObject obj, Transform source) {
		CopyAsImage(obj, source, Color.white);
	}

	/// <summary>
	/// Copies source game object (including its children) as image to specified GameObject obj
	/// </summary>
	/// <param name="obj">New GameObject that will copy to</param>
	/// <param name="source">Source GameObject and needs copying as Image</param>
	public static void CopyAsImage(this GameObject obj, Transform source, Color color) {
		if (source == null) {
			return;
		}

		int childCount = source.childCount;
		List<Transform> childList = new List<Transform>(childCount);
		for (int i = 0; i < childCount; i++) {
			var child = source.GetChild(i);

			// A leaf child without a sprite would produce nothing, so it is skipped.
			if (child.childCount == 0 && child.GetComponent<SpriteRenderer>() == null) {
				continue;
			}
			
			childList.Add(child);
		}

		childList.Sort(new TransformComparer());

		childCount = childList.Count;
		for (int i = 0; i < childCount; i++) {
			var child = childList[i];

			GameObject newObj = new GameObject(child.name);
			newObj.transform.SetParent(obj.transform, false);

			CopyAsImage(newObj, child.transform, color);
		}

		var parentRect = obj.AddComponent<RectTransform>();

		SpriteRenderer renderer = source.GetComponent<SpriteRenderer>();
		if (renderer == null) {
			if (parentRect.childCount == 0) {
				// DestroyImmediate removes the object at once, so the parent's childCount check
				// one level up already leaves it out.
				Object.DestroyImmediate(obj);
				return;
			}

			parentRect.localScale = source.localScale;
			parentRect.localPosition = source.localPosition.ScaleBy(100, 100, 100);

			return;
		}

        UnityEngine.UI.Image image = obj.AddComponent<UnityEngine.UI.Image>();
        image.sprite = renderer.sprite;

        // White means keep the renderer's own colour; any other colour overrides it.
        if (color.Equals(Color.white))
        {
            image.color = renderer.color;
        }
        else
        {
            image.color = color;
        }

        image.SetNativeSize();

        Sprite sprite = renderer.sprite;
		if (sprite != null) {		
			// Bounds size times pixelsPerUnit is the sprite's size in pixels. For example, a
			// 64-pixel-wide sprite at 100 pixels per unit with pivot x 32 gets 32 / 0.64 / 100 =
			// 0.5.
			Vector2 pivot = Vector2.zero;
			
			// Pivot is in pixel so we need calculate the ratio to fit in range [0,1]
			pivot.x = sprite.pivot.x / sprite.bounds.size.x / sprite.pixelsPerUnit;
			pivot.y = sprite.pivot.y / sprite.bounds.size.y / sprite.pixelsPerUnit;
			parentRect.pivot = pivot;
		}

		parentRect.localScale = source.localScale;
		parentRect.localPosition = source.localPosition.ScaleBy(100, 100, 100);

		//sprite renderer flipX, flipY support
		Vector3 scale = image.rectTransform.localScale;
		// A flipped axis is negated on the scale just copied from the source.
		scale.x *= renderer.flipX ? -1 : 1;
		scale.y *= renderer.flipY ? -1 : 1;
		image.rectTransform.localScale = scale;
	}
}
