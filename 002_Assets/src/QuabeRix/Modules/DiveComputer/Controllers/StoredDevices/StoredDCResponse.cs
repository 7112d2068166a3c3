using Assets.Scripts.Platform;
using CrashReporting;
using ezobjectpools;
using I2.Loc;
using IngameDebugConsole;
using JetBrains.Annotations;
using LitMotion;
using LogDownload.Container.Application.FileManagement;
using ManifestRecordParsers.Models;
using Mediation.CommandPattern;
using Mediation.Responders;
using NeptuneNetwork;
using NeptunePipeline.Container;
using NeptunePipeline.Container.Adaptive;
using NeptuneSync.Connections;
using NeptuneSync.DigitalOcean;
using NeptuneSync.Results;
using Newtonsoft.Json;
using NeptunePipeline.DTO;
using QuabeRix.App.CommonTools;
using QuabeRix.TELBETEC.Widgets.Notification;
using QuabeRix.Modules.DiveComputer.Controllers;
using QuabeRix.Modules.DiveComputer.Controllers.DiveComputerAgent;
using QuabeRix.Modules.DiveComputer.Controllers.StoredDevices;
using QuabeRix.Modules.DiveComputer.DiveComputerWindow;
using QuabeRix.Modules.DiveComputer.DiveComputerWindow.Panels.Common;
using QuabeRix.Modules.DiveComputer.Persistence;
using CalraTo;
using CalraTo.Logging;
using SLS.Utility.PhoneNumbers;
using System;
using UnityEngine;
using UIConstants = Assets.Scripts.UI.Theme.UIConstants;
using UIColors = Assets.Scripts.UI.Theme.UIColors;
using UIStyleFonts = Assets.Scripts.UI.Theme.StyleFonts;
using UIAtlasIconKeys = Assets.Scripts.UI.Theme.UIAtlasIconKeys;
using UIAtlasJoinKeys = Assets.Scripts.UI.Theme.UIAtlasJoinKeys;
using Application = UnityEngine.Device.Application;
using Random = System.Random;
using static QuabeRix.TELBETEC.Views.PopupWindows.TipsAndToolsWindowCreator;
using static LogDownload.Container.Application.FileManagement.StartupImageFileDownloadToMemory;
using Assets.Scripts.Communication.DeviceCommunication.Helpers;

namespace QuabeRix.Modules.DiveComputer.Controllers.StoredDevices
{
    /// <summary>
    /// Plain mutable response used to report the result of stored dive computer operations. Success
    /// false with an ErrorCode and ErrorMessage is what the notifier shows as an error notice with
    /// a tappable dialogue; with Success true the code and message are not read by the notifier.
    /// </summary>
    public class StoredDCResponse : IResponseDTO
    {
        public bool Success { get; set; }
        /// <summary>
        /// Shown to the user in the error notice title and used to choose the short friendly
        /// message, so it should be set whenever Success is false.
        /// </summary>
        public int ErrorCode { get; set; }
        public string ErrorMessage { get; set; }
    }
}
