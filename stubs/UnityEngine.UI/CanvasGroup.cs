// Stand-in for Unity's CanvasGroup: alpha and interactable for a UI subtree. Selectable.IsInteractable
// honours the interactable flag of every enabled group above it, as Unity does.
namespace UnityEngine
{
    public class CanvasGroup : Behaviour
    {
        [SerializeField] private float m_Alpha = 1f;

        public float alpha { get => m_Alpha; set => m_Alpha = value < 0f ? 0f : value > 1f ? 1f : value; }
        public bool interactable { get; set; } = true;
        public bool ignoreParentGroups { get; set; }
    }
}
