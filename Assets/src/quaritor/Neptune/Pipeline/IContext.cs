/*
 * Pipeline context contract exposing a settable message list and PropData.
 */
using System.Collections.Generic;

namespace quaritor.Neptune.Pipeline
{
	public interface IContext
	{
		List<Message> Messages { get; set; }

		PropData PropData { get; set; }
	}
}
