/// <summary>
/// The inclusive byte range Start..End of one file's download.
/// </summary>
public class ByteRange
{
    public readonly long Start;
    public readonly long End;
    public readonly DownloadFile File;

    public ByteRange(long start, long end, DownloadFile file)
    {
        Start = start;
        End = end;
        File = file;
    }
}
