/*
 * Describes a named, labelled group of printable items, with an optional list of nested groups for
 * sub-sections.
 */
using System.Collections.Generic;

namespace SOLRELIO.Print
{
    public class PrintGroup
    {
        #region Member Data

        public List<PrintGroup> subGroup;
        /// <summary>
        /// Separate from subGroup; nothing here keeps the two in step, and subGroup starts null.
        /// </summary>
        public bool hasSubGroup;
        #endregion

        #region Constructors

        public PrintGroup()
        {
            // Children starts as an empty list.
            Children = new List<Data.IPrintable>();
        }

        #endregion

        #region Public Properties

        public string Name { get; set; }

        public string Label { get; set; }

        public List<Data.IPrintable> Children { get; set; }

        #endregion
    }
}
