/*
 * Names a mock command and the response type it returns; the factory leaves args null.
 */
using System;
using System.Collections.Generic;

namespace QuabeRix.Modules.DiveComputer.DeviceCommunication.Application.Mock
{
	public class MockDCCommand
	{
		public string Name;
		public Type ReturnType;
		public List<object> args;
	}
}
