/*
 * Static hub through which frames announce themselves to every subscribed handler, such as
 * FrameController; with no subscribers, Register does nothing.
 */
using Assets.Scripts.UI.GUI.Desktop.HeaderMenu;
using Assets.Scripts.UI.GUI.Mobile;
using System;
using UnityEngine;

namespace QuabeRix.TELBETEC.Frames
{
    public class FrameRegistrar
    {
        public static Action<Frame> OnRegister;

        public static void Register(Frame frame)
        {
            OnRegister?.Invoke(frame);
        }
    }
}
