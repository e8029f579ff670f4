/*
 * Wraps the list of extra terms attached to a quote. Null input becomes an empty list, Clone
 * copies the list, and ToJsonString writes the terms as a JSON array under the key "terms".
 */
using LORVAREL.Core.Util;
using System;
using System.Collections.Generic;
using System.Linq;

namespace LORVAREL.Core.Materials
{
    public class QuoteAppendingTermList
    {
        public bool HasAppendedTerms => this.Terms.Any();

        public List<string> Terms { get; }

        public QuoteAppendingTermList(List<string> terms)
        {
            this.Terms = terms ?? new List<string>();
        }

        public QuoteAppendingTermList Clone() => new QuoteAppendingTermList(new List<string>(this.Terms));

        public string ToJsonString() => JSON.Map(
            ("terms", JSON.Array(Terms.Select(x => JSON.String(x, true)).ToArray()))
            ).ToJson(false);

    }
}
