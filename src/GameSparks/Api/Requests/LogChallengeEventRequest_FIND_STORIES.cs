/*
 * Builds a LogChallengeEventRequest with event key FIND_STORIES and an optional challenge instance
 * id. It sends no other fields.
 */
using GameSparks.Api.Messages;
using GameSparks.Api.Responses;
using GameSparks.Platforms;
using GameSparks.Core;

namespace GameSparks.Api.Requests{
	public class LogChallengeEventRequest_FIND_STORIES : GSTypedRequest<LogChallengeEventRequest_FIND_STORIES, LogChallengeEventResponse>
	{
		public LogChallengeEventRequest_FIND_STORIES() : base("LogChallengeEventRequest"){
			request.AddString("eventKey", "FIND_STORIES");
		}
		
		protected override GSTypedResponse BuildResponse (GSObject response)
		{
			// Casts the raw reply to GSData so LogChallengeEventResponse can wrap it for the typed
			// callback.
			return new LogChallengeEventResponse((GSData)response);
		}

		public LogChallengeEventRequest_FIND_STORIES SetChallengeInstanceId(string challengeInstanceId)
		{
			request.AddString("challengeInstanceId", challengeInstanceId);
			return this;
		}

		
	}
}
