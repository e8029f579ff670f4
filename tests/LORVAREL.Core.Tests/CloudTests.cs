/*
 * Tests the Claire cloud file store against a stub server started for each test instance, with a
 * temp directory for uploads and the download cache. CreatePlan logs in, reads the tag
 * definitions, and creates a 300-byte PDF tagged with a customer and an assignment number. The
 * tests then query it, version it, cache it, delete it and provoke failing calls with it. Dispose
 * stops the server and removes the directory recursively.
 */
using LORVAREL.Core.Connection;
using LORVAREL.Core.Exceptions;
using LORVAREL.Core.Materials.Cloud;
using LORVAREL.Core.Util;
using Stubs;
using Xunit;
using static LORVAREL.Core.Connection.LORVARELConnection;

namespace LORVAREL.Core.Tests
{
    [Collection("Server")]
    public class CloudTests : IDisposable
    {
        readonly LorvarelServer server = LorvarelServer.Start();
        readonly string dir = Directory.CreateTempSubdirectory("claire").FullName;

        public void Dispose()
        {
            server.Stop();
            Directory.Delete(dir, true);
        }

        /// <summary>
        /// The bytes count up from seed and wrap through the byte cast, so seed 7 with length 400
        /// gives 7 to 255 and then 0 onward. Different seeds give different contents, which lets
        /// the download checks tell the versions apart.
        /// </summary>
        FileInfo Write(string name, int length, int seed)
        {
            var path = Path.Combine(dir, name);
            File.WriteAllBytes(path, Enumerable.Range(seed, length).Select(i => (byte)i).ToArray());
            return new FileInfo(path);
        }

        async Task<(ClaireUtils, Guid)> CreatePlan()
        {
            await TestServer.Login(server, "jkrueger", "Hecke#7");
            var utils = await Claire.GetUtils();
            // FindTag resolves the tag names; the server stores them as numeric tag IDs, as
            // file.Tags shows below.
            var tags = new[] { new FileTagQueryPair("", utils.FindTag("Kunde"), "5001"), new FileTagQueryPair("", utils.FindTag("auftrag"), "900") };
            return (utils, await Claire.CreateFile(utils.TagListToDefinitionString(tags), "plan.pdf", "Lageplan", Write("upload.pdf", 300, 0)));
        }

        [Fact]
        public async Task UploadedFileIsFoundByItsTagsAndDownloadedWithTheSameBytes()
        {
            var (utils, id) = await CreatePlan();
            // "-flag" leaves out flagged files. The numbers are the skip and the page size, and
            // count is the total number of matches.
            var (count, files) = await Claire.QueryFile("/kunde:5001/-flag", 0, 50);
            var file = Assert.Single(files);
            Assert.Equal((1, id, "plan.pdf", 300L, "Lageplan", "/6:900/8:5001"), (count, file.FileGuid, file.Filename, file.FileSize, file.Notes, file.Tags));
            Assert.True(utils.CheckIfQueryMatchesFile(file, "/auftrag:900/-flag"));
            Assert.False(utils.CheckIfQueryMatchesFile(file, "/auftrag:901"));
            // An empty query matches every file; a file without tags has no flag.
            Assert.True(utils.CheckIfQueryMatchesFile(file, ""));
            // A file with no tags also matches a query that excludes the flag.
            Assert.True(utils.CheckIfQueryMatchesFile(new FileDefinition(file) { Tags = "" }, "/-flag"));
            // Parsing and writing back again moves the excluded flag in front of the customer tag.
            Assert.Equal("/-flag/kunde:5001", utils.TagListToQueryString(utils.ParseTagString("/kunde:5001/-flag", ClaireUtils.TagParseFormats.DEFAULT_QUERY)));
            Assert.Equal(0, (await Claire.QueryFile("/kunde:5002", 0, 50)).Item1);
            // Skipping 1 of a single match still reports the total of 1, but the page is empty.
            var (total, page) = await Claire.QueryFile("/kunde:5001", 1, 1);
            Assert.Equal((1, 0), (total, page.Length));
            Assert.Equal(File.ReadAllBytes(Path.Combine(dir, "upload.pdf")), await Claire.DownloadFile(id, false));
        }

        [Fact]
        public async Task NewVersionMetaDataCacheAndDelete()
        {
            var (_, id) = await CreatePlan();
            // The new version is the 400-byte file starting at 7, which the cache check below
            // reads back.
            await Claire.UploadFile(id, Write("v2.pdf", 400, 7));
            // The tags are replaced by the assignment tag and the flag, so the customer tag is
            // dropped, while the null notes keep "Lageplan"; both the file version and the meta
            // version become 2.
            await Claire.UpdateMetaInfo(id, "plan-v2.pdf", "/auftrag:900/flag", null);
            var file = Assert.Single((await Claire.QueryFile("/flag", 0, 50)).Item2);
            Assert.Equal(("plan-v2.pdf", "Lageplan", 2, 2, "/6:900/5"), (file.Filename, file.Notes, file.FileVersion, file.MetaVersion, file.Tags));

            // The cache lives under the temp root and the first office, so it is removed with the
            // directory.
            StorageManager.SetRoot(dir);
            StorageManager.SetUser((await GetOffices())[0], null);
            // The first call finds nothing in the cache and downloads version 2 from the server.
            Assert.Equal(File.ReadAllBytes(Path.Combine(dir, "v2.pdf")), await Claire.DownloadIfNotCached(file, false));
            File.WriteAllBytes(Claire.GetCachedFilePath(file, false), new byte[] { 1, 2, 3 });
            // The overwritten cache file is returned as it is, which proves the second call did
            // not download again.
            Assert.Equal(new byte[] { 1, 2, 3 }, await Claire.DownloadIfNotCached(file, false));

            await Claire.DeleteFile(id);
            Assert.Equal(0, (await Claire.QueryFile("", 0, 50)).Item1);
        }

        [Fact]
        public async Task RefusedUploadsAndShortDownloadsThrow()
        {
            var (_, id) = await CreatePlan();
            var ex = await Assert.ThrowsAsync<ServerException>(() => Claire.CreateFile("/baustelle:3", "x.pdf", "", Write("x.pdf", 300, 1)));
            // The creation is refused with code 1002, and the unknown GUID below gets 1008.
            Assert.Equal(1002, ex.ErrorCode);
            ex = await Assert.ThrowsAsync<ServerException>(() => Claire.UploadFile(Guid.NewGuid(), Write("y.pdf", 300, 2)));
            Assert.Equal(1008, ex.ErrorCode);
            await Assert.ThrowsAsync<FileTooShortException>(() => Claire.DownloadFile(id, true));
        }
    }
}
