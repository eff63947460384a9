/*
 * Wraps an incoming script message as a typed object and passes it to the static Listener, if one
 * is set.
 */
using System;

namespace GameSparks.Api.Messages{
	
	public class ScriptMessage_alert : ScriptMessage
	{
        public static Action<ScriptMessage_alert> Listener;
		
		public ScriptMessage_alert(Core.GSData data) : base(data)
		{
		}
		static ScriptMessage_alert() {
			// This runs in a static constructor, so the factory is registered only once the type
			// is first touched.
			GSMessage.handlers.Add ("." + "ScriptMessage_alert", Create);
		}
		private static ScriptMessage_alert Create(Core.GSData data) {
			return new ScriptMessage_alert (data);
		}
		
		public override void NotifyListeners()
		{
			if (Listener != null) {
                Listener(this);
			}
		}
	}
}
