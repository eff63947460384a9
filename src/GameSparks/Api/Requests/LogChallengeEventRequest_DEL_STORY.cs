/*
 * Builds a LogChallengeEventRequest with event key DEL_STORY, carrying the challenge instance id,
 * file name and player name as string fields. Replies are wrapped as LogChallengeEventResponse.
 */
using GameSparks.Api.Messages;
using GameSparks.Api.Responses;
using GameSparks.Platforms;
using GameSparks.Core;

namespace GameSparks.Api.Requests{
	public class LogChallengeEventRequest_DEL_STORY : GSTypedRequest<LogChallengeEventRequest_DEL_STORY, LogChallengeEventResponse>
	{
		public LogChallengeEventRequest_DEL_STORY() : base("LogChallengeEventRequest"){
			// The event key is fixed in the constructor, and no setter changes it afterwards.
			request.AddString("eventKey", "DEL_STORY");
		}
		
		protected override GSTypedResponse BuildResponse (GSObject response)
		{
			return new LogChallengeEventResponse((GSData)response);
		}

		public LogChallengeEventRequest_DEL_STORY SetChallengeInstanceId(string challengeInstanceId)
		{
			request.AddString("challengeInstanceId", challengeInstanceId);
			return this;
		}

		public LogChallengeEventRequest_DEL_STORY Set_fileName(string value)
		{
			// Field names are sent exactly as written here, so renaming one changes what the
			// server receives.
			request.AddString("fileName", value);
			return this;
		}
		
		public LogChallengeEventRequest_DEL_STORY Set_playerName(string value)
		{
			request.AddString("playerName", value);
			return this;
		}
		
	}
}
