/*
 * Carries the outcome of a stored-device operation as plain settable properties that satisfy
 * IResponseDTO, so it can go to any code taking that interface, such as ResponseHandler or the
 * notifier's error display.
 */
using Assets.Scripts.Platform;
using ezobjectpools;
using I2.Loc;
using IngameDebugConsole;
using JetBrains.Annotations;
using LitMotion;
using Newtonsoft.Json;
using QuabeRix.App.CommonTools;
using QuabeRix.TELBETEC.Widgets.Notification;
using QuabeRix.Modules.DiveComputer.Controllers;
using QuabeRix.Modules.DiveComputer.Controllers.DiveComputerAgent;
using QuabeRix.Modules.DiveComputer.Controllers.StoredDevices;
using QuabeRix.Modules.DiveComputer.DiveComputerWindow;
using QuabeRix.Modules.DiveComputer.DiveComputerWindow.Panels.Common;
using QuabeRix.Modules.DiveComputer.Persistence;
using CalraTo;
using System;
using UnityEngine;
using Application = UnityEngine.Device.Application;
using Random = System.Random;
using Assets.Scripts.Communication.DeviceCommunication.Helpers;

namespace QuabeRix.Modules.DiveComputer.Controllers.StoredDevices
{
    public class StoredDCResponse : IResponseDTO
    {
        public bool Success { get; set; }
        /// <summary>
        /// When such a response reaches DCNotifier.NotiError, this code fills the notification
        /// title and selects the short friendly message.
        /// </summary>
        public int ErrorCode { get; set; }
        public string ErrorMessage { get; set; }
    }
}
