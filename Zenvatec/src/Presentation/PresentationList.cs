/*
 * Describes one related list that a presentation shows next to its entity: the type of its data
 * source, a name, an optional presentation for the list, and a function that derives the list's
 * data from a parent object. Each shorter constructor leaves the later parts null, and the longer
 * ones chain through the shorter so each assignment is written once.
 */
#region

using System;

#endregion

namespace Zenvatec.Presentation
{
    public class PresentationList
    {
        #region members

        #region Constructors

        /// <summary>
        /// The delegate receives the parent's data source object; Detail calls it with the parent's
        /// bound data to get the child list.
        /// </summary>
        public PresentationList(Type dataSourceType, string name, PresentationBase listPresentation,
            Func<object, object> getDataSource)
            : this(dataSourceType, name, listPresentation)
        {
            GetDataSource = getDataSource;
        }

        public PresentationList(Type dataSourceType, string name, PresentationBase listPresentation)
            : this(dataSourceType, name)
        {
            ListPresentation = listPresentation;
        }

        public PresentationList(Type dataSourceType, string name)
        {
            DataSourceType = dataSourceType;
            Name = name;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Set only by the constructor, as is Name.
        /// </summary>
        public Type DataSourceType { get; private set; }

        public Func<object, object> GetDataSource { get; set; }

        public PresentationBase ListPresentation { get; set; }

        public string Name { get; private set; }

        #endregion

        #endregion
    }
}
