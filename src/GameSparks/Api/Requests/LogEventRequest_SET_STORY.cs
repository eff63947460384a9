/*
 * Builds a LogEventRequest with event key SET_STORY and a single FILENAME string field.
 */
using GameSparks.Api.Messages;
using GameSparks.Api.Responses;
using GameSparks.Platforms;
using GameSparks.Core;

namespace GameSparks.Api.Requests{
	public class LogEventRequest_SET_STORY : GSTypedRequest<LogEventRequest_SET_STORY, LogEventResponse>
	{
		public LogEventRequest_SET_STORY() : base("LogEventRequest"){
			request.AddString("eventKey", "SET_STORY");
		}
		
		protected override GSTypedResponse BuildResponse (GSObject response)
		{
			return new LogEventResponse((GSData)response);
		}

		public LogEventRequest_SET_STORY Set_FILENAME(string value)
		{
			// This is upper-case FILENAME, while GET_STORY and DEL_STORY send fileName.
			request.AddString("FILENAME", value);
			return this;
		}
		
	}
}
