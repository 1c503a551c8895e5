// Does the part of Excel's macro host, which is not rebuilt: like a macro, it creates the NetRE
// object by its ProgId, sets its switches and calls Test, Execute and Replace late-bound.
// Usage: Example.exe [-i] [-m] PATTERN TEXT [REPLACEMENT]
using System;
using System.Collections.Generic;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

static class Program
{
    static int Main(string[] args)
    {
        bool ignoreCase = false, multiLine = false;
        List<string> rest = new List<string>();
        foreach (string arg in args)
        {
            if (arg == "-i") ignoreCase = true;
            else if (arg == "-m") multiLine = true;
            else rest.Add(arg);
        }
        if (rest.Count < 2)
        {
            Console.Error.WriteLine("usage: Example.exe [-i] [-m] PATTERN TEXT [REPLACEMENT]");
            return 2;
        }

        // Set re = CreateObject("NetRE")
        object re = Interaction.CreateObject("NetRE");
        NewLateBinding.LateSet(re, null, "Pattern", new object[] { rest[0] }, null, null);
        NewLateBinding.LateSet(re, null, "IgnoreCase", new object[] { ignoreCase }, null, null);
        NewLateBinding.LateSet(re, null, "MultiLine", new object[] { multiLine }, null, null);

        Console.WriteLine("Test: " + NewLateBinding.LateGet(re, null, "Test", new object[] { rest[1] }, null, null, null));
        string[,] rows = (string[,])NewLateBinding.LateGet(re, null, "Execute", new object[] { rest[1] }, null, null, null);
        Console.WriteLine("Execute: " + rows.GetLength(0) + " row(s)");
        for (int i = 0; i < rows.GetLength(0); i++)
        {
            string[] cells = new string[rows.GetLength(1)];
            for (int j = 0; j < cells.Length; j++) cells[j] = rows[i, j];
            Console.WriteLine(string.Join("\t", cells));
        }
        if (rest.Count > 2)
        {
            Console.WriteLine("Replace: " + NewLateBinding.LateGet(re, null, "Replace", new object[] { rest[1], rest[2] }, null, null, null));
        }
        return 0;
    }
}
