using System;
using System.Globalization;

/// <summary>
/// Formats a byte count with the largest binary unit that keeps it at or above one, e.g. 1536
/// with two decimals gives "1.5KB" and 0 gives "0B".
/// </summary>
public static class ByteFormatter
{
    private static readonly string[] Units = { "B", "KB", "MB", "GB", "TB", "PB", "EB" };

    public static string Format(long bytes, int decimals)
    {
        double value = bytes;
        int unit = 0;
        while (Math.Abs(value) >= 1024d && unit < Units.Length - 1)
        {
            value /= 1024d;
            unit++;
        }
        return Math.Round(value, decimals).ToString(CultureInfo.InvariantCulture) + Units[unit];
    }

    public static string HumanReadableSize(this long bytes, int decimals)
    {
        return Format(bytes, decimals);
    }
}
