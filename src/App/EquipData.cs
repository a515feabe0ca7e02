/*
 * Holds a slot number together with a WeaponParameter as two plain settable properties with no
 * checks.
 */
using UnityEngine; 
using UnityEngine.UI; 
using UnityGame.Cryptography; 
using UnityGame.App.Model; 
using UnityGame.App.View; 
using UnityGame.Core; 
using UnityGame.Utility;

namespace UnityGame.App
{
    public class EquipData
    {
        public int Slot { get; set; }
        public WeaponParameter WeaponParameter { get; set; }
    }
}
