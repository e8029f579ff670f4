/*
 * Tests the news feed calls against the stub: channels, postings with attachments and a read flag,
 * attachment and avatar downloads, and the notification log read from a last ID. Logging in as
 * another user between calls shows that the read flag is kept per user.
 */
using System.Text;
using LORVAREL.Core.Connection;
using LORVAREL.Core.Exceptions;
using LORVAREL.Core.Values.Newsfeed;
using Stubs;
using Xunit;

namespace LORVAREL.Core.Tests
{
    [Collection("Server")]
    public class NewsfeedTests : IDisposable
    {
        readonly LorvarelServer server = LorvarelServer.Start();

        public void Dispose() => server.Stop();

        [Fact]
        public async Task PostingsOfAChannelAreMarkedReadForTheReader()
        {
            await TestServer.Login(server, "jkrueger", "Hecke#7");
            Assert.Equal(new[] { (1, "Allgemein"), (2, "Technik") }, (await LORVARELConnection.GetBlogChannels()).Select(c => (c.ID, c.Name)));

            var posting = Assert.Single(await LORVARELConnection.GetBlogPostings(1));
            // PublishDate comes back as UTC.
            Assert.Equal((11, 1, new DateTime(2024, 5, 2, 8, 30, 0, DateTimeKind.Utc), 12, "Anna Berg", false), (posting.ID, posting.Channel, posting.PublishDate, posting.Author, posting.AuthorName, posting.IsRead));
            var attachment = Assert.Single(posting.Attachments);
            // MetaJson holds the attachment's metadata; width is read from it as an integer.
            Assert.Equal((101, "heckenschere.svg", AttachmentType.image, true, 120), (attachment.ID, attachment.FileName, attachment.Type, attachment.HasPreview, attachment.MetaJson["width"].Int));

            await LORVARELConnection.SetBlogPostingReadStatus(11);
            Assert.True((await LORVARELConnection.GetBlogPostings(1)).Single().IsRead);
            await TestServer.Login(server, "aberg", "Tulpe-42");
            // The read flag set under one login is not seen under another.
            Assert.False((await LORVARELConnection.GetBlogPostings(1)).Single().IsRead);
        }

        [Fact]
        public async Task AttachmentPreviewFileAndAvatarDownload()
        {
            await TestServer.Login(server, "aberg", "Tulpe-42");
            var attachment = (await LORVARELConnection.GetBlogPostings(1)).Single().Attachments.Single();
            // The stub's own record of the attachment supplies the expected content and thumbnail.
            var stored = server.Data.Postings.Single(p => p.Id == 11).Attachments.Single();

            var progress = new List<WebClient.ProgressArgs>();
            var file = await LORVARELConnection.GetBlogAttachmentFullFile(attachment.ID, progress.Add);
            // Size matches both the number of bytes received and the total in the last progress
            // report.
            Assert.Equal((stored.Content, attachment.Size, attachment.Size), (Encoding.UTF8.GetString(file), file.LongLength, progress.Last().TotalBytes));
            Assert.Equal(stored.Thumbnail, Encoding.UTF8.GetString(await LORVARELConnection.GetBlogAttachmentThumbnail(attachment.ID)));
            Assert.Equal(server.Data.Avatars[12], Encoding.UTF8.GetString(await LORVARELConnection.GetBlogUserAvatarFile(12)));
            // For employee 27 the short answer is rejected with FileTooShortException rather than
            // returned as a file.
            await Assert.ThrowsAsync<FileTooShortException>(() => LORVARELConnection.GetBlogUserAvatarFile(27));
        }

        [Fact]
        public async Task NotificationLogGivesTheEntriesAfterTheLastOne()
        {
            await TestServer.Login(server, "aberg", "Tulpe-42");
            // Without an argument both entries come back; given 77501, only the entries after it,
            // here 77502.
            Assert.Equal(2, (await LORVARELConnection.GetNotificationLogEntries()).Length);
            var entry = Assert.Single(await LORVARELConnection.GetNotificationLogEntries(77501));
            // The log time is read with a zero UTC offset.
            Assert.Equal((77502, "assignment", 12, new DateTimeOffset(2024, 5, 2, 7, 15, 30, TimeSpan.Zero), "Auftrag verschoben", 2),
                (entry.ID, entry.Channel, entry.Sender.ToInt(), entry.Logtime, entry.Title, entry.PriorityLevel));
        }
    }
}
