/*
 * A popup that shows one weapon's name, rarity, special and shell-type icons, level, attack and
 * next cost, in a layout chosen by ShowType. OnOpen reads a WeaponDetailsParam from the popup
 * argument, fills in the fixed fields, places itself after the parent in sibling order and calls
 * Refresh. While the popup is open, weapon-list updates that carry the same weapon number replace
 * the parameter and refresh it again. StreamWeapon emits the shown weapon on open and null on
 * close. The gacha views close only through the end-animation callbacks of child SideContent
 * objects.
 */
using DG.Tweening;
using Parameter;
using System;
using System.Linq;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityGame.App.Anim;
using UnityGame.App.AssetBundles;
using UnityGame.Core;
using UnityGame.Core.UI;
using UnityGame.Utility;

namespace UnityGame.App.View
{
    public class WeaponDetails : UIBase
    {
        /// <summary>
        /// Passed in through the popup's ArgmentObject. OnOpen dereferences both Parameter and
        /// Parent, so both must be set.
        /// </summary>
        public class WeaponDetailsParam
        {
            public WeaponParameter Parameter { get; set; }
            public ShowType ShowType { get; set; }
            public Transform Parent { get; set; }
        }

        /// <summary>
        /// Listeners receive the weapon when the popup opens and null when it closes.
        /// </summary>
        private Subject<WeaponParameter> _StreamWeapon = new Subject<WeaponParameter>();
        public IObservable<WeaponParameter> StreamWeapon { get { return _StreamWeapon; } }

        [SerializeField]
        private Text _TextName = null;
        [SerializeField]
        private Image _ImageRarity = null;
        [SerializeField]
        private Image _ImageSpecial = null;
        [SerializeField]
        private Image _ImageShellType = null;
        [SerializeField]
        private Text _TextLv = null;
        [SerializeField]
        private Text _TextAtk = null;
        [SerializeField]
        private Text _TextCost = null;
        [SerializeField]
        private Text _TextAcquired = null;
        [SerializeField]
        private GameObject _CostBg = null;
        [SerializeField]
        private GameObject _ImageLv = null;
        [SerializeField]
        private GameObject _ImageAtk = null;
        [SerializeField]
        private Button _BtnEquipment = null;
        [SerializeField]
        private GameObject _Dummy = null;

        /// <summary>
        /// Set in OnOpen and replaced by list updates. Refresh reads it, so it must be set before
        /// Refresh runs.
        /// </summary>
        private WeaponParameter _WeaponParameter;
        private ShowType _ShowType;
        /// <summary>
        /// Makes repeated OnClose calls in the gacha modes start the end animations only once,
        /// until a callback clears the flag.
        /// </summary>
        private bool _IsPlayingCloseAnim = false;

        private void Start()
        {
            // The button is shown only in Equipment mode, and the Where also ignores clicks in any
            // other mode.
            _BtnEquipment
                .OnClickAsObservable()
                .ThrottleFirst( TimeSpan.FromSeconds( 0.1f ) )
                .Where( _ => _ShowType == ShowType.Equipment )
                .Subscribe(
                    _ =>
                    {
                        OnDecide();
                    }
                );

            // Updates are ignored while the UI is hidden or before any weapon has been opened. The
            // list is searched by weapon number, and a weapon missing from the list leaves the
            // display unchanged.
            Singleton<GameController>
                .Instance
                .StreamWeaponList
                .Where( _ => _UI.activeSelf )
                .Where( _ => _WeaponParameter != null )
                .Select(
                    list =>
                    {
                        return list.Where( w => w.Weapon.No == _WeaponParameter.Weapon.No ).FirstOrDefault();
                    }
                )
                .Where( param => param != null )
                .Subscribe(
                    param =>
                    {
                        _WeaponParameter = param;

                        Refresh();
                    }
                );
        }

        public override void OnOpen()
        {
            base.OnOpen();

            // The argument must be a WeaponDetailsParam, because its members are read below
            // without a check.
            var param = _PopupParam.ArgmentObject as WeaponDetailsParam;

            _ShowType = param.ShowType;
            _WeaponParameter = param.Parameter;

            _TextName.text = $"{_WeaponParameter.Name1}\n{_WeaponParameter.Name2}";
            _ImageRarity.sprite = UIManager.Instance.GetRaritySprite( _WeaponParameter.Weapon.Rarity );
            _ImageRarity.SetNativeSize();
            _ImageSpecial.sprite = UIManager.Instance.GetSpecialSprite( _WeaponParameter.Weapon.Special );
            _ImageShellType.sprite = UIManager.Instance.GetShellType( _WeaponParameter.Shell.Type, true );

            _StreamWeapon.OnNext( _WeaponParameter );

            // Places the popup directly after the parent among the siblings, so it is drawn above
            // the parent.
            transform.SetSiblingIndex( param.Parent.GetSiblingIndex() + 1 );

            _IsPlayingCloseAnim = false;

            Refresh();
        }

        public override void OnClose()
        {
            switch ( _ShowType )
            {
                case ShowType.GachaGet:
                case ShowType.GachaAcquired:
                    {
                        if( _IsPlayingCloseAnim == false )
                        {
                            _IsPlayingCloseAnim = true;

                            // Every SideContent, inactive ones included, gets a callback. Each
                            // callback checks IsShow, so only a callback that runs while the popup
                            // is still shown closes it, clears the header and emits null.
                            GetComponentsInChildren<SideContent>(true)
                                .ToList()
                                .ForEach( x => x.EndAnim( () =>
                                {
                                    if ( IsShow == false ) return;

                                    base.OnClose();

                                    SetHeaderText( null );
                                    _StreamWeapon.OnNext( null );

                                    _IsPlayingCloseAnim = false;
                                } ) );
                        }
                    }
                    break;
                // Equipment and Detail close at once, without waiting for any animation.
                default:
                    {
                        base.OnClose();
                        SetHeaderText( null );
                        _StreamWeapon.OnNext( null );
                    }
                    break;
            }
        }

        void Refresh()
        {
            // The sign of NextCost is flipped before formatting, so -500 is shown as ToUnit of
            // 500.
            _TextLv.text = $"{_WeaponParameter.Lv}";
            _TextAtk.text = $"{_WeaponParameter.Dps.ToUnit()}";
            _TextCost.text = $"{(-_WeaponParameter.NextCost).ToUnit()}";

            // GachaAcquired hides level and attack and shows the acquired text and cost background
            // instead; every other mode does the reverse.
            _ImageLv.SetActive( _ShowType != ShowType.GachaAcquired );
            _ImageAtk.SetActive( _ShowType != ShowType.GachaAcquired );
            _TextAcquired.enabled = _ShowType == ShowType.GachaAcquired;
            _CostBg.SetActive( _ShowType == ShowType.GachaAcquired );

            _TextLv.enabled = _ShowType != ShowType.GachaAcquired;
            _TextAtk.enabled = _ShowType != ShowType.GachaAcquired;
            _BtnEquipment.gameObject.SetActive( _ShowType == ShowType.Equipment );

            // Reset first so that only the two gacha modes show the dummy. Detail matches no case
            // and sets no header text.
            _Dummy.SetActive( false );

            switch ( _ShowType )
            {
                case ShowType.Equipment:
                    SetHeaderText( "Text_Equipment" );
                    break;
                case ShowType.GachaGet:
                    SetHeaderText( "Text_GachaResult" );
                    _Dummy.SetActive( true );
                    break;
                case ShowType.GachaAcquired:
                    SetHeaderText( "Text_GachaResult" );
                    _Dummy.SetActive( true );
                    break;
            }
        }

        protected override void PlaySeDecide()
        {
            // 決定音はなし   
        }

        /// <summary>
        /// Selects the layout in Refresh and the close path in OnClose. Only Equipment shows the
        /// equip button.
        /// </summary>
        public enum ShowType
        {
            Equipment,
            Detail,
            GachaGet,
            GachaAcquired,
        }
    }
}
