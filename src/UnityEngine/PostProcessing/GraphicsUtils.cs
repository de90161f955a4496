// The piece of the post-processing package that MaterialFactory calls; no registry serves that package, so it
// is written here, with that one member.
namespace UnityEngine.PostProcessing
{
    public static class GraphicsUtils
    {
        public static void Destroy(Object obj)
        {
            Object.Destroy(obj);
        }
    }
}
