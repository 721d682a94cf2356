using System;
using System.Collections.Generic;

namespace DVT
{
    public class Meta
    {
       
        /// <summary>
        /// Gets or sets the name of the file.
        /// </summary>
        /// <value>
        /// The name of the file.
        /// </value>
        public string FileName { get; set; }

        /// <summary>
        /// Gets or sets the file path.
        /// </summary>
        /// <value>
        /// The file path.
        /// </value>
        public string FilePath { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="Parsing"/> is parsing.
        /// </summary>
        /// <value>
        ///   <c>true</c> if parsing; otherwise, <c>false</c>.
        /// </value>
        public bool Parsing { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="Completed"/> is completed.
        /// </summary>
        /// <value>
        ///   <c>true</c> if completed; otherwise, <c>false</c>.
        /// </value>
        public bool Completed { get; set; }

        /// <summary>
        /// Gets or sets the start time.
        /// </summary>
        /// <value>
        /// The start time.
        /// </value>
        public DateTime StartTime { get; set; }

        /// <summary>
        /// Gets or sets the end time.
        /// </summary>
        /// <value>
        /// The end time.
        /// </value>
        public DateTime EndTime { get; set; }

        /// <summary>
        /// Will hold the list of csv rows which have been re-calculated during the dv export process.
        /// </summary>
        public List<string> EstimatedSecondsList { get; set; }

        /// <summary>
        /// Represents the recalc file path will depend upon the selected directory path , this path will be passed to the SQLite parser. 
        /// </summary>
        public string RecalcFilePath { get; set; }
    }
}
