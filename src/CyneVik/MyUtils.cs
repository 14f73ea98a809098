/*
 * Picks an element uniformly; the int Random.Range excludes its upper bound.
 */
using UnityEngine;

namespace CyneVik
{
    public static class MyUtils
    {
        public static T GetRandomElement<T>(T[] array)
        {
            return array[Random.Range(0, array.Length)];
        }
    }
}
