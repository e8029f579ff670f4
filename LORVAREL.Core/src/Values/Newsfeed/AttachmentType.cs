/*
 * Lowercase member names mean ToString yields lowercase text such as "image" or "link".
 */
namespace LORVAREL.Core.Values.Newsfeed
{
    public enum AttachmentType
    {
        image,
        video,
        file,
        link
    }
}
