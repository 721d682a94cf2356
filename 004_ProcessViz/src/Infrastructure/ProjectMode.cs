/*
 * How the analysis workspace was reached: a new project built from data files, or a saved project
 * opened from its SQLite file. Open, OPENPROJECT and FromSQLLite are the names the view-models test
 * an opened project by, so they are one value.
 */
namespace ProcessViz.Infrastructure
{
    public enum ProjectMode
    {
        NEWPROJECT,
        Open,
        OPENPROJECT = Open,
        FromSQLLite = Open
    }
}
