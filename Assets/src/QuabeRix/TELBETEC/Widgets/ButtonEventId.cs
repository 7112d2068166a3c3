/*
 * Component that stores a string event identifier on a GameObject.
 */
using System;
using UnityEngine.Events;
using UnityEngine;

namespace QuabeRix.TELBETEC.Widgets
{
    [Serializable]
    public class ButtonEventId : MonoBehaviour
    {
        public string eventId;
    }
}
