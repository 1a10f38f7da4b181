/*
 * Gives bestiary screens two helpers: one finds a child object by a slash-separated path, and one
 * splits camel-case text at each capital letter.
 */
using UnityEngine;
using System.Text;

public class BestiaryScreen : MonoBehaviour {

    /// <summary>
    /// Walks the path one level at a time through direct children only. A segment that is not found
    /// is skipped, and the search goes on from the current object, so "A/B" can still find B
    /// directly under the parent. It returns null only when no segment matched.
    /// </summary>
    protected static GameObject FindChild(GameObject parent, string childName) {
        string[] hierarchy = childName.Split('/');

        GameObject currentParent = parent;
           
        foreach(string childPart in hierarchy) {
            foreach(Transform child in currentParent.transform) {
                if(child.gameObject.name.Equals(childPart)) {
                    currentParent = child.gameObject;
                    break;
                }
            }
        }

        if(currentParent == parent) {
            return null;
        }

        return currentParent;
    }

    /// <summary>
    /// Inserts c before each capital that is not already after a space. The first character is
    /// never split, e.g. "AbCd" with a newline gives "Ab\nCd". Null or empty text returns an empty
    /// string.
    /// </summary>
    protected string AddCharToString(string text, char c) {
        if(string.IsNullOrEmpty(text)) {
            return string.Empty;
        }

        StringBuilder sb = new StringBuilder(text.Length * 2);

        sb.Append(text[0]);
        for(int i = 1; i < text.Length; i++) {

            if(char.IsUpper(text[i]) && text[i - 1] != ' ') {
                sb.Append(c);
            }
            sb.Append(text[i]);
        }

        return sb.ToString();
    }
}
