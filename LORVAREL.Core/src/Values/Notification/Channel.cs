/*
 * Pairs a channel key with a display name; equality needs both to match, while ToString shows only
 * the name.
 */
namespace LORVAREL.Core.Values.Notification
{
    public class Channel
    {
        public string Key { get; }
        public string Name { get; }

        public Channel(string key, string name)
        {
            Key = key;
            Name = name;
        }

        public override string ToString()
        {
            return Name;
        }

        public override int GetHashCode()
        {
            // Hashing on Key alone stays consistent with Equals, since equal channels always share
            // a Key.
            return Key.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as Channel);
        }

        public bool Equals(Channel other)
        {
            return !(other is null) && other.Key == this.Key && other.Name == Name;
        }
    }
}
