/*
 * Drives the regex object through the same ProgId a macro uses, then checks Test, Execute and
 * Replace, how the IgnoreCase and MultiLine switches act, and when a bad pattern fails.
 */
using System;
using Microsoft.VisualBasic;
using NetRE.NetRE;
using Xunit;

public class NetRETests
{
    // Created as Excel's macros do: Set re = CreateObject("NetRE")
    static InterfaceFunctions Create(string pattern)
    {
        var re = (InterfaceFunctions)Interaction.CreateObject("NetRE");
        re.Pattern = pattern;
        return re;
    }

    [Fact]
    public void Test_TellsWhetherThePatternMatches()
    {
        var re = Create("a+");
        Assert.True(re.Test("baa"));
        Assert.False(re.Test("bcd"));
    }

    [Fact]
    public void Execute_GivesOneRowPerMatchWithItsGroups()
    {
        // Each row holds the match, its start and its length, then a column reading 2 here, then
        // the two captures. "a1" starts at 0 and "B2" at 3; the lone "c" has no digit after it, so
        // it gives no row.
        var rows = Create(@"(\w)(\d)").Execute("a1 B2 c");
        Assert.Equal(new string[,] { { "a1", "0", "2", "2", "a", "1" }, { "B2", "3", "2", "2", "B", "2" } }, rows);
    }

    [Fact]
    public void Replace_ReplacesEveryMatchWithSubstitutions()
    {
        Assert.Equal("<a> <B> c", Create(@"(\w)(\d)").Replace("a1 B2 c", "<$1>"));
    }

    [Fact]
    public void Switches_ChangeResultsAndAreReadOnEveryCall()
    {
        var re = Create("^b");
        re.IgnoreCase = true;
        // With IgnoreCase alone, ^ anchors at the start of the text, where "a" stands. MultiLine
        // lets it match after the newline, and turning IgnoreCase off again stops "B" matching, so
        // Replace returns its input unchanged.
        Assert.False(re.Test("a\nB"));
        re.MultiLine = true;
        Assert.True(re.Test("a\nB"));
        Assert.Equal(1, re.Execute("a\nB").GetLength(0));
        Assert.Equal("a\nx", re.Replace("a\nB", "x"));
        re.IgnoreCase = false;
        Assert.False(re.Test("a\nB"));
        Assert.Equal(0, re.Execute("a\nB").GetLength(0));
        Assert.Equal("a\nB", re.Replace("a\nB", "x"));
    }

    [Fact]
    public void Execute_WithNoMatchGivesZeroRowsByThreeColumns()
    {
        var rows = Create(@"(\w)(\d)").Execute("abc");
        Assert.Equal(0, rows.GetLength(0));
        // An empty result keeps three columns, not the six that a match of this pattern gives.
        Assert.Equal(3, rows.GetLength(1));
    }

    [Fact]
    public void InvalidPattern_ThrowsOnTheCallNotOnAssignment()
    {
        var re = Create("(");
        // The setter accepted "(" without complaint, and each call fails on its own, so the
        // pattern is parsed only when it is used.
        Assert.Throws<ArgumentException>(() => re.Test("a"));
        Assert.Throws<ArgumentException>(() => re.Execute("a"));
        Assert.Throws<ArgumentException>(() => re.Replace("a", "b"));
    }
}
