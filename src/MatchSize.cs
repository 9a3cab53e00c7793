/*
 * At Start, copies MatchingObject's rect width and height into this object's RectTransform
 * sizeDelta.
 */
using UnityEngine;

public class MatchSize : MonoBehaviour
{
	public GameObject MatchingObject;

	private void Start()
	{
		if (MatchingObject != null)
		{
			var r = MatchingObject.GetComponent<RectTransform>();
			var mine = GetComponent<RectTransform>();
			if (mine != null)
			{
				mine.sizeDelta = new Vector2(r.rect.width, r.rect.height);
			}
		}
	}
}
