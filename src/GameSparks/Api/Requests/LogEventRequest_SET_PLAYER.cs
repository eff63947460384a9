/*
 * Builds a LogEventRequest with event key SET_PLAYER carrying stories, playerName and storyTitles,
 * each as one string, and wraps the reply as a LogEventResponse.
 */
using GameSparks.Api.Messages;
using GameSparks.Api.Responses;
using GameSparks.Platforms;
using GameSparks.Core;

namespace GameSparks.Api.Requests{
	public class LogEventRequest_SET_PLAYER : GSTypedRequest<LogEventRequest_SET_PLAYER, LogEventResponse>
	{
		public LogEventRequest_SET_PLAYER() : base("LogEventRequest"){
			request.AddString("eventKey", "SET_PLAYER");
		}
		
		protected override GSTypedResponse BuildResponse (GSObject response)
		{
			return new LogEventResponse((GSData)response);
		}

		public LogEventRequest_SET_PLAYER Set_stories(string value)
		{
			// Lists of stories must be packed into this one string by the caller, since the setter
			// takes text only.
			request.AddString("stories", value);
			return this;
		}
		
		public LogEventRequest_SET_PLAYER Set_playerName(string value)
		{
			request.AddString("playerName", value);
			return this;
		}
		
		public LogEventRequest_SET_PLAYER Set_storyTitles(string value)
		{
			request.AddString("storyTitles", value);
			return this;
		}
		
	}
}
