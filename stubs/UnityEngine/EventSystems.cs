// Stand-in for Unity's EventSystems: the pointer's data kept by StandaloneInputModule, and the
// enter and exit messages sent as the host moves the pointer.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public interface IPointerEnterHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
    }

    public class PointerEventData
    {
        public RaycastResult pointerCurrentRaycast;
        /// <summary>The object under the pointer and its parents.</summary>
        public List<GameObject> hovered = new List<GameObject>();
    }

    public class StandaloneInputModule : MonoBehaviour
    {
        public const int kMouseLeftId = -1;
        readonly Dictionary<int, PointerEventData> pointerData = new Dictionary<int, PointerEventData>();

        protected PointerEventData GetLastPointerEventData(int id) => pointerData.TryGetValue(id, out var data) ? data : null;

        /// <summary>The host's mouse: exit goes to what the pointer leaves, then enter to what it reaches.</summary>
        public void MovePointer(GameObject target)
        {
            if (!pointerData.TryGetValue(kMouseLeftId, out var data)) pointerData[kMouseLeftId] = data = new PointerEventData();
            var now = new List<GameObject>();
            for (Transform t = target?.transform; t != null; t = t.parent) now.Add(t.gameObject);
            var before = data.hovered;
            data.hovered = now;
            data.pointerCurrentRaycast.gameObject = target;
            foreach (var go in before)
                if (!now.Contains(go) && go != null)
                    foreach (var handler in go.GetComponents<IPointerExitHandler>()) handler.OnPointerExit(data);
            foreach (var go in now)
                if (!before.Contains(go))
                    foreach (var handler in go.GetComponents<IPointerEnterHandler>()) handler.OnPointerEnter(data);
        }
    }
}
