/// <summary>
/// How DownloadRangeQueue cuts files into ranges.
/// </summary>
public class DownloadSettings
{
    public long ChunkCount;
    public long MinChunkSize;
    public long MaxChunkSize;
}
