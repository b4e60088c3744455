/// <summary>
/// Pairs a FixedDataSet with a DynamicDataSet and exposes both through read-write properties that
/// simply get and set the backing fields.
/// </summary>
public class FixedToDynamicConverter
{
    private FixedDataSet fixedData;
    private DynamicDataSet dynamicData;
    public FixedDataSet FixedData { get => fixedData; set => fixedData = value; }
    public DynamicDataSet DynamicData { get => dynamicData; set => dynamicData = value; }
}
