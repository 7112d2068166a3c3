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
		public int ConnectionProtocol { get; set; }
		public int ConnectionType { get; set; }
		public string ConnectionId { get; set; }
		public string Description { get; set; }
		public string ModelName { get; set; }
		public List<MockDataLinkLine> DataLinkScript { get; set; }
	}
}
