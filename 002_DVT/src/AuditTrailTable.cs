/*
 * Holds one audit-trail row. Data lines fill Address through Host from fixed columns, Tag and
 * TimeZone come from the file header, and rows made from a header date line carry only DataTime,
 * as whole seconds from 1970, and Status.
 */
namespace DVT
{
    public class AuditTrailTable
    {
        public string Address
        {
            get;
            set;
        }

        public string Name
        {
            get;
            set;
        }

        public string OldValue
        {
            get;
            set;
        }

        public string NewValue
        {
            get;
            set;
        }

        public string Unit
        {
            get;
            set;
        }

        public long? DataTime
        {
            get;
            set;
        }

        public string Host
        {
            get;
            set;
        }

        public string TimeZone
        {
            get;
            set;
        }

        public string Tag
        {
            get;
            set;
        }

        public string Status
        {
            get;
            set;
        }
    }
}
