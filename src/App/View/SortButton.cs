/*
 * Makes one sort-order button inside a weapon-select panel. A click asks the parent IWeaponSelect
 * to sort by this button's SortType. Every emission of the parent's sort stream then restyles each
 * button as selected, if the type matches, or unselected.
 */
using System;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;
using UnityGame.Core;

namespace UnityGame.App.View
{
    public class SortButton : MonoBehaviour
    {
        /// <summary>
        /// Index 0 is the unselected background and index 1 the selected one, so at least two
        /// sprites must be assigned.
        /// </summary>
        [SerializeField]
        private Sprite[] _SpriteBg = null;
        [SerializeField]
        private Image _ImageBg = null;
        [SerializeField]
        private Text _Text = null;
        [SerializeField]
        private SortType _SortType;

        /// <summary>
        /// Captured in Awake before any restyling, so that deselection can restore the authored
        /// text color.
        /// </summary>
        Color _DefaultTextColor;

        void Awake()
        {
            _DefaultTextColor = _Text.color;

            var weaponSelect = GetComponentInParent<IWeaponSelect>();

            // The result is null when the object has no Button. The throttle drops extra clicks
            // that come within 0.1 s of one that passed.
            var button =
                gameObject
                    .GetComponent<Button>()
                    ?.OnClickAsObservable()
                    .ThrottleFirst(TimeSpan.FromSeconds(0.1f));

            button?.Subscribe(
                _ =>
                {
                    weaponSelect.OnSort(_SortType);
                }
            );

            weaponSelect.StreamSort()
                .Where(type => type == _SortType)
                .Subscribe(
                    _ =>
                    {
                        _ImageBg.sprite = _SpriteBg[1];
                        _Text.color = Color.white;
                    }
                );

            weaponSelect.StreamSort()
                .Where(type => type != _SortType)
                .Subscribe(
                    _ =>
                    {
                        _ImageBg.sprite = _SpriteBg[0];
                        _Text.color = _DefaultTextColor;
                    }
                );
        }
    }
}
