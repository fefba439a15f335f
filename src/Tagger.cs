/*
 * Lets a GameObject carry any number of string tags in a list, checked with ContainsTag.
 */
using System.Collections.Generic;
using UnityEngine;

public class Tagger : MonoBehaviour
{
    public List<string> Tags = new List<string>();
}

static class TaggerExtension
{
    public static bool ContainsTag(this GameObject go, string tag)
    {
        var tagger = go.GetComponent<Tagger>();

        // An object without a Tagger counts as having no tags, so the check returns false.
        if (tagger != null)
        {
            if (tagger.Tags.Contains(tag))
                return true;
        }

        return false;
    }
}
