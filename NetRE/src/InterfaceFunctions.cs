/*
 * Wraps .NET regular expressions in a COM-visible object that holds a pattern and two option
 * flags, with Test, Execute and Replace methods to call against a target string. Each method reads
 * the current Pattern, IgnoreCase and MultiLine values and builds a new Regex on every call. It
 * invokes the Regex member by name through Visual Basic late binding and converts the boxed result
 * for the caller. Pattern and flags should be set before calling any method.
 */
using System;
using System.Runtime.CompilerServices;
using ExcelDna.Integration;
using Microsoft.VisualBasic.CompilerServices;

	namespace NetRE
{
	namespace NetRE
	{
		/// <summary>
		/// AutoDispatch exposes the public members through IDispatch, so late-bound COM clients can
		/// create the object by the ProgId "NetRE".
		/// </summary>
		[System.Runtime.InteropServices.ComVisible(true)]
		[System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDispatch)]
		[System.Runtime.InteropServices.ProgId("NetRE")]
        public class InterfaceFunctions
        {
            /// <summary>
            /// Backing fields for the properties; every method call reads them as the object's only
            /// shared state.
            /// </summary>
            private string _Pattern;
            private bool _IgnoreCase;
            private bool _MultiLine;

            /// <summary>
            /// Starts with no regex options set; callers assign their own Pattern.
            /// </summary>
            public InterfaceFunctions()
            {
                this.Pattern = "";
                this.IgnoreCase = false;
                this.MultiLine = false;
            }

            public string Pattern
            {
                get { return this._Pattern; }
                set { this._Pattern = value; }
            }

            public bool IgnoreCase
            {
                get { return this._IgnoreCase; }
                set { this._IgnoreCase = value; }
            }

            public bool MultiLine
            {
                get { return this._MultiLine; }
                set { this._MultiLine = value; }
            }

            public bool Test(string strTarget)
            {
                // The options start as None and each enabled flag is OR'd in; Multiline makes ^
                // and $ match at line breaks as well as at the string ends.
                System.Text.RegularExpressions.RegexOptions Options = default(System.Text.RegularExpressions.RegexOptions);
                if (this.IgnoreCase)
                {
                    Options |= System.Text.RegularExpressions.RegexOptions.IgnoreCase;
                }

                if (this.MultiLine)
                {
                    Options |= System.Text.RegularExpressions.RegexOptions.Multiline;
                }

                // A null Pattern throws ArgumentNullException and an invalid one throws
                // ArgumentException here, before any matching.
                object regex = new System.Text.RegularExpressions.Regex(this.Pattern, Options);
                object[] matchArguments = new object[] { strTarget };
                bool[] copyBack = new bool[] { true };
                // LateGet finds IsMatch by name at run time with the one-element argument array;
                // copyBack asks the binder to write ByRef arguments back into matchArguments.
                object result = Microsoft.VisualBasic.CompilerServices.NewLateBinding.LateGet(regex, null, "IsMatch", matchArguments, null, null, copyBack);
                if (copyBack[0])
                {
                    strTarget = (string)Microsoft.VisualBasic.CompilerServices.Conversions.ChangeType(RuntimeHelpers.GetObjectValue(matchArguments[0]), typeof(string));
                }
                // The boxed IsMatch result is unboxed to a Boolean for the caller.
                return Conversions.ToBoolean(result);

            }

            public string[,] Execute(string strTarget)
            {
                System.Text.RegularExpressions.RegexOptions Options = default(System.Text.RegularExpressions.RegexOptions);
                if (this.IgnoreCase)
                {
                    Options |= System.Text.RegularExpressions.RegexOptions.IgnoreCase;
                }

                if (this.MultiLine)
                {
                    Options |= System.Text.RegularExpressions.RegexOptions.Multiline;
                }

                object regex = new System.Text.RegularExpressions.Regex(this.Pattern, Options);
                object[] matchArguments = new object[] { strTarget };
                bool[] copyBack = new bool[] { true };
                object result = Microsoft.VisualBasic.CompilerServices.NewLateBinding.LateGet(regex, null, "Matches", matchArguments, null, null, copyBack);
                if (copyBack[0])
                {
                    strTarget = (string)Microsoft.VisualBasic.CompilerServices.Conversions.ChangeType(RuntimeHelpers.GetObjectValue(matchArguments[0]), typeof(string));
                }

                var matches = (System.Text.RegularExpressions.MatchCollection)result;
                // Starting at -1 means no matches gives 4 + -1 = 3 columns, so the result is an
                // empty 0-by-3 array.
                int MaxNumberOfSubgroup = -1;
                // Any arithmetic overflow inside this block throws instead of wrapping.
                checked
                {
                    for (int i = 0; i < matches.Count; i++)
                    {
                        if (MaxNumberOfSubgroup < matches[i].Groups.Count - 1)
                        {
                            MaxNumberOfSubgroup = matches[i].Groups.Count - 1;
                        }
                    }

                    // One row per match; with two capture groups, Groups.Count is 3, the maximum
                    // is 2 and each row has 6 columns: value, index, length, group count, group 1,
                    // group 2.
                    string[,] ExecResult = new string[matches.Count, 4 + MaxNumberOfSubgroup];

                    for (int i = 0; i < matches.Count; i++)
                    {
                        ExecResult[i, 0] = matches[i].Value;
                        ExecResult[i, 1] = matches[i].Index.ToString();
                        ExecResult[i, 2] = matches[i].Length.ToString();
                        // The count leaves out group 0, the whole match, which column 0 already
                        // holds; cells past a row's own groups stay null.
                        ExecResult[i, 3] = (matches[i].Groups.Count - 1).ToString();
                        // Group j goes to column 3 + j, so group 1 lands in column 4; a group that
                        // did not take part yields an empty string.
                        for (int j = 1; j < matches[i].Groups.Count; j++)
                            ExecResult[i, 3 + j] = matches[i].Groups[j].Value;
                    }

                    return ExecResult;
                }
            }

            public string Replace(string strTarget, string strReplace)
            {
                System.Text.RegularExpressions.RegexOptions Options = default(System.Text.RegularExpressions.RegexOptions);
                if (this.IgnoreCase)
                {
                    Options |= System.Text.RegularExpressions.RegexOptions.IgnoreCase;
                }

                if (this.MultiLine)
                {
                    Options |= System.Text.RegularExpressions.RegexOptions.Multiline;
                }

                object regex = new System.Text.RegularExpressions.Regex(this.Pattern, Options);
                object[] matchArguments = new object[] { strTarget, strReplace };
                bool[] copyBack = new bool[] { true, true };
                // Calls the Replace(input, replacement) overload, which replaces every match; the
                // replacement can use substitutions such as $1.
                object result = Microsoft.VisualBasic.CompilerServices.NewLateBinding.LateGet(regex, null, "Replace", matchArguments, null, null, copyBack);
                if (copyBack[0])
                {
                    strTarget = (string)Microsoft.VisualBasic.CompilerServices.Conversions.ChangeType(RuntimeHelpers.GetObjectValue(matchArguments[0]), typeof(string));
                }
                if (copyBack[1])
                {
                    strReplace = (string)Microsoft.VisualBasic.CompilerServices.Conversions.ChangeType(RuntimeHelpers.GetObjectValue(matchArguments[1]), typeof(string));
                }
                // The boxed result string is converted back to a plain string for the caller.
                return Conversions.ToString(result);
            }
        }
    }
}
