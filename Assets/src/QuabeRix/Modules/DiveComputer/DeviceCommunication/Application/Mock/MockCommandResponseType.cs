/*
 * Integer codes for MockCommandResponse.ResponseType; the factory here sets only STATIC.
 */
namespace QuabeRix.Modules.DiveComputer.DeviceCommunication.Application.Mock
{
	public class MockCommandResponseType
	{
		public const int STATIC = 0;
		public const int ITERATIVE = 1;
		public const int LOOP = 2;
		public const int RANDOM = 3;
	}
}
