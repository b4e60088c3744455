/// <summary>
/// One file of a chunked download: Name is where it is written, Info gives its size.
/// </summary>
public class DownloadFile
{
    public string Name;
    public LocalFileInfo Info;
}
