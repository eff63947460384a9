/*
 * Builds a LogChallengeEventRequest with event key SET_PLAYER, carrying the player name plus
 * stories and storyTitles, each passed as a single string. Replies come back as
 * LogChallengeEventResponse.
 */
using GameSparks.Api.Messages;
using GameSparks.Api.Responses;
using GameSparks.Platforms;
using GameSparks.Core;

namespace GameSparks.Api.Requests{
	public class LogChallengeEventRequest_SET_PLAYER : GSTypedRequest<LogChallengeEventRequest_SET_PLAYER, LogChallengeEventResponse>
	{
		public LogChallengeEventRequest_SET_PLAYER() : base("LogChallengeEventRequest"){
			request.AddString("eventKey", "SET_PLAYER");
		}
		
		protected override GSTypedResponse BuildResponse (GSObject response)
		{
			return new LogChallengeEventResponse((GSData)response);
		}

		public LogChallengeEventRequest_SET_PLAYER SetChallengeInstanceId(string challengeInstanceId)
		{
			request.AddString("challengeInstanceId", challengeInstanceId);
			return this;
		}

		public LogChallengeEventRequest_SET_PLAYER Set_stories(string value)
		{
			// stories is a single string, so any list must be packed into text by the caller.
			request.AddString("stories", value);
			return this;
		}
		
		public LogChallengeEventRequest_SET_PLAYER Set_playerName(string value)
		{
			request.AddString("playerName", value);
			return this;
		}
		
		public LogChallengeEventRequest_SET_PLAYER Set_storyTitles(string value)
		{
			// storyTitles is likewise one string, kept separate from stories.
			request.AddString("storyTitles", value);
			return this;
		}
		
	}
}
