// Stand-in for Unity IAP (UnityEngine.Purchasing): the game only has a `using` line, so an empty placeholder.
namespace UnityEngine.Purchasing
{
    public static class Placeholder { }
}
