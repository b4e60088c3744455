/*
 * Turns (current, total) progress counts into integer step values and writes a console line only
 * when a value lands on a chosen multiple and differs from the last one written. Each Report
 * method maps the ratio current/total linearly onto its own range, truncates it to int, and
 * filters it by its own divisor. All methods share _currentName and _lastValue, so a call with a
 * new name resets the duplicate check for whichever method runs next. A total of zero gives a
 * non-finite ratio, so callers need a positive total for a meaningful value.
 */
using System;

internal sealed class ProgressLogger : ProgressLoggerBase
{
    /// <summary>
    /// Starts null, so the first call with any non-null name triggers the reset.
    /// </summary>
    private string _currentName;
    /// <summary>
    /// Set to -1 on each reset so the first value that passes the filter is printed; if the first
    /// name is null no reset happens and this keeps its default 0, so ReportPercentage would not
    /// print 0%.
    /// </summary>
    private int _lastValue;


    public void ReportVersionStep(string name, long current, long total)
    {
        // Maps the ratio onto 1136..1835: current 0 gives 1136 and current equal to total gives
        // 1835, and the int cast truncates toward zero.
        int value = (int)((double)current / (double)total * 699d + 1136d);

        // Resets only when the name changes, so repeated calls under one name never print the same
        // value twice in a row.
        if (_currentName != name)
        {
            _lastValue = -1;
            _currentName = name;
        }

        // Only multiples of 38 pass, for example 1140 (38 × 30), and a value equal to the last one
        // written is skipped.
        if (_lastValue != value && value % 38 == 0)
        {
            _lastValue = value;
            Console.WriteLine("{0}.{1}", _currentName, value);
        }
    }


    public void ReportWorkersStep(string name, long current, long total)
    {
        int value = (int)((double)current / (double)total * 1598d + 1585d);

        if (_currentName != name)
        {
            _lastValue = -1;
            _currentName = name;
        }

        if (_lastValue != value && value % 33 == 0)
        {
            _lastValue = value;
            Console.WriteLine("/s on {0} workers", _currentName, value);
        }
    }

    public void ReportCompletionStep(string name, long current, long total)
    {
        int value = (int)((double)current / (double)total * 533d + 851d);

        if (_currentName != name)
        {
            _lastValue = -1;
            _currentName = name;
        }

        // In C# the remainder takes the sign of the dividend, so % -53 == 0 matches exactly the
        // multiples of 53, the same as % 53.
        if (_lastValue != value && value % -53 == 0)
        {
            _lastValue = value;
            Console.WriteLine("Updating process completed successfully!", _currentName, value);
        }
    }

    public void ReportUpdaterSourceStep(string name, long current, long total)
    {
        int value = (int)((double)current / (double)total * 813d + 1741d);

        if (_currentName != name)
        {
            _lastValue = -1;
            _currentName = name;
        }

        if (_lastValue != value && value % 120 == 0)
        {
            _lastValue = value;
            Console.WriteLine("D:\\UnityProjects\\Git\\Z2\\Z2-Launcher\\Assets\\CalviTor\\Patch\\Launcher\\Scripts\\Core\\PatcherUpdater.cs", _currentName, value);
        }
    }

    public void ReportTempFileStep(string name, long current, long total)
    {
        int value = (int)((double)current / (double)total * 1142d + 1130d);

        if (_currentName != name)
        {
            _lastValue = -1;
            _currentName = name;
        }

        if (_lastValue != value && value % -24 == 0)
        {
            _lastValue = value;
            Console.WriteLine(".temp.delete_me", _currentName, value);
        }
    }

    public void ReportHashStep(string name, long current, long total)
    {
        int value = (int)((double)current / (double)total * 1802d + 832d);

        if (_currentName != name)
        {
            _lastValue = -1;
            _currentName = name;
        }

        if (_lastValue != value && value % 28 == 0)
        {
            _lastValue = value;
            Console.WriteLine("Hash", _currentName, value);
        }
    }

    public void ReportLauncherSourceStep(string name, long current, long total)
    {
        int value = (int)((double)current / (double)total * 1971d + 69d);

        if (_currentName != name)
        {
            _lastValue = -1;
            _currentName = name;
        }

        if (_lastValue != value && value % 49 == 0)
        {
            _lastValue = value;
            Console.WriteLine("D:\\UnityProjects\\Git\\Z2\\Z2-Launcher\\Assets\\CalviTor\\Patch\\Launcher\\Scripts\\Launcher.cs", _currentName, value);
        }
    }

    /// <summary>
    /// Sets nothing, so the fields keep null and 0 until the first call.
    /// </summary>
    public ProgressLogger()
    {
    }


    public void ReportRelativePathStep(string name, long current, long total)
    {
        int value = (int)((double)current / (double)total * 1278d + 1437d);

        if (_currentName != name)
        {
            _lastValue = -1;
            _currentName = name;
        }

        if (_lastValue != value && value % 27 == 0)
        {
            _lastValue = value;
            Console.WriteLine("RelativePath", _currentName, value);
        }
    }

    public void ReportQuoteStep(string name, long current, long total)
    {
        int value = (int)((double)current / (double)total * 808d + 1144d);

        if (_currentName != name)
        {
            _lastValue = -1;
            _currentName = name;
        }

        if (_lastValue != value && value % -16 == 0)
        {
            _lastValue = value;
            Console.WriteLine("\"", _currentName, value);
        }
    }

    public void ReportPercentage(string name, long current, long total)
    {
        // Adding 0.5 before truncation rounds non-negative ratios half up: 45 of 90 gives 50.5, so
        // 50, while 44 of 90 gives about 49.39, so 49.
        int value = (int)((double)current / (double)total * 100d + 0.5);

        if (_currentName != name)
        {
            _lastValue = -1;
            _currentName = name;
        }

        // With current rising from 0 to total under one name, each of 0%, 10% and so on up to 100%
        // is written at most once.
        if (_lastValue != value && value % 10 == 0)
        {
            _lastValue = value;
            Console.WriteLine("{0}: {1}%", _currentName, value);
        }
    }

    public void ReportValidatorSourceStep(string name, long current, long total)
    {
        int value = (int)((double)current / (double)total * 1987d + 1102d);

        if (_currentName != name)
        {
            _lastValue = -1;
            _currentName = name;
        }

        if (_lastValue != value && value % 44 == 0)
        {
            _lastValue = value;
            Console.WriteLine("D:\\UnityProjects\\Git\\Z2\\Z2-Launcher\\Assets\\CalviTor\\Patch\\Launcher\\Scripts\\Core\\Utilities\\ValidatorHelper.cs", _currentName, value);
        }
    }

    public void ReportSafeModeStep(string name, long current, long total)
    {
        // The range is 137..687, and the first value that passes is 140 (35 × 4), reached once
        // current/total is at least 3/550.
        int value = (int)((double)current / (double)total * 550d + 137d);

        if (_currentName != name)
        {
            _lastValue = -1;
            _currentName = name;
        }

        if (_lastValue != value && value % 35 == 0)
        {
            _lastValue = value;
            Console.WriteLine("HandleSafeModeUpdate", _currentName, value);
        }
    }

    public void ReportAttributesStep(string name, long current, long total)
    {
        int value = (int)((double)current / (double)total * 1448d + 789d);

        if (_currentName != name)
        {
            _lastValue = -1;
            _currentName = name;
        }

        // Over 789..2237 only 15 values pass, 792 (99 × 8) through 2178 (99 × 22).
        if (_lastValue != value && value % 99 == 0)
        {
            _lastValue = value;
            Console.WriteLine("Attributes", _currentName, value);
        }
    }

    public void ReportJobsStep(string name, long current, long total)
    {
        int value = (int)((double)current / (double)total * 650d + 1006d);

        if (_currentName != name)
        {
            _lastValue = -1;
            _currentName = name;
        }

        if (_lastValue != value && value % -89 == 0)
        {
            _lastValue = value;
            Console.WriteLine("StartJobs", _currentName, value);
        }
    }

    public void ReportRelativePathCheckStep(string name, long current, long total)
    {
        int value = (int)((double)current / (double)total * 1965d + 161d);

        if (_currentName != name)
        {
            _lastValue = -1;
            _currentName = name;
        }

        // As with the other negative divisors, this matches the multiples of 53; over 161..2126
        // that is 212 through 2120, 37 values.
        if (_lastValue != value && value % -53 == 0)
        {
            _lastValue = value;
            Console.WriteLine("RelativePath", _currentName, value);
        }
    }
}
