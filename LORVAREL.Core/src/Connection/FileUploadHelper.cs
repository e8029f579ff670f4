/*
 * Sends files and form fields to a URL as one multipart/form-data POST and returns the raw
 * response bytes. FileData describes each file part. FileUploadHelper writes the value fields
 * first, then each file in 16 KiB chunks, reporting percentage progress and checking the
 * cancellation token between steps. The static AppName, AppVersion, OsVersion and Device
 * properties build the User-Agent header and should be set before uploading.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using LORVAREL.Core.Exceptions;
using LORVAREL.Core.Util;

namespace LORVAREL.Core.Connection
{
	/// <summary>
	/// After construction the form field name is always "file", and ContentType falls back to
	/// application/octet-stream when MIME_Helper finds no type.
	/// </summary>
	public class FileData
	{
		public FileData(string path, string filename)
		{
			Info = new FileInfo(path);
			Name = "file";
			Filename = filename;
			ContentType = MIME_Helper.GetMimeType(Info) ?? "application/octet-stream";
		}
		
		public FileData(FileInfo file, string filename)
		{
			Info = file;
			Name = "file";
			Filename = filename;
			ContentType = MIME_Helper.GetMimeType(file) ?? "application/octet-stream";
		}

		public FileInfo Info { get; set; }
		public string Name { get; set; }
		public string Filename { get; set; }
		public string ContentType { get; set; }
	}

	public static class FileUploadHelper
	{
		public static string AppName { get; set; }
		public static string AppVersion { get; set; }
		public static string OsVersion { get; set; }
		public static string Device { get; set; }

		/// <summary>
		/// Blocks the calling thread, since each Begin call is followed at once by its End call.
		/// files is enumerated several times (count, length check, sum, writing), so it must yield
		/// the same items each time.
		/// </summary>
		public static byte[] UpdloadFiles(
			string address, IEnumerable<FileData> files, Dictionary<string, string> values,
			Action<int> progressCallback, CancellationToken token = new CancellationToken()
		)
		{
			// Rejecting empty input and zero-length files also keeps the later divisions by total
			// length and by file length from dividing by zero.
			if (files.Count() == 0)
			{
				throw new ServerException(InternalErrors.InternalServerConnectionError, "Do not start file upload without any files!");
			}
			
			foreach (var file in files)
			{
				if (file.Info.Length == 0)
				{
					throw new ServerException(InternalErrors.InternalServerConnectionError,
						"Do not start file upload with empty files!\n" + file.Filename);
				}
			}
			
            var httpWebRequest = WebRequest.CreateHttp(address);
            httpWebRequest.Method = "POST";

            httpWebRequest.UserAgent = AppName + " " + AppVersion + " (" + OsVersion + ", " + Device + ", gzip)";

            // The boundary comes from the current tick count in hex. The header carries it bare,
            // each part starts with "--" plus the boundary, and the end marker adds a trailing
            // "--".
            var boundary = "---------------------------" + DateTime.Now.Ticks.ToString("x", NumberFormatInfo.InvariantInfo);
            httpWebRequest.ContentType = "multipart/form-data; boundary=" + boundary;
            boundary = "--" + boundary;

            var encoding = Encoding.UTF8;

            token.ThrowIfCancellationRequested();
	        var requestStreamResult = httpWebRequest.BeginGetRequestStream(x => { }, null);
            using (var requestStream = httpWebRequest.EndGetRequestStream(requestStreamResult))
            {
                //Write the values
                foreach (var name in values.Keys)
                {
	                token.ThrowIfCancellationRequested();
                    //Write the beginning boundary
                    var buffer = encoding.GetBytes(boundary + Environment.NewLine);
                    requestStream.Write(buffer, 0, buffer.Length);
                    
                    // Each value part is the boundary line, the Content-Disposition line, a blank
                    // line, then the value followed by a newline.
                    buffer = encoding.GetBytes(string.Format("Content-Disposition: form-data; name=\"{0}\"{1}{1}", name, Environment.NewLine));
                    requestStream.Write(buffer, 0, buffer.Length);

                    buffer = Encoding.UTF8.GetBytes(values[name] + Environment.NewLine);
                    requestStream.Write(buffer, 0, buffer.Length);
                }
                
                //Write the files
                token.ThrowIfCancellationRequested();
                float progress = 0f;
                // Progress is weighted by size: each file's share is its length divided by the
                // total length of all files.
                var maxBytes = (float) files.Sum(x => x.Info.Length);
                foreach (var file in files)
                {
	                token.ThrowIfCancellationRequested();
                    //Write the beginning boundary
                    var buffer = encoding.GetBytes(boundary + Environment.NewLine);
                    requestStream.Write(buffer, 0, buffer.Length);

                    buffer = Encoding.UTF8.GetBytes(string.Format("Content-Disposition: form-data; name=\"{0}\"; filename=\"{1}\"{2}", file.Name, file.Filename, Environment.NewLine));
                    requestStream.Write(buffer, 0, buffer.Length);

                    buffer = encoding.GetBytes(string.Format("Content-Type: {0}{1}{1}", file.ContentType, Environment.NewLine));
                    requestStream.Write(buffer, 0, buffer.Length);
                    
                    //Read and write the file content
                    using (var stream = file.Info.OpenRead())
                    {
                        buffer = new byte[16384];
                        var fileCurrentBytes = 0f;
                        var relativeProgress = file.Info.Length / maxBytes;
                        int bytesRead;
                        while ((bytesRead = stream.Read(buffer, 0, buffer.Length)) > 0)
                        {
	                        token.ThrowIfCancellationRequested();
                            requestStream.Write(buffer, 0, bytesRead);
                            fileCurrentBytes += bytesRead;
                            // With files of 300 and 100 bytes, the first file's share is 0.75.
                            // After 150 bytes, progress is 0 + 0.5 * 0.75 = 0.375, reported as 37.
                            // The second file starts at 0.75 and ends at 1.0.
                            var currentProgress =  progress + (fileCurrentBytes / file.Info.Length) * relativeProgress;
                            progressCallback?.Invoke((int) (100f * currentProgress));
                        }

                        progress += relativeProgress;
                    }

                    buffer = encoding.GetBytes(Environment.NewLine);
                    requestStream.Write(buffer, 0, buffer.Length);
                }
                
                // Reports 100 once more after all files, so callers get a final value even if
                // float rounding left the last chunk just below it.
                progressCallback?.Invoke(100);

                //Add ending boundary
                var boundaryBytes = encoding.GetBytes(boundary + "--");
                // The closing boundary ends the body; disposing the request stream completes the
                // upload before the response is requested.
                requestStream.Write(boundaryBytes, 0, boundaryBytes.Length);
            }

            //Get response
            var asyncResult = httpWebRequest.BeginGetResponse(x => { }, null);
            // The token is no longer checked here. Error statuses surface as WebException from
            // EndGetResponse; otherwise the whole body is copied into memory and returned
            // uninterpreted.
            using (var response = httpWebRequest.EndGetResponse(asyncResult))
            {
                using (var responseStream = response.GetResponseStream())
                {
                    using (var m = new MemoryStream())
                    {
                        responseStream.CopyTo(m);
                        return m.ToArray();
                    }
                }
            }
		}
	}
}
