/*
 * Declares a canned reply to a mocked command: the command it answers, a response type code, and
 * the list of responses to return.
 */
using System.Collections.Generic;
using QuabeRix.Modules.DiveComputer.DeviceCommunication.Application.Mock;

namespace Assets.Scripts.Communication.DeviceCommunication.Application.Mock
{
    public interface MockCommandResponse
    {
        MockDCCommand Command { get; set; }
        int ResponseType { get; set; }
        List<Helpers.IResponseDTO> GetResponses();
    }

}
