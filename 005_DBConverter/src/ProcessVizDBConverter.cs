/*
 * Declares the ProcessVizDBConverter class, with no members, in the DBConverter namespace.
 */
using DVT;
using DBConverter.ViewModel;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Data.SQLite;
using DBConverter;


// ReSharper disable once CheckNamespace
namespace DBConverter
{
    public class ProcessVizDBConverter
    {
    }
}
