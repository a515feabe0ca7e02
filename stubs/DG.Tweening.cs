// Stand-in for DOTween (DG.Tweening): the game only imports the namespace and uses nothing in it.
namespace DG.Tweening
{
    // A namespace without a type does not reach the compiled assembly.
    internal static class Placeholder { }
}
