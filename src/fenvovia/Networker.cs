using System.Collections.Generic;
using fenvovia.Network;
using LitJson;

namespace fenvovia
{
    /// <summary>
    /// Batches items for the game server and sends each batch in one request: notify items are
    /// answered in one object keyed by their names, send items are only delivered, and quest items
    /// are answered each into its own callback, before the success handler runs.
    /// </summary>
    public class Networker : Singleton<Networker>
    {
        public delegate void SerializeJson(string json);

        /// <summary>
        /// One pending batch per kind; pushing a key again replaces its value.
        /// </summary>
        private Dictionary<string, string> notifyItems = new Dictionary<string, string>();
        private Dictionary<string, string> sendItems = new Dictionary<string, string>();
        private Dictionary<string, string> questItems = new Dictionary<string, string>();
        private Dictionary<string, SerializeJson> questCallbacks = new Dictionary<string, SerializeJson>();

        public void PushNotify(string key, string value)
        {
            notifyItems[key] = value;
        }

        public void PushSend(string key, string value)
        {
            sendItems[key] = value;
        }

        /// <summary>
        /// Queues a question: a string names it, any other model is named by its type and sent as
        /// JSON.
        /// </summary>
        public void PushQuest<T>(T model, SerializeJson onJson)
        {
            // A string names itself and is sent with an empty value. Any other model is named by
            // its static type T, so two pushes of the same T replace each other, and a model held
            // in a base-type variable goes out under the base type's name.
            string name = model is string ? model as string : typeof(T).Name;
            questItems[name] = model is string ? string.Empty : JsonMapper.ToJson(model);
            questCallbacks[name] = onJson;
        }

        private static JsonData Batch(Dictionary<string, string> items)
        {
            JsonData body = new JsonData();
            // The user id is read when the batch is sent, not when items are pushed.
            body["UserID"] = Singleton<CommonDataManager>.Instance.UserID;
            JsonData list = new JsonData();
            // Typed as an object so an empty batch still goes out as an empty object.
            list.SetJsonType(JsonType.Object);
            foreach (KeyValuePair<string, string> item in items)
            {
                list[item.Key] = item.Value;
            }
            body["items"] = list;
            // Cleared once copied, so each item goes in one request only; items pushed afterwards
            // wait for the next batch.
            items.Clear();
            return body;
        }

        private static RequestSuccess<CheckInOutput> Parsed(RequestSuccess<JsonData> success, RequestFail fail)
        {
            // Output that is not JSON goes to fail as a NetworkError instead of reaching success.
            return output =>
            {
                JsonData data;
                try
                {
                    data = JsonMapper.ToObject(output.output);
                }
                catch (JsonException)
                {
                    if (fail != null)
                    {
                        fail(new NetworkError());
                    }
                    return;
                }
                if (success != null)
                {
                    success(data);
                }
            };
        }

        public void Notify(RequestSuccess<JsonData> success = null, RequestFail fail = null)
        {
            Client.Post("notify", Batch(notifyItems), Parsed(success, fail), fail);
        }

        public void Send(RequestSuccess<JsonData> success = null, RequestFail fail = null)
        {
            Client.Post("send", Batch(sendItems), Parsed(success, fail), fail);
        }

        public void Quest(RequestSuccess<CheckInOutput> success = null, RequestFail fail = null)
        {
            Quest<CheckInOutput>(success, fail);
        }

        public void Quest<T>(RequestSuccess<T> success, RequestFail fail) where T : CheckInOutput, new()
        {
            // The callbacks are taken before posting, so quests pushed while this request is out
            // are answered with the next batch, not this one.
            Dictionary<string, SerializeJson> callbacks = questCallbacks;
            questCallbacks = new Dictionary<string, SerializeJson>();
            Client.Post("quest", Batch(questItems), output =>
            {
                JsonData data = JsonMapper.ToObject(output.output);
                foreach (KeyValuePair<string, SerializeJson> callback in callbacks)
                {
                    // A callback runs only when the answer has its key; a missing key means that
                    // callback is never called.
                    if (data.ContainsKey(callback.Key) && callback.Value != null)
                    {
                        callback.Value(data[callback.Key].ToJson());
                    }
                }
                if (success != null)
                {
                    // Runs after all quest callbacks, with the raw output.
                    success(new T { output = output.output });
                }
            }, fail);
        }
    }
}
