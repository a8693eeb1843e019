// Stand-in for the game's server: the one that fenvovia.Network.Client and fenvovia.Networker post
// to (AppConfig.ServerUrl, default http://127.0.0.1:5080). It listens on 127.0.0.1 only and answers
// from the state that the requests built: users and their gold, sign-in, VIP, rank boards, mail
// and the random-level activity. The state lives in memory, or in the file given with --state.
//
//   dotnet run --project stubs/GameServer -- [--port 5080] [--state state.json]
//
// The game's requests (JSON POSTs; replies {"code":1,"data":{"user_data":{...}}}, code 0 for an
// unknown user):
//   /checkin {UserID, AdvertiseId}  an empty or unknown id makes the user; replies the app config,
//                                   the user's id and name, A/B group and country code
//   /user {UserID}                  the user's record (User_Data)
//   /gold {UserID, Gold, Last_uploadingTime}  adds Gold (negative takes away) and keeps the
//                                   upload time the game stamped (its own time when none is sent)
//   /removead {UserID, updateAdsStatusTime}    marks ads removed and keeps that time likewise
//   /sign {UserID}                  today's sign-in: status, signDays, signAdStatus, serverTime
//   /signfinish {UserID, isAD}      claims today: 0 free, 1 the ad bonus, 2 both
//   /notify, /send, /quest {UserID, items:{name: value}}  Networker's batches, answered by name:
//     notify ServerTime, NextDay, UserEmail, UserReadEmail, share, AddVipDays (+ VipModel), Rank,
//            FriendsRank, ActivityRank, PlayActivity
//     send   level, isVip, ActivityScore, newName, newPicture, fbName, fbUrl, fbToken
//     quest  UserPublicData, VipModel, ActivityConfig
// Admin requests:
//   GET  /admin/state                                        everything the server holds
//   POST /admin/mail {UserID, title, content, coin, tool}    mail to a user (no UserID: to all)
//   POST /admin/clock {addHours | addSeconds | now (ms)}     moves the server's clock
//   POST /admin/user {UserID, Gold, UserName, isRemoveAD}    sets fields of a user's record
//   POST /admin/config {Game_Data fields, countryCode, groupCount}
//   POST /admin/activity {playHours, rewardHours, levelCount, rewardConfig}
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace GameServer
{
    /// <summary>
    /// A player as the server keeps them. Days are whole days since 1970 UTC by the server's clock;
    /// times are its milliseconds since 1970.
    /// </summary>
    public class User
    {
        public string UserID;
        public string UserName;
        public string RankName;
        public string Picture = "1";
        public string AdvertiseId;
        public int GroupID;
        public int Gold;
        public long Last_uploadingTime;
        public int isRemoveAD;
        public long updateAdsStatusTime;
        public long LastDay = -1;
        public int NextDayLogin;
        public long FirstLoginDay = -1;
        public int SignCount;
        public long SignDay = -1;
        public long SignAdDay = -1;
        public long ShareDay = -1;
        public long VipUntil;
        public bool VipActive;
        public bool VipTrialed;
        public long VipRewardDay = -1;
        public bool Ranked;
        public int Level;
        public long LevelTime;
        public string ActivityVersion;
        public int ActivityScore;
        public long ActivityTime;
        public string FbName;
        public string FbUrl;
        public string FbToken;
        public List<string> ReadMail = new List<string>();
    }

    public class Mail
    {
        public string _id;
        public string To;
        public string title;
        public string content;
        public string coin;
        public string tool;
    }

    /// <summary>
    /// The random-level activity runs in back-to-back rounds counted from 1970 UTC: PlayHours of
    /// play, then RewardHours in which the board stands and rewards are claimed.
    /// </summary>
    public class Activity
    {
        public double PlayHours = 120;
        public double RewardHours = 48;
        public int LevelCount = 1000;
        public Dictionary<string, int> RewardConfig = new Dictionary<string, int> { { "1", 500 }, { "2", 300 }, { "3", 100 }, { "4,10", 50 } };
    }

    public class State
    {
        public long ClockOffsetMs;
        public int NextUser = 1;
        public int NextMail = 1;
        public int GroupCount = 2;
        public int CountryCode;
        /// <summary>
        /// Game_Data, starting from the defaults in src/fenvovia/ServerGameData.cs.
        /// </summary>
        public JsonObject AppConfig = new JsonObject
        {
            ["Gift_Limit"] = 99, ["Gift_Rate_Down"] = 120, ["Gift_Rate_Up"] = 150, ["gift_Show_Time"] = 30,
            ["Dial_Limit"] = 999, ["Dial_Rate_Down"] = 15, ["Dial_Rate_Up"] = 30, ["Dial_Show_Time"] = 15,
            ["InterstitialAd_Limit"] = 30, ["InterstitialAd_POP"] = 5, ["rateApp_Limit"] = 1, ["rateApp_POP"] = 7,
            ["dayFreeGoldCount"] = 5, ["pushOpenScreenLockLevel"] = 8,
            ["FillGame"] = "3#7", ["LineGame"] = "2#4", ["OneLineGame"] = "3#5",
            ["m_nUnlockSign"] = 5, ["m_nUnlockAchievement"] = 15, ["m_nUnlockGlobalAndFriandRank"] = 30, ["m_nUnlcokActivity"] = 50,
        };
        public Activity Activity = new Activity();
        public Dictionary<string, User> Users = new Dictionary<string, User>();
        public List<Mail> Mails = new List<Mail>();
    }

    public static class Program
    {
        const long DayMs = 86400000;
        static readonly JsonSerializerOptions Compact = new JsonSerializerOptions { IncludeFields = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
        static readonly JsonSerializerOptions Indented = new JsonSerializerOptions { IncludeFields = true, WriteIndented = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
        static State state = new State();
        static string statePath;

        public static void Main(string[] args)
        {
            int port = 5080;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--port")
                {
                    port = int.Parse(args[i + 1]);
                }
                else if (args[i] == "--state")
                {
                    statePath = args[i + 1];
                }
            }
            if (statePath != null && File.Exists(statePath))
            {
                state = JsonSerializer.Deserialize<State>(File.ReadAllText(statePath), Indented);
            }
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Console.WriteLine("game server stand-in listening on http://127.0.0.1:" + port + "/");
            while (true)
            {
                Serve(listener.GetContext());
            }
        }

        /// <summary>
        /// One request at a time, so the state needs no locks. Each is logged with the start of
        /// its reply.
        /// </summary>
        static void Serve(HttpListenerContext context)
        {
            string path = context.Request.Url.AbsolutePath;
            int status = 200;
            JsonNode reply;
            try
            {
                string text = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
                JsonObject body = text.Trim().Length == 0 ? new JsonObject() : JsonNode.Parse(text).AsObject();
                reply = Answer(path, body, Now());
                if (reply == null)
                {
                    status = 404;
                    reply = new JsonObject { ["code"] = 0, ["message"] = "no such request" };
                }
                else if (statePath != null)
                {
                    File.WriteAllText(statePath, JsonSerializer.Serialize(state, Indented));
                }
            }
            catch (Exception e)
            {
                status = 400;
                reply = new JsonObject { ["code"] = 0, ["message"] = e.Message };
            }
            string json = reply.ToJsonString(Compact);
            byte[] bytes = Encoding.UTF8.GetBytes(json);
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json; charset=utf-8";
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
            Console.WriteLine(context.Request.HttpMethod + " " + path + " " + status + " " + (json.Length > 160 ? json.Substring(0, 160) + "..." : json));
        }

        static JsonNode Answer(string path, JsonObject body, long now)
        {
            User user = Find(Str(body["UserID"]));
            switch (path)
            {
                case "/checkin":
                    return CheckIn(body, now);
                case "/user":
                    return user == null ? Unknown() : UserReply(user);
                case "/gold":
                    if (user == null)
                    {
                        return Unknown();
                    }
                    user.Gold += (int)Num(body["Gold"]);
                    user.Last_uploadingTime = body["Last_uploadingTime"] != null ? Num(body["Last_uploadingTime"]) : now;
                    return UserReply(user);
                case "/removead":
                    if (user == null)
                    {
                        return Unknown();
                    }
                    user.isRemoveAD = 1;
                    user.updateAdsStatusTime = body["updateAdsStatusTime"] != null ? Num(body["updateAdsStatusTime"]) : now;
                    return UserReply(user);
                case "/sign":
                    return user == null ? Unknown() : SignReply(user, now, true);
                case "/signfinish":
                    return user == null ? Unknown() : SignFinish(user, (int)Num(body["isAD"]), now);
                case "/notify":
                    return Batch(user, body, now, Notify);
                case "/send":
                    return Batch(user, body, now, Send);
                case "/quest":
                    return Batch(user, body, now, Quest);
                case "/admin/state":
                    return JsonSerializer.SerializeToNode(state, Compact);
                case "/admin/mail":
                    return PostMail(body);
                case "/admin/clock":
                    if (body["now"] != null)
                    {
                        state.ClockOffsetMs = Num(body["now"]) - DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
                    }
                    state.ClockOffsetMs += (long)(Dbl(body["addHours"]) * 3600000 + Dbl(body["addSeconds"]) * 1000);
                    return new JsonObject { ["code"] = 1, ["ServerTime"] = Now(), ["date"] = Date(Now()) };
                case "/admin/user":
                    return user == null ? Unknown() : SetUser(user, body, now);
                case "/admin/config":
                    return SetConfig(body);
                case "/admin/activity":
                    return SetActivity(body, now);
            }
            return null;
        }

        static long Now()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() + state.ClockOffsetMs;
        }

        static long Day(long ms)
        {
            return ms / DayMs;
        }

        static string Date(long ms)
        {
            return DateTimeOffset.FromUnixTimeMilliseconds(ms).UtcDateTime.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
        }

        static User Find(string id)
        {
            return string.IsNullOrEmpty(id) ? null : state.Users.GetValueOrDefault(id);
        }

        static JsonObject Unknown()
        {
            return new JsonObject { ["code"] = 0, ["message"] = "unknown user" };
        }

        static JsonObject Ok(JsonObject userData)
        {
            return new JsonObject { ["code"] = 1, ["data"] = new JsonObject { ["user_data"] = userData } };
        }

        /// <summary>
        /// An empty id gets a new one; an id the server does not know (its state was lost) is taken
        /// as it is, since the game never replaces a stored id. The first check-in of a day marks
        /// the first login of the day, and the next-day login when the user was seen before.
        /// </summary>
        static JsonObject CheckIn(JsonObject body, long now)
        {
            string id = Str(body["UserID"]);
            User user = Find(id);
            if (user == null)
            {
                while (string.IsNullOrEmpty(id) || state.Users.ContainsKey(id))
                {
                    id = (10000 + state.NextUser++).ToString();
                }
                user = new User { UserID = id, UserName = "player_" + id, GroupID = state.Users.Count % Math.Max(1, state.GroupCount) };
                state.Users[id] = user;
            }
            user.AdvertiseId = Str(body["AdvertiseId"]) ?? user.AdvertiseId;
            long today = Day(now);
            user.FirstLoginDay = user.LastDay != today ? today : -1;
            user.NextDayLogin = user.LastDay >= 0 && user.LastDay < today ? 1 : 0;
            user.LastDay = today;
            JsonObject data = new JsonObject
            {
                ["appConfig"] = state.AppConfig.DeepClone(),
                ["user_data"] = new JsonObject { ["UserID"] = user.UserID, ["UserName"] = user.UserName, ["GroupID"] = user.GroupID, ["countryCode"] = state.CountryCode },
            };
            return new JsonObject { ["code"] = 1, ["data"] = data };
        }

        static JsonObject UserReply(User user)
        {
            return Ok(new JsonObject
            {
                ["UserID"] = user.UserID, ["UserName"] = user.UserName, ["Gold"] = user.Gold, ["isRemoveAD"] = user.isRemoveAD,
                ["Last_uploadingTime"] = user.Last_uploadingTime, ["updateAdsStatusTime"] = user.updateAdsStatusTime, ["nextDayLogin"] = user.NextDayLogin,
            });
        }

        /// <summary>
        /// Sign-ins count up over the days claimed; signDays is the index (0-6) of today's tile,
        /// the one just claimed once today is claimed. status 1 = today can be claimed, 0 = claimed;
        /// signAdStatus 0 = today's ad bonus is open, 1 = used.
        /// </summary>
        static JsonObject SignReply(User user, long now, bool withTime)
        {
            long today = Day(now);
            bool signedToday = user.SignDay == today;
            JsonObject data = new JsonObject
            {
                ["status"] = signedToday ? 0 : 1,
                ["signDays"] = ((signedToday ? user.SignCount - 1 : user.SignCount) % 7 + 7) % 7,
                ["signAdStatus"] = user.SignAdDay == today ? 1 : 0,
            };
            if (withTime)
            {
                data["serverTime"] = now;
            }
            return Ok(data);
        }

        /// <summary>
        /// isAD 0 claims today, 1 takes today's ad bonus, 2 does both. The reply's status is 1 when
        /// the claim was granted, 0 when it was already taken.
        /// </summary>
        static JsonObject SignFinish(User user, int isAD, long now)
        {
            long today = Day(now);
            bool canSign = user.SignDay != today;
            bool canAd = user.SignAdDay != today;
            bool granted = isAD == 0 ? canSign : isAD == 2 ? canSign && canAd : canAd;
            if (granted && isAD != 1)
            {
                user.SignCount++;
                user.SignDay = today;
            }
            if (granted && isAD != 0)
            {
                user.SignAdDay = today;
            }
            JsonObject reply = SignReply(user, now, false);
            reply["data"]["user_data"]["status"] = granted ? 1 : 0;
            return reply;
        }

        static JsonObject Batch(User user, JsonObject body, long now, Action<User, string, string, long, JsonObject> item)
        {
            JsonObject reply = new JsonObject();
            if (body["items"] is JsonObject items)
            {
                foreach (KeyValuePair<string, JsonNode> entry in items)
                {
                    item(user, entry.Key, Str(entry.Value), now, reply);
                }
            }
            return reply;
        }

        /// <summary>
        /// Notify items are answered each under its own name; ServerTime needs no user, the others
        /// are left out of the reply for an unknown user.
        /// </summary>
        static void Notify(User user, string key, string value, long now, JsonObject reply)
        {
            if (key == "ServerTime")
            {
                reply[key] = now;
                return;
            }
            if (user == null)
            {
                return;
            }
            Round round = CurrentRound(now);
            switch (key)
            {
                case "NextDay":
                    // 1 when the server's day has moved on since the user was last seen starting a day.
                    reply[key] = user.LastDay < Day(now) ? 1 : 0;
                    user.LastDay = Day(now);
                    break;
                case "UserEmail":
                    reply[key] = new JsonObject { ["eList"] = new JsonArray(Unread(user).Select(MailJson).ToArray()) };
                    break;
                case "UserReadEmail":
                    foreach (JsonNode id in JsonNode.Parse(value).AsArray())
                    {
                        if (!user.ReadMail.Contains(Str(id)))
                        {
                            user.ReadMail.Add(Str(id));
                        }
                    }
                    reply[key] = Unread(user).Count();
                    break;
                case "share":
                    // Today's share bonus has been paid; todayShareGetCoins is 0 until tomorrow.
                    user.ShareDay = Day(now);
                    reply[key] = 0;
                    break;
                case "AddVipDays":
                    user.VipUntil = Math.Max(now, user.VipUntil) + Num(value) * DayMs;
                    user.VipTrialed = true;
                    reply[key] = (user.VipUntil - now + DayMs - 1) / DayMs;
                    reply["VipModel"] = VipModel(user, now);
                    break;
                case "Rank":
                    TakeRankNotify(user, value);
                    user.Ranked = true;
                    SetLevel(user, (int)Num(JsonNode.Parse(value)["level"]), now);
                    reply[key] = Board(state.Users.Values.Where(u => u.Ranked), user, u => u.Level, u => u.LevelTime, now);
                    break;
                case "FriendsRank":
                    List<string> friends = JsonNode.Parse(value).AsArray().Select(f => f is JsonObject o ? Str(o["id"]) : Str(f)).ToList();
                    IEnumerable<User> members = state.Users.Values.Where(u => u == user || (u.Ranked && (friends.Contains(u.UserID) || friends.Contains(u.FbName))));
                    reply[key] = Board(members, user, u => u.Level, u => u.LevelTime, now);
                    break;
                case "ActivityRank":
                    // Scores are taken while the round is in play; after its end the board stands,
                    // and a user who did not take part gets no board.
                    if (round.Playing)
                    {
                        TakeRankNotify(user, value);
                        SetActivityScore(user, round, (int)Num(JsonNode.Parse(value)["level"]), now);
                    }
                    if (user.ActivityVersion == round.Version)
                    {
                        reply[key] = Board(state.Users.Values.Where(u => u.ActivityVersion == round.Version), user, u => u.ActivityScore, u => u.ActivityTime, now);
                    }
                    break;
                case "PlayActivity":
                    // 1 lets the level be played: the round is in play and levels are left.
                    bool canPlay = round.Playing && Num(value) < state.Activity.LevelCount;
                    if (canPlay)
                    {
                        SetActivityScore(user, round, (int)Num(value), now);
                    }
                    reply[key] = canPlay ? 1 : 0;
                    break;
            }
        }

        static void Send(User user, string key, string value, long now, JsonObject reply)
        {
            if (user == null)
            {
                return;
            }
            switch (key)
            {
                case "level":
                    user.Ranked = true;
                    SetLevel(user, (int)Num(value), now);
                    break;
                case "isVip":
                    user.VipActive = value == "1";
                    break;
                case "ActivityScore":
                    Round round = CurrentRound(now);
                    if (round.Playing)
                    {
                        SetActivityScore(user, round, (int)Num(value), now);
                    }
                    break;
                case "newName":
                    user.RankName = value;
                    break;
                case "newPicture":
                    user.Picture = value;
                    break;
                case "fbName":
                    user.FbName = value;
                    break;
                case "fbUrl":
                    user.FbUrl = value;
                    break;
                case "fbToken":
                    user.FbToken = value;
                    break;
            }
        }

        static void Quest(User user, string key, string value, long now, JsonObject reply)
        {
            if (key == "ActivityConfig")
            {
                reply[key] = CurrentRound(now).Config();
                return;
            }
            if (user == null)
            {
                return;
            }
            long today = Day(now);
            if (key == "UserPublicData")
            {
                reply[key] = new JsonObject
                {
                    ["todayFisrtLogin"] = user.FirstLoginDay == today ? 1 : 0,
                    ["todayVipDailyReward"] = IsVip(user, now) && user.VipRewardDay != today ? 1 : 0,
                    ["todayCanSign"] = user.SignDay != today ? 1 : 0,
                    ["todayShareGetCoins"] = user.ShareDay != today ? 1 : 0,
                };
            }
            else if (key == "VipModel")
            {
                reply[key] = VipModel(user, now);
            }
        }

        static bool IsVip(User user, long now)
        {
            return user.VipUntil > now || user.VipActive;
        }

        /// <summary>
        /// The game never reports the VIP daily reward as taken, so it is handed out once a day by
        /// the first VipModel answer that carries dailyReward 1. isTrailed is 1 once VIP days were
        /// ever added.
        /// </summary>
        static JsonObject VipModel(User user, long now)
        {
            int dailyReward = 0;
            if (IsVip(user, now) && user.VipRewardDay != Day(now))
            {
                dailyReward = 1;
                user.VipRewardDay = Day(now);
            }
            return new JsonObject { ["isTrailed"] = user.VipTrialed ? 1 : 0, ["dailyReward"] = dailyReward };
        }

        /// <summary>
        /// A RankNotify carries the name, picture and VIP flag the board shows.
        /// </summary>
        static void TakeRankNotify(User user, string value)
        {
            JsonNode notify = JsonNode.Parse(value);
            user.RankName = Str(notify["userName"]) ?? user.RankName;
            user.Picture = Str(notify["userLogo"]) ?? user.Picture;
            user.VipActive = Num(notify["isVip"]) == 1;
        }

        static void SetLevel(User user, int level, long now)
        {
            if (level != user.Level || user.LevelTime == 0)
            {
                user.Level = level;
                user.LevelTime = now;
            }
        }

        static void SetActivityScore(User user, Round round, int score, long now)
        {
            if (user.ActivityVersion != round.Version || user.ActivityScore != score)
            {
                user.ActivityVersion = round.Version;
                user.ActivityScore = score;
                user.ActivityTime = now;
            }
        }

        /// <summary>
        /// A Rank: the top 100 by score, earlier time first on equal scores, and the user's row.
        /// </summary>
        static JsonObject Board(IEnumerable<User> members, User self, Func<User, int> score, Func<User, long> time, long now)
        {
            JsonArray list = new JsonArray();
            foreach (User u in members.OrderByDescending(score).ThenBy(time).Take(100))
            {
                list.Add(Row(u, score(u), time(u), now));
            }
            return new JsonObject { ["rankList"] = list, ["userRank"] = Row(self, score(self), time(self), now) };
        }

        static JsonObject Row(User user, int score, long time, long now)
        {
            return new JsonObject
            {
                ["userId"] = user.UserID, ["userName"] = user.RankName ?? user.UserName, ["userLogo"] = user.Picture ?? "1",
                ["level"] = score, ["isVip"] = IsVip(user, now) ? 1 : 0, ["activeDate"] = Date(time == 0 ? now : time),
            };
        }

        static IEnumerable<Mail> Unread(User user)
        {
            return state.Mails.Where(m => (m.To == string.Empty || m.To == user.UserID) && !user.ReadMail.Contains(m._id));
        }

        static JsonNode MailJson(Mail mail)
        {
            return new JsonObject { ["_id"] = mail._id, ["title"] = mail.title, ["content"] = mail.content, ["coin"] = mail.coin, ["tool"] = mail.tool };
        }

        /// <summary>
        /// coin and tool are whole numbers of gold and hints, kept as strings ("" for none), as
        /// the game reads them.
        /// </summary>
        static JsonObject PostMail(JsonObject body)
        {
            Mail mail = new Mail
            {
                _id = "m" + state.NextMail++,
                To = Str(body["UserID"]) ?? string.Empty,
                title = Str(body["title"]) ?? string.Empty,
                content = Str(body["content"]) ?? string.Empty,
                coin = Str(body["coin"]) ?? string.Empty,
                tool = Str(body["tool"]) ?? string.Empty,
            };
            state.Mails.Add(mail);
            return new JsonObject { ["code"] = 1, ["_id"] = mail._id };
        }

        /// <summary>
        /// Changes stamp their times, so the game's sync takes the server's record as the newer.
        /// </summary>
        static JsonObject SetUser(User user, JsonObject body, long now)
        {
            if (body["Gold"] != null)
            {
                user.Gold = (int)Num(body["Gold"]);
                user.Last_uploadingTime = now;
            }
            if (body["isRemoveAD"] != null)
            {
                user.isRemoveAD = (int)Num(body["isRemoveAD"]);
                user.updateAdsStatusTime = now;
            }
            user.UserName = Str(body["UserName"]) ?? user.UserName;
            return UserReply(user);
        }

        static JsonObject SetConfig(JsonObject body)
        {
            foreach (KeyValuePair<string, JsonNode> entry in body)
            {
                if (entry.Key == "countryCode")
                {
                    state.CountryCode = (int)Num(entry.Value);
                }
                else if (entry.Key == "groupCount")
                {
                    state.GroupCount = (int)Num(entry.Value);
                }
                else
                {
                    state.AppConfig[entry.Key] = entry.Value?.DeepClone();
                }
            }
            return new JsonObject { ["code"] = 1, ["appConfig"] = state.AppConfig.DeepClone(), ["countryCode"] = state.CountryCode, ["groupCount"] = state.GroupCount };
        }

        static JsonObject SetActivity(JsonObject body, long now)
        {
            Activity activity = state.Activity;
            activity.PlayHours = body["playHours"] != null ? Dbl(body["playHours"]) : activity.PlayHours;
            activity.RewardHours = body["rewardHours"] != null ? Dbl(body["rewardHours"]) : activity.RewardHours;
            activity.LevelCount = body["levelCount"] != null ? (int)Num(body["levelCount"]) : activity.LevelCount;
            if (body["rewardConfig"] is JsonObject rewards)
            {
                activity.RewardConfig = rewards.ToDictionary(r => r.Key, r => (int)Num(r.Value));
            }
            JsonObject reply = CurrentRound(now).Config();
            reply["levelCount"] = activity.LevelCount;
            return reply;
        }

        /// <summary>
        /// The round of the activity that holds this time; its version is its start time.
        /// </summary>
        class Round
        {
            public long Start;
            public long End;
            public long RewardEnd;
            public long Index;
            public bool Playing;
            public string Version => Start.ToString(CultureInfo.InvariantCulture);

            /// <summary>
            /// RandomLevelConfigModel: times in seconds since 1970, the seed picks the levels.
            /// </summary>
            public JsonObject Config()
            {
                JsonObject rewards = new JsonObject();
                foreach (KeyValuePair<string, int> reward in state.Activity.RewardConfig)
                {
                    rewards[reward.Key] = reward.Value;
                }
                return new JsonObject
                {
                    ["startTime"] = Start, ["endTime"] = End, ["rewardEndTime"] = RewardEnd,
                    ["rewardConfig"] = rewards, ["activityVersion"] = Version, ["seed"] = (int)Index,
                };
            }
        }

        static Round CurrentRound(long now)
        {
            long play = (long)(state.Activity.PlayHours * 3600);
            long length = Math.Max(1, play + (long)(state.Activity.RewardHours * 3600));
            long seconds = now / 1000;
            long index = seconds / length;
            Round round = new Round { Index = index, Start = index * length };
            round.End = round.Start + play;
            round.RewardEnd = round.Start + length;
            round.Playing = seconds <= round.End;
            return round;
        }

        static string Str(JsonNode node)
        {
            if (node == null)
            {
                return null;
            }
            return node.GetValueKind() == JsonValueKind.String ? node.GetValue<string>() : node.ToJsonString();
        }

        static double Dbl(JsonNode node)
        {
            double value;
            return double.TryParse(Str(node), NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : 0;
        }

        static long Num(JsonNode node)
        {
            return (long)Dbl(node);
        }
    }
}
