/*
 * Declares two enums: a continue-or-stop code and a three-way existence result.
 */
namespace Zenvatec
{
    public enum DatabaseCode { Continue, StopAction, }

    public enum DatabaseResult { Exists, NotExist, Error, }
}
