/*
 * Awake stores the result of AmIGod in static fields, and AmIGod returns false.
 */
using UnityEngine;

namespace CyneVik.Utils
{
    public class Godmode : MonoBehaviour
    {
        private static bool godmode;
        private static bool cached;

        void Awake()
        {
            godmode = AmIGod();
            cached = true;
        }

        public static bool AmIGod()
        {
            return false;
        }
    }
}
