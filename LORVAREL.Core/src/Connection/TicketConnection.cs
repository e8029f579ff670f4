/*
 * Sends JSON requests over HTTP to a ticket service and returns the payload from each reply's
 * envelope. The public Send builds the request with the user agent and an optional JSON body. The
 * private Send posts it on the shared HttpClient and reads the raw bytes. Decode unzips gzip
 * bodies, and ParseJson checks the envelope for its success, error and value keys. Apart from
 * cancellation, failures reach callers as ServerException.
 */
using LORVAREL.Core.Exceptions;
using LORVAREL.Core.Util;
using System;
using System.IO;
using System.IO.Compression;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace LORVAREL.Core.Connection
{
    public class TicketConnection
    {

        /// <summary>
        /// Send prefixes this base to the path when no uri is given; being static, it is shared by
        /// every instance.
        /// </summary>
        public static string ticketUrl = "https://ticket.vendor.example/v1";
        private readonly HttpClient client;
        private readonly string userAgent;

        public TicketConnection(string userAgent)
        {
            client = new HttpClient();
            // Null becomes an empty string, which goes into each request's User-Agent header.
            this.userAgent = userAgent ?? string.Empty;
        }

        public Task ReportError(JSONObject error, CancellationToken token = new CancellationToken())
            => Send(HttpMethod.Post, "/extern/error", content: error, uri: ticketUrl, token: token);

        public Task<JSONObject> Send(HttpMethod method, string path, JSONObject content = null, string uri = null, CancellationToken token = new CancellationToken())
        {
            // The base and path are joined with no separator, so the path must start with a slash,
            // as in base + "/extern/error".
            var reqUri = new Uri((uri ?? ticketUrl) + path);
            var message = new HttpRequestMessage(method, reqUri);
            message.Headers.Add("User-Agent", userAgent);
            if (content != null)
            {
                // The body is only set when content is given, serialized through ToJson(false) as
                // UTF-8 JSON.
                message.Content = new StringContent(content.ToJson(false), Encoding.UTF8, "application/json");
            }
            return Send(message, token);
        }

        private async System.Threading.Tasks.Task<JSONObject> Send(HttpRequestMessage request, 
            CancellationToken token = new CancellationToken())
        {
            try
            {
                // The HTTP status is not checked; any body is parsed, so server errors surface
                // only through the envelope.
                using (var response = await client.SendAsync(request, token))
                {
                    var bytes = await response.Content.ReadAsByteArrayAsync();
                    var result = ParseJson(bytes);
                    return result;
                }
            }
            catch (TaskCanceledException)
            {
                // Cancellation passes through unchanged.
                throw;
            }
            catch (ServerException)
            {
                // ServerException from ParseJson is rethrown as is, so it is not wrapped a second
                // time.
                throw;
            }
            catch (Exception e)
            {
                throw new ServerException(InternalErrors.InternalServerConnectionError, "Send failed", e);
            }
        }

        public JSONObject ParseJson(byte[] response)
        {
            string str = Decode(response);
            JSONObject json;
            try
            {
                json = JSON.Parse(str);
            }
            catch (Exception ex)
            {
                throw new ServerException(InternalErrors.BadServerResponse, "Ill formatted json response", ex);
            }
            // Only the presence of the success key is checked, not its value.
            if (!json.HasDictKey("success"))
            {
                throw new ServerException(InternalErrors.BadServerResponse, "No success indication");
            }
            if (json.HasDictKey("error") && json["error"] != null)
            {
                // A non-null error wins, with UnknownError and a default message filling in any
                // missing fields.
                var code = json["error"].HasDictKey("code") ? json["error"]["code"].Int : InternalErrors.UnknownError;
                var message = json["error"].HasDictKey("message") ? json["error"]["message"].String : "No error message";
                throw new ServerException(code, message);
            }
            if (json.HasDictKey("value"))
            {
                return json["value"];
            }
            // A reply of {"success":true} with no value key yields JSONObject.Null.
            return JSONObject.Null;
        }

        private string Decode(byte[] ret)
        {
            // Bytes 0x1f 0x8b are the gzip signature, and the length test requires more than the
            // 10-byte gzip header.
            if (ret.Length > 10 && ret[0] == 0x1f && ret[1] == 0x8b)
            {
                // gzipped content
                using (var decompressionStream = new GZipStream(new MemoryStream(ret), CompressionMode.Decompress))
                using (var streamReader = new StreamReader(decompressionStream, Encoding.UTF8))
                {
                    return streamReader.ReadToEnd();
                }
            }
            else
            {
                return Encoding.UTF8.GetString(ret);
            }
        }
    }

}
