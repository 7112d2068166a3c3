/*
 * Maps a device response to an optional UI action: a failure yields a closure that opens the error
 * dialogue with the response's code and message, and a success yields null. The action is only
 * built, not run, so the caller decides when to invoke it.
 */
using System;

 
 
 
using QuabeRix.Modules.DiveComputer.Controllers.DiveComputerAgent;
using QuabeRix.Modules.DiveComputer.DiveComputerWindow;
using QuabeRix.Modules.DiveComputer.DiveComputerWindow.Panels.Common;
using Assets.Scripts.Communication.DeviceCommunication.Helpers;

namespace QuabeRix.Modules.DiveComputer.Controllers
{
    public static class ResponseHandler
    {
        // On success no popup action is returned
        public static Action ReceiveResponse(IResponseDTO response, DCDeviceAgent dcAgent)
        {
            if (response.Success) { return SuccessfulResponses(response, dcAgent); };
            return GetErrorPopup(response);
        }

        private static Action SuccessfulResponses(IResponseDTO response, DCDeviceAgent dcAgent)
        {
            return null;
        }





        #region Error Popups & Strings

        // Message for error popup
        public static Action GetErrorPopup(this IResponseDTO response)
        {

            // The closure captures the response and reads its code and message only when invoked.
            return  () => { DiveComputerDialogues.ShowErrorDialogue(response.ErrorCode, response.ErrorMessage);};

          
        }

     
        #endregion
    }
}
