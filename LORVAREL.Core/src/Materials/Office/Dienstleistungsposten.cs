/*
 * Abstract Posten subtype with no members of its own; it passes the article and time straight to
 * the Posten constructor.
 */
using System;
using LORVAREL.Core.Util;
using LORVAREL.Core.Values;
using LORVAREL.Core.Values.Employee;
using LORVAREL.Core.Values.Office;
using LORVAREL.Core.Values.Tax;

namespace LORVAREL.Core.Materials.Office
{
    public abstract class Dienstleistungsposten : Posten
    {
        protected Dienstleistungsposten(Artikel artikel, DateTime zeit) : base(artikel, zeit)
        {

        }
    }
}
