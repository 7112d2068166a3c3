/*
 * A yield instruction that never keeps waiting.
 */
using UnityEngine;

namespace QuabeRix.DotNetSupport
{
	public class WaitForUpdate : CustomYieldInstruction
	{
		public override bool keepWaiting
		{
			get { return false; }
		}
	}
}
