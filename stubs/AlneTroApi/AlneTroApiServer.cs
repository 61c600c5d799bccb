// Stand-in for the alneTro API server, which can't be had here: a small HttpListener program that answers the
// calls of calsaRa's ApiController from what it received. Its account and profiles stand in alnetro-api.json.
// Start: mono AlneTroApi.exe http://127.0.0.1:8089/ (on Windows: AlneTroApi.exe ...), then set API_URL to
// http://127.0.0.1:8089/index.php/
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web.Script.Serialization;
using System.Xml.Linq;

namespace AlneTroApi
{
    public class AlneTroApiServer
    {
        private class Job
        {
            public int JobId;
            public string Filename;
            public Dictionary<string, object> Profile;
            public List<string[]> Rows;
            public int Polls;
            public Order Order;
        }

        private class Order
        {
            public int OrderId;
            public List<string[]> Rows;
            public bool LabelsFetched;
        }

        private readonly HttpListener _Listener = new HttpListener();
        private readonly JavaScriptSerializer _Json = new JavaScriptSerializer();
        private readonly Dictionary<string, object> _Account;
        private readonly List<Dictionary<string, object>> _Profiles;
        private readonly Dictionary<string, Job> _Jobs = new Dictionary<string, Job>();
        private readonly Dictionary<string, Order> _Orders = new Dictionary<string, Order>();
        private int _NextJobId = 1;
        private int _NextOrderId = 1001;

        public AlneTroApiServer(string prefix)
        {
            var file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "alnetro-api.json");
            var data = (Dictionary<string, object>) _Json.DeserializeObject(File.ReadAllText(file));
            _Account = (Dictionary<string, object>) data["account"];
            _Profiles = ((object[]) data["profiles"]).Cast<Dictionary<string, object>>().ToList();
            _Listener.Prefixes.Add(prefix.EndsWith("/") ? prefix : prefix + "/");
        }

        public static void Main(string[] args)
        {
            if (args.Length != 1)
            {
                Console.WriteLine("usage: AlneTroApi.exe http://127.0.0.1:PORT/");
                return;
            }
            new AlneTroApiServer(args[0]).Start();
            Console.WriteLine("alneTro API stand-in listening on " + args[0]);
            Thread.Sleep(Timeout.Infinite);
        }

        public void Start()
        {
            _Listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            _Listener.Close();
        }

        private void Serve()
        {
            while (_Listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = _Listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                try
                {
                    Answer(context);
                }
                catch (Exception exception)
                {
                    SendJson(context, 500, Refusal("internal_server_error", exception.Message));
                }
            }
        }

        private void Answer(HttpListenerContext context)
        {
            var request = context.Request;
            var path = Regex.Replace(request.Url.AbsolutePath, "/+", "/").Replace("/index.php/", "/");
            var parts = path.Trim('/').Split('/');

            if (path == "/logo/logo.jpg")
            {
                var logo = new Bitmap(64, 64);
                using (var graphics = Graphics.FromImage(logo))
                {
                    graphics.Clear(Color.White);
                }
                SendImage(context, logo, ImageFormat.Jpeg);
                return;
            }
            if (parts.Length == 2 && parts[0] == "labels")
            {
                SendLabel(context, parts[1]);
                return;
            }
            if (request.HttpMethod == "POST" && path == "/fileimport/order")
            {
                Import(context);
                return;
            }

            var credentials = Encoding.UTF8.GetString(Convert.FromBase64String(
                (request.Headers["Authorization"] ?? "").Replace("Basic ", ""))).Split(new[] { ':' }, 2);
            if (request.Headers["X-API-KEY"] != (string) _Account["api_key"])
            {
                SendJson(context, 403, Refusal("forbidden", "The API key is wrong."));
                return;
            }
            if (credentials.Length != 2 || !IsAccount(credentials[0], credentials[1]))
            {
                SendJson(context, 401, Refusal("unauthorized", "The user name or the password is wrong."));
                return;
            }

            var call = parts.Length == 3 ? parts[0] + "/" + parts[1] : "";
            switch (call)
            {
                case "fileimport/profile":
                    var profile = FindProfile(parts[2], null);
                    if (profile == null)
                    {
                        SendJson(context, 404, Refusal("invalid", "The profile " + parts[2] + " is unknown."));
                        return;
                    }
                    SendJson(context, 200, Success(new Dictionary<string, object> { { "profile", new Dictionary<string, object>
                    {
                        { "pk_profile_id", _Profiles.IndexOf(profile) + 1 }, { "profile_name", profile["name"] },
                        { "profile_type", profile["type"] }, { "format", profile["format"] },
                        { "settings", new Dictionary<string, object>
                        {
                            { "encoding", profile["codepage"] }, { "separator", profile["separator"] },
                            { "has_header", (bool) profile["has_header"] ? "1" : "0" }
                        } }
                    } } }));
                    return;
                case "fileimport/status":
                    Status(context, parts[2]);
                    return;
                case "sales/labels":
                    Labels(context, parts[2]);
                    return;
                case "fileexport/order":
                    Export(context, parts[2], request.QueryString["profile_name"]);
                    return;
            }
            SendJson(context, 404, Refusal("invalid", "The call " + request.HttpMethod + " " + path + " is unknown."));
        }

        private void Import(HttpListenerContext context)
        {
            string body;
            using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
            {
                body = reader.ReadToEnd();
            }
            var root = XDocument.Parse(body).Root;
            var file = root.Element("file");
            var customer = root.Element("customer");

            if ((string) root.Element("X-API-KEY") != (string) _Account["api_key"])
            {
                SendJson(context, 403, Refusal("forbidden", "The API key is wrong."));
                return;
            }
            if (!IsAccount((string) customer.Element("username"), (string) customer.Element("password")))
            {
                SendJson(context, 401, Refusal("unauthorized", "The user name or the password is wrong."));
                return;
            }
            var profile = FindProfile((string) customer.Element("profile_name"), "import");
            if (profile == null)
            {
                SendJson(context, 404, Refusal("invalid", "The import profile " + (string) customer.Element("profile_name") + " is unknown."));
                return;
            }

            string content;
            try
            {
                var encoding = Encoding.GetEncoding((int) profile["codepage"], EncoderFallback.ExceptionFallback,
                    DecoderFallback.ExceptionFallback);
                content = encoding.GetString(Convert.FromBase64String((string) file.Element("content")));
            }
            catch (Exception exception) when (exception is FormatException || exception is DecoderFallbackException)
            {
                SendJson(context, 422, Refusal("unprocessable", "The content can't be decoded: " + exception.Message));
                return;
            }

            var separator = ((string) profile["separator"])[0];
            var rows = content.Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries)
                .Skip((bool) profile["has_header"] ? 1 : 0)
                .Select(line => line.Split(separator))
                .Where(row => row.Length > 1)
                .ToList();

            var job = new Job { JobId = _NextJobId++, Filename = (string) file.Element("filename"), Profile = profile, Rows = rows };
            _Jobs[job.JobId.ToString()] = job;
            if (rows.Count > 0)
            {
                job.Order = new Order { OrderId = _NextOrderId++, Rows = rows };
                _Orders[job.Order.OrderId.ToString()] = job.Order;
            }
            SendJson(context, 200, Success(new Dictionary<string, object>
            {
                { "job_id", job.JobId },
                { "messages", new[] { Message("notice", "Job " + job.JobId, "The file " + job.Filename + " was received.", false) } }
            }));
        }

        private void Status(HttpListenerContext context, string job_id)
        {
            Job job;
            if (!_Jobs.TryGetValue(job_id, out job))
            {
                SendJson(context, 404, Refusal("invalid", "The job " + job_id + " is unknown."));
                return;
            }

            var result = new Dictionary<string, object>();
            if (++job.Polls == 1)
            {
                result["processing_status"] = "new";
                result["messages"] = new[] { Message("transitional", "Job " + job.JobId, "The job waits to be processed.", false) };
                SendJson(context, 200, Success(result));
                return;
            }

            string report;
            if (job.Order == null)
            {
                result["processing_status"] = "error";
                result["success"] = false;
                report = "No row could be read from the file " + job.Filename + ".";
                result["messages"] = new[] { Message("error", "Job " + job.JobId, report, true) };
            }
            else
            {
                result["processing_status"] = "success";
                result["success"] = true;
                result["order_id"] = job.Order.OrderId;
                report = "The order " + job.Order.OrderId + " was made from " + job.Rows.Count + " rows of the file " + job.Filename + ".";
                result["messages"] = new[] { Message("success", "Job " + job.JobId, report, true) };
            }

            var resultfile = Message("notice", "Result of job " + job.JobId, report, true);
            resultfile["filename"] = "job_" + job.JobId + "_result.txt";
            resultfile["filetype"] = "txt";
            resultfile["encoding"] = job.Profile["codepage"];
            resultfile["content"] = report + "\r\n" + string.Join("\r\n",
                job.Rows.Select(row => string.Join((string) job.Profile["separator"], row)));
            result["resultfile"] = resultfile;
            SendJson(context, 200, Success(result));
        }

        private void Labels(HttpListenerContext context, string order_id)
        {
            Order order;
            if (!_Orders.TryGetValue(order_id, out order))
            {
                SendJson(context, 404, Refusal("invalid", "The order " + order_id + " is unknown."));
                return;
            }
            order.LabelsFetched = true;
            var url = context.Request.Url.GetLeftPart(UriPartial.Authority) + "/labels/label_" + order.OrderId + ".png";
            SendJson(context, 200, Success(new Dictionary<string, object> { { "label_urls", new[] { url } } }));
        }

        private void Export(HttpListenerContext context, string order_id, string profile_name)
        {
            Order order;
            var profile = FindProfile(profile_name, "export");
            if (profile == null || !_Orders.TryGetValue(order_id, out order))
            {
                SendJson(context, 404, Refusal("invalid", "The export profile " + profile_name + " or the order " + order_id + " is unknown."));
                return;
            }

            var files = new Dictionary<string, object>();
            if (order.LabelsFetched)
            {
                var separator = (string) profile["separator"];
                var row = string.Join(separator, order.OrderId, "ALN" + order.OrderId.ToString("D9"), order.Rows[0][0], order.Rows[0][1]);
                files["shipment_" + order.OrderId + ".csv"] = ((bool) profile["has_header"]
                    ? string.Join(separator, "order_id", "tracking_number", "reference", "recipient") + "\r\n" : "") + row + "\r\n";
            }
            SendJson(context, 200, Success(new Dictionary<string, object> { { "files", files } }));
        }

        private void SendLabel(HttpListenerContext context, string filename)
        {
            var match = Regex.Match(filename, @"^label_(\d+)\.png$");
            if (!match.Success || !_Orders.ContainsKey(match.Groups[1].Value))
            {
                SendJson(context, 404, Refusal("invalid", "The label " + filename + " is unknown."));
                return;
            }

            // bars that encode the order id: a wide bar for each digit's value, a thin one between digits
            var label = new Bitmap(400, 600);
            using (var graphics = Graphics.FromImage(label))
            {
                graphics.Clear(Color.White);
                var x = 20;
                foreach (var digit in match.Groups[1].Value)
                {
                    graphics.FillRectangle(Brushes.Black, x, 100, 4, 400);
                    x += 8;
                    for (var bar = 0; bar < digit - '0'; bar++, x += 6)
                    {
                        graphics.FillRectangle(Brushes.Black, x, 150, 3, 300);
                    }
                    x += 8;
                }
            }
            SendImage(context, label, ImageFormat.Png);
        }

        private bool IsAccount(string username, string password)
        {
            return username == (string) _Account["username"] && password == (string) _Account["password"];
        }

        private Dictionary<string, object> FindProfile(string name, string type)
        {
            return _Profiles.FirstOrDefault(profile => (string) profile["name"] == name && (type == null || (string) profile["type"] == type));
        }

        private static Dictionary<string, object> Message(string type, string title, string text, bool visible)
        {
            return new Dictionary<string, object> { { "type", type }, { "title", title }, { "text", text }, { "visible", visible } };
        }

        private static Dictionary<string, object> Success(Dictionary<string, object> result)
        {
            return new Dictionary<string, object> { { "status", "success" }, { "result", result } };
        }

        private static Dictionary<string, object> Refusal(string status, string error)
        {
            return new Dictionary<string, object> { { "status", status }, { "error", error } };
        }

        private void SendJson(HttpListenerContext context, int status_code, object body)
        {
            Send(context, status_code, "application/json; charset=utf-8", Encoding.UTF8.GetBytes(_Json.Serialize(body)));
        }

        private void SendImage(HttpListenerContext context, Bitmap image, ImageFormat format)
        {
            using (image)
            using (var stream = new MemoryStream())
            {
                image.Save(stream, format);
                Send(context, 200, format == ImageFormat.Png ? "image/png" : "image/jpeg", stream.ToArray());
            }
        }

        private static void Send(HttpListenerContext context, int status_code, string content_type, byte[] body)
        {
            context.Response.StatusCode = status_code;
            context.Response.ContentType = content_type;
            context.Response.ContentLength64 = body.Length;
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }
    }
}
