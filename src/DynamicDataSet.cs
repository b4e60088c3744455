/// <summary>
/// Declares a public class with no members, so it holds no state.
/// </summary>
public class DynamicDataSet
{
}
