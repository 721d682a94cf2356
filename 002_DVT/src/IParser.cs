using System;
using System.Collections.Generic;
using System.Collections;
using System.Data.SQLite;
using DVT.Parser;

namespace DVT
{
    public interface IParser
    {
        /// <summary>
        /// References the device configuration
        /// </summary>
        SOLRELIO.Configuration.IConfiguration DeviceConfiguration { get; set; }

        /// <summary>
        /// Files to be processed with any metadata based on extension
        /// </summary>
        Queue<Meta> MetaQueue { get; set; }

        /// <summary>
        /// Returns true if parsing has been completed for all the files in the Queue
        /// </summary>
        bool IsCompleted { get; set; }

        /// <summary>
        /// Database Connection for the parser
        /// If null a default connection is created
        /// </summary>
        SQLiteConnection DBConnection { get; set; }

        /// <summary>
        /// Contains the Bulk Insertion component. Set accordingly to the type of parser
        /// </summary>
        SQLiteBulkInsert BulkInsert { get; set; }

        /// <summary>
        /// If set true, indicates no valid information is present
        /// </summary>
        bool IsErrorInFile { get; set; }

        /// <summary>
        /// If set. Indicates the file does not contain valid date time.
        /// </summary>
        bool IsInvalidDate { get; set; }

        /// <summary>
        /// Starts the PArsing Engine 
        /// </summary>
        void Start();

        /// <summary>
        /// Used for Notifying the core UI that it has completed processing the file
        /// </summary>
        event EventHandler<FileParseCompletEventArgs> RaiseFileParingCompleted;
    }
}
