namespace Zenvatec.TapWatch.Databases.RepeaterModelModules
{
    /// <summary>
    /// What a network model is, as NetworkModel.DeviceType stores it (the last column of
    /// Initializers/NetworkModelData.csv).
    /// </summary>
    public enum DeviceType
    {
        Gateway = 0,
        Repeater = 1
    }
}
