/*
 * Builds a LogChallengeEventRequest with event key SET_STORY and a single FILENAME field besides
 * the challenge instance id.
 */
using GameSparks.Api.Messages;
using GameSparks.Api.Responses;
using GameSparks.Platforms;
using GameSparks.Core;

namespace GameSparks.Api.Requests{
	public class LogChallengeEventRequest_SET_STORY : GSTypedRequest<LogChallengeEventRequest_SET_STORY, LogChallengeEventResponse>
	{
		public LogChallengeEventRequest_SET_STORY() : base("LogChallengeEventRequest"){
			request.AddString("eventKey", "SET_STORY");
		}
		
		protected override GSTypedResponse BuildResponse (GSObject response)
		{
			return new LogChallengeEventResponse((GSData)response);
		}

		public LogChallengeEventRequest_SET_STORY SetChallengeInstanceId(string challengeInstanceId)
		{
			request.AddString("challengeInstanceId", challengeInstanceId);
			return this;
		}

		public LogChallengeEventRequest_SET_STORY Set_FILENAME(string value)
		{
			// The key here is upper-case FILENAME, whereas the GET_STORY and DEL_STORY requests
			// send fileName.
			request.AddString("FILENAME", value);
			return this;
		}
		
	}
}
