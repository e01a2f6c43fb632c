// Stand-in for the Spine runtime (Spine.Unity): the game only has `using Spine.Unity;` lines, so an empty placeholder.
namespace Spine.Unity
{
    public static class Placeholder { }
}
