// Stand-in for Unity's standard image effects (UnityStandardAssets.ImageEffects): camera components
// whose only state is whether they are enabled; nothing is rendered.
namespace UnityStandardAssets.ImageEffects
{
    public class BlurOptimized : UnityEngine.Behaviour { }

    public class Fisheye : UnityEngine.Behaviour { }

    public class Twirl : UnityEngine.Behaviour { }
}
