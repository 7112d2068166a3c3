/*
 * Commit step that stamps every item in the context with the same Unix time in seconds. The time
 * is read once per commit from a replaceable clock function, which defaults to the current UTC
 * time.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using quaritor.Neptune.Pipeline;

namespace quaritor.Neptune.Behaviours
{
	public class NeptuneObjectTimeUpdateBehaviour : IBehaviour, IBehaviourCommit
	{
		public Func<long> GetCommitUnixTimeStamp { get; set; } = () => DateTimeOffset.UtcNow.ToUnixTimeSeconds();

		public NeptuneObjectTimeUpdateBehaviour()
		{
		}

		public NeptuneObjectTimeUpdateBehaviour( Func<long> getCommitUnixTimeStamp )
		{
			GetCommitUnixTimeStamp = getCommitUnixTimeStamp;
		}


		public Task CommitAsync<T>( BehaviourContext<T> context, List<T> originalItems )
		{
			StoreUtils.UpdateTimeStamps( context.Items, GetCommitUnixTimeStamp() );
			return Task.CompletedTask;
		}
	}
}
