// Stand-in for the GameSparks cloud: players and stories kept in memory for the life of the process, answering what GSTypedRequest sends.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace GameSparks.Core
{
    // Host-only: no part of the GameSparks SDK.
    public static class GSCloud
    {
        class Player
        {
            public string id, userName, displayName, password, token;
            public bool loggedInBefore;
            public GSData data = new GSData();
        }

        class Story
        {
            public string id, ownerId;
            public GSData data;
        }

        static readonly List<Player> players = new List<Player>();
        static readonly List<Story> stories = new List<Story>();
        static Player player;

        // The story fields that GET_STORY matches as a part, in any case.
        static readonly string[] searchable = { "fileName", "category", "description", "playerName" };

        // Forgets every player and story, and logs out.
        public static void Reset()
        {
            players.Clear();
            stories.Clear();
            player = null;
        }

        internal static bool LoggedIn { get { return player != null; } }

        internal static void LogOut()
        {
            player = null;
        }

        internal static GSObject Answer(GSData request)
        {
            string type = request.GetString("@class") ?? string.Empty;
            GSObject answer = new GSObject(type.Replace("Request", "Response"));
            GSData errors = new GSData();
            GSData script = new GSData();
            switch (type)
            {
                case ".AuthenticationRequest": Authenticate(request, answer, errors); break;
                case ".RegistrationRequest": Register(request, answer, errors); break;
                case ".ChangeUserDetailsRequest": ChangeDetails(request, errors); break;
                case ".LogEventRequest":
                case ".LogChallengeEventRequest": LogEvent(request, script, errors); break;
                default: errors.Put("@class", "UNKNOWN"); break;
            }
            if (errors.values.Count > 0)
                answer.Put("error", errors);
            if (script.values.Count > 0)
                answer.Put("scriptData", script);
            return answer;
        }

        static void Authenticate(GSData request, GSData answer, GSData errors)
        {
            GSData script = request.GetGSData("scriptData");
            string action = script == null ? null : script.GetString("action");
            Player found;
            if (action == "passwordRecoveryRequest")
            {
                // Players keep no mail address, so the address asked for is their user name.
                string email = script.GetString("email");
                found = players.Find(p => p.userName == email);
                if (found == null)
                {
                    errors.Put("email", "UNRECOGNISED");
                    return;
                }
                found.token = NewId().Substring(0, 8);
                Debug.Log("Password recovery token for " + found.userName + ": " + found.token);
                return;
            }
            if (action == "resetpassword")
            {
                string token = script.GetString("token");
                found = players.Find(p => p.token != null && p.token == token);
                if (found == null)
                {
                    errors.Put("token", "UNRECOGNISED");
                    return;
                }
                found.password = script.GetString("password");
                found.token = null;
                return;
            }
            found = players.Find(p => p.userName == request.GetString("userName"));
            if (found == null || found.password != request.GetString("password"))
            {
                errors.Put("DETAILS", "UNRECOGNISED");
                return;
            }
            player = found;
            // A player's first log-in by name and password answers newPlayer true here. The real
            // service sets it only when the request itself creates the player, which such a log-in
            // does not.
            answer.Put("newPlayer", !found.loggedInBefore);
            found.loggedInBefore = true;
            Identify(found, answer);
        }

        // Creates the player without logging in; its first log-in answers NewPlayer true.
        static void Register(GSData request, GSData answer, GSData errors)
        {
            // The real service also authenticates the new player on registration. Here the current
            // player stays as it was, so the caller must send an AuthenticationRequest afterwards.
            string userName = request.GetString("userName");
            if (players.Exists(p => p.userName == userName))
            {
                errors.Put("USERNAME", "TAKEN");
                return;
            }
            Player created = new Player { id = NewId(), userName = userName, displayName = request.GetString("displayName"), password = request.GetString("password") };
            players.Add(created);
            answer.Put("newPlayer", true);
            Identify(created, answer);
        }

        static void Identify(Player p, GSData answer)
        {
            // A fresh token is made on each answer, and no request ever checks it. Requests act
            // for the one static player of the whole process, whereas the real service
            // authenticates each connection.
            answer.Put("authToken", NewId());
            answer.Put("displayName", p.displayName);
            answer.Put("userId", p.id);
        }

        static void ChangeDetails(GSData request, GSData errors)
        {
            if (player == null)
            {
                errors.Put("authentication", "NOTAUTHORIZED");
                return;
            }
            string userName = request.GetString("userName");
            string displayName = request.GetString("displayName");
            string newPassword = request.GetString("newPassword");
            if (userName != null && players.Exists(p => p != player && p.userName == userName))
                errors.Put("USERNAME", "TAKEN");
            else if (newPassword != null && request.GetString("oldPassword") != player.password)
                errors.Put("DETAILS", "UNRECOGNISED");
            if (errors.values.Count > 0)
                return;
            if (userName != null)
                player.userName = userName;
            if (displayName != null)
                player.displayName = displayName;
            if (newPassword != null)
                player.password = newPassword;
        }

        // The event's attributes stand beside its "eventKey"; a challenge event's challengeInstanceId is not looked at.
        static void LogEvent(GSData request, GSData script, GSData errors)
        {
            if (player == null)
            {
                errors.Put("authentication", "NOTAUTHORIZED");
                return;
            }
            Player me = player;
            switch (request.GetString("eventKey"))
            {
                case "SET_STORY":
                    string fileName = request.GetString("FILENAME");
                    Story story = stories.Find(s => s.ownerId == me.id && s.data.GetString("fileName") == fileName);
                    if (story == null)
                    {
                        story = new Story { id = NewId(), ownerId = me.id };
                        stories.Add(story);
                    }
                    story.data = Data("fileName", fileName, "playerName", me.displayName, "description", request.Get("description"),
                        "category", request.Get("category"), "story", request.Get("story"));
                    script.Put("id", story.id);
                    break;
                case "GET_STORY":
                    List(script, stories.Where(s => Matches(s, request)));
                    break;
                case "FIND_STORIES":
                    string[] ids = (me.data.GetString("stories") ?? string.Empty).Split('&');
                    List(script, stories.Where(s => ids.Contains(s.id)));
                    break;
                case "DEL_STORY":
                    if (stories.RemoveAll(s => s.ownerId == me.id && s.data.GetString("fileName") == request.GetString("fileName")) == 0)
                        errors.Put("fileName", "NOT_FOUND");
                    break;
                case "SET_PLAYER":
                    foreach (string key in new[] { "stories", "storyTitles", "playerName" })
                        if (request.Get(key) != null)
                            me.data.Put(key, request.Get(key));
                    break;
                case "GET_PLAYER":
                    foreach (KeyValuePair<string, object> pair in me.data.values)
                        script.Put(pair.Key, pair.Value);
                    break;
                case "DEL_PLAYER":
                    players.Remove(me);
                    player = null;
                    break;
                default:
                    errors.Put("eventKey", "INVALID");
                    break;
            }
        }

        // id exactly; the other fields as a part, in any case. Stories have no tags: a tag is looked for in every searchable field.
        static bool Matches(Story story, GSData request)
        {
            string id = request.GetString("id");
            if (id != null && id != story.id)
                return false;
            foreach (string key in searchable)
                if (!Part(story.data.GetString(key), request.GetString(key)))
                    return false;
            string tag = request.GetString("tag");
            return tag == null || searchable.Any(key => Part(story.data.GetString(key), tag));
        }

        static bool Part(string value, string part)
        {
            return part == null || (value ?? string.Empty).IndexOf(part, StringComparison.OrdinalIgnoreCase) >= 0;
        }

        static void List(GSData script, IEnumerable<Story> found)
        {
            script.Put("stories", found.Select(s => (object)Data("id", s.id, "data", s.data)).ToList());
        }

        // A GSData of key, value pairs; null values are left out.
        static GSData Data(params object[] pairs)
        {
            GSData data = new GSData();
            for (int i = 0; i < pairs.Length; i += 2)
                if (pairs[i + 1] != null)
                    data.Put((string)pairs[i], pairs[i + 1]);
            return data;
        }

        static string NewId()
        {
            return Guid.NewGuid().ToString("N").Substring(0, 24);
        }
    }
}
