/*
 * Response DTO that starts with Success set to true. The other members stay default until set.
 */
using Assets.Scripts.Communication.DeviceCommunication.Helpers;

namespace QuabeRix.Mediation.CommandPattern
{
	public class CommandResponse : IResponseDTO
	{
		public bool Success { get; set; } = true;
		public string ErrorMessage { get; set; }
		public int ErrorCode { get; set; }
		public uint Code;
	}
}
