/*
 * Builds a LogChallengeEventRequest with event key GET_STORY and five optional string fields:
 * fileName, category, tag, description and playerName. Each setter adds its field to the request
 * and returns the same object, so a caller can set any subset in one chain before sending.
 */
using GameSparks.Api.Messages;
using GameSparks.Api.Responses;
using GameSparks.Platforms;
using GameSparks.Core;

namespace GameSparks.Api.Requests{
	public class LogChallengeEventRequest_GET_STORY : GSTypedRequest<LogChallengeEventRequest_GET_STORY, LogChallengeEventResponse>
	{
		public LogChallengeEventRequest_GET_STORY() : base("LogChallengeEventRequest"){
			request.AddString("eventKey", "GET_STORY");
		}
		
		protected override GSTypedResponse BuildResponse (GSObject response)
		{
			return new LogChallengeEventResponse((GSData)response);
		}

		public LogChallengeEventRequest_GET_STORY SetChallengeInstanceId(string challengeInstanceId)
		{
			request.AddString("challengeInstanceId", challengeInstanceId);
			return this;
		}

		public LogChallengeEventRequest_GET_STORY Set_fileName(string value)
		{
			// Fields left unset are simply absent from the request, and no defaults are filled in
			// here.
			request.AddString("fileName", value);
			return this;
		}
		
		public LogChallengeEventRequest_GET_STORY Set_category(string value)
		{
			request.AddString("category", value);
			return this;
		}
		
		public LogChallengeEventRequest_GET_STORY Set_tag(string value)
		{
			request.AddString("tag", value);
			return this;
		}
		
		public LogChallengeEventRequest_GET_STORY Set_description(string value)
		{
			request.AddString("description", value);
			return this;
		}
		
		public LogChallengeEventRequest_GET_STORY Set_playerName(string value)
		{
			request.AddString("playerName", value);
			return this;
		}
		
	}
}
