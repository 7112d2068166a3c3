/*
 * A MonoBehaviour with no members, so it adds no behaviour to its GameObject.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class MoviePlayer : MonoBehaviour
{
    
}
