namespace Zenvatec.LINQtoCSV
{
    /// <summary>
    /// The fields of one line of a CSV file.
    /// </summary>
    public interface IDataRow
    {
        int Count { get; }

        DataRowItem this[int index] { get; }
    }

    /// <summary>
    /// One field of a line: its text (null when empty) and the line it stands on.
    /// </summary>
    public class DataRowItem
    {
        public DataRowItem(string value, int lineNbr)
        {
            Value = value;
            LineNbr = lineNbr;
        }

        public int LineNbr { get; private set; }

        public string Value { get; private set; }
    }
}
