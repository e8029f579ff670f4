/*
 * Plain value struct grouping a location name, telephone prefix and administrative area.
 */
using System;
namespace LORVAREL.Core.Values.Address
{
    public struct PostalInfo
    {
        public String location;
        public String telephonePrefix;
        public String adminArea;
    }
}
