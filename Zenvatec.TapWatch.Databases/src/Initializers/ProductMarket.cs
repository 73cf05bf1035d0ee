/*
 * Int-backed codes whose values are not sequential, so casting arbitrary integers can produce
 * unnamed values.
 */
namespace Zenvatec.TapWatch.Databases.Initializers {
    public enum ProductMarket : int {
        Gateway = 0,
        Network = 1,
        Security = 0xb2,
        Submetering = 0xa0,
        Environmental = 0xc0,
        All = 0xfd,
        None = 0xff,
        FA = 0xBB
    }
}
