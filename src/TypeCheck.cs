namespace renrato.Components.common {
	using System;

	public class TypeCheck
	{
		/// <summary>The number in s; 0 when s is empty, null or no number.</summary>
		public static double ToDouble(string s)
		{
			double d;
			return Double.TryParse(s, out d) ? d : 0;
		}

		/// <summary>Up to len characters of s from start; "" where s has none.</summary>
		public static string SubString(string s, int start, int len)
		{
			if (s == null || start >= s.Length)
				return "";
			return s.Substring(start, Math.Min(len, s.Length - start));
		}
	}
}
