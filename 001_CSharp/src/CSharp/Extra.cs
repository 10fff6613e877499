/*
 * Hides two named UI objects in a scene hierarchy and maps one path prefix onto a fixed app files
 * directory, while the other hooks do nothing. The public DumpGameObject overloads start a
 * recursive walk at a root with no parent, checking each object against its parent's name before
 * descending.
 */
using UnityEngine;
using System;
 
namespace Extra
{
    public class Wrapper
    {
        public static bool ProcessState(cGameManager.eState inState)
        {
            // Returns false for every state.
            return false;
        }

        public static void OnDestroy()
        {

        }

        public static string CheckPersistentDataPath(string inPath)
        {
            // "/ffsvg/a" becomes the fixed files directory followed by "/ffsvg/a"; other paths
            // pass through unchanged, and a null path throws.
            if(inPath.StartsWith("/ffsvg"))
                return "/data/data/com.brimevex.llamaspit/files" + inPath;
            return inPath;
        }

        public static void DumpGameObject(MonoBehaviour inMonoBehaviour)
        {
            DumpGameObject(inMonoBehaviour.gameObject);
        }

        public static void DumpGameObject(GameObject gameObject)
        {
            DumpGameObject(gameObject, null, null, "");
        }

        private static void MoveOffscreen(GameObject inObject)
        {
            try
            {
                if (inObject != null)
                {
                    Vector3 _pos = inObject.transform.position;
                    // Moves only objects still right of -100, so an object already moved stays put
                    // on a later call.
                    if (_pos.x > -100.0f)
                        inObject.transform.position = new Vector3(-200.0f, _pos.y, _pos.z);
                }
            }
            catch (Exception)
            {

            }
        }

        private static bool CheckDumpGameObject(GameObject inGameObject, string inName)
        {
            // A name match returns true even when the object is already inactive.
            if (inGameObject.name.Equals(inName))
            {
                if (inGameObject.activeSelf)
                {
                    MoveOffscreen(inGameObject);
                    inGameObject.SetActive(false);
                }
                return true;
            }
            return false;
        }

        private static bool CheckDumpGameObject(GameObject inParent, string inNameParent, GameObject inChild, string inName)
        {
            // The root has a null parent, so the root itself is never hidden.
            if (inParent != null && inParent.name.Equals(inNameParent))
                if (CheckDumpGameObject(inChild, inName))
                    return true;
            return false;
        }

        private static void DumpGameObject(GameObject inChild, GameObject inParent, GameObject inGrandParent, string indent)
        {
            try
            {
                // A match does not stop recursion into the children, and an exception silently
                // ends the walk of that subtree.
                CheckDumpGameObject(inParent, "Left", inChild, "NickUpsell");
                CheckDumpGameObject(inParent, "Left", inChild, "PrivacyPolicyText");

                foreach (Transform child in inChild.transform)
                {
                    DumpGameObject(child.gameObject, inChild, inParent, "");
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
