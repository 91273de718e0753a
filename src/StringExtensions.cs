/*
 * Adds an ordinal, case-sensitive substring test to strings as an extension method.
 */
using System;

namespace SolmeRel;

public static class StringExtensions
{
    public static bool ContainsOrdinal(this string self, string value) => self.Contains(value, StringComparison.Ordinal);
}
