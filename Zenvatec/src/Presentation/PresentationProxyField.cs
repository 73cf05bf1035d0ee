/*
 * Exposes one field of the entity held by a PresentationProxy as a caption, group and value, so a
 * bound view can read and write it and show validation errors through IDataErrorInfo. Value goes
 * through the field's getter and setter against proxy.Entity on every access, so it follows
 * whichever entity the proxy holds at that moment. Caption and Group are copied once at
 * construction. Errors come from the entity's rule object, when it has one.
 */
#region

using System.ComponentModel;

#endregion

namespace Zenvatec.Presentation
{
    public class PresentationProxyField : IDataErrorInfo
    {
        private readonly PresentationField presentationField;
        private readonly PresentationProxy proxy;
        #region members

        #region Public Methods

        public PresentationProxyField(PresentationProxy proxy, object parentEntity, PresentationField presentationField)
        {
            this.proxy = proxy;

            this.presentationField = presentationField;

            // Requires presentationField and its Group to be non-null, or construction throws.
            Group = presentationField.Group.Name;
            Caption = presentationField.DisplayName;
        }

        public PresentationField GetPresentationField()
        {
            return presentationField;
        }

        #endregion

        #region Public Properties

        public string Caption { get; private set; }

        public string Group { get; private set; }

        public object Value
        {
            // Nothing is cached: each read calls the field's getter again.
            get { return presentationField.Getter(proxy.Entity); }
            set { presentationField.Setter(proxy.Entity, value); }
        }

        #endregion

        #endregion

        #region IDataErrorInfo Members

        string IDataErrorInfo.Error
        {
            get
            {
                // Without a rule object the entity reports an empty string, which IDataErrorInfo
                // consumers read as no error.
                if (proxy.Entity.ToRuleable().Rule != null)
                {
                    return proxy.Entity.ToRuleable().Rule.EntityError;
                }
                return string.Empty;
            }
        }

        string IDataErrorInfo.this[string columnName]
        {
            get
            {
                // The lookup uses this field's own Name whatever columnName is passed, and falls
                // back to an empty string when the rule has no entry for it.
                if (proxy.Entity.ToRuleable().Rule != null
                    && proxy.Entity.ToRuleable().Rule.PropertyErrors.ContainsKey(presentationField.Name))
                {
                    return proxy.Entity.ToRuleable().Rule.PropertyErrors[presentationField.Name];
                }
                return string.Empty;
            }
        }

        #endregion
    }
}
