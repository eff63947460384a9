/*
 * Builds a LogEventRequest with event key DEL_PLAYER and no other fields, wrapping the server
 * reply as a LogEventResponse for the typed callback.
 */
using GameSparks.Api.Messages;
using GameSparks.Api.Responses;
using GameSparks.Platforms;
using GameSparks.Core;

namespace GameSparks.Api.Requests{
	public class LogEventRequest_DEL_PLAYER : GSTypedRequest<LogEventRequest_DEL_PLAYER, LogEventResponse>
	{
		public LogEventRequest_DEL_PLAYER() : base("LogEventRequest"){
			request.AddString("eventKey", "DEL_PLAYER");
		}
		
		protected override GSTypedResponse BuildResponse (GSObject response)
		{
			return new LogEventResponse((GSData)response);
		}

		
	}
}
