/*
 * An attribute with no members, allowed once on a class and not inherited by subclasses.
 */
using System;

namespace ExcelDna.Integration
{
    [AttributeUsage(AttributeTargets.Class, Inherited = false, AllowMultiple = false)]
    public class ExcelFunctionProviderAttribute : Attribute
    {
    }
}
