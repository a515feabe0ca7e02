namespace UnityGame.App
{
    /// <summary>
    /// Hands out ids, new ones on each call.
    /// </summary>
    public interface IID
    {
        int GetID();
    }
}
