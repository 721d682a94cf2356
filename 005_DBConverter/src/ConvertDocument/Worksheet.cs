/*
 * A named worksheet that holds a chart collection. The getter creates an empty Charts collection
 * when none is held, so reading it never returns null, even after null was assigned.
 */
namespace DBConverter.ConvertDocument
{
    public class Worksheet
    {
        private Charts _ChartCollection;

        public Worksheet()
        {
        }

        public Charts ChartCollection
        {
            get
            {
                return _ChartCollection != null ? _ChartCollection : _ChartCollection = new Charts();
            }
            set
            {
                _ChartCollection = value;
            }
        }

        public string SheetName { get; set; }
    }
}
