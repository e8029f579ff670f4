/*
 * A static HTTP client for a server that answers in pipe-delimited text or in JSON, with all
 * settings and counters held in static state shared by every caller. Connecting sends a "getStart"
 * command and stores the returned session ID, along with the server URL, API version and user
 * agent used later as defaults. Text requests go through Load, which form-posts the parameters,
 * decodes possibly gzipped bodies and counts traffic; the list, send and JSON helpers then check
 * the status and split or parse the result. File downloads use a multipart post with chunked
 * progress reports, uploads go through FileUploadHelper, and request dictionaries are built by
 * CreateValueDict and Encode.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using LORVAREL.Core.Exceptions;
using LORVAREL.Core.Util;
using LORVAREL.Core.Values;
using LORVAREL.Core.Values.Address;

namespace LORVAREL.Core.Connection
{
	public static class WebClient
	{
		/// <summary>
		/// Shared by every request; InitHttp replaces it, and the handler given there is not tied
		/// to CookieContainer.
		/// </summary>
		private static HttpClient client;

		/// <summary>
		/// Carries cumulative download progress for one chunk read in the multipart Post.
		/// </summary>
		public class ProgressArgs : EventArgs
		{
			public int Progress { get; }
			public object Tag { get; }
			public long LoadedBytes { get; }
			public long TotalBytes { get; }

			public ProgressArgs(object tag, long loadedBytes, long totalBytes, CancellationToken token = default)
			{
				if (loadedBytes < 0)
					throw new ArgumentException("Loading negative amounts of bytes is not possible");
				// A non-positive total is normalised to -1 so the division below never divides by
				// zero.
				if (totalBytes <= 0)
					totalBytes = -1;

				Tag = tag;
				LoadedBytes = loadedBytes;
				TotalBytes = totalBytes;
				// Multiplies in long before the cast, e.g. 500 of 2000 bytes gives 100*500/2000 =
				// 25.
				Progress = (int)(100 * loadedBytes / totalBytes);
			}
		}

		/// <summary>
		/// Traffic counters. Upload counts characters of URL, keys and values rather than encoded
		/// bytes; download counts raw, possibly compressed, response bytes.
		/// </summary>
		public static long UploadBytes { get; set; }
		public static long DownloadBytes { get; set; }
		public static long UploadFileBytes { get; set; }
		public static long DownloadFileBytes { get; set; }

		/// <summary>
		/// True once any session ID has been stored; the server is not asked.
		/// </summary>
		public static bool IsConnected => LastSessionID != null;


		public static string ServerUrl { get; set; }
		public static int? DefaultApi { get; set; }
		public static string UserAgent { get; set; }
		public static string LastSessionID { get; set; }
		public static CookieContainer CookieContainer { get; }

		static WebClient()
		{
			// Attached to the default handler so cookies the server sets are sent back on later
			// requests.
			CookieContainer = new CookieContainer();
			client = new HttpClient(new HttpClientHandler
			{
				CookieContainer = CookieContainer,
			});

		}

		public static void InitHttp(HttpMessageHandler handler)
		{
			client = new HttpClient(handler);
		}

		/// <summary>
		/// Also hands the app details to FileUploadHelper for uploads. The user agent for name
		/// "Tab", version "3.1", OS "OS 9" and device "DevX" becomes "Tab 3.1 (OS 9, DevX, gzip)".
		/// </summary>
		public static Task<string> ConnectCacheUrl(string serverUrl, int? defaultApi, string name, string appVersion, string osVersion, string device, CancellationToken token = default)
		{
			FileUploadHelper.AppName = name;
			FileUploadHelper.AppVersion = appVersion;
			FileUploadHelper.OsVersion = osVersion;
			FileUploadHelper.Device = device;

			string userAgent = name + " " + appVersion + " (" + osVersion + ", " + device + ", gzip)";
			return ConnectCacheUrl(serverUrl, defaultApi, userAgent, token);
		}

		public static async Task<string> ConnectCacheUrl(string serverUrl, int? defaultApi, string userAgent, CancellationToken token = default)
		{
			// Stored before connecting, so if the connection throws, these defaults are already
			// changed while LastSessionID keeps its previous value.
			ServerUrl = serverUrl;
			DefaultApi = defaultApi;
			UserAgent = userAgent;

			LastSessionID = await ConnectNoCache(serverUrl, defaultApi, userAgent, token);
			return LastSessionID;
		}

		public static async Task<string> ConnectNoCache(string serverUrl, int? defaultApi, string userAgent, CancellationToken token = default)
		{
			// Expires every cookie held for this server so the new session does not reuse old
			// ones.
			var collection = CookieContainer.GetCookies(new Uri(serverUrl));
			foreach (Cookie cookie in collection)
			{
				cookie.Expired = true;
			}


			client.DefaultRequestHeaders.Clear();
			// The server may then reply gzipped; Decode recognises that by the body's first bytes.
			client.DefaultRequestHeaders.Add("Accept-Encoding", "gzip");

			Dictionary<string, string> values = new Dictionary<string, string>()
			{
				{ "cmd", "getStart" }
			};

			// Passes url, api and userAgent explicitly, so connecting does not depend on stored
			// defaults.
			string result = await Load(values, serverUrl, defaultApi, userAgent, token);

			if (string.IsNullOrWhiteSpace(result))
			{
				throw new ServerException(InternalErrors.ServerResponseIncomplete, "Missing session ID from connect");
			}

			string[] newlineSplit = result.Split('\n');

			if (newlineSplit.Length == 0)
				throw new ServerException(InternalErrors.ServerResponseIncomplete, "Missing newline character from session ID");

			// The session ID is the text after the first '=' of the first line, e.g. "sid=abc\nx"
			// gives "abc"; anything after a second '=' is dropped.
			string[] separatorSplit = newlineSplit[0].Split('=');

			if (separatorSplit.Length < 2)
				throw new ServerException(InternalErrors.ServerResponseIncomplete, "Missing session ID separator");

			string sid = separatorSplit[1];

			return sid;
		}

		public static async Task<JSONObject> LoadJson(Dictionary<string, string> parameters, string url = null, int? api = null, CancellationToken token = default)
		{
			// Adds "f" to the caller's dictionary itself; ParseJson then demands a "success" key
			// and throws on a non-null "error".
			parameters["f"] = "json";
			string result = await Load(parameters, url, api, token: token);

			return ParseJson(result);
		}

		/// <summary>
		/// Looser JSON variant: a body starting with "false" is an error, "value" is unwrapped only
		/// when "success" is also present, and no "error" field is checked.
		/// </summary>
		public static async Task<JSONObject> LoadJsonLegacy(Dictionary<string, string> parameters, string url = null, int? api = null, string userAgent = null, CancellationToken token = default)
		{
			parameters["f"] = "json";
			string result = await Load(parameters, url, api, userAgent, token);

			if (result.StartsWith("false"))
			{
				throw new ServerException(InternalErrors.UnknownError, result);
			}

			try
			{
				JSONObject json = JSON.Parse(result);

				if (json.Type == JSONObject.JSONType.Map)
				{
					if (json.HasDictKey("success") && json.HasDictKey("value"))
						return json["value"];
					else
						return json;
				}
				else
				{
					return json;
				}
			}
			catch (Exception ex)
			{
				// Wraps any exception raised while parsing or indexing the JSON.
				throw new ServerException(InternalErrors.BadServerResponse, "Ill formatted json response", ex);
			}
		}

		/// <summary>
		/// Expects "true" followed by a multiple of ctorLength fields. With ctorLength 3,
		/// "true|a|b|c|d|e|f" has 6 fields after the status, giving two records parsed at indices 1
		/// and 4. parseAsync moves parsing to the thread pool, where allowParallel may split it
		/// across threads.
		/// </summary>
		public static async Task<T[]> LoadList<T>(Dictionary<string, string> parameters, int ctorLength, Func<string[], int, T> parser, string url = null, int? api = null, string userAgent = null, CancellationToken token = default, bool parseAsync = false, bool allowParallel = false)
		{
			string result = await Load(parameters, url, api, userAgent, token);

			string[] split = result.Split('|');

			int strLength = split.Length;

			if (split[0] == "true" && (strLength - 1) % ctorLength == 0)
			{
				if (!parseAsync)
				{
					return ParseArray(split, ctorLength, parser, 1);
				}
				else
				{
					return await Task.Run(() => ParseArray(split, ctorLength, parser, 1, token: token, allowParallel: allowParallel));
				}
			}

			if (split[0] == "true")
			{
				// Only the first 150 characters of the response go into the exception.
				throw new ArrayMismatchException(ctorLength, strLength - 1, result.Substring(0, Math.Min(150, result.Length)));
			}
			else
			{
				// For a response like "false|reason", the second field "reason" becomes the
				// message.
				throw new ServerException(InternalErrors.BadServerResponse, split.Length > 1 ? split[1] : result);
			}
		}


		/// <summary>
		/// The status is followed by headerLength fields parsed once from index 1, then
		/// objectLength-sized records. With header 2 and object 3, "true|h1|h2|a|b|c" gives 5
		/// fields after the status; 5 - 2 = 3 yields one object at index 3.
		/// </summary>
		public static async Task<Tuple<K, T[]>> LoadList<K, T>(Dictionary<string, string> parameters, int headerLength, Func<string[], int, K> headerParser,
			int objectLength, Func<string[], int, T> objectParser, string url = null, int? api = null, string userAgent = null, CancellationToken token = default)
		{
			string result = await Load(parameters, url, api, userAgent, token);

			string[] split = result.Split('|');

			int strLength = split.Length;

			if (split[0] == "true" && strLength - 1 >= headerLength && (strLength - 1 - headerLength) % objectLength == 0)
			{
				K header = headerParser(split, 1);
				T[] content = ParseArray(split, objectLength, objectParser, 1 + headerLength);
				return Tuple.Create(header, content);
			}

			if (split[0] == "true")
			{
				if (strLength - 1 < headerLength)
				{
					throw new ServerException(InternalErrors.ServerResponseIncomplete, "Wanted head length is bigger than content.\nData:\n" + result);
				}
				throw new ArrayMismatchException(objectLength, strLength - 1 - headerLength, result.Substring(0, Math.Min(150, result.Length)));
			}
			else
			{
				throw new ServerException(InternalErrors.BadServerResponse, split.Length > 1 ? split[1] : result);
			}
		}

		public static async Task<string> Load(Dictionary<string, string> parameters, string url = null, int? api = null, string userAgent = null, CancellationToken token = default)
		{
			// Missing arguments fall back to the values stored by ConnectCacheUrl; with api 4 the
			// URL "srv/x" becomes "srv/x?v=4".
			url ??= ServerUrl;
			api ??= DefaultApi;
			userAgent ??= UserAgent;

			if (api.HasValue)
				url = string.Format("{0}?v={1}", url, api.Value);

			long upCount = url.Length;
			foreach (var temp in parameters)
			{
				// If either key or value is null, the sum is null and 0 is added, so a pair "cmd"
				// with a null value counts 0, not 3.
				upCount += temp.Key?.Length + temp.Value?.Length ?? 0;
			}

			byte[] ret = await Post(url, parameters, userAgent, token);

			long downCount = ret.Length;

			UploadBytes += upCount;
			DownloadBytes += downCount;

			var result = Decode(ret);
			// Only this exact whole body is turned into AccessDeniedException; all other bodies
			// are returned for the caller to check.
			if (result == "false|Zugang verweigert!")
			{
				throw new AccessDeniedException("Zugang verweigert!");
			}
			return result;
		}

		/// <summary>
		/// Returns every pipe field, including the "true" status at index 0.
		/// </summary>
		public static async Task<string[]> Send(Dictionary<string, string> parameters, string url = null, int? api = null, string userAgent = null, CancellationToken token = default)
		{
			string result = await Load(parameters, url, api, userAgent, token);
			if (!result.StartsWithInvariant("true"))
			{
				// Reports the caller's own arguments, not the defaults Load filled in.
				throw new ServerException(InternalErrors.UnknownError, string.Join("\n", "More data:", result ?? "empty result", url ?? "empty url", api?.ToString() ?? "empty api", userAgent ?? "empty user agent"));
			}
			return result.Split('|');
		}

		/// <summary>
		/// Downloads through the multipart Post with progress and counts into the file counters.
		/// </summary>
		public static async Task<byte[]> LoadFile(Dictionary<string, string> parameters, Action<ProgressArgs> progress = null, long sizeFallback = -1, string url = null, int? api = null, string userAgent = null, CancellationToken token = default)
		{
			api ??= DefaultApi;
			url ??= string.Format("{0}?v={1}", ServerUrl, api);
			userAgent ??= UserAgent;

			long upCount = url.Length;
			foreach (var temp in parameters)
			{
				upCount += temp.Key.Length + temp.Value.Length;
			}

			byte[] result = await Post(url, parameters, progress, sizeFallback, userAgent, token);

			if (result == null)
			{
				throw new ServerException(InternalErrors.BadServerResponse, "Null server response");
			}

			long downCount = result.Length;

			UploadFileBytes += upCount;
			DownloadFileBytes += downCount;

			// Any body under 256 bytes is treated as a server message, decoded and thrown, so
			// smaller files cannot be returned.
			if (result.Length < 256)
			{
				string message = Decode(result);

				if (string.IsNullOrWhiteSpace(message))
				{
					throw new ServerException(InternalErrors.BadServerResponse, "Empty server response");
				}

				throw new FileTooShortException(result, message);
			}

			return result;
		}

		/// <summary>
		/// Runs the blocking upload on the thread pool and requires a JSON reply with "success".
		/// ServerException passes through unchanged; any other failure is wrapped as
		/// FileUploadUnsuccessful naming the file, with an AggregateException replaced by its first
		/// inner exception.
		/// </summary>
		public static async Task<JSONObject> SendFile(Dictionary<string, string> parameters, FileData file, Action<int> progress, string url = null, int? api = null, CancellationToken token = default)
		{
			try
			{
				parameters["f"] = "json";

				string result = await Task.Run(() => SendFileLegacy(parameters, file, progress, url, api, token));

				return ParseJson(result);
			}
			catch (ServerException)
			{
				throw;
			}
			catch (AggregateException agg)
			{
				throw new ServerException(InternalErrors.FileUploadUnsuccessful, "Upload of " + file.Name + " was not successful", agg.InnerException);
			}
			catch (Exception ex)
			{
				throw new ServerException(InternalErrors.FileUploadUnsuccessful, "Upload of " + file.Name + " was not successful", ex);
			}
		}

		[Obsolete]
		public static Task<string> SendFileLegacyAsync(Dictionary<string, string> parameters, FileData file, Action<int> progress = null, string url = null, int? api = null, CancellationToken token = default)
		{
			return Task.Run(() => SendFilesLegacy(parameters, new FileData[] { file }, progress, url, api, token));
		}

		[Obsolete]
		public static Task<string> SendFilesLegacyAsync(Dictionary<string, string> parameters, IEnumerable<FileData> files, Action<int> progress = null, string url = null, int? api = null, CancellationToken token = default)
		{
			return Task.Run(() => SendFilesLegacy(parameters, files, progress, url, api, token));
		}

		public static string SendFileLegacy(Dictionary<string, string> parameters, FileData file, Action<int> progress, string url = null, int? api = null, CancellationToken token = default)
		{
			return SendFilesLegacy(parameters, new FileData[] { file }, progress, url, api, token);
		}


		/// <summary>
		/// Blocking upload of all files in one call. The upload estimate adds each file's
		/// Info.Length to the URL and parameter characters, and the reply is decoded to text
		/// without any status check.
		/// </summary>
		public static string SendFilesLegacy(Dictionary<string, string> parameters, IEnumerable<FileData> files, Action<int> progress, string url = null, int? api = null, CancellationToken token = default)
		{
			api ??= DefaultApi;

			url = url ?? string.Format("{0}?v={1}", ServerUrl, api);

			long upCount = url.Length;
			foreach (var temp in parameters)
			{
				upCount += temp.Key.Length + temp.Value.Length;
			}

			foreach (var file in files)
			{
				upCount += file.Info.Length;
			}


			byte[] result = FileUploadHelper.UpdloadFiles(url, files, parameters, progress, token);

			long downCount = result.Length;

			UploadFileBytes += upCount;
			DownloadFileBytes += downCount;

			string test = Decode(result);

			return test;
		}

		/// <summary>
		/// Sends a form-urlencoded POST. Keys and values are URL-encoded, so
		/// {"cmd":"get","Val":"a|b"} becomes "cmd=get&amp;Val=a%7Cb". The body is returned whatever
		/// the HTTP status code.
		/// </summary>
		private static async Task<byte[]> Post(string url, Dictionary<string, string> data, string userAgent, CancellationToken token = default)
		{
			var collection = CookieContainer.GetCookies(new Uri(url));

			var items = data.Select(i => WebUtility.UrlEncode(i.Key) + "=" + WebUtility.UrlEncode(i.Value));

			var content = new StringContent(string.Join("&", items), null, "application/x-www-form-urlencoded");


			var request = new HttpRequestMessage(HttpMethod.Post, url)
			{
				Content = new StringContent(string.Join("&", items), null, "application/x-www-form-urlencoded")
			};

			// Set per request, because ConnectNoCache clears the client's default headers.
			request.Headers.Add("User-Agent", userAgent);

			using var response = await client.SendAsync(request, token);
			return await response.Content.ReadAsByteArrayAsync();
		}

		/// <summary>
		/// Multipart POST run on the thread pool that reads the response in 16 KiB chunks and
		/// reports cumulative bytes after each chunk.
		/// </summary>
		private static Task<byte[]> Post(string url, Dictionary<string, string> data, Action<ProgressArgs> progress, long sizeFallback, string userAgent, CancellationToken token = default)
		{
			return Task.Run(async () =>
			{
				long byteCount;

				using var content = new MultipartFormDataContent();
				foreach (var kv in data)
				{
					content.Add(new StringContent(kv.Value, Encoding.UTF8), kv.Key);
				}

				var request = new HttpRequestMessage(HttpMethod.Post, url)
				{
					Content = content
				};

				request.Headers.Add("User-Agent", userAgent);

				using var response = await client.SendAsync(request, token)
					.ConfigureAwait(false);

				// Without a parseable Content-Length, the caller's sizeFallback is the total; the
				// default -1 is kept as -1 by ProgressArgs.
				if (!response.Content.Headers.TryGetValues("Content-Length", out var values) || !long.TryParse(values.FirstOrDefault(), out byteCount))
				{
					byteCount = sizeFallback;
				}

				using var stream = await response.Content.ReadAsStreamAsync();
				using var memory = new MemoryStream();

				long readBytes = 0;

				byte[] buffer = new byte[16 * 1024];
				int read;
				while ((read = await stream.ReadAsync(buffer, 0, buffer.Length)) > 0)
				{
					memory.Write(buffer, 0, read);
					readBytes += read;
					progress?.Invoke(new ProgressArgs(tag: null, loadedBytes: readBytes, totalBytes: byteCount));
				}

				byte[] result = memory.ToArray();
				return result;
			});
		}

		/// <summary>
		/// For example, EncodeIntoVal(5, true, "a|b") gives Val = "5|1|ab".
		/// </summary>
		public static Dictionary<string, string> EncodeIntoVal(params object[] data)
		{
			return new Dictionary<string, string> { { "Val", Encode(data) } };
		}

		public static Dictionary<string, string> CreateSessionDict(string cmd, params object[] data)
		{
			// Uses the stored session ID, which is null before any connection.
			return CreateValueDict(LastSessionID, cmd, data);
		}

		/// <summary>
		/// Sends the session as a PHPSESSID form field next to the cleaned command; "Val" is added
		/// only when data has at least one item.
		/// </summary>
		public static Dictionary<string, string> CreateValueDict(string sessionID, string cmd, params object[] data)
		{
			Dictionary<string, string> dict = new Dictionary<string, string>
			{
				{ "cmd", Clean(cmd) },
				{ "PHPSESSID", sessionID }
			};

			if (data != null && data.Length > 0)
				dict["Val"] = Encode(data);

			return dict;
		}

		/// <summary>
		/// A null body yields "" and so never reaches the JSON or pipe parsers as null.
		/// </summary>
		private static string Decode(byte[] ret)
		{
			if (ret == null)
				return "";

			//gzip magic number
			if (ret.Length > 10
				&& ret[0] == 0x1F
				&& ret[1] == 0x8B)
			{
				using var decompressionStream = new GZipStream(new MemoryStream(ret), CompressionMode.Decompress);
				using var streamReader = new StreamReader(decompressionStream, Encoding.UTF8);
				return streamReader.ReadToEnd();
			}

			return Encoding.UTF8.GetString(ret);
		}


		private static string Clean(string param)
		{
			// The string is rebuilt only when StringHelper reports illegal characters.
			if (StringHelper.ContainsIllegalCharacters(param))
			{
				return StringHelper.RemoveIllegalCharacters(param);
			}
			return param;
		}

		public static string Encode(params object[] param)
		{
			// Fields are joined with '|' and the whole line is cleaned. Pipes are stripped only
			// from string items, so ToString or ToDatenbankString output may still contain one.
			return Clean(string.Join("|", param.Select(x => ConvertObjectToDBString(x))));
		}

		public static string ConvertObjectToDBString(object obj)
		{
			// Cases are tried in order. Floating types use the invariant culture, so 1.5 is "1.5"
			// under every locale; booleans become "0"/"1" and null becomes "".
			string str = obj switch
			{
				null => "",
				float _ or double _ or decimal _ => ((IFormattable)obj).ToString(null, CultureInfo.InvariantCulture),
				bool val => (!val) ? "0" : "1",
				string str2 => str2.Replace("|", ""),
				IDBSerializable dBSerializable => dBSerializable.ToDatenbankString(),
				DateTime time => Converter.DateTimeToMySQLDateTime(time),
				TimeSpan span => Converter.TimeSpanToMySQLTime(span),
				_ => obj.ToString(),
			};
			return str;
		}

		public static JSONObject ParseJson(string data)
		{
			JSONObject json;

			try
			{
				json = JSON.Parse(data);
			}
			catch (Exception ex)
			{
				throw new ServerException(InternalErrors.BadServerResponse, "Ill formatted json response", ex);
			}

			// Only the presence of "success" is checked, not its value; a non-null "error" without
			// "code" or "message" falls back to UnknownError and "No error message".
			if (!json.HasDictKey("success"))
				throw new ServerException(InternalErrors.BadServerResponse, "No success indication");

			if (json.HasDictKey("error") && json["error"] != null)
			{
				int errorCode = json["error"].HasDictKey("code") ? json["error"]["code"].Int : InternalErrors.UnknownError;
				string description = json["error"].HasDictKey("message") ? json["error"]["message"].String : "No error message";
				throw new ServerException(errorCode, description);
			}

			if (json.HasDictKey("value"))
			{
				return json["value"];
			}
			else
			{
				// A reply without "value" returns JSONObject.Null rather than null.
				return JSONObject.Null;
			}
		}

		public static Adresse ParseAddress5(string[] split, int i)
		{
			// C# evaluates arguments left to right, so this reads split[i] through split[i+4].
			return Adresse.FromStringsStreetLocationPostalCodeCountryExtra(split[i++], split[i++], split[i++], split[i++], split[i++]);
		}

		public static AdresseGPS ParseAddress3GPS(string[] split, int i)
		{
			// A blank field at i+1 means no address and returns null. Otherwise three address
			// fields are read, and GPS comes from i+3 and i+4 unless i+3 is blank.
			if (string.IsNullOrWhiteSpace(split[i + 1]))
			{
				return null;
			}
			else
			{
				Adresse adr = Adresse.FromStreetPostalCodeLocationCountry(split[i++], split[i++], split[i++]);
				GPSTuple? gps = string.IsNullOrWhiteSpace(split[i]) ? null : ParseGPS(split, i);
				return new AdresseGPS(adr, gps);
			}
		}

		public static GPSTuple ParseGPS(string[] split, int i)
		{
			// Reads the decimals at i and i+1 in that order.
			return new GPSTuple(Converter.ParseDecimal_DB(split[i++]), Converter.ParseDecimal_DB(split[i++]));

		}

		/// <summary>
		/// count defaults to the rest of the array, and the record count is count/ctorlen rounded
		/// down. With split length 7, i 1 and ctorlen 3, count is 6 and records start at 1 and 4.
		/// The parallel path runs only when allowed and above 1000 records, computing each start as
		/// i + ctorlen*j.
		/// </summary>
		public static T[] ParseArray<T>(string[] split, int ctorlen, Func<string[], int, T> parser, int i = 0, int count = -1, CancellationToken token = default, bool allowParallel = false)
		{
			if (i < 0) throw new ArgumentOutOfRangeException();
			if (ctorlen <= 0) throw new ArgumentOutOfRangeException();

			if (count < 0)
			{
				count = split.Length - i;
			}

			int max = i + count;
			int recordIndex;
			T[] data = new T[count / ctorlen];

				if(allowParallel && data.Length > 1000)
				{
					Parallel.For(0, data.Length, (j) =>
					{
						int k = i + ctorlen * j;
						T obj = parser(split, k);
						data[j] = obj;
					});
				} else
				{
					recordIndex = 0;
					while (i < max)
					{
						T obj = parser(split, i);
						i += ctorlen;
						data[recordIndex] = obj;
						++recordIndex;
					}
				}

				return data;
		}

		/// <summary>
		/// Header fields are skipped even when parser_a is null and the header stays default. With
		/// split length 10, startAt 1, ctorlen_a 3 and ctorlen_b 2, (10-1-3)/2 = 3 records start at
		/// 4, 6 and 8.
		/// </summary>
		public static Tuple<Ta, Tb[]> ParseOffset<Ta, Tb>(
			int ctorlen_a,
			Func<string[], int, Ta> parser_a,
			int ctorlen_b,
			Func<string[], int, Tb> parser_b,
			string[] split,
			int startAt)
		{
			Ta header;

			Tb[] data = new Tb[(split.Length - startAt - ctorlen_a) / ctorlen_b];

			if (parser_a != null)
			{
				header = parser_a(split, startAt);
			}
			else
			{
				header = default;
			}

			int position = startAt + ctorlen_a;

			int recordIndex = 0;
			while (position < split.Length)
			{
				Tb obj = parser_b(split, position);
				position += ctorlen_b;
				data[recordIndex] = obj;
				++recordIndex;
			}
			return Tuple.Create(header, data);
		}
	}
}
