/*
 * Scores how alike two strings are: Levenshtein edit distance divided by the longer length,
 * subtracted from 1, giving 1 for equal strings and 0 for entirely different ones. Example:
 * "kitten" and "sitting" have distance 3, so the score is 1 - 3/7 ≈ 0.571.
 */
namespace Devart.Shell.Common
{
	using System;

	/// <summary>
	/// String edit distance implementation.
	/// </summary>
	public static class StringSimilarity
	{
		/// <summary>
		/// The threshold is inclusive: a score equal to wishedSimilaryty passes.
		/// </summary>
		public static bool IsSimilarTo(this string str, string to, float wishedSimilaryty)
		{
			return SimilarTo(str, to) >= wishedSimilaryty;
		}

		#region ComputeDistance
		private static int ComputeDistance(string source, string target)
		{
			var n = source.Length;
			var m = target.Length;
			var d = new int[n + 1, m + 1];
			var cost = 0;

			// Step 1
			if (n == 0) return m;
			if (m == 0) return n;

			// Step 2
			var i = 0;
			while (i <= n) d[i, 0] = i++;

			var f = 0;
			while (f <= m) d[0, f] = f++;

			// Step 3
			for (var i2 = 1; i2 <= n; i2++)
			{
				for (var f2 = 1; f2 <= m; f2++)
				{
					// Step 4
					cost = (target[f2 - 1] == source[i2 - 1]) ? 0 : 1;
					// Takes the cheapest of deletion, insertion, and substitution (free when the
					// chars match).
					d[i2, f2] = Math.Min(d[i2 - 1, f2] + 1, Math.Min(d[i2, f2 - 1] + 1, d[i2 - 1, f2 - 1] + cost));
				}
			}

			// Step 7
			return d[n, m];
		}
		#endregion

		#region SimilarTo
		private static float SimilarTo(string source, string to)
		{
			var distance = ComputeDistance(source, to);
			float maxLength = source.Length;
			if (maxLength < to.Length)
				maxLength = to.Length;
			// Both strings are empty: treated as identical, which avoids dividing by zero.
			if (maxLength == 0.0F)
				return 1.0F;
			return 1.0F - distance / maxLength;
		}
		#endregion
	}
}
