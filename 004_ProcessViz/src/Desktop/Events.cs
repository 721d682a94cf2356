/*
 * The events that the views and view-models publish and subscribe through the event aggregator,
 * each with the payload its publishers send. The events of flags and user notes that come with
 * the drag data are in DraggedData.cs.
 */
using System;
using System.Windows;
using DVT;
using Microsoft.Practices.Prism.Events;
using SciChart.Data.Model;

namespace ProcessViz.Desktop
{
    /// <summary>
    /// The launch screen is shown again in the shell.
    /// </summary>
    public class ActivateShellWindowEvent : CompositePresentationEvent<string>
    {
    }

    /// <summary>
    /// The charts' vertical axes were given a range other than their default one.
    /// </summary>
    public class AddedAxiesRange : CompositePresentationEvent<bool>
    {
    }

    /// <summary>
    /// The alert under the cursor changed.
    /// </summary>
    public class AlaramLogEvent : CompositePresentationEvent<AnnotaionDataItems>
    {
    }

    /// <summary>
    /// The project was changed (true) or saved (false).
    /// </summary>
    public class ApplicationModifiedEvent : CompositePresentationEvent<bool>
    {
    }

    /// <summary>
    /// The change-log entry under the cursor changed.
    /// </summary>
    public class AuditTrailDataItem : CompositePresentationEvent<ChangeLogAnnotaionDataItems>
    {
    }

    /// <summary>
    /// The charts' Y axes stop ranging themselves.
    /// </summary>
    public class AutoRangeNever : CompositePresentationEvent<bool>
    {
    }

    /// <summary>
    /// The shell closes and the project is to be saved first.
    /// </summary>
    public class BeforeClosingWindow : CompositePresentationEvent<bool>
    {
    }

    /// <summary>
    /// A chart's visible range went past the summary chart's range.
    /// </summary>
    public class BeyondSummaryVisibleRange : CompositePresentationEvent<IRange>
    {
    }

    /// <summary>
    /// A chart asks for the user-note window.
    /// </summary>
    public class CallUserNoteWindow : CompositePresentationEvent<bool>
    {
    }

    /// <summary>
    /// Adding a user note is switched on or off.
    /// </summary>
    public class CanUserNoteCreateEvent : CompositePresentationEvent<bool>
    {
    }

    /// <summary>
    /// Closing the shell waits for a save to complete.
    /// </summary>
    public class CancelClose : CompositePresentationEvent<bool>
    {
    }

    /// <summary>
    /// A field was added to the chart beside the last one.
    /// </summary>
    public class ChartAddedToAdjacentChart : CompositePresentationEvent<bool>
    {
    }

    /// <summary>
    /// A new, empty chart takes the summary chart's range.
    /// </summary>
    public class ChartEmptyNewlyAddedAxisRange : CompositePresentationEvent<SmallSummaryChartVM>
    {
    }

    /// <summary>
    /// The visible range of the charts changed.
    /// </summary>
    public class ChartVisibleRangeChangedEvent : CompositePresentationEvent<IRange>
    {
    }

    /// <summary>
    /// The summary chart checks its maximum against the data's last time.
    /// </summary>
    public class CheckMaxAxisBeyondDateMax : CompositePresentationEvent<bool>
    {
    }

    /// <summary>
    /// The summary chart checks its minimum against the data's first time.
    /// </summary>
    public class CheckMinAxisBeyondDateMin : CompositePresentationEvent<bool>
    {
    }

    /// <summary>
    /// The date range was set in the options dialog.
    /// </summary>
    public class DateTimeResSetPropertyEvent : CompositePresentationEvent<DateRange>
    {
    }

    /// <summary>
    /// An old project is being converted to the new format.
    /// </summary>
    public class DbConvertString : CompositePresentationEvent<bool>
    {
    }

    /// <summary>
    /// The shell closes without saving: the temporary project files go.
    /// </summary>
    public class DeleteSavedDB : CompositePresentationEvent<bool>
    {
    }

    /// <summary>
    /// A user note was deleted from the list.
    /// </summary>
    public class DeleteUserNote : CompositePresentationEvent<UserNote>
    {
    }

    /// <summary>
    /// No alert is under the cursor any more.
    /// </summary>
    public class DeselectIndexofAlert : CompositePresentationEvent<bool>
    {
    }

    /// <summary>
    /// No change-log entry is under the cursor any more.
    /// </summary>
    public class DeselectIndexofChangLog : CompositePresentationEvent<bool>
    {
    }

    /// <summary>
    /// The alert and change-log details window was closed.
    /// </summary>
    public class EventToAlert : CompositePresentationEvent<bool>
    {
    }

    /// <summary>
    /// The summary chart asks the charts to widen (true) or narrow (false) their visible range.
    /// </summary>
    public class ExtendedZoomOperation : CompositePresentationEvent<bool>
    {
    }

    /// <summary>
    /// The summary chart's slider set a new range for the charts.
    /// </summary>
    public class NewRangeForChartVm : CompositePresentationEvent<DateRange>
    {
    }

    /// <summary>
    /// The range that a newly added chart takes.
    /// </summary>
    public class NewlyAddedChartAxisRange : CompositePresentationEvent<IRange>
    {
    }

    /// <summary>
    /// Whether a saved project is being reopened with its saved ranges.
    /// </summary>
    public class OnReopenChartVisibleAxis : CompositePresentationEvent<bool>
    {
    }

    /// <summary>
    /// The save before closing is complete: the program ends.
    /// </summary>
    public class OnSaveCompleted : CompositePresentationEvent<bool>
    {
    }

    /// <summary>
    /// A chart asks to be removed from the worksheet.
    /// </summary>
    public class RemoveChartPlotterEvent : CompositePresentationEvent<object>
    {
    }

    /// <summary>
    /// The charts' Y axes are fitted to their data again.
    /// </summary>
    public class ResetZoomEvent : CompositePresentationEvent<bool>
    {
    }

    /// <summary>
    /// The workspace keeps its panel sizes in the settings.
    /// </summary>
    public class SaveDataAnalysisSettings : CompositePresentationEvent<bool>
    {
    }

    /// <summary>
    /// The shell closes with nothing to save: the project goes to the recent files.
    /// </summary>
    public class SaveInRegistry : CompositePresentationEvent<bool>
    {
    }

    /// <summary>
    /// A user note was selected in the list.
    /// </summary>
    public class SelectChartUserNote : CompositePresentationEvent<UserNote>
    {
    }

    /// <summary>
    /// A chart's cursor reached a change-log entry.
    /// </summary>
    public class SelectedIndexofChangLog : CompositePresentationEvent<ChangeLogAnnotaionDataItems>
    {
    }

    /// <summary>
    /// A dialog is opened: the shell becomes its owner.
    /// </summary>
    public class SetWindowOwnerEvent : CompositePresentationEvent<Window>
    {
    }

    /// <summary>
    /// The document name shown in the shell's title changed.
    /// </summary>
    public class ShellTitleChangeEvent : CompositePresentationEvent<string>
    {
    }

    /// <summary>
    /// A chart's cursor reached an alert.
    /// </summary>
    public class SlectedIndexofAlert : CompositePresentationEvent<AnnotaionDataItems>
    {
    }

    /// <summary>
    /// A chart's visible range moves the summary chart's slider.
    /// </summary>
    public class SliderControlVisibleRange : CompositePresentationEvent<DateRange>
    {
    }

    /// <summary>
    /// A chart asks the workspace to zoom in.
    /// </summary>
    public class SubscribeSmallSummaryZoomIn : CompositePresentationEvent<bool>
    {
    }

    /// <summary>
    /// A chart asks the workspace to zoom out.
    /// </summary>
    public class SubscribeSmallSummaryZoomOut : CompositePresentationEvent<bool>
    {
    }

    /// <summary>
    /// The summary chart's selected range changed.
    /// </summary>
    public class SummaryChartVisibleChangedEvent : CompositePresentationEvent<IRange>
    {
    }

    /// <summary>
    /// Files are being loaded (true) or no longer (false).
    /// </summary>
    public class UpdateIsprocessing : CompositePresentationEvent<bool>
    {
    }

    /// <summary>
    /// Names what is being plotted, for the progress text.
    /// </summary>
    public class UpdatePlottedString : CompositePresentationEvent<string>
    {
    }

    /// <summary>
    /// The cursor of the charts moved to this time.
    /// </summary>
    public class UpdateSavedAlerts : CompositePresentationEvent<DateTime>
    {
    }

    /// <summary>
    /// User notes were added or removed.
    /// </summary>
    public class UserNoteCollectionModifiedEvent : CompositePresentationEvent<bool>
    {
    }

    /// <summary>
    /// A user note (the payload) was deleted from a chart.
    /// </summary>
    public class UserNoteDeleteEvent : CompositePresentationEvent<object>
    {
    }

    /// <summary>
    /// A user note (the payload) was selected in a chart.
    /// </summary>
    public class UserNoteSelectedEvent : CompositePresentationEvent<object>
    {
    }

    /// <summary>
    /// The worksheet of the workspace was made.
    /// </summary>
    public class WorksheetEvent : CompositePresentationEvent<WorksheetVM>
    {
    }

    /// <summary>
    /// The charts are zoomed to show all data.
    /// </summary>
    public class ZoomExtentEvent : CompositePresentationEvent<bool>
    {
    }
}
