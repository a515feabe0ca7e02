/*
 * On vertically long screens, shifts or shrinks its RectTransform once in Awake and then removes
 * itself. _IsScaling chooses between the two adjustments.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityGame.Core;

namespace UnityGame.App.View
{
	public class SafeAreaSetter : MonoBehaviour
	{
		[SerializeField]
		private bool _IsScaling = false;

		protected virtual void Awake() {
			
			if(AdUtility.IsVerticallyLong())
			{
				if(_IsScaling)
				{
					AdjustScaling(gameObject);
				}
				else
				{
					AdjustPosition(gameObject);
				}
			}
			Destroy(this);
		}

		protected void AdjustPosition(GameObject go) {
			RectTransform rect = go.GetComponent<RectTransform>();
			// Elements above world y 0 move down 132 and those below move up 102. An element at
			// exactly 0 is left alone.
			if(transform.position.y > 0.0f)
			{
				rect.AddAnchoredPositionY(-132);
			}
			else if(transform.position.y < 0.0f)
			{
				rect.AddAnchoredPositionY(102);
			}
		}

		protected void AdjustScaling(GameObject go) {
			RectTransform rect = go.GetComponent<RectTransform>();
			Vector2 size = rect.sizeDelta;
			// Height shrinks by 234, and the element also moves down by 30.
			size.y -= 234;
			rect.sizeDelta = size;
			rect.AddAnchoredPositionY(-30.0f);
		}
	}
}
