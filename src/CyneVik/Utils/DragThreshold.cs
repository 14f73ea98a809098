/*
 * Raises the EventSystem drag threshold by screen DPI over 160 without ever lowering it: 10 px at
 * 480 dpi becomes 30.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace CyneVik.Utils
{
    public class DragThreshold: MonoBehaviour
    {
        void Start()
        {
            int oldThreshold = EventSystem.current.pixelDragThreshold;
            EventSystem.current.pixelDragThreshold = Mathf.Max(oldThreshold, (int)(oldThreshold * Screen.dpi / 160f));
        }
    }
}
