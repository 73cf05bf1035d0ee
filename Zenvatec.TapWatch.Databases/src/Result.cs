/*
 * Two-valued int outcome code in which Success is zero and Failure is one.
 */
namespace Zenvatec.TapWatch.Databases {
    public enum Result : int {
        Success = 0x0000,
        Failure = 0x0001
    }
}
