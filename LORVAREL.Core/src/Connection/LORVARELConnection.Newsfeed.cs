/*
 * Newsfeed calls. Channels and postings are read as JSON arrays. Attachment thumbnails, full
 * attachment files and user avatars are fetched as raw bytes. Marking a posting as read sends a
 * command without using the reply.
 */
using LORVAREL.Core.Util;
using LORVAREL.Core.Values.Newsfeed;
using static LORVAREL.Core.Connection.WebClient;

namespace LORVAREL.Core.Connection
{
    public static partial class LORVARELConnection
    {
        public static async Task<Channel[]> GetBlogChannels()
        {
            Dictionary<string, string> values = CreateSessionDict("nfGetChannels");
            JSONObject json = await LoadJson(values);
            // Each array element has to provide id and name.
            return json.Array.Select(x => new Channel(x["id"].Int, x["name"].String)).ToArray();
        }

        public static async Task<Posting[]> GetBlogPostings(int channel)
        {
            Dictionary<string, string> values = CreateSessionDict("nfGetPosts", channel);
            JSONObject json = await LoadJson(values);
            // The channel comes from the argument, not the reply; a missing authorname becomes an
            // empty string, and each posting's nested attachments array is mapped with its type
            // parsed into AttachmentType.
            return json.Array.Select(x => new Posting(x["id"].Int, channel, x["publish"].DateTimeUTC, x["author"].Int, x.HasDictKey("authorname") ? x["authorname"].String : "", x["read"].Bool, x["status"].String, x["title"].String, x["text"].String, x["attachments"].Array.Select(y => new Attachment(y["id"].Int, y["meta"].String, y["filename"].String, y["filesize"].Long, y["download"].Bool, y["preview"].Bool, y["title"].String, y["type"].String.ParseEnum<AttachmentType>())).ToList())).ToArray();
        }

        public static Task<byte[]> GetBlogAttachmentThumbnail(int attachmentID)
        {
            // Thumbnail and full-file downloads send the same command and differ only in the
            // trailing flag: 1 here, 0 in GetBlogAttachmentFullFile.
            Dictionary<string, string> values = CreateSessionDict("nfDwnAttFile", attachmentID, 1);
            return LoadFile(values);
        }

        public static Task<byte[]> GetBlogAttachmentFullFile(int attachmentID, Action<WebClient.ProgressArgs> progress = null, long sizeFallback = -1)
        {
            Dictionary<string, string> values = CreateSessionDict("nfDwnAttFile", attachmentID, 0);
            // The progress callback and sizeFallback are passed straight to LoadFile; sizeFallback
            // defaults to -1.
            return LoadFile(values, progress, sizeFallback);
        }

        public static Task<byte[]> GetBlogUserAvatarFile(int userID)
        {
            Dictionary<string, string> values = CreateSessionDict("nfDwnAvatar", userID, 0);
            return LoadFile(values);
        }

        public static Task SetBlogPostingReadStatus(int postingID)
        {
            // Returns Send's task directly so the caller can await it; the reply is not inspected.
            return Send(CreateSessionDict("nfSetPRead", postingID));
        }
    }
}
