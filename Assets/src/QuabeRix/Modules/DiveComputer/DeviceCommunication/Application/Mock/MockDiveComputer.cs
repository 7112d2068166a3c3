using System.Collections.Generic;
using Assets.Scripts.Communication.DeviceCommunication.DataLink.Mock;

namespace QuabeRix.Modules.DiveComputer.DeviceCommunication.Application.Mock
{
	/// <summary>
	/// A simulated dive computer described by its connection details and the scripted data link
	/// lines it replays.
	/// </summary>
	public class MockDiveComputer
	{
		// Connection types as the mock connector and discoverer compare them with scan types:
		// SPP is Bluetooth classic, BLE is low energy, USB answers any scan.
		public const int CONNECTION_TYPE_MOCK_SPP = 1;
		public const int CONNECTION_TYPE_MOCK_BLE = 2;
		public const int CONNECTION_TYPE_MOCK_USB = 3;
		public const int PROTOCOL_EASY_ORIGIN_V1 = 1;

		public int ConnectionProtocol { get; set; }
		public int ConnectionType { get; set; }
		public string ConnectionId { get; set; }
		public string Description { get; set; }
		public string ModelName { get; set; }
		public List<MockDataLinkLine> DataLinkScript { get; set; }
	}
}
