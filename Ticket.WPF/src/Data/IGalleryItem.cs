/*
 * A gallery item: file name, untyped thumbnail and raw file bytes.
 */
namespace Ticket.WPF.Data
{
    public interface IGalleryItem
    {
        string Filename { get; set; }
        object Thumbnail { get; set; }
        byte[] Data { get; set; }
    }
}
