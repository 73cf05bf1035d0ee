/*
 * Names the kinds of table action, among them adding, updating and several kinds of deletion.
 */
namespace Zenvatec.TapWatch.LoggerWare.PgDatabase {
    public enum PgTableActions {
        Add,
        Update,
        UpdateModifiedById,
        Delete,
        DeleteByForeignId,
        DeleteAll,
        DeleteOlder,
        CleanUpCheckInStates
    }
}
