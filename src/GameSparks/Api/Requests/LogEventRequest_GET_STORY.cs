/*
 * Builds a LogEventRequest with event key GET_STORY and optional fileName, category, tag,
 * description and playerName strings. Setters add fields to the shared request and return the same
 * instance, so any subset can be chained before the request is sent.
 */
using GameSparks.Api.Messages;
using GameSparks.Api.Responses;
using GameSparks.Platforms;
using GameSparks.Core;

namespace GameSparks.Api.Requests{
	public class LogEventRequest_GET_STORY : GSTypedRequest<LogEventRequest_GET_STORY, LogEventResponse>
	{
		public LogEventRequest_GET_STORY() : base("LogEventRequest"){
			request.AddString("eventKey", "GET_STORY");
		}
		
		protected override GSTypedResponse BuildResponse (GSObject response)
		{
			return new LogEventResponse((GSData)response);
		}

		public LogEventRequest_GET_STORY Set_fileName(string value)
		{
			// A field that is never set is not added to the request at all.
			request.AddString("fileName", value);
			return this;
		}
		
		public LogEventRequest_GET_STORY Set_category(string value)
		{
			request.AddString("category", value);
			return this;
		}
		
		public LogEventRequest_GET_STORY Set_tag(string value)
		{
			request.AddString("tag", value);
			return this;
		}
		
		public LogEventRequest_GET_STORY Set_description(string value)
		{
			request.AddString("description", value);
			return this;
		}
		
		public LogEventRequest_GET_STORY Set_playerName(string value)
		{
			request.AddString("playerName", value);
			return this;
		}
		
	}
}
