using System.Collections.Generic;

namespace Zenvatec.Presentation
{
    /// <summary>
    /// Orders proxy fields by the order of their field's group (System, Main, Audit, Summary).
    /// </summary>
    public class PresentationProxyFieldGroupComparer : IComparer<PresentationProxyField>
    {
        public int Compare(PresentationProxyField x, PresentationProxyField y)
        {
            return x.GetPresentationField().Group.Order.CompareTo(y.GetPresentationField().Group.Order);
        }
    }
}
