// Stand-in for the game server: the world file, which holds every answer the server gives.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace GameServer
{
    /// <summary>
    /// A world file is JSON:
    /// {
    ///   "xml": "xml",            folder of XML table files, relative to the world file: /data/xml.zip
    ///   "script": "script",      folder for /data/script.zip (absent: an empty zip)
    ///   "channel": {             /Channel.xml and /backup/Channel.xml
    ///     "dataset": { "version": 1, "vip": 0, ... },   attributes of the dataset element
    ///                                                    (datapath is added: this server's /data)
    ///     "servers": [ { "id": 1, "name": "Local", "flag": 1 } ]   one data element each; host and
    ///                                                    port are this server's unless given
    ///   },
    ///   "pages": { "/api/appstore/taste.php": "ok:user:pass", ... }   text answer of an HTTP path
    ///   "replies": {             socket answers by "dest-cmd"
    ///     "1-2": { ... },        one reply, given every time
    ///     "99-1": [ {...}, {...} ],  replies given in turn, the last one repeating
    ///     "11-1": { ..., "push": [ { "dest-cmd": "130-2", "body": { ... } }, ... ] },
    ///     "3-5": { ..., "pushBefore": [ { "dest-cmd": "120-6", "body": { ... } }, ... ] }
    ///   }
    /// }
    /// In replies, objects become AMF3 anonymous objects, arrays AMF3 arrays, numbers int when
    /// integral (and in int range) else double. A dest-cmd without replies is not answered.
    /// A reply's "pushBefore" and "push" are not part of its body: they list the messages that the
    /// server pushes before and after that reply, in order, each with sn 0, its dest-cmd and its
    /// body, as the game's push handlers read them. List updates go before their reply (a sale's
    /// 120-6, 120-7 or 120-14), as the reply handlers recount the lists they changed; chat,
    /// broadcasts and invites after it.
    /// </summary>
    public class World
    {
        private Dictionary<string, List<object>> mReplies = new Dictionary<string, List<object>>();
        private Dictionary<string, int> mTurns = new Dictionary<string, int>();
        private Dictionary<object, List<KeyValuePair<string, object>>> mPushes = new Dictionary<object, List<KeyValuePair<string, object>>>(ReferenceEqualityComparer.Instance);
        private Dictionary<object, List<KeyValuePair<string, object>>> mPushesBefore = new Dictionary<object, List<KeyValuePair<string, object>>>(ReferenceEqualityComparer.Instance);
        private Dictionary<string, string> mPages = new Dictionary<string, string>();
        private Dictionary<string, string> mDataset = new Dictionary<string, string>();
        private List<Dictionary<string, string>> mServers = new List<Dictionary<string, string>>();

        /// <summary> folder of the XML tables, or null </summary>
        public string XmlFolder { get; private set; }

        /// <summary> folder of the script bundle, or null </summary>
        public string ScriptFolder { get; private set; }

        public static World Load(string path)
        {
            World world = new World();
            string folder = Path.GetDirectoryName(Path.GetFullPath(path));
            using (JsonDocument document = JsonDocument.Parse(File.ReadAllText(path)))
            {
                JsonElement root = document.RootElement;
                JsonElement item;
                if (root.TryGetProperty("xml", out item) && item.ValueKind == JsonValueKind.String)
                {
                    world.XmlFolder = Path.Combine(folder, item.GetString());
                }
                if (root.TryGetProperty("script", out item) && item.ValueKind == JsonValueKind.String)
                {
                    world.ScriptFolder = Path.Combine(folder, item.GetString());
                }
                if (root.TryGetProperty("channel", out item))
                {
                    JsonElement part;
                    if (item.TryGetProperty("dataset", out part))
                    {
                        world.mDataset = Attributes(part);
                    }
                    if (item.TryGetProperty("servers", out part))
                    {
                        foreach (JsonElement server in part.EnumerateArray())
                        {
                            world.mServers.Add(Attributes(server));
                        }
                    }
                }
                if (root.TryGetProperty("pages", out item))
                {
                    foreach (JsonProperty page in item.EnumerateObject())
                    {
                        world.mPages[page.Name] = page.Value.GetString();
                    }
                }
                if (root.TryGetProperty("replies", out item))
                {
                    foreach (JsonProperty pair in item.EnumerateObject())
                    {
                        List<object> replies = new List<object>();
                        if (pair.Value.ValueKind == JsonValueKind.Array)
                        {
                            foreach (JsonElement reply in pair.Value.EnumerateArray())
                            {
                                replies.Add(world.Reply(reply));
                            }
                        }
                        else
                        {
                            replies.Add(world.Reply(pair.Value));
                        }
                        world.mReplies[pair.Name] = replies;
                    }
                }
            }
            return world;
        }

        // A reply's body, its "pushBefore" and "push" kept apart as the messages around it
        private object Reply(JsonElement element)
        {
            object reply = Value(element);
            Messages(reply, "pushBefore", mPushesBefore);
            Messages(reply, "push", mPushes);
            return reply;
        }

        // Takes a reply's list of pushed messages out of its body
        private static void Messages(object reply, string name, Dictionary<object, List<KeyValuePair<string, object>>> messages)
        {
            ASObject body = reply as ASObject;
            object push;
            if (body != null && body.TryGetValue(name, out push))
            {
                body.Remove(name);
                List<KeyValuePair<string, object>> pushes = new List<KeyValuePair<string, object>>();
                foreach (object item in (object[])push)
                {
                    ASObject message = (ASObject)item;
                    pushes.Add(new KeyValuePair<string, object>((string)message["dest-cmd"], message["body"]));
                }
                messages[reply] = pushes;
            }
        }

        private static Dictionary<string, string> Attributes(JsonElement element)
        {
            Dictionary<string, string> attributes = new Dictionary<string, string>();
            foreach (JsonProperty property in element.EnumerateObject())
            {
                attributes[property.Name] = property.Value.ValueKind == JsonValueKind.String ? property.Value.GetString() : property.Value.GetRawText();
            }
            return attributes;
        }

        /// <summary>
        /// JSON to the values AMFCoder writes: ASObject, object[], int, double, string, bool, null
        /// </summary>
        public static object Value(JsonElement element)
        {
            switch (element.ValueKind)
            {
                case JsonValueKind.Object:
                    ASObject obj = new ASObject();
                    foreach (JsonProperty property in element.EnumerateObject())
                    {
                        obj[property.Name] = Value(property.Value);
                    }
                    return obj;
                case JsonValueKind.Array:
                    List<object> list = new List<object>();
                    foreach (JsonElement item in element.EnumerateArray())
                    {
                        list.Add(Value(item));
                    }
                    return list.ToArray();
                case JsonValueKind.Number:
                    int integer;
                    if (element.TryGetInt32(out integer))
                    {
                        return integer;
                    }
                    return element.GetDouble();
                case JsonValueKind.String:
                    return element.GetString();
                case JsonValueKind.True:
                    return true;
                case JsonValueKind.False:
                    return false;
            }
            return null;
        }

        /// <summary>
        /// The next reply for a dest-cmd key, or null when the world holds none.
        /// </summary>
        public object NextReply(string key)
        {
            List<object> replies;
            if (!mReplies.TryGetValue(key, out replies) || replies.Count == 0)
            {
                return null;
            }
            lock (mTurns)
            {
                int turn;
                mTurns.TryGetValue(key, out turn);
                mTurns[key] = turn + 1;
                return replies[Math.Min(turn, replies.Count - 1)];
            }
        }

        /// <summary>
        /// The messages pushed after a reply, as pairs of dest-cmd and body; none for most.
        /// </summary>
        public List<KeyValuePair<string, object>> Pushes(object reply)
        {
            List<KeyValuePair<string, object>> pushes;
            return mPushes.TryGetValue(reply, out pushes) ? pushes : new List<KeyValuePair<string, object>>();
        }

        /// <summary>
        /// The messages pushed before a reply, as pairs of dest-cmd and body; none for most.
        /// </summary>
        public List<KeyValuePair<string, object>> PushesBefore(object reply)
        {
            List<KeyValuePair<string, object>> pushes;
            return mPushesBefore.TryGetValue(reply, out pushes) ? pushes : new List<KeyValuePair<string, object>>();
        }

        /// <summary>
        /// The text of an HTTP page, or null.
        /// </summary>
        public string Page(string path)
        {
            string text;
            return mPages.TryGetValue(path, out text) ? text : null;
        }

        /// <summary>
        /// The channel list, pointing at this server: datapath at its /data, servers at its socket.
        /// </summary>
        public string ChannelXml(string host, int port)
        {
            System.Text.StringBuilder xml = new System.Text.StringBuilder();
            xml.Append("<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<channels>\n  <dataset");
            Dictionary<string, string> dataset = new Dictionary<string, string>(mDataset);
            dataset["datapath"] = "http://" + host + ":" + port + "/data";
            AppendAttributes(xml, dataset);
            xml.Append(" />\n");
            foreach (Dictionary<string, string> server in mServers)
            {
                Dictionary<string, string> attributes = new Dictionary<string, string>(server);
                if (!attributes.ContainsKey("host"))
                {
                    attributes["host"] = host;
                }
                if (!attributes.ContainsKey("port"))
                {
                    attributes["port"] = port.ToString();
                }
                xml.Append("  <data");
                AppendAttributes(xml, attributes);
                xml.Append(" />\n");
            }
            xml.Append("</channels>\n");
            return xml.ToString();
        }

        private static void AppendAttributes(System.Text.StringBuilder xml, Dictionary<string, string> attributes)
        {
            foreach (KeyValuePair<string, string> attribute in attributes)
            {
                xml.Append(' ').Append(attribute.Key).Append("=\"").Append(System.Security.SecurityElement.Escape(attribute.Value)).Append('"');
            }
        }
    }
}
