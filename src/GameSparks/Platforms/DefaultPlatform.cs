/*
 * Supplies the platform services the core needs: a timer, HMAC signing via GameSparksUtil, and a
 * text WebSocket created and initialized with the caller's callbacks.
 */
using System;
using GameSparks.Core;


namespace GameSparks.Platforms
{
    public class DefaultPlatform : PlatformBase
    {
        public override IGameSparksTimer GetTimer()
        {
            return new GameSparksTimer();
        }
        public override string MakeHmac(string stringToHmac, string secret)
        {
            return GameSparksUtil.MakeHmac(stringToHmac, secret);
        }
        public override IGameSparksWebSocket GetSocket(string url, Action<string> messageReceived, Action closed, Action opened, Action<string> error)
        {
            var result = new GameSparksWebSocket();
            // Initialize wires the message, closed, opened and error callbacks before the socket
            // is returned.
            result.Initialize(url, messageReceived, closed, opened, error);
            return result;
        }
        public override IGameSparksWebSocket GetBinarySocket(string url, Action<byte[]> messageReceived, Action closed, Action opened, Action<string> error)
        {
            // Binary sockets are not provided here, so callers get NotSupportedException.
            throw new NotSupportedException();
        }
    }
}
