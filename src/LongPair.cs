/// <summary>
/// Holds two long values, First and Second, both set by the constructor.
/// </summary>
internal struct LongPair
{
	public long First;
	public long Second;

	public LongPair(long first, long second)
	{
		First = first; 
		Second = second; 
	}
}
