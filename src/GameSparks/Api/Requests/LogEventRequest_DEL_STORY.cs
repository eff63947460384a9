/*
 * Builds a LogEventRequest with event key DEL_STORY, plus fileName and playerName strings. Unlike
 * the challenge variant, it carries no challenge instance id.
 */
using GameSparks.Api.Messages;
using GameSparks.Api.Responses;
using GameSparks.Platforms;
using GameSparks.Core;

namespace GameSparks.Api.Requests{
	public class LogEventRequest_DEL_STORY : GSTypedRequest<LogEventRequest_DEL_STORY, LogEventResponse>
	{
		public LogEventRequest_DEL_STORY() : base("LogEventRequest"){
			request.AddString("eventKey", "DEL_STORY");
		}
		
		protected override GSTypedResponse BuildResponse (GSObject response)
		{
			return new LogEventResponse((GSData)response);
		}

		/// <summary>
		/// Each setter returns this, so both fields can be set in one chain.
		/// </summary>
		public LogEventRequest_DEL_STORY Set_fileName(string value)
		{
			request.AddString("fileName", value);
			return this;
		}
		
		public LogEventRequest_DEL_STORY Set_playerName(string value)
		{
			request.AddString("playerName", value);
			return this;
		}
		
	}
}
