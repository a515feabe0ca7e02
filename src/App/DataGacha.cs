using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityGame.App
{
    /// <summary>
    /// The shop's items; PurchaseItem and HuaweiPayChecker refer to them by index.
    /// </summary>
    public class DataGacha : ScriptableObject
    {
        public List<PurchaseData> PurchaseList = new List<PurchaseData>();
    }

    /// <summary>
    /// One shop item: what it gives, how many, and the price, name and description billed.
    /// </summary>
    [Serializable]
    public class PurchaseData
    {
        public PurchaseItemType Type;
        public int Num;
        public double Price;
        public string Name;
        public string Desc;
    }

    public enum PurchaseItemType
    {
        GachaTicket,
        EnhancementAll,
    }
}
