using UnityEngine;

namespace UnityGame.App
{
    /// <summary>
    /// A weapon asset: its number, rarity, special, names and Lv 1 damage and upgrade cost.
    /// </summary>
    public class WeaponData : ScriptableObject
    {
        public int No;
        public int Rarity;
        public int Special;
        public string Name1;
        public string Name2;
        public double Damage;
        public double Cost;
        public ShellData Shell;
        public ShellData SpShell;
        public OrbitData Orbit;
        public SpecialData SpecialData;
    }

    /// <summary>
    /// A shell asset; Type picks the shell-type icon.
    /// </summary>
    public class ShellData : ScriptableObject
    {
        public int Type;
    }

    /// <summary>
    /// How a weapon fires.
    /// </summary>
    public class OrbitData : ScriptableObject
    {
        public float ShotsPerSec;
    }

    /// <summary>
    /// A weapon's special attack.
    /// </summary>
    public class SpecialData : ScriptableObject
    {
        public float DamageRate;
    }
}
