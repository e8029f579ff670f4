/*
 * Adds the comment text and the optional tagged user's ID to the base ticket item's JSON, and
 * reads them back. The constructor fixes the type as Comment, which FromJson relies on to choose
 * this class.
 */
using LORVAREL.Core.Util;
using System.Windows;

namespace Ticket.WPF.Data;

/// <summary>
/// An internal note on a ticket; TaggedUser is the user mentioned with @, who the server tells.
/// </summary>
public class CommentItem : TicketItem
{
    public string Comment { get => (string)GetValue(CommentProperty); set => SetValue(CommentProperty, value); }
    public int? TaggedUser { get; set; } = null;

    public static readonly DependencyProperty CommentProperty =
        DependencyProperty.Register("Comment", typeof(string), typeof(CommentItem), new PropertyMetadata(string.Empty));

    public CommentItem()
    {
        Type = TicketType.Comment;
    }

    protected override JSONMap GetJsonMap()
    {
        JSONMap map = base.GetJsonMap();

        map["Comment"] = Comment;
        // With no tagged user, a JSON null is sent instead of leaving the key out.
        map["TaggedUser"] = TaggedUser.HasValue ? TaggedUser.Value : JSONObject.Null;

        return map;
    }

    protected override void ReadJson(JSONObject json)
    {
        Comment = json["Comment"].String;
        // A missing key or a null value both give no tagged user.
        TaggedUser = json.TryGetValue("TaggedUser", out JSONObject tagged) ? tagged.IntOrNull : null;
    }
}
