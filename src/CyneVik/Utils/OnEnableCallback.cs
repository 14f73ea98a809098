/*
 * Invokes the inspector-assigned event each time this object becomes enabled, including the first
 * activation.
 */
using UnityEngine;

namespace CyneVik.Utils
{
    public class OnEnableCallback : MonoBehaviour
    {
        public UnityEngine.Events.UnityEvent onEnable;

        void OnEnable()
        {
            if (onEnable != null) {
                onEnable.Invoke();
            }
        }
    }
}
