/*
 * Formats an integer with spaces between groups of three digits, e.g. 1234567 becomes "1 234 567",
 * trimming the literal spaces left in front of shorter numbers.
 */
using UnityEngine;

public static class ExtensionMethods 
{
	public static string FormatMoney(this MonoBehaviour str, int sum)
    {
        return sum.ToString("### ### ##0").Trim();
    }
}
