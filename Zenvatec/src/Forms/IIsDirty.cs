/*
 * Declares a contract exposing one readable and writable Boolean dirty flag.
 */
namespace Zenvatec.Forms
{
    public interface IIsDirty
    {
        bool IsDirty { get; set; }
    }
}
