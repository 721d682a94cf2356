using SOLRELIO.Client;
using SOLRELIO.Data;
using SOLRELIO.Network;

namespace SOLRELIO.UI
{
    /// <summary>
    /// A mediator registered on a widget controller from its Mediators definition: the controller
    /// notifies it of the widget's data item, read, write, subscription and lifecycle events.
    /// </summary>
    public interface IWidgetMediator
    {
        string Name { get; }

        IDevice Device { get; set; }

        void Initialize();

        void InitializeSubscription();

        void DataItemAdded(object sender, DataItemEventArgs eventArgs);

        void DeviceValueChanged(object sender, DataItemEventArgs eventArgs);

        void UserValueChanged(object sender, DataItemEventArgs eventArgs);

        void BeforeReadItems(ItemCollection itemsToRead);

        void AfterReadItems(object sender, ResultValueItemsEventArgs eventArgs);

        void BeforeWriteItems(object sender, WriteItemsEventArgs eventArgs);

        void AfterWriteItems(object sender, ResultItemsEventArgs eventArgs);

        void AfterSubscribe(object sender, SubscriptionEventArgs eventArgs);

        void OnWidgetActivate();

        void OnWidgetDeactivate();

        void BeforeCloseWidget();

        void OnNext();

        void OnBack();

        void OnFinish();

        void OnCancel();
    }
}
