using System;
using System.Linq;
using SOLRELIO.Network;
using SOLRELIO.Data;
using SOLRELIO.Common;

namespace SOLRELIO.Client
{
    /// <summary>
    /// Supports communication with a device via publish/subscribe mechanism.
    /// Implements the IDisposable interface to clear any open communication channel.
    /// </summary>
    public interface IDeviceDataSubscription :IDisposable
    {
        /// <summary>
        /// Gets the name of the subscription
        /// </summary>
        string Name { get; }

        /// <summary>
        /// The interval at which data is requested from the device.
        /// </summary>
        int PublishingInterval { get; set; }
        /// <summary>
        /// Indicates whether this subscription should be executed only once.
        /// </summary>
        bool isUpdateOnce { get; set; }
        /// <summary>
        /// A flag that is set when the first read of the subscription is completed.
        /// </summary>
        bool UpdatedOnce { get; set; }
        /// <summary>
        /// The result of the last published data. The collection will have a data entry for each Item in the subscription.
        /// </summary>
        ItemValueResultCollection ResultCollection { get; }
        /// <summary>
        /// Determines if the subscription has expired. The subscription expiry can be used to check if the data is still updated.
        /// </summary>
        bool IsExpired { get;}
        /// <summary>
        /// Determines if the subscription is currently active.
        /// The subscription will not be active when temporarily paused when the containing widgets are no longer visible.
        /// </summary>
        bool IsActive { get; }
        /// <summary>
        /// Gets or sets the priority of the subscription. 
        /// The priority is used to determine the order in which subscriptions are executed.
        /// </summary>
        int Priority { get; set; }

        /// <summary>
        /// Subscribes this instance.
        /// </summary>
        void Subscribe();

        /// <summary>
        /// Unsubscribes this instance. This will stop publishing data from this subscription.
        /// </summary>
        void Unsubscribe();

        /// <summary>
        /// Adds the item to the list of items that are returned by every subscribed or execute call.
        /// </summary>
        /// <param name="item">The item to add.</param>
        void AddItem(Item item);
        /// <summary>
        /// Adds the items to the list of items that are returned by every subscribed or execute call.
        /// </summary>
        /// <param name="items">The items.</param>
        void AddItems(ItemCollection items);
        /// <summary>
        /// Removes the item from the subscription. This will be taken effect on the next published data/execute call.
        /// </summary>
        /// <param name="itemName">Name of the item.</param>
        void RemoveItem(string itemName);
        /// <summary>
        /// Determines whether the specified item is part of the subscribed items.
        /// </summary>
        /// <param name="itemName">Name of the item.</param>
        bool ContainsItem(string itemName);

        /// <summary>
        /// An event that is fired any time a new data is published for this subscription.
        /// </summary>
        event DeviceSubscriptionEventDelegate DeviceSubscriptionEvent;
        /// <summary>
        /// Executes the subscription one so the data is immediately returned. This should be called only when there is no active subscription.
        /// When a subscription is active, the DeviceSubscriptionEvent will be fired for any new publish event.
        /// </summary>
        void Execute();
        /// <summary>
        /// Returns a string representation of this instance. The string includes the name and the items in the subscription.
        /// </summary>
        string ToString();

        /// <summary>
        /// Gets the items associated with this subscription.
        /// </summary>
        /// <returns> ItemCollection</returns>
        ItemCollection GetItems();


    }
}
