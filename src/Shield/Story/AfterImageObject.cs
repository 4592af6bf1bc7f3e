/*
 * Pairs a character position with a GameObject in two private fields that nothing in the class
 * reads.
 */
using UnityEngine;

namespace Shield.Story
{
    public class AfterImageObject
    {
        CharacterPosition chracterPosition;
        GameObject afterImageObject;
    }
}
