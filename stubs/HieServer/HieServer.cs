// Stand-in for the health-information exchange's file server, on 127.0.0.1 only:
//   mono HieServer.exe <port> <folder> [<tokenKey> <macAlgorithm>]
// POST /<file>/pre/upload records a pre-registration in <folder>/preupload.txt; POST /<file>/upload
// stores the file as <folder>/<OrganizationNumber>/<RequestSendBackNumber>/<FileName>. Started with
// a token key, it refuses a request whose AuthenticationMac does not match.
using Elmetro.Token.Service;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Web.Script.Serialization;

namespace HieServer
{
    public class FileServer
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly String folder;
        private readonly String tokenKey;
        private readonly String macAlgorithm;
        private readonly JavaScriptSerializer json = new JavaScriptSerializer();

        public FileServer(int port, String folder, String tokenKey, String macAlgorithm)
        {
            this.folder = Path.GetFullPath(folder);
            this.tokenKey = tokenKey;
            this.macAlgorithm = macAlgorithm;
            listener.Prefixes.Add(String.Format("http://127.0.0.1:{0}/", port));
        }

        public static void Main(String[] args)
        {
            FileServer server = new FileServer(Convert.ToInt32(args[0]), args[1], args.Length > 3 ? args[2] : null, args.Length > 3 ? args[3] : null);
            server.Start();
            Thread.Sleep(Timeout.Infinite);
        }

        public void Start()
        {
            Directory.CreateDirectory(folder);
            listener.Start();
            Thread thread = new Thread(Serve);
            thread.IsBackground = true;
            thread.Start();
        }

        public void Stop()
        {
            listener.Close();
        }

        private void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }

                HttpListenerRequest request = context.Request;
                String path = request.Url.AbsolutePath;
                String[] parts = path.Trim('/').Split('/');
                String result = null;
                try
                {
                    if (request.HttpMethod == "POST" && parts.Length == 3 && parts[1] == "pre" && parts[2] == "upload")
                    {
                        result = Signed(request) ? PreUpload(request) : Answer(false, null);
                    }
                    else if (request.HttpMethod == "POST" && parts.Length == 2 && parts[1] == "upload")
                    {
                        result = Signed(request) ? Upload(request) : Answer(false, null);
                    }
                }
                catch (Exception e)
                {
                    Console.WriteLine(e.Message);
                    result = Answer(false, null);
                }

                Console.WriteLine("{0} {1} {2}", request.HttpMethod, path, result ?? "404");
                context.Response.StatusCode = (result == null) ? 404 : 200;
                context.Response.ContentType = "application/json; charset=utf-8";
                byte[] body = Encoding.UTF8.GetBytes(result ?? "");
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        }

        private bool Signed(HttpListenerRequest request)
        {
            if (tokenKey == null)
            {
                return true;
            }
            String origin = request.Headers["AuthenticationTokenIdentifier"] + request.Headers["AuthenticationTokenVerifier"] + request.Headers["AuthenticationTimestamp"];
            return request.Headers["AuthenticationMac"] == TokenService.__MacAlgorithmValue(origin, TokenService.__StringToByte(tokenKey), macAlgorithm);
        }

        private String Answer(bool success, object data)
        {
            return json.Serialize(new { Result = success ? "SUCCESS" : "FAILURE", Data = (data == null) ? new object[0] : new[] { data } });
        }

        private String PreUpload(HttpListenerRequest request)
        {
            String body = new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd();
            Dictionary<String, object> registration = json.Deserialize<Dictionary<String, object>>(body);
            if (String.IsNullOrEmpty(registration["reqSdbkNo"] as String) || String.IsNullOrEmpty(registration["apndFileNm"] as String))
            {
                return Answer(false, null);
            }
            File.AppendAllText(Path.Combine(folder, "preupload.txt"), json.Serialize(registration) + Environment.NewLine);
            return Answer(true, registration["stdyUidId"]);
        }

        private String Upload(HttpListenerRequest request)
        {
            Dictionary<String, byte[]> form = ReadForm(request);
            String[] names = { "OrganizationNumber", "RequestSendBackNumber", "FileName" };
            if (!form.ContainsKey("file") || names.Any(name => !form.ContainsKey(name) || form[name].Length == 0))
            {
                return Answer(false, null);
            }

            String[] values = names.Select(name => Encoding.UTF8.GetString(form[name])).ToArray();
            String target = Path.Combine(folder, values[0], values[1]);
            Directory.CreateDirectory(target);
            File.WriteAllBytes(Path.Combine(target, values[2]), form["file"]);
            return Answer(true, new { FilePath = String.Join("/", values), FileName = values[2], RequestSendBackNumber = values[1], OrganizationNumber = values[0] });
        }

        /// <summary>
        /// The parts of a multipart/form-data body by name.
        /// </summary>
        private static Dictionary<String, byte[]> ReadForm(HttpListenerRequest request)
        {
            Dictionary<String, byte[]> retval = new Dictionary<String, byte[]>();
            String boundary = request.ContentType.Split(new[] { "boundary=" }, StringSplitOptions.None).Last().Trim('"');
            byte[] body;
            using (MemoryStream stream = new MemoryStream())
            {
                request.InputStream.CopyTo(stream);
                body = stream.ToArray();
            }

            // Latin-1 maps each byte to one char, so offsets in the text are offsets in the body.
            Encoding latin1 = Encoding.GetEncoding("ISO-8859-1");
            String text = latin1.GetString(body);
            String delimiter = "--" + boundary;
            int start = text.IndexOf(delimiter, StringComparison.Ordinal);
            while (start >= 0)
            {
                int headStart = start + delimiter.Length + 2;
                int next = text.IndexOf("\r\n" + delimiter, headStart, StringComparison.Ordinal);
                int headEnd = (next < 0) ? -1 : text.IndexOf("\r\n\r\n", headStart, next - headStart, StringComparison.Ordinal);
                if (headEnd < 0)
                {
                    break;
                }
                String head = text.Substring(headStart, headEnd - headStart);
                int nameStart = head.IndexOf("name=\"", StringComparison.Ordinal) + 6;
                String name = head.Substring(nameStart, head.IndexOf('"', nameStart) - nameStart);
                retval[name] = body.Skip(headEnd + 4).Take(next - headEnd - 4).ToArray();
                start = next + 2;
            }
            return retval;
        }
    }
}
