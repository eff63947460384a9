/*
 * Builds a LogEventRequest with event key FIND_STORIES. It has no setters, so the key is the only
 * field this class adds before sending.
 */
using GameSparks.Api.Messages;
using GameSparks.Api.Responses;
using GameSparks.Platforms;
using GameSparks.Core;

namespace GameSparks.Api.Requests{
	public class LogEventRequest_FIND_STORIES : GSTypedRequest<LogEventRequest_FIND_STORIES, LogEventResponse>
	{
		public LogEventRequest_FIND_STORIES() : base("LogEventRequest"){
			request.AddString("eventKey", "FIND_STORIES");
		}
		
		protected override GSTypedResponse BuildResponse (GSObject response)
		{
			return new LogEventResponse((GSData)response);
		}

		
	}
}
