/*
 * Holds an ID, a name and two times, each set once by the constructor, which throws
 * ArgumentNullException for a null name.
 */
using System;

namespace LORVAREL.Core.Values
{
    public class Pseudonym
    {
        public Guid ID { get; }

        public string Name { get; }

        public DateTime RequestTime { get; }

        public DateTime ExpirationTime { get; }

        public Pseudonym(Guid iD, string name, DateTime requestTime, DateTime expirationTime)
        {
            ID = iD;
            // An empty name still passes; only null is rejected.
            Name = name ?? throw new ArgumentNullException(nameof(name));
            RequestTime = requestTime;
            ExpirationTime = expirationTime;
        }

    }
}
