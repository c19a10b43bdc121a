// Stand-in for UnityEngine.UI.GridLayoutGroup and LayoutRebuilder (Unity UI layout; no layout is computed), written for this project's callers.
namespace UnityEngine.UI
{
    public class GridLayoutGroup : MonoBehaviour
    {
    }

    public static class LayoutRebuilder
    {
        public static void MarkLayoutForRebuild(RectTransform rect)
        {
        }
    }
}
