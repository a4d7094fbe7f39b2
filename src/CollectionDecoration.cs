/*
 * Holds only the kinds of decoration a collected egg can carry.
 */
using UnityEngine;

public class CollectionDecoration : MonoBehaviour
{
    public enum DecorationType
    {
        none,
        uniao
    }
}
