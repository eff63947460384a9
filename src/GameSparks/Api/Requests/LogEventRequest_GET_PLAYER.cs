/*
 * Builds a LogEventRequest with event key GET_PLAYER and no other fields. The reply is cast to
 * GSData and wrapped as a LogEventResponse.
 */
using GameSparks.Api.Messages;
using GameSparks.Api.Responses;
using GameSparks.Platforms;
using GameSparks.Core;

namespace GameSparks.Api.Requests{
	public class LogEventRequest_GET_PLAYER : GSTypedRequest<LogEventRequest_GET_PLAYER, LogEventResponse>
	{
		public LogEventRequest_GET_PLAYER() : base("LogEventRequest"){
			request.AddString("eventKey", "GET_PLAYER");
		}
		
		protected override GSTypedResponse BuildResponse (GSObject response)
		{
			return new LogEventResponse((GSData)response);
		}

		
	}
}
