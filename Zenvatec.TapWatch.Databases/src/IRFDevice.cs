/*
 * Read-only contract exposing a Guid ID and a serial number string.
 */
using System;
using Zenvatec.TapWatch.Databases.DataEntities;

namespace Zenvatec.TapWatch.Databases {
    public interface IRFDevice{
        Guid ID { get; }
        string SerialNumber { get; }
    }

}
