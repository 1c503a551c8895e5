/*
 * Excel releases split by bitness, whose declaration order gives the indices ExcelHelper uses.
 */
namespace ExcelDna.Integration
{
    internal enum ExcelVersion
    {
        Excel2000,
        ExcelXP,
        Excel2003,
        Excel2007,
        Excel2010x86,
        Excel2010x64,
        Excel2013x86,
        Excel2013x64,
        Excel2016x86,
        Excel2016x64
    }
}
