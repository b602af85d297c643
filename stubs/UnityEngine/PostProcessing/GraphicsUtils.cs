// Stand-in for the post-processing stack's GraphicsUtils: Destroy ends an engine object (a material, a texture)
// in play mode, as Destroy does.
namespace UnityEngine.PostProcessing
{
    public static class GraphicsUtils
    {
        public static void Destroy(Object obj)
        {
            if (obj != null) Object.Destroy(obj);
        }
    }
}
