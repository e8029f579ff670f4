/*
 * Sends requests to one fixed server base address through a single shared HttpClient whose cookie
 * container carries the session cookie. Send and SendFile build a request from a path plus JSON or
 * raw bytes and pass it to the private Send. That method reads the body, raises server-reported
 * errors through ThrowIfError and unwraps the payload with ResultToJson; GetFile returns raw bytes
 * instead. Decode gunzips bodies that start with the gzip signature, matching the gzip
 * Accept-Encoding header. SetSession replaces the session cookie used by all later requests.
 */
using LORVAREL.Core.Exceptions;
using LORVAREL.Core.Util;
using System.IO.Compression;
using System.Net;
using System.Text;

namespace Ticket.WPF.Connection
{
    public class WebClient
    {
        /// <summary>
        /// Upper bound in bytes for SendFile; larger uploads throw ServerException 1007 before any
        /// request is sent.
        /// </summary>
        public const int MaximumFileLength = 8000000;

        private const string ServerAddress = "https://ticket.server.example/v1";

        /// <summary>
        /// Static and shared by every call, so the cookie container and default headers apply to
        /// all requests.
        /// </summary>
        private static readonly HttpClient client;
        private static readonly CookieContainer container;

        static WebClient()
        {
            client = new HttpClient();
            container = new CookieContainer();
            container.SetCookies(new Uri(ServerAddress), "session=SESSION_PLACEHOLDER");
            HttpClientHandler handler = new HttpClientHandler()
            {
                CookieContainer = container
            };

            client = new HttpClient(handler);
            // The handler is created without automatic decompression, so gzip bodies arrive
            // compressed and Decode unpacks them.
            client.DefaultRequestHeaders.Add("Accept-Encoding", "gzip");
            client.DefaultRequestHeaders.Add("User-Agent", "Ticket");
        }

        /// <summary>
        /// Expires every cookie stored for the server address, then adds the new session cookie. A
        /// null or blank session leaves the container with no session, so later requests carry
        /// none.
        /// </summary>
        internal static void SetSession(string session)
        {
            Uri uri = new Uri(ServerAddress);

            CookieCollection old = container.GetCookies(uri);
            foreach (Cookie cookie in old)
            {
                cookie.Expired = true;
            }
            if (!string.IsNullOrWhiteSpace(session))
                container.SetCookies(uri, $"session={session}");
        }

        /// <summary>
        /// JSON content is serialized as UTF-8 application/json; with no content the request has no
        /// body.
        /// </summary>
        internal static Task<JSONObject> Send(HttpMethod method, string path, JSONObject? content = null, CancellationToken token = default)
        {
            Uri uri = new Uri(ServerAddress + path);
            HttpRequestMessage message = new HttpRequestMessage(method, uri);
            if (content != null)
            {
                message.Content = new StringContent(content.ToJson(), Encoding.UTF8, "application/json");
            }

            return Send(message, token);
        }

        /// <summary>
        /// Data is streamed as a PUT body. Null data throws code 1000 and data over
        /// MaximumFileLength throws code 1007, both before anything is sent.
        /// </summary>
        internal static Task<JSONObject> SendFile(string path, byte[] data, CancellationToken token = default)
        {
            if (data == null)
            {
                throw new ServerException(1000, "data is null");
            }
            if (data.Length > MaximumFileLength)
            {
                throw new ServerException(1007, $"Content ist too long\n{path}\nData length: {data.Length}");
            }
            Uri uri = new Uri(ServerAddress + path);
            HttpRequestMessage message = new HttpRequestMessage(HttpMethod.Put, uri)
            {
                Content = new StreamContent(new MemoryStream(data))
            };

            return Send(message, token);
        }

        /// <summary>
        /// Downloads raw bytes. The body is returned unchecked only when it is at least 256 bytes
        /// long and marked as an attachment; otherwise it is first checked for a JSON error.
        /// Example: a 100-byte attachment is checked, a 1000-byte attachment is not.
        /// ServerExceptions pass through, and any other failure becomes ServerException 1000.
        /// </summary>
        internal static async Task<byte[]> GetFile(string path, CancellationToken token = default)
        {
            try
            {
                Uri uri = new Uri(ServerAddress + path);
                HttpRequestMessage message = new HttpRequestMessage(HttpMethod.Get, uri);
                using (HttpResponseMessage response = await client.SendAsync(message))
                {
                    byte[] ret = await response.Content.ReadAsByteArrayAsync(token);
                    if (ret.Length < 256 || response.Content.Headers.ContentDisposition is null || response.Content.Headers.ContentDisposition.DispositionType != "attachment")
                    {
                        ThrowIfError(ret);
                    }
                    return ret;
                }
            }
            catch (ServerException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new ServerException(1000, "Send failed", ex);
            }
        }

        /// <summary>
        /// Cancellation and server errors propagate unchanged; any other failure, such as a network
        /// error, becomes ServerException 1000 with the original as its inner exception.
        /// </summary>
        private static async Task<JSONObject> Send(HttpRequestMessage request, CancellationToken token = default)
        {
            try
            {
                using (HttpResponseMessage response = await client.SendAsync(request))
                {
                    byte[] ret = await response.Content.ReadAsByteArrayAsync(token);
                    ThrowIfError(ret);
                    return ResultToJson(ret);
                }
            }
            catch (TaskCanceledException)
            {
                throw;
            }
            catch (ServerException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new ServerException(1000, "Send failed", ex);
            }
        }

        /// <summary>
        /// Only bodies starting with '{' are inspected. An error object there throws
        /// ServerException with its code, or 1001 when the code is missing or not a number, and the
        /// inner message wins when inner has one. Example:
        /// {"error":{"code":5,"message":"a","inner":{"message":"b"}}} throws code 5 with message b.
        /// </summary>
        private static void ThrowIfError(byte[] response)
        {
            string v = Decode(response);
            if (v.StartsWith("{"))
            {
                JSONObject json = JSON.Parse(v);
                if (json.TryGetValue("error", out JSONObject value))
                {
                    string error = value.TryGetValue("message", out JSONObject errorMessage) ? errorMessage.String : "Unknown error";
                    int errorCode = (value.TryGetValue("code", out JSONObject code) && code.Type == JSONObject.JSONType.NumberDecimal) ? code.Int : 1001;

                    if (value.TryGetValue("inner", out JSONObject inner))
                    {
                        error = inner.TryGetValue("message", out JSONObject innerErrorMessage) ? innerErrorMessage.String : error;
                    }
                    throw new ServerException(errorCode, error);
                }
            }
        }

        /// <summary>
        /// Expects a JSON object with a success key and returns its value entry, or JSONObject.Null
        /// when value is missing. An empty body or a missing success key raises code 1002. A body
        /// starting with '&lt;' raises HTMLException, and any other non-object text becomes the
        /// message of a code 1002 error.
        /// </summary>
        private static JSONObject ResultToJson(byte[] response)
        {
            string v = Decode(response);
            if (string.IsNullOrEmpty(v))
            {
                throw new ServerException(1002, "Empty server response");
            }
            if (v[0] != '{')
            {
                if (v.StartsWith("<"))
                {
                    throw new HTMLException(v);
                }
                throw new ServerException(1002, v);

            }
            JSONObject json = JSON.Parse(v);
            if (!json.HasDictKey("success"))
            {
                throw new ServerException(1002, "No success indication");
            }
            // Extracts the error as ThrowIfError does, except that a present code is read with Int
            // without checking its type.
            if (json.HasDictKey("error") && json["error"] != null)
            {
                string error = json["error"].TryGetValue("message", out JSONObject errorMessage) ? errorMessage.String : "Unknown error";
                int errorCode = json["error"].TryGetValue("code", out JSONObject code) ? code.Int : 1001;

                if (json["error"].TryGetValue("inner", out JSONObject inner))
                {
                    error = inner.TryGetValue("message", out JSONObject innerErrorMessage) ? innerErrorMessage.String : error;
                }

                throw new ServerException(errorCode, error);
            }
            if (json.HasDictKey("value"))
            {
                return json["value"];
            }
            return JSONObject.Null;
        }

        /// <summary>
        /// Bodies longer than 10 bytes that start with the gzip magic bytes 0x1F 0x8B are
        /// decompressed and read as UTF-8; everything else is decoded directly as UTF-8.
        /// </summary>
        private static string Decode(byte[] data)
        {
            if (data.Length > 10 && data[0] == 0x1F && data[1] == 0x8B)
            {
                using (GZipStream stream = new GZipStream(new MemoryStream(data), CompressionMode.Decompress))
                {
                    using (StreamReader reader = new StreamReader(stream, Encoding.UTF8))
                    {
                        return reader.ReadToEnd();
                    }
                }
            }
            else
            {
                return Encoding.UTF8.GetString(data);
            }
        }
    }
}
