/*
 * Exposes the date-time picker labels as read-only properties that call the resource provider on
 * every read. Nothing is cached and no change notification is raised, so the text follows the
 * language only when a binding reads it again.
 */
using SOLRELIO.Localization;
using System.Text;

namespace ProcessViz
{
    public class DateTimeControlLocalization 
    {


        #region UI Labels

        /// <summary>
        /// Provide Resource data to UI
        /// </summary>
        private readonly IResourceProvider _ResourceProvider;

        public string EarliestDateTimeLabel { get { return _ResourceProvider.GetString("EarliestDateTime"); } }

        public string LatestDateTimeLabel { get { return _ResourceProvider.GetString("LatestDateTime");} }

        public string ChooseDateTimeLabel { get { return _ResourceProvider.GetString("ChooseDateTime");} }

        public string StartLabel { get { return _ResourceProvider.GetString("Start");}}

        public string EndLabel { get { return _ResourceProvider.GetString("End");} }

        public string GoLabel { get { return _ResourceProvider.GetString("Go");} }

        public string ResetLabel { get { return _ResourceProvider.GetString("Reset");} }

        #endregion

        /// <summary>
        /// The provider is stored unchecked; a null provider makes every label getter throw
        /// NullReferenceException.
        /// </summary>
        public DateTimeControlLocalization (IResourceProvider resourceProvider)
        {
            _ResourceProvider = resourceProvider;
        }

    }
}
