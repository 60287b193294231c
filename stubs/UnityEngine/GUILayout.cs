// Stand-in for the Unity engine's IMGUI layout (GUILayout).
namespace UnityEngine
{
    public static class GUILayout
    {
        internal static void BeginPass() { }
        internal static void EndPass() { }
    }
}
