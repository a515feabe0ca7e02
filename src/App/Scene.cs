namespace UnityGame.App
{
    /// <summary>
    /// Build indices of the scenes loaded by number.
    /// </summary>
    public enum Scene
    {
        Boot = 0,
        TitleScene = 1,
    }
}
