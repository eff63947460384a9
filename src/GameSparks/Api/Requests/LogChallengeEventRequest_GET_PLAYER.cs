/*
 * Builds a LogChallengeEventRequest with event key GET_PLAYER. Apart from the key, only a
 * challenge instance id can be added.
 */
using GameSparks.Api.Messages;
using GameSparks.Api.Responses;
using GameSparks.Platforms;
using GameSparks.Core;

namespace GameSparks.Api.Requests{
	public class LogChallengeEventRequest_GET_PLAYER : GSTypedRequest<LogChallengeEventRequest_GET_PLAYER, LogChallengeEventResponse>
	{
		public LogChallengeEventRequest_GET_PLAYER() : base("LogChallengeEventRequest"){
			request.AddString("eventKey", "GET_PLAYER");
		}
		
		protected override GSTypedResponse BuildResponse (GSObject response)
		{
			return new LogChallengeEventResponse((GSData)response);
		}

		/// <summary>
		/// Returns the same instance, so it can be chained directly after the constructor.
		/// </summary>
		public LogChallengeEventRequest_GET_PLAYER SetChallengeInstanceId(string challengeInstanceId)
		{
			request.AddString("challengeInstanceId", challengeInstanceId);
			return this;
		}

		
	}
}
