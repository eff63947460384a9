// Stand-in for the GameSparks SDK: the requests, responses and messages (GameSparks.Api.*) and PlatformBase (GameSparks.Platforms).
using System;
using System.Collections.Generic;
using GameSparks.Api.Responses;
using GameSparks.Core;

namespace GameSparks.Api.Requests
{
    // The one place that sends: the request's data goes to the cloud, whose answer reaches the callback.
    public abstract class GSTypedRequest<TRequest, TResponse> where TRequest : GSTypedRequest<TRequest, TResponse> where TResponse : GSTypedResponse
    {
        protected GSRequestData request = new GSRequestData();

        protected GSTypedRequest(string requestType)
        {
            request.AddString("@class", "." + requestType);
        }

        protected abstract GSTypedResponse BuildResponse(GSObject response);

        public TRequest SetScriptData(GSData scriptData)
        {
            request.AddObject("scriptData", scriptData);
            return (TRequest)this;
        }

        /// <summary>
        /// Only this overload is offered here; the GameSparks SDK also has a Send that takes
        /// separate success and error callbacks.
        /// </summary>
        public void Send(Action<TResponse> callback)
        {
            // The answer comes from GSCloud in the same process and reaches the callback before
            // Send returns. The SDK instead sends the request over its connection and calls back
            // later, so code after Send here already sees the answer's effects.
            TResponse response = (TResponse)BuildResponse(GSCloud.Answer(request));
            if (callback != null)
                callback(response);
        }
    }

    public class AuthenticationRequest : GSTypedRequest<AuthenticationRequest, AuthenticationResponse>
    {
        public AuthenticationRequest() : base("AuthenticationRequest")
        {
        }

        protected override GSTypedResponse BuildResponse(GSObject response)
        {
            return new AuthenticationResponse(response);
        }

        public AuthenticationRequest SetUserName(string userName)
        {
            request.AddString("userName", userName);
            return this;
        }

        public AuthenticationRequest SetPassword(string password)
        {
            request.AddString("password", password);
            return this;
        }
    }

    public class RegistrationRequest : GSTypedRequest<RegistrationRequest, RegistrationResponse>
    {
        public RegistrationRequest() : base("RegistrationRequest")
        {
        }

        protected override GSTypedResponse BuildResponse(GSObject response)
        {
            return new RegistrationResponse(response);
        }

        public RegistrationRequest SetDisplayName(string displayName)
        {
            request.AddString("displayName", displayName);
            return this;
        }

        public RegistrationRequest SetUserName(string userName)
        {
            request.AddString("userName", userName);
            return this;
        }

        public RegistrationRequest SetPassword(string password)
        {
            request.AddString("password", password);
            return this;
        }
    }

    public class ChangeUserDetailsRequest : GSTypedRequest<ChangeUserDetailsRequest, ChangeUserDetailsResponse>
    {
        public ChangeUserDetailsRequest() : base("ChangeUserDetailsRequest")
        {
        }

        protected override GSTypedResponse BuildResponse(GSObject response)
        {
            return new ChangeUserDetailsResponse(response);
        }

        public ChangeUserDetailsRequest SetDisplayName(string displayName)
        {
            request.AddString("displayName", displayName);
            return this;
        }

        public ChangeUserDetailsRequest SetUserName(string userName)
        {
            request.AddString("userName", userName);
            return this;
        }

        public ChangeUserDetailsRequest SetNewPassword(string newPassword)
        {
            request.AddString("newPassword", newPassword);
            return this;
        }

        public ChangeUserDetailsRequest SetOldPassword(string oldPassword)
        {
            request.AddString("oldPassword", oldPassword);
            return this;
        }
    }

    // Its attributes travel beside "eventKey", as the typed LogEventRequest_X ones do.
    public class LogEventRequest : GSTypedRequest<LogEventRequest, LogEventResponse>
    {
        public LogEventRequest() : base("LogEventRequest")
        {
        }

        protected override GSTypedResponse BuildResponse(GSObject response)
        {
            return new LogEventResponse(response);
        }

        public LogEventRequest SetEventKey(string eventKey)
        {
            request.AddString("eventKey", eventKey);
            return this;
        }

        public LogEventRequest SetEventAttribute(string key, string value)
        {
            request.AddString(key, value);
            return this;
        }
    }
}

namespace GameSparks.Api.Responses
{
    public class GSTypedResponse
    {
        protected readonly GSData response;

        public GSTypedResponse(GSData response)
        {
            this.response = response;
        }

        public GSData BaseData { get { return response; } }
        public GSData Errors { get { return response.GetGSData("error"); } }
        public bool HasErrors { get { return Errors != null; } }
        public GSData ScriptData { get { return response.GetGSData("scriptData") ?? new GSData(); } }
    }

    public class AuthenticationResponse : GSTypedResponse
    {
        public class _Player : GSTypedResponse
        {
            public _Player(GSData data) : base(data)
            {
            }
        }

        public AuthenticationResponse(GSData data) : base(data)
        {
        }

        public string AuthToken { get { return response.GetString("authToken"); } }
        public string DisplayName { get { return response.GetString("displayName"); } }
        public bool? NewPlayer { get { return response.GetBoolean("newPlayer"); } }
        public string UserId { get { return response.GetString("userId"); } }

        public _Player SwitchSummary
        {
            get
            {
                GSData data = response.GetGSData("switchSummary");
                return data == null ? null : new _Player(data);
            }
        }
    }

    public class RegistrationResponse : GSTypedResponse
    {
        public RegistrationResponse(GSData data) : base(data)
        {
        }
    }

    public class ChangeUserDetailsResponse : GSTypedResponse
    {
        public ChangeUserDetailsResponse(GSData data) : base(data)
        {
        }
    }

    public class LogEventResponse : GSTypedResponse
    {
        public LogEventResponse(GSData data) : base(data)
        {
        }
    }

    public class LogChallengeEventResponse : GSTypedResponse
    {
        public LogChallengeEventResponse(GSData data) : base(data)
        {
        }
    }
}

namespace GameSparks.Api.Messages
{
    // A message the cloud pushes; "@class" picks its type from handlers.
    public abstract class GSMessage : GSTypedResponse
    {
        public static IDictionary<string, Func<GSData, GSMessage>> handlers = new Dictionary<string, Func<GSData, GSMessage>>();

        protected GSMessage(GSData data) : base(data)
        {
        }

        public abstract void NotifyListeners();

        // Host-only (no part of the SDK): delivers a message as the cloud would; false when no handler knows its "@class".
        public static bool Handle(GSData data)
        {
            Func<GSData, GSMessage> create;
            if (!handlers.TryGetValue(data.GetString("@class") ?? string.Empty, out create))
                return false;
            create(data).NotifyListeners();
            return true;
        }
    }

    public abstract class ScriptMessage : GSMessage
    {
        protected ScriptMessage(GSData data) : base(data)
        {
        }
    }
}

namespace GameSparks.Platforms
{
    // What supplies the timer, signing and sockets.
    public abstract class PlatformBase : UnityEngine.MonoBehaviour
    {
        public abstract IGameSparksTimer GetTimer();
        public abstract string MakeHmac(string stringToHmac, string secret);
        public abstract IGameSparksWebSocket GetSocket(string url, Action<string> messageReceived, Action closed, Action opened, Action<string> error);
        public abstract IGameSparksWebSocket GetBinarySocket(string url, Action<byte[]> messageReceived, Action closed, Action opened, Action<string> error);
    }
}
