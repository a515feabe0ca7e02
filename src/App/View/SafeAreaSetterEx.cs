/*
 * On vertically long screens, adds a SafeAreaSetter to every child button named ButtonClose,
 * inactive ones included, unless it sits under a CommonPopup, and then removes itself.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityGame.Core;

namespace UnityGame.App.View
{
	public class SafeAreaSetterEx : SafeAreaSetter
	{
		/// <summary>
		/// Base Awake is not called, so this object itself is never moved or scaled.
		/// </summary>
		protected override void Awake() {
			if(AdUtility.IsVerticallyLong())
			{
				gameObject.GetComponentsInChildren<Button>(true)
						.Where(x => x.gameObject.name.Equals("ButtonClose"))
						.Where(x => x.GetComponentInParent<CommonPopup>() == null)
						.ToList().ForEach(x => {
							x.gameObject.AddComponent<SafeAreaSetter>();
						});
			}
			Destroy(this);
		}
	}
}
