namespace UnityGame.App
{
    /// <summary>
    /// A weapon list that sort buttons can reorder; StreamSort tells the chosen order.
    /// </summary>
    public interface IWeaponSelect
    {
        void OnSort(SortType type);
        UniRx.IObservable<SortType> StreamSort();
    }

    public enum SortType
    {
        No,
        Lv,
        Rarity,
    }
}
