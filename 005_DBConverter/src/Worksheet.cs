/*
 * Holds a named sheet and its chart collection.
 */
namespace DBConverter
{
    public class Worksheet
    {
        #region Properties

        public string SheetName { get; set; }

        private Charts _ChartCollection;
        public Charts ChartCollection
        {
            get
            {
                // Created on first read, so ChartCollection never returns null, even after being
                // set to null.
                if (_ChartCollection == null)
                {
                    _ChartCollection = new Charts();
                }
                return _ChartCollection;
            }
            set
            {
                _ChartCollection = value;
            }
        }

        #endregion

    }

}
