/*
 * Builds a LogChallengeEventRequest preset with event key DEL_PLAYER. Callers can chain
 * SetChallengeInstanceId, and the reply is wrapped as a LogChallengeEventResponse.
 */
using GameSparks.Api.Messages;
using GameSparks.Api.Responses;
using GameSparks.Platforms;
using GameSparks.Core;

namespace GameSparks.Api.Requests{
	public class LogChallengeEventRequest_DEL_PLAYER : GSTypedRequest<LogChallengeEventRequest_DEL_PLAYER, LogChallengeEventResponse>
	{
		public LogChallengeEventRequest_DEL_PLAYER() : base("LogChallengeEventRequest"){
			request.AddString("eventKey", "DEL_PLAYER");
		}
		
		protected override GSTypedResponse BuildResponse (GSObject response)
		{
			return new LogChallengeEventResponse((GSData)response);
		}

		public LogChallengeEventRequest_DEL_PLAYER SetChallengeInstanceId(string challengeInstanceId)
		{
			// Returns this so calls can be chained before sending.
			request.AddString("challengeInstanceId", challengeInstanceId);
			return this;
		}

		
	}
}
