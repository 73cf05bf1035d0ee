namespace Zenvatec.Presentation
{
    /// <summary>
    /// Provides a means by which a presentation context can be configured.
    /// </summary>
    public abstract class PresentationSettingsBase
    {
        /// <summary>
        /// All permissions default to false here. PresentationBase switches all four on for its own
        /// grid and detail settings, so an instance created elsewhere starts with every operation
        /// denied.
        /// </summary>
        private bool _allowAddNew = false;
        private bool _allowClose = false;
        private bool _allowDelete = false;
        private bool _allowUpdate = false;

        /// <summary>
        /// Indicates whether add new operation is allowed.
        /// </summary>
        public bool AllowAddNew
        {
            get { return this._allowAddNew; }
            set { this._allowAddNew = value; }
        }

        /// <summary>
        /// Indicates whether close operation is allowed.
        /// </summary>
        public bool AllowClose
        {
            get { return this._allowClose; }
            set { this._allowClose = value; }
        }

        /// <summary>
        /// Indicates whether delete operation is allowed.
        /// </summary>
        public bool AllowDelete
        {
            get { return this._allowDelete; }
            set { this._allowDelete = value; }
        }

        /// <summary>
        /// Indicates whether update operation is allowed.
        /// </summary>
        public bool AllowUpdate
        {
            get { return this._allowUpdate; }
            set { this._allowUpdate = value; }
        }
    }
}
