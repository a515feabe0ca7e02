/*
 * Builds the weapon list view. A new list from GameController's weapon-list stream, or an OnSort
 * call, destroys every item button and recreates them from _Weapons in the order of _SortType.
 * Start takes the current GameController.WeaponList and calls OnSort once, which draws the list
 * and sends the current sort on StreamSort. Tapping an item opens the WeaponDetails popup, and its
 * decide action equips that weapon in slot 0.
 */
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;
using UnityGame.Core;

namespace UnityGame.App.View
{
    /// <summary>
    /// The owned weapons, one _PrefabItem button per weapon under _Content, sorted by the chosen
    /// SortType (No ascending, Lv or Rarity descending); a weapon opens WeaponDetails to equip it.
    /// </summary>
    public class WeaponList : MonoBehaviour, IWeaponSelect
    {
        [SerializeField]
        private RectTransform _Content = null;

        [SerializeField]
        private GameObject _PrefabItem = null;

        private Subject<SortType> _StreamSort = new Subject<SortType>();
        private List<GameObject> _Items = new List<GameObject>();
        private List<WeaponParameter> _Weapons = new List<WeaponParameter>();
        private SortType _SortType = SortType.No;

        public IObservable<SortType> StreamSort()
        {
            return _StreamSort;
        }

        /// <summary>
        /// Refresh runs before the stream fires, so subscribers see the list already in the new
        /// order.
        /// </summary>
        public void OnSort(SortType type)
        {
            _SortType = type;
            Refresh();
            _StreamSort.OnNext(type);
        }

        void Start()
        {
            var game = GameController.Instance;
            game.StreamWeaponList.Subscribe(list =>
            {
                _Weapons = list;
                Refresh();
            }).AddTo(gameObject);

            // The stream delivers only lists sent after this subscription, so the current list is
            // read directly.
            if (game.WeaponList != null)
            {
                _Weapons = game.WeaponList;
            }
            // Also marks the default order on the sort buttons.
            OnSort(_SortType);
        }

        void Refresh()
        {
            // Every item is destroyed and rebuilt, so a list of n weapons creates n new buttons on
            // each refresh.
            _Items.ForEach(Destroy);
            _Items.Clear();

            foreach (var weapon in Sorted())
            {
                // This copy is what the click listener below captures.
                var w = weapon;
                var item = Instantiate(_PrefabItem);
                item.SetActive(true);
                item.transform.SetParent(_Content, false);
                item.FindEx("TextName").GetText().text = string.Format("{0} {1} Lv{2}", w.Name1, w.Name2, w.Lv);
                item.GetButton().onClick.AddListener(() => Select(w, item.transform));
                _Items.Add(item);
            }
        }

        /// <summary>
        /// Ties in Lv or Rarity fall back to ascending No, e.g. Lv 5 No 3, then Lv 5 No 7, then Lv
        /// 2 No 1.
        /// </summary>
        IEnumerable<WeaponParameter> Sorted()
        {
            switch (_SortType)
            {
                case SortType.Lv:
                    return _Weapons.OrderByDescending(w => w.Lv).ThenBy(w => w.Weapon.No);
                case SortType.Rarity:
                    return _Weapons.OrderByDescending(w => w.Weapon.Rarity).ThenBy(w => w.Weapon.No);
                default:
                    return _Weapons.OrderBy(w => w.Weapon.No);
            }
        }

        /// <summary>
        /// parent is the tapped item's transform, passed on to the popup; deciding always equips
        /// into slot 0.
        /// </summary>
        void Select(WeaponParameter w, Transform parent)
        {
            UIManager.Instance.Show("WeaponDetails", new PopupParam
            {
                ArgmentObject = new WeaponDetails.WeaponDetailsParam
                {
                    Parameter = w,
                    ShowType = WeaponDetails.ShowType.Equipment,
                    Parent = parent,
                },
            }).SetDecide(() => GameController.Instance.ApplyEquip(0, w.Weapon.No));
        }
    }
}
