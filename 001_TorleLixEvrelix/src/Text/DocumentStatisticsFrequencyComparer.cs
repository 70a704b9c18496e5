/*
 * Swaps the argument order so culture-sensitive string comparison sorts strings in descending
 * order.
 */
using System.Collections.Generic;

namespace TorleLix.Evrelix.Text
{
	internal sealed class DocumentStatisticsFrequencyComparer : IComparer<string>
	{
		int IComparer<string>.Compare(string a, string b) 
		{ 
			return string.Compare(b, a); 
		}
	}
}
