// A small stand-in for the third-party natural-order string comparer
// ns.StringLogicalComparer, with which the program sorts port names ("COM2" before "COM10").
// It hands on to the NuGet package NaturalSort.Extension.
using System;
using System.Collections.Generic;
using NaturalSort.Extension;

namespace ns
{
    public static class StringLogicalComparer
    {
        public static readonly IComparer<string> Default = StringComparison.OrdinalIgnoreCase.WithNaturalSort();
    }
}
