/*
 * Extension methods that walk up a GameObject's transform parents, starting from the object
 * itself, to find the nearest one carrying a component of type T.
 */
using UnityEngine;

namespace SnapAndPlug
{
    public static class SnapFixUnityBugs
    {
		/// <summary>
		/// Returns the first object in the chain, self included, that has a T, or null when the
		/// root is passed without one or the start is null.
		/// </summary>
		public static GameObject firstAncestorWithComponent<T>(this GameObject startPoint) where T : Component
        {
            var curGameObject = startPoint;
            while (curGameObject != null)
            {
                if (curGameObject.GetComponent<T>() != null)
                {
                    return curGameObject;
                }
                // Stops at the root rather than stepping onto a missing parent.
                if (curGameObject.transform.parent == null)
                {
                    return null;
                }
                curGameObject = curGameObject.transform.parent.gameObject;
            }
            return curGameObject;
        }

        /// <summary>
        /// Same upward walk, but returns the found component itself, or null if no object in the
        /// chain has one.
        /// </summary>
        public static T firstComponentOnAncestor<T>(this GameObject startPoint) where T : Component
        {
            var curGameObject = startPoint;
            T someComponent = null;

            while (curGameObject != null)
            {
                someComponent = curGameObject.GetComponent<T>();
                if (someComponent != null)
                {
                    return someComponent;
                }
                if (curGameObject.transform.parent == null)
                {
                    return someComponent; // which will be null
                }

                curGameObject = curGameObject.transform.parent.gameObject;
            }

            return someComponent; // which will be null
        }
    }
}
