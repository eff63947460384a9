/*
 * Builds a LogEventRequest with event key GET_IMGID and a requestedID string, returning the reply
 * as a LogEventResponse.
 */
using GameSparks.Api.Messages;
using GameSparks.Api.Responses;
using GameSparks.Platforms;
using GameSparks.Core;

namespace GameSparks.Api.Requests{
	public class LogEventRequest_GET_IMGID : GSTypedRequest<LogEventRequest_GET_IMGID, LogEventResponse>
	{
		public LogEventRequest_GET_IMGID() : base("LogEventRequest"){
			request.AddString("eventKey", "GET_IMGID");
		}
		
		protected override GSTypedResponse BuildResponse (GSObject response)
		{
			return new LogEventResponse((GSData)response);
		}

		public LogEventRequest_GET_IMGID Set_requestedID(string value)
		{
			// The id is sent as text under requestedID.
			request.AddString("requestedID", value);
			return this;
		}
		
	}
}
