/*
 * Bundles a weapon at level Lv with its weapon, shell, orbit and special data, two name parts, and
 * damage, next damage, next cost, DPS and special damage values; Lv is a ulong, never negative.
 */
using UnityEngine;

namespace UnityGame.App
{
    public class WeaponParameter
    {
        #region Property

        public ulong Lv { set; get; }
        public WeaponData Weapon { set; get; }
        public ShellData Shell { set; get; }
        public OrbitData Orbit { set; get; }
        public SpecialData Special { set; get; }
        public ShellData SpShell { set; get; }
        public string Name1 { set; get; }
        public string Name2 { set; get; }
        public CustomInteger Damage { set; get; }
        public CustomInteger NextDamage { set; get; }
        public CustomInteger NextCost { set; get; }
        public CustomInteger Dps { set; get; }
        public CustomInteger SpDamage { set; get; }

        #endregion
    }
}
