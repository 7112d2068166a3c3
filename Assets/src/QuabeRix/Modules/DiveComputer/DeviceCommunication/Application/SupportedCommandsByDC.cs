/*
 * Holds fixed tables of command names, one per dive computer model, as static readonly lists on a
 * struct with no instance state. Each entry is a method name held as a string, so the compiler
 * does not check it against any method. The readonly keyword fixes only the list reference: an Add
 * or Remove on a list changes it for every reader. Every list contains GetSerialNumberAsync,
 * SendGracefulDisconnectAsync, SendFirmwareUpdateAsync and GetLogFormatTypeAsync. FullCommandList
 * holds every name the other lists use except GetModelNumberAsciiAsync.
 */
using System.Collections.Generic;

namespace QuabeRix.Modules.DiveComputer.DeviceCommunication.Application
{
	public struct SupportedCommandsByDC
	{
		/// <summary>
		/// This is the shortest list, with six names. It is the only one without GetFWIDCodeAsync,
		/// GetManifestAsync, SendSetTimeAsync or GetCurrentFirmwareLanguageAsync.
		/// </summary>
		public static readonly List<string> PredatorSupportedCommandsList = new List<string>()
		{
			"GetSerialNumberAsync",
			"GetPredatorLogsAsync",
			"SendGracefulDisconnectAsync",
			"SendUpdateStartupTextAsync",
			"SendFirmwareUpdateAsync",
			"GetLogFormatTypeAsync",
		};

		/// <summary>
		/// 18 names: PerdixAISupportedCommandsList minus SendEnableAiAsync and GetAIEnabledAsync.
		/// </summary>
		public static readonly List<string> PerdixSupportedCommandsList = new List<string>()
		{
			"GetSerialNumberAsync",
			"GetFWIDCodeAsync",
			"SendGracefulDisconnectAsync",
			"GetPredatorLogsAsync",
			"SendUpdateStartupTextAsync",
			"GetManifestAsync",
			"GetSelectivePredatorLogAsync",
			"GetSelectivePNFLogAsync",
			"GetSelectiveDiagnosticLogAsync",
			"SendRevertStartupImageAsync",
			"SendStartupImageAsync",
			"SendSpeedBoostAsync",
			"SendSetTimeAsync",
			"SendFirmwareUpdateAsync",
			"GetCurrentFirmwareLanguageAsync",
			"IsFirmwareFileIdSupported",
			"GetOEMAsync",
			"GetLogFormatTypeAsync",
		};

		/// <summary>
		/// Holds the same 20 names as FullCommandList in a different order;
		/// NERD2SupportedCommandsList matches it entry for entry.
		/// </summary>
		public static readonly List<string> PerdixAISupportedCommandsList = new List<string>()
		{
			"GetSerialNumberAsync",
			"GetFWIDCodeAsync",
			"SendGracefulDisconnectAsync",
			"GetPredatorLogsAsync",
			"SendUpdateStartupTextAsync",
			"GetManifestAsync",
			"GetSelectivePredatorLogAsync",
			"GetSelectivePNFLogAsync",
			"GetSelectiveDiagnosticLogAsync",
			"SendRevertStartupImageAsync",
			"SendStartupImageAsync",
			"SendSpeedBoostAsync",
			"SendEnableAiAsync",
			"SendSetTimeAsync",
			"SendFirmwareUpdateAsync",
			"GetCurrentFirmwareLanguageAsync",
			"GetAIEnabledAsync",
			"IsFirmwareFileIdSupported",
			"GetOEMAsync",
			"GetLogFormatTypeAsync",
		};

		/// <summary>
		/// 14 names: PerdixSupportedCommandsList without SendRevertStartupImageAsync,
		/// SendStartupImageAsync, SendSpeedBoostAsync and IsFirmwareFileIdSupported.
		/// </summary>
		public static readonly List<string> PetrelSupportedCommandsList = new List<string>()
		{
			"GetSerialNumberAsync",
			"GetFWIDCodeAsync",
			"SendGracefulDisconnectAsync",
			"GetPredatorLogsAsync",
			"SendUpdateStartupTextAsync",
			"GetManifestAsync",
			"GetSelectivePredatorLogAsync",
			"GetSelectivePNFLogAsync",
			"GetSelectiveDiagnosticLogAsync",
			"SendSetTimeAsync",
			"SendFirmwareUpdateAsync",
			"GetCurrentFirmwareLanguageAsync",
			"GetOEMAsync",
			"GetLogFormatTypeAsync",
		};

		/// <summary>
		/// 13 names: PetrelSupportedCommandsList without GetSelectivePNFLogAsync.
		/// </summary>
		public static readonly List<string> PetrelNoPNFSupportedCommandsList = new List<string>()
		{
			"GetSerialNumberAsync",
			"GetFWIDCodeAsync",
			"SendGracefulDisconnectAsync",
			"GetPredatorLogsAsync",
			"SendUpdateStartupTextAsync",
			"GetManifestAsync",
			"GetSelectivePredatorLogAsync",
			"GetSelectiveDiagnosticLogAsync",
			"SendSetTimeAsync",
			"SendFirmwareUpdateAsync",
			"GetCurrentFirmwareLanguageAsync",
			"GetOEMAsync",
			"GetLogFormatTypeAsync",
		};

		/// <summary>
		/// 12 names: PetrelNoPNFSupportedCommandsList without GetOEMAsync.
		/// </summary>
		public static readonly List<string> NERDSupportedCommandsList = new List<string>()
		{
			"GetSerialNumberAsync",
			"GetFWIDCodeAsync",
			"SendGracefulDisconnectAsync",
			"GetPredatorLogsAsync",
			"SendUpdateStartupTextAsync",
			"GetManifestAsync",
			"GetSelectivePredatorLogAsync",
			"GetSelectiveDiagnosticLogAsync",
			"SendSetTimeAsync",
			"SendFirmwareUpdateAsync",
			"GetCurrentFirmwareLanguageAsync",
			"GetLogFormatTypeAsync",
		};

		/// <summary>
		/// Matches PerdixAISupportedCommandsList entry for entry, so a change meant for both has to
		/// be made in both.
		/// </summary>
		public static readonly List<string> NERD2SupportedCommandsList = new List<string>()
		{
			"GetSerialNumberAsync",
			"GetFWIDCodeAsync",
			"SendGracefulDisconnectAsync",
			"GetPredatorLogsAsync",
			"SendUpdateStartupTextAsync",
			"GetManifestAsync",
			"GetSelectivePredatorLogAsync",
			"GetSelectivePNFLogAsync",
			"GetSelectiveDiagnosticLogAsync",
			"SendRevertStartupImageAsync",
			"SendStartupImageAsync",
			"SendSpeedBoostAsync",
			"SendEnableAiAsync",
			"SendSetTimeAsync",
			"SendFirmwareUpdateAsync",
			"GetCurrentFirmwareLanguageAsync",
			"GetAIEnabledAsync",
			"IsFirmwareFileIdSupported",
			"GetOEMAsync",
			"GetLogFormatTypeAsync",
		};

		/// <summary>
		/// 16 names: PetrelSupportedCommandsList plus SendSpeedBoostAsync and
		/// IsFirmwareFileIdSupported.
		/// </summary>
		public static readonly List<string> Petrel2SupportedCommandsList = new List<string>()
		{
			"GetSerialNumberAsync",
			"GetFWIDCodeAsync",
			"SendGracefulDisconnectAsync",
			"GetPredatorLogsAsync",
			"SendUpdateStartupTextAsync",
			"GetManifestAsync",
			"GetSelectivePredatorLogAsync",
			"GetSelectivePNFLogAsync",
			"GetSelectiveDiagnosticLogAsync",
			"SendSpeedBoostAsync",
			"SendSetTimeAsync",
			"SendFirmwareUpdateAsync",
			"GetCurrentFirmwareLanguageAsync",
			"IsFirmwareFileIdSupported",
			"GetOEMAsync",
			"GetLogFormatTypeAsync",
		};

		/// <summary>
		/// 14 names: the full set without GetPredatorLogsAsync, GetSelectivePredatorLogAsync,
		/// SendUpdateStartupTextAsync, both startup image commands and GetOEMAsync.
		/// </summary>
		public static readonly List<string> TericSupportedCommandsList = new List<string>()
		{
			"GetSerialNumberAsync",
			"GetFWIDCodeAsync",
			"SendGracefulDisconnectAsync",
			"GetManifestAsync",
			"GetSelectivePNFLogAsync",
			"GetSelectiveDiagnosticLogAsync",
			"SendSpeedBoostAsync",
			"SendSetTimeAsync",
			"SendEnableAiAsync",
			"SendFirmwareUpdateAsync",
			"GetCurrentFirmwareLanguageAsync",
			"GetAIEnabledAsync",
			"IsFirmwareFileIdSupported",
			"GetLogFormatTypeAsync",
		};

		/// <summary>
		/// TericSupportedCommandsList without SendEnableAiAsync but with GetModelNumberAsciiAsync,
		/// which no other list names. It still keeps GetAIEnabledAsync.
		/// </summary>
		public static readonly List<string> TernSupportedCommandsList = new List<string>()
		{
			"GetSerialNumberAsync",
			"GetFWIDCodeAsync",
			"SendGracefulDisconnectAsync",
			"GetManifestAsync",
			"GetSelectivePNFLogAsync",
			"GetSelectiveDiagnosticLogAsync",
			"SendSpeedBoostAsync",
			"SendSetTimeAsync",
			"SendFirmwareUpdateAsync",
			"GetCurrentFirmwareLanguageAsync",
			"GetAIEnabledAsync",
			"IsFirmwareFileIdSupported",
			"GetLogFormatTypeAsync",
			"GetModelNumberAsciiAsync"
		};

		/// <summary>
		/// 15 names: Petrel3SupportedCommandsList without SendEnableAiAsync, GetAIEnabledAsync and
		/// GetOEMAsync.
		/// </summary>
		public static readonly List<string> PeregrineSupportedCommandsList = new List<string>()
		{
			"GetSerialNumberAsync",
			"GetFWIDCodeAsync",
			"SendGracefulDisconnectAsync",
			"SendUpdateStartupTextAsync",
			"GetManifestAsync",
			"GetSelectivePNFLogAsync",
			"GetSelectiveDiagnosticLogAsync",
			"SendRevertStartupImageAsync",
			"SendStartupImageAsync",
			"SendSpeedBoostAsync",
			"SendSetTimeAsync",
			"SendFirmwareUpdateAsync",
			"GetCurrentFirmwareLanguageAsync",
			"IsFirmwareFileIdSupported",
			"GetLogFormatTypeAsync",
		};

		/// <summary>
		/// 18 names: FullCommandList without GetPredatorLogsAsync and GetSelectivePredatorLogAsync.
		/// </summary>
		public static readonly List<string> Petrel3SupportedCommandsList = new List<string>()
		{
			"GetSerialNumberAsync",
			"GetFWIDCodeAsync",
			"SendGracefulDisconnectAsync",
			"SendUpdateStartupTextAsync",
			"GetManifestAsync",
			"GetSelectivePNFLogAsync",
			"GetSelectiveDiagnosticLogAsync",
			"SendRevertStartupImageAsync",
			"SendStartupImageAsync",
			"SendSpeedBoostAsync",
			"SendEnableAiAsync",
			"SendSetTimeAsync",
			"GetAIEnabledAsync",
			"SendFirmwareUpdateAsync",
			"GetCurrentFirmwareLanguageAsync",
			"IsFirmwareFileIdSupported",
			"GetOEMAsync",
			"GetLogFormatTypeAsync",
		};

		/// <summary>
		/// Matches Petrel3SupportedCommandsList name for name and in the same order.
		/// </summary>
		public static readonly List<string> Perdix2SupportedCommandsList = new List<string>()
		{
			"GetSerialNumberAsync",
			"GetFWIDCodeAsync",
			"SendGracefulDisconnectAsync",
			"SendUpdateStartupTextAsync",
			"GetManifestAsync",
			"GetSelectivePNFLogAsync",
			"GetSelectiveDiagnosticLogAsync",
			"SendRevertStartupImageAsync",
			"SendStartupImageAsync",
			"SendSpeedBoostAsync",
			"SendEnableAiAsync",
			"SendSetTimeAsync",
			"GetAIEnabledAsync",
			"SendFirmwareUpdateAsync",
			"GetCurrentFirmwareLanguageAsync",
			"IsFirmwareFileIdSupported",
			"GetOEMAsync",
			"GetLogFormatTypeAsync",
		};

		/// <summary>
		/// Holds 20 names, each once. Nothing builds it from the model lists, so it changes only
		/// when it is edited here.
		/// </summary>
		public static readonly List<string> FullCommandList = new List<string>()
		{
			"GetSerialNumberAsync",
			"GetFWIDCodeAsync",
			"SendGracefulDisconnectAsync",
			"GetPredatorLogsAsync",
			"SendUpdateStartupTextAsync",
			"GetManifestAsync",
			"GetSelectivePredatorLogAsync",
			"GetSelectivePNFLogAsync",
			"GetSelectiveDiagnosticLogAsync",
			"SendRevertStartupImageAsync",
			"SendStartupImageAsync",
			"SendSpeedBoostAsync",
			"SendEnableAiAsync",
			"SendSetTimeAsync",
			"GetAIEnabledAsync",
			"SendFirmwareUpdateAsync",
			"GetCurrentFirmwareLanguageAsync",
			"IsFirmwareFileIdSupported",
			"GetOEMAsync",
			"GetLogFormatTypeAsync",
		};
	}
}
