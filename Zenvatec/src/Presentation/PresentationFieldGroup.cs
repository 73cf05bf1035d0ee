/*
 * Named group with a fixed integer order, with four predefined groups exposed as static
 * properties.
 */
namespace Zenvatec.Presentation
{
    public class PresentationFieldGroup
    {
        public PresentationFieldGroup(string name, int order)
        {
            Name = name;
            Order = order;
        }

        /// <summary>
        /// Each read builds a new instance, so two reads are not reference-equal. Orders are System
        /// 100, Main 200, Audit 300 and Summary 10000.
        /// </summary>
        public static PresentationFieldGroup Audit { get { return new PresentationFieldGroup("Audit", 300); } }

        public static PresentationFieldGroup Main { get { return new PresentationFieldGroup("Main", 200); } }

        public string Name { get; private set; }

        public int Order { get; private set; }

        public static PresentationFieldGroup Summary { get { return new PresentationFieldGroup("Summary", 10000); } }

        public static PresentationFieldGroup System { get { return new PresentationFieldGroup("System", 100); } }
    }
}
