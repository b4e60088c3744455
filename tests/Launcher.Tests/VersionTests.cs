/*
 * Checks the Version type on its own: parsing and formatting, copying through a spec, bumping each
 * component, rejecting bad text, and ordering by numeric value with null below every version.
 */
using System;
using System.Collections.Generic;
using Launcher.Core;
using Xunit;
using Version = Launcher.Core.Versioning.Version;

public class VersionTests
{
    [Fact]
    public void ParsesFormatsAndBumps()
    {
        Version version = new Version("1.2.3");
        Assert.Equal("1.2.3", version.ToString());
        Assert.Equal("\"1.2.3\"", version.ToServerName());
        Assert.Equal("\"1.2.3\"", version.ToDisplayName());

        Version copy = Version.Parse("0.0.1");
        // ApplySpec copies all three numbers, leaving the copy equal to the source.
        copy.ApplySpec(version.GetSpec());
        Assert.Equal(version, copy);

        version.IncrementPatch();
        Assert.Equal("1.2.4", version.ToString());
        // From 1.2.4 this gives 1.3.1; IncrementMinor then resets the patch to give 1.4.0, and
        // IncrementMajor resets both to give 2.0.0.
        version.NextMinorFirstPatch();
        Assert.Equal("1.3.1", version.ToString());
        version.IncrementMinor();
        Assert.Equal("1.4.0", version.ToString());
        version.IncrementMajor();
        Assert.Equal("2.0.0", version.ToString());
        // A negative component is out of range.
        Assert.Throws<ArgumentOutOfRangeException>(() => new Version(1, -1, 0));
        Assert.Equal("1.2.3", Version.FromDownloadName("1-2-0-0-3").ToString());
    }

    [Theory]
    [InlineData("")]
    [InlineData("1.x.3")]
    [InlineData("1.2")]
    public void RejectsTextThatIsNoVersion(string text)
    {
        // Empty text, a non-number and two components all throw.
        Assert.ThrowsAny<Exception>(() => new Version(text));
    }

    [Fact]
    public void ComparesByNumberNotByText()
    {
        // As text 1.9.5 sorts after 1.10.0; by number it is lower, and every operator below must
        // agree.
        Version low = new Version(1, 9, 5);
        Version high = new Version(1, 10, 0);

        Assert.True(low < high && high > low && low <= high && high >= low && low != high);
        Assert.True(low.IsLowerThan(high) && high.IsHigherThan(low));
        Assert.Equal(-1, low.CompareTo(high));
        // Null counts as below any version.
        Assert.Equal(1, low.CompareTo(null));
        Assert.True(new Version("1.10.0") == high);
        Assert.True(high.Equals((object)new Version(1, 10, 0)));
        Assert.False(high.Equals((IVersion)null));
        Assert.True(null < low && !(low < null));
        Assert.True(Version.IsStrictlyAbove(high, low) && Version.IsStrictlyBelow(low, high) && !Version.IsStrictlyAbove(high, new Version(1, 10, 0)));
        // The three mismatch methods agree: equal numbers don't mismatch, a different patch does.
        foreach (Func<IVersion, bool> mismatch in new Func<IVersion, bool>[] { high.Mismatches, high.DiffersFrom, high.IsMismatch })
            Assert.True(!mismatch(high) && !mismatch(new Version(1, 10, 0)) && mismatch(new Version(1, 10, 1)));

        List<Version> versions = new List<Version> { high, new Version(0, 1, 0), low };
        // Sorting with CompareTo gives numeric order.
        versions.Sort((a, b) => a.CompareTo(b));
        Assert.Equal(new[] { "0.1.0", "1.9.5", "1.10.0" }, versions.ConvertAll(v => v.ToString()));
    }
}
