/*
 * Builds a LogChallengeEventRequest with event key GET_IMGID, a challenge instance id and a
 * requestedID string. Replies are returned as LogChallengeEventResponse.
 */
using GameSparks.Api.Messages;
using GameSparks.Api.Responses;
using GameSparks.Platforms;
using GameSparks.Core;

namespace GameSparks.Api.Requests{
	public class LogChallengeEventRequest_GET_IMGID : GSTypedRequest<LogChallengeEventRequest_GET_IMGID, LogChallengeEventResponse>
	{
		public LogChallengeEventRequest_GET_IMGID() : base("LogChallengeEventRequest"){
			request.AddString("eventKey", "GET_IMGID");
		}
		
		protected override GSTypedResponse BuildResponse (GSObject response)
		{
			return new LogChallengeEventResponse((GSData)response);
		}

		public LogChallengeEventRequest_GET_IMGID SetChallengeInstanceId(string challengeInstanceId)
		{
			request.AddString("challengeInstanceId", challengeInstanceId);
			return this;
		}

		public LogChallengeEventRequest_GET_IMGID Set_requestedID(string value)
		{
			// Sent as a string field named requestedID, so callers must format any numeric id as
			// text first.
			request.AddString("requestedID", value);
			return this;
		}
		
	}
}
