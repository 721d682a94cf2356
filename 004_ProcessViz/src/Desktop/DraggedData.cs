/*
 * Declares Prism events that carry small payloads between modules, such as a flag, a user note, or
 * a note paired with a flag, along with plain records that annotation tooltips bind to. The alert
 * and change-log records hold preformatted strings, and each has a one-argument constructor that
 * fills only the 'not available' text. The flow-history record instead resolves its localized
 * status labels from an IResourceProvider and turns a status colour into a brush and a label. The
 * chart type entries and selector coordinates are passive holders that their callers fill.
 */
using Microsoft.Practices.Prism.Events;
using System;
using SciChart.Charting.Visuals.Axes;
using ProcessViz.Infrastructure;
using System.Windows.Media;
using DVT;
using SOLRELIO.Localization;
using ChartMode = DBConverter.ChartMode;

namespace ProcessViz.Desktop
{
    #region Events Notification

    /// <summary>
    /// This event will trigger when offline data imported from outlook
    /// </summary>
    public class FileFromOutlok : CompositePresentationEvent<bool>
    {

    }

    /// <summary>
    /// This event will trigger when any notes are deleted from chart
    /// </summary>
    public class UndoRedoUserNote : CompositePresentationEvent<Tuple<UserNote, bool>>
    {

    }


    /// <summary>
    /// This event will trigger when any notes are deleted from chart
    /// </summary>
    public class UndoRedoFromChartUserNote : CompositePresentationEvent<UserNote>
    {

    }

    /// <summary>
    /// This event will trigger to change the mouse cursor icon when Resize Mouse over the chart
    /// </summary>
    public class ChangeMouseCursorIcon : CompositePresentationEvent<bool>
    {

    }

    /// <summary>
    /// This event will triggered when annotation-label double click
    /// </summary>
    public class DeleteUndoNoteFromChartVm : CompositePresentationEvent<bool>
    {

    }

    /// <summary>
    /// This event will triggered when trand is partially loaded
    /// </summary>
    public class UpdateProgressOfTrendLoading : CompositePresentationEvent<bool>
    {

    }

    /// <summary>
    /// Alert annotation row where every value is a preformatted string, so callers do any date or
    /// status formatting before construction.
    /// </summary>
    public class AnnotaionDataItems
    {
        public string Name { get; set; }
        public string Status { get; set; }
        public string AlertsNotAvailable { get; set; }
        public string DateTime { get; set; }

        public AnnotaionDataItems()
        {
        }

        /// <summary>
        /// Placeholder row: only the 'not available' text is set, and Name, Status and DateTime
        /// stay null, so bindings to them show nothing.
        /// </summary>
        public AnnotaionDataItems(string alertsNotAvailable)
        {
            AlertsNotAvailable = alertsNotAvailable;
        }

        public AnnotaionDataItems(string name, string status, string alertsNotAvailable, string dateTime)
        {
            Name = name;
            Status = status;
            AlertsNotAvailable = alertsNotAvailable;
            DateTime = dateTime;
        }
    }


    /// <summary>
    /// Change-log counterpart of the alert row, adding the old and new setting values and their
    /// units as text.
    /// </summary>
    public class ChangeLogAnnotaionDataItems
    {
        public string Name { get; set; }
        public string OldValue { get; set; }
        public string NewValue { get; set; }
        public string Units { get; set; }
        public string ChangeLogNotAvailable { get; set; }
        public string DateTime { get; set; }

        public ChangeLogAnnotaionDataItems()
        {
        }

        public ChangeLogAnnotaionDataItems(string changeLogNotAvailable)
        {
            ChangeLogNotAvailable = changeLogNotAvailable;
        }

        /// <summary>
        /// The unit argument is stored in Units, and all six values are copied as given, without
        /// checks.
        /// </summary>
        public ChangeLogAnnotaionDataItems(string name, string oldValue, string newValue, string unit, string changeLogNotAvailable, string dateTime)
        {
            Name = name;
            OldValue = oldValue;
            NewValue = newValue;
            Units = unit;
            ChangeLogNotAvailable = changeLogNotAvailable;
            DateTime = dateTime;
        }
    }

    public class FlowHistoryAnnotaionDataItems
    {
        /// <summary>
        /// Used by the private status updaters; it stays null after the parameterless constructor,
        /// which makes those updaters return without changing anything.
        /// </summary>
        private readonly IResourceProvider _ResourceProvider;

        public string HeaderLbl { get; set; }
        public string FlowStatusLbl { get; set; }
        public string MultiphaseStatusLbl { get; set; }
        public string Name { get; set; }
        public string Value { get; set; }
        public string Units { get; set; }
        /// <summary>
        /// In the full constructor, true selects the path that computes status labels, and false
        /// selects the path that sets both labels to the 'NotAvailable' resource.
        /// </summary>
        public bool FlowHistoryNotAvailable { get; set; }
        public string DateTime { get; set; }
        public System.Windows.Media.Brush FlowStatusColor { get; set; }
        public System.Windows.Media.Brush MultiphaseStatusColor { get; set; }

        public FlowHistoryAnnotaionDataItems()
        {

        }

        /// <summary>
        /// When flowHistoryCheck is false, both status labels get the 'NotAvailable' text; when it
        /// is true, the labels stay null and no colours are set. A null provider combined with a
        /// false flag throws when GetString is called.
        /// </summary>
        public FlowHistoryAnnotaionDataItems(IResourceProvider resourceProvider, string headerLabel, bool flowHistoryCheck)
        {
            _ResourceProvider = resourceProvider;
            HeaderLbl = headerLabel;

            if (!flowHistoryCheck)
            {
                FlowStatusLbl = _ResourceProvider.GetString("NotAvailable");
                MultiphaseStatusLbl = _ResourceProvider.GetString("NotAvailable");
            }
        }

        /// <summary>
        /// Sets the flow-range brush from the colour, then picks the label: gray gives
        /// 'FlowToolow_label', yellow gives 'VerifyZero_label' and green gives 'Optimum_label'. Any
        /// other colour still sets the brush but leaves the previous label in place.
        /// </summary>
        private void UpdateStatus_FlowRange(Color statusColor)
        {
            if (_ResourceProvider == null)
                return;

            FlowStatusColor = new System.Windows.Media.SolidColorBrush(statusColor);

            if (statusColor == DataVizColorConstants.GrayColor)
                FlowStatusLbl = _ResourceProvider.GetString("FlowToolow_label");
            else if (statusColor == DataVizColorConstants.YellowColor)
                FlowStatusLbl = _ResourceProvider.GetString("VerifyZero_label");
            else if (statusColor == DataVizColorConstants.GreenColor)
                FlowStatusLbl = _ResourceProvider.GetString("Optimum_label");
        }

        /// <summary>
        /// Uses the same scheme for multiphase status, but red, yellow and green map to the severe,
        /// moderate and single-phase labels, so yellow reads as moderate phase here and as verify
        /// zero in the flow-range updater.
        /// </summary>
        private void UpdateStatus_Multiphase(Color statusColor)
        {
            if (_ResourceProvider == null)
                return;

            MultiphaseStatusColor = new System.Windows.Media.SolidColorBrush(statusColor);

            if (statusColor == DataVizColorConstants.RedColor)
                MultiphaseStatusLbl = _ResourceProvider.GetString("SeverePhase_label");
            else if (statusColor == DataVizColorConstants.YellowColor)
                MultiphaseStatusLbl = _ResourceProvider.GetString("ModeratePhase_label");
            else if (statusColor == DataVizColorConstants.GreenColor)
                MultiphaseStatusLbl = _ResourceProvider.GetString("SinglePhase_label");
        }
        /// <summary>
        /// When the flag is false, only the two labels are set to 'NotAvailable', and Name, Value,
        /// Units and DateTime are left null.
        /// </summary>
        public FlowHistoryAnnotaionDataItems(IResourceProvider resourceProvider, string headerLabel, string name, string value, string unit, bool flowHistoryNotAvailable, string dateTime, System.Windows.Media.Color statusColor)
        {
            _ResourceProvider = resourceProvider;
            HeaderLbl = headerLabel;

            if (!flowHistoryNotAvailable)
            {
                FlowStatusLbl = _ResourceProvider.GetString("NotAvailable");
                MultiphaseStatusLbl = _ResourceProvider.GetString("NotAvailable");
            }

            if (flowHistoryNotAvailable) {
                if (MultiphaseStatusColor != new System.Windows.Media.SolidColorBrush(statusColor) && FlowStatusColor != new System.Windows.Media.SolidColorBrush(statusColor)) {

                    // The name 'MultiphaseflowValue' routes the colour to the multiphase status,
                    // and every other name is treated as a flow-range reading. For example, a
                    // yellow colour with the name 'FlowRate' yields the 'VerifyZero_label' text,
                    // while the same colour with 'MultiphaseflowValue' yields
                    // 'ModeratePhase_label'.
                    if (name == "MultiphaseflowValue")
                        UpdateStatus_Multiphase(statusColor);
                    else
                        UpdateStatus_FlowRange(statusColor);

                    Name = name;
                    Value = value;
                    Units = unit;
                    DateTime = dateTime;
                }
            }
        }
    }


    /// <summary>
    /// Entry for a chart type picker: the first constructor argument becomes ChartName and the
    /// image path is kept as given. Only Type can be changed after construction.
    /// </summary>
    public class ChartTypeModel : IBaseDraggedData
    {
        public string ChartImageUrl { get; private set; }

        public string ChartName { get; private set; }

        public KnownChartTypes Type { get; set; }

        public ChartMode ChartMode { get; private set; }

        public ChartTypeModel(string tooTip, string imageUrl, KnownChartTypes type, ChartMode mode)
        {
            ChartName = tooTip;
            ChartImageUrl = imageUrl;
            Type = type;
            ChartMode = mode;
        }
    }

    /// <summary>
    /// Contains information about current coordinates of chart
    /// </summary>
    public class SelectorContext
    {
        /// <summary>
        /// XValue of selector
        /// </summary>
        public IComparable XValue { set; get; }

        /// <summary>
        /// YValue of selector
        /// </summary>
        public IComparable YValue { set; get; }

        public SelectorContext()
        {
        }
    }

    #endregion
}
