/*
 * Builds canned mock replies for a named command. Each reply holds one DiveComputerResponse, is
 * marked STATIC, and has the command's return type set to that response type. GetResponses hands
 * the list back as IResponseDTO, so callers need not know T.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Communication.DeviceCommunication.Application.Mock;
using Assets.Scripts.Communication.DeviceCommunication.Helpers;

namespace QuabeRix.Modules.DiveComputer.DeviceCommunication.Application.Mock
{
	public class MockCommandResponse<T> : MockCommandResponse where T : IResponseDTO
	{
		public List<T> Responses;

		public MockDCCommand Command { get; set; }
		public int ResponseType { get; set; }

		public List<IResponseDTO> GetResponses()
		{
			// Each typed entry is cast to the interface. A null Responses makes Select throw
			// ArgumentNullException, and an empty list gives an empty result.
			return Responses.Select(dto => (IResponseDTO)dto).ToList();
		}
	}

	public class MockCommandResponseFactory
	{
		public static MockCommandResponse<DiveComputerResponse<T>> ConstructDCResponse<T>(string commandName, T data)
		{
			return new MockCommandResponse<DiveComputerResponse<T>>
			{
				Command = new MockDCCommand
				{
					Name = commandName,
					ReturnType = typeof(DiveComputerResponse<T>)
				},
				ResponseType = MockCommandResponseType.STATIC,
				Responses = new List<DiveComputerResponse<T>>
				{
					new DiveComputerResponse<T>{
						Data = data,
						Success = true,
					}
				}
			};
		}

		/// <summary>
		/// T here only fixes the response and return types, so the caller passes no data value.
		/// </summary>
		public static MockCommandResponse<DiveComputerResponse<T>> ConstructDCResponseWithError<T>(string commandName, int errorCode, string errorMessage)
		{
			return new MockCommandResponse<DiveComputerResponse<T>>
			{
				Command = new MockDCCommand
				{
					Name = commandName,
					ReturnType = typeof(DiveComputerResponse<T>)
				},
				ResponseType = MockCommandResponseType.STATIC,
				Responses = new List<DiveComputerResponse<T>>
				{
					new DiveComputerResponse<T>{
						// Data is not set here; only the failure flag, code and message are
						// filled.
						Success = false,
						ErrorCode = errorCode,
						ErrorMessage = errorMessage
					}
				}
			};
		}
	}
}
