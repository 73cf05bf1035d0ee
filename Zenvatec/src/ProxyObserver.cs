using System;
using System.Collections;
using System.Collections.Generic;
using Zenvatec.Processors;

namespace Zenvatec
{
    /// <summary>
    /// Defines an object that monitors all events exposed by an implementation of <see cref="IEntity" />
    /// </summary>
    [Serializable] // Need the below attribute to keep from CA2235 warning
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2235:MarkAllNonSerializableFields", Justification = "All items ready to serialize")]
    public class ProxyObserver : IProxyObserver
    {
        /// <summary>
        /// Processors run in the order they were added: the three from the constructor first, then
        /// any passed to AddProcessor. Eight is only the starting capacity, and the list grows past
        /// it.
        /// </summary>
        private readonly List<IProcessor> processors = new List<IProcessor>(8);

        /// <summary>
        /// Initializes a new instance of the <see cref="ProxyObserver" /> class
        /// </summary>
        public ProxyObserver() 
        {
            // This order applies to every event. A later processor sees, and can overwrite, the
            // override value left by an earlier one.
            AddProcessor(new NestingProcessor());
            AddProcessor(new BindingProcessor());
            AddProcessor(new RuleProcessor());
        }

        /// <summary>
        /// Handles item added events by sending through the list of processors
        /// </summary>
        /// <param name="sender">Entity sender of the event</param>
        /// <param name="e">Parameter containing additional information about the event</param>
        public void ItemAdded(object sender, ItemAddedEventArgs e) 
        {
            // The sender is ignored, and Index is not passed on. The collection is cast to IList
            // on each call, so a collection that is only IEnumerable throws InvalidCastException
            // before the first processor runs.
            foreach (IProcessor processor in processors)
                processor.ItemAdded((IList)e.Collection, e.Item);
        }

        /// <summary>
        /// Handles item adding events by sending through the list of processors
        /// </summary>
        /// <param name="sender">Entity sender of the event</param>
        /// <param name="e">Parameter containing additional information about the event</param>
        public void ItemAdding(object sender, ItemAddingEventArgs e) 
        {
            // Processors get only the collection and the item, never the event args, so none of
            // them can set Cancel.
            foreach (IProcessor processor in processors)
                processor.ItemAdding((IList)e.Collection, e.Item);
        }

        /// <summary>
        /// Handles item removed events by sending through the list of processors
        /// </summary>
        /// <param name="sender">Entity sender of the event</param>
        /// <param name="e">Parameter containing additional information about the event</param>
        public void ItemRemoved(object sender, ItemRemovedEventArgs e) 
        {
            foreach (IProcessor processor in processors)
                processor.ItemRemoved((IList)e.Collection, e.Item);
        }

        /// <summary>
        /// Handles item removing events by sending through the list of processors
        /// </summary>
        /// <param name="sender">Entity sender of the event</param>
        /// <param name="e">Parameter containing additional information about the event</param>
        public void ItemRemoving(object sender, ItemRemovingEventArgs e) 
        {
            // Index and Cancel are not passed on, so processors cannot stop the removal from here.
            foreach (IProcessor processor in processors)
                processor.ItemRemoving((IList)e.Collection, e.Item);
        }

        /// <summary>
        /// Handles items cleared events by sending through the list of processors
        /// </summary>
        /// <param name="sender">Entity sender of the event</param>
        /// <param name="e">Parameter containing additional information about the event</param>
        public void ItemsCleared(object sender, ItemsClearedEventArgs e) 
        {
            foreach (IProcessor processor in processors)
                processor.ItemsCleared((IList)e.Collection);
        }

        /// <summary>
        /// Handles items clearing events by sending through the list of processors
        /// </summary>
        /// <param name="sender">Entity sender of the event</param>
        /// <param name="e">Parameter containing additional information about the event</param>
        public void ItemsClearing(object sender, ItemsClearingEventArgs e) 
        {
            // The count to clear and Cancel are not passed on; processors see only the collection.
            foreach (IProcessor processor in processors)
                processor.ItemsClearing((IList)e.Collection);
        }

        /// <summary>
        /// Handles method called events by sending through the list of processors
        /// </summary>
        /// <param name="sender">Entity sender of the event</param>
        /// <param name="e">Parameter containing additional information about the event</param>
        public void MethodCalled(object sender, MethodCalledEventArgs e)
        {
            foreach (IProcessor processor in processors)
                processor.MethodCalled(e.Entity, e.MethodInfo, e.ReturnValue, e.MethodArguments);
        }

        /// <summary>
        /// Handles method calling events by sending through the list of processors
        /// </summary>
        /// <param name="sender">Entity sender of the event</param>
        /// <param name="e">Parameter containing additional information about the event</param>
        public void MethodCalling(object sender, MethodCallingEventArgs e)
        {
            object value;

            // The override value is passed along the chain. Each processor starts from the value
            // the previous one left, and the value after the last processor is what the
            // interceptor sees. For example, if the first sets 5 and the rest leave it,
            // OverrideValue ends as 5. The interceptor treats null as no override, so no processor
            // can force a null result.
            foreach (IProcessor processor in processors) 
            {
                value = e.OverrideValue;
                processor.MethodCalling(e.Entity, e.MethodInfo, ref value, e.MethodArguments);
                e.OverrideValue = value;
            }
        }

        /// <summary>
        /// Handles property read events by sending through the list of processors
        /// </summary>
        /// <param name="sender">Entity sender of the event</param>
        /// <param name="e">Parameter containing additional information about the event</param>
        public void PropertyRead(object sender, PropertyReadEventArgs e)
        {
            foreach (IProcessor processor in processors)
                processor.PropertyRead(e.Entity, e.PropertyInfo, e.ReturnValue, e.PropertyArguments);
        }

        /// <summary>
        /// Handles property reading events by sending through the list of processors
        /// </summary>
        /// <param name="sender">Entity sender of the event</param>
        /// <param name="e">Parameter containing additional information about the event</param>
        public void PropertyReading(object sender, PropertyReadingEventArgs e)
        {
            object value;

            // This chains the same way as MethodCalling. If the final value is not null, it
            // replaces the getter's result.
            foreach (IProcessor processor in processors)
            {
                value = e.OverrideValue;
                processor.PropertyReading(e.Entity, e.PropertyInfo, ref value, e.PropertyArguments);
                e.OverrideValue = value;
            }
        }

        /// <summary>
        /// Handles property set events by sending through the list of processors
        /// </summary>
        /// <param name="sender">Entity sender of the event</param>
        /// <param name="e">Parameter containing additional information about the event</param>
        public void PropertySet(object sender, PropertySetEventArgs e)
        {
            foreach (IProcessor processor in processors)
                processor.PropertySet(e.Entity, e.PropertyInfo, e.OldValue, e.NewValue, e.PropertyArguments);
        }

        /// <summary>
        /// Handles property setting events by sending through the list of processors
        /// </summary>
        /// <param name="sender">Entity sender of the event</param>
        /// <param name="e">Parameter containing additional information about the event</param>
        public void PropertySetting(object sender, PropertySettingEventArgs e)
        {
            object value;

            // This chains the same way as MethodCalling: each processor starts from the override
            // value the previous one left.
            foreach (IProcessor processor in processors)
            {
                value = e.OverrideValue;
                processor.PropertySetting(e.Entity, e.PropertyInfo, ref value, e.OldValue, e.NewValue, e.PropertyArguments);
                e.OverrideValue = value;
            }
        }

        /// <summary>
        /// Adds a <see cref="IProcessor" /> to the list of processors
        /// </summary>
        /// <param name="processor">Processor to add to list</param>
        public void AddProcessor(IProcessor processor) 
        {
            // Processors are appended after the three defaults. The same processor added twice is
            // called twice for each event. This class gives no way to remove one.
            processors.Add(processor);
        }
    }
}
