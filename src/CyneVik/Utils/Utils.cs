using UnityEngine;
using UnityEngine.EventSystems;

namespace CyneVik.Utils
{
    public static class Utils
    {
        /// <summary>
        /// True while the pointer is over UI.
        /// </summary>
        public static bool IsClickUI()
        {
            return EventSystem.current.IsPointerOverGameObject();
        }

        public static void ClearChildTransforms(this Transform transform)
        {
            foreach (Transform child in transform)
            {
                Object.Destroy(child.gameObject);
            }
        }

        /// <summary>
        /// Returns the elements in random order; the array itself is left as it was.
        /// </summary>
        public static T[] Shuffle<T>(this T[] array)
        {
            var result = (T[])array.Clone();
            for (int i = result.Length - 1; i > 0; i--)
            {
                var j = Random.Range(0, i + 1);
                var temp = result[i];
                result[i] = result[j];
                result[j] = temp;
            }
            return result;
        }
    }
}
