using Zenvatec;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Zenvatec.Presentation
{
    /// <summary>
    /// Represents a presentation of a layout to a user.
    /// </summary>
    public abstract class PresentationBase
    {
        #region Fields

        private EntityReadOnlyList<PresentationAction> actions;
        private EntityReadOnlyList<PresentationField> fields;
        private EntityReadOnlyList<PresentationList> lists;
        private EventHandler<InputRequestedEventArgs> _inputRequested;

        private bool _allowExcelExport;
        private bool _allowFilter;
        private bool _allowGridColumnChooser;
        private bool _allowTemplateRowAdd;
        /// <summary>
        /// This flag is not set in the constructor, so it starts false even though both settings
        /// objects allow close.
        /// </summary>
        private bool _allowClose;

        private string _caption = null;

        private DetailPresentationStettings _detailSettings;
        private GridPresentationSettings _gridSettings;

        #endregion
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the PresentationBase class.
        /// </summary>
        protected PresentationBase()
        {
            // Template row adding is the only one of these flags that starts disabled.
            this.AllowExcelExport = true;
            this.AllowFilter = true;
            this.AllowGridColumnChooser = true;
            this.AllowTemplateRowAdd = false;

            // Grid and detail settings start with every operation allowed. Their setters are
            // public, so callers can replace either object.
            this.GridSettings = new GridPresentationSettings();
            this.GridSettings.AllowAddNew = true;
            this.GridSettings.AllowUpdate = true;
            this.GridSettings.AllowDelete = true;
            this.GridSettings.AllowClose = true;

            this.DetailSettings = new DetailPresentationStettings();
            this.DetailSettings.AllowAddNew = true;
            this.DetailSettings.AllowUpdate = true;
            this.DetailSettings.AllowDelete = true;
            this.DetailSettings.AllowClose = true;
        }

        #endregion
        #region Properties

        /// <summary>
        /// Gets a read-only list of actions that define a set of operational behavior for 
        /// the the time while the user is interacting with the presentation.
        /// </summary>
        public EntityReadOnlyList<PresentationAction> Actions
        {
            get
            {
                // The list is built by reflection on first access and then cached. Later changes
                // to what a property returns are not reflected in the list.
                if (this.actions == null)
                {
                    this.actions = this.GetProperties<PresentationAction, PresentationActionAttribute>();
                }
                return this.actions;
            }
        }

        /// <summary>
        /// Gets or sets a value that indicates whether the presentation will allow the data to be 
        /// exported to a Microsoft Excel workbook.
        /// </summary>
        public bool AllowExcelExport
        {
            get { return _allowExcelExport; }
            set { _allowExcelExport = value; }
        }

        /// <summary>
        /// Gets or sets a value that indicates whether the presentation will allow filtering.
        /// </summary>
        public bool AllowFilter
        {
            get { return _allowFilter; }
            set { _allowFilter = value; }
        }

        /// <summary>
        /// Gets or sets a value that indicates whether the presentation will allow the user to 
        /// interact with the column chooser facility.
        /// </summary>
        public bool AllowGridColumnChooser
        {
            get { return _allowGridColumnChooser; }
            set { _allowGridColumnChooser = value; }
        }

        /// <summary>
        /// Gets or sets a value that indicates whether the presentation will include the template
        /// row.
        /// </summary>
        public bool AllowTemplateRowAdd
        {
            get { return _allowTemplateRowAdd; }
            set { _allowTemplateRowAdd = value; }
        }

        /// <summary>
        /// Gets or sets a value that indicates whether the presentation will allow the close 
        /// operation.
        /// </summary>
        public bool AllowClose
        {
            get { return _allowClose; }
            set { _allowClose = value; }
        }

        /// <summary>
        /// Gets or sets the caption of the presentation.
        /// </summary>
        public string Caption
        {
            get { return this._caption; }
            set { this._caption = value; }
        }

        /// <summary>
        /// Gets or sets the detail settings.
        /// </summary>
        public DetailPresentationStettings DetailSettings
        {
            get { return _detailSettings; }
            set { _detailSettings = value; }
        }

        /// <summary>
        /// Gets a read-only list of fields bound to the entity instance and metadata.
        /// </summary>
        public EntityReadOnlyList<PresentationField> Fields
        {
            get
            {
                    if (this.fields == null)
                    {
                        this.fields = this.GetProperties<PresentationField, PresentationFieldAttribute>();
                    }
                    return this.fields;
            }
         }

        /// <summary>
        /// Gets or sets the grid settings.
        /// </summary>
        public GridPresentationSettings GridSettings
        {
            get { return _gridSettings; }
            set { _gridSettings = value; }
        }

        /// <summary>
        /// Gets a read-only list of lists, i.e. keys, that specify the collection behavior for
        /// the time while the user is interacting with the presentation.
        /// </summary>
        public EntityReadOnlyList<PresentationList> Lists
        {
            get
            {
                if (this.lists == null)
                {
                    this.lists = this.GetProperties<PresentationList, PresentationListAttribute>();
                }
                return this.lists;
            }
        }

        /// <summary>
        /// Gets a collection of PropertyDescriptors that allow data binding to the object.
        /// </summary>
        public PropertyDescriptorCollection PropertyDescriptors
        {
            get
            {
                // A new descriptor collection is built on every access, but always from the cached
                // Fields and in their order.
                EntityCollection<PropertyDescriptor> propertyDescriptors = new EntityCollection<PropertyDescriptor>();
                foreach (PresentationField presentationField in this.Fields)
                {
                    propertyDescriptors.Add(presentationField.ToPropertyDescriptor());
                }
                return new PropertyDescriptorCollection(propertyDescriptors.ToArray());
            }
        }

        #endregion
        #region Event Handlers

        /// <summary>
        /// Occurs when data is being requested by the user.
        /// </summary>
        public event EventHandler<InputRequestedEventArgs> InputRequested
        {
            // Synchronized instance accessors lock on this object while adding or removing
            // handlers.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { _inputRequested += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { _inputRequested -= value; }
        }

        #endregion
        #region Methods

        /// <summary>
        /// Raises the InputRequested event.
        /// </summary>
        /// <param name="e">A InputRequestedEventArgs that contains the event data.</param>
        public void OnInputRequested(InputRequestedEventArgs e)
        {
            // With no subscribers nothing is called and e keeps its initial value.
            if (_inputRequested != null)
                _inputRequested(this, e);
        }

        /// <summary>
        /// Reads the public properties of the concrete type. Attributed properties come first,
        /// ordered by Order. Unattributed properties of exactly type T follow in reflection order.
        /// Example: attributes with Order 2 and Order 1 plus one unattributed field give [Order 1,
        /// Order 2, unattributed].
        /// </summary>
        private EntityReadOnlyList<T> GetProperties<T, TAttribute>()
        {
            Collection<T> allProperties = new Collection<T>();
            PropertyInfo[] getProperties = this.GetType().GetProperties();
            SortedList<int, PropertyInfo> sorted = new SortedList<int, PropertyInfo>();

            foreach (PropertyInfo propertyInfo in getProperties)
            {
                object[] attributes = propertyInfo.GetCustomAttributes(typeof(TAttribute), true);
                // The current property is not a presentation element so skip it unless it is
                // of the type specified by T.
                if (attributes.Length == 0 && propertyInfo.PropertyType == typeof(T))
                {
                    allProperties.Add((T)propertyInfo.GetValue(this, null));
                }
                // One attribute means the current property is a presentation element that can by sorted.
                // There can't be more than attribute because the base attribute class is not 
                // decorated with AllowMultiple = true;
                if (attributes.Length == 1)
                {
                    TAttribute attribute = (TAttribute)attributes[0];
                    // Order is read by reflection, so TAttribute must expose a public int property
                    // named Order.
                    int order = (int)typeof(TAttribute).GetProperty("Order").GetValue(attribute, null);
                    // Two members with the same Order make SortedList.Add throw. An attributed
                    // property whose type is not T is sorted here but dropped below.
                    sorted.Add(order, propertyInfo);
                }
            }

            Collection<T> sortedProperties = new Collection<T>();

            foreach (KeyValuePair<int, PropertyInfo> item in sorted)
            {
                if (item.Value.PropertyType == typeof(T))
                {
                    sortedProperties.Add((T)item.Value.GetValue(this, null));
                }
            }
            // The allProperties sequence will contain values unless the assumption above, 
            // about the type of T, was wrong.
            // The sortedProperties sequence will contain values unless the developer failed to 
            // decorate presentation element members with the proper attribute.
            foreach (T t in allProperties)
            {
                sortedProperties.Add(t);
            }
            
            return new EntityReadOnlyList<T>(sortedProperties);
        }

        #endregion
    }
}
