/*
 * Orders character arrays by passing each comparison to Utility.Compare.
 */
using System.Collections.Generic;

namespace TorleLix.Evrelix.Text
{
	internal sealed class DocumentStatisticsComparer : IComparer<char[]>
	{
		int IComparer<char[]>.Compare(char[] x, char[] y)
		{
			return Utility.Compare(x, y);
		}
	}
}
