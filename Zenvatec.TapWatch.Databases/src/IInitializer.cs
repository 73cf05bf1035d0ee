/*
 * Contract exposing a TapWatchDataContext, a flag saying whether initialization is needed, and two
 * Initialize overloads.
 */
using Zenvatec.TapWatch.Databases.DataEntities;

namespace Zenvatec.TapWatch.Databases {
    public interface IInitializer{
        TapWatchDataContext DataContext { get;}
        bool RequiresInitialization { get; }
        void Initialize();
        void Initialize(bool forceCheck);
    }
}
