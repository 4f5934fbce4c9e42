// Stand-in for the ArabicSupport plug-in's ArabicFixer: shapes Arabic letters into their
// presentation forms (Unicode Arabic Presentation Forms-B) and orders a line for a left-to-right label.
using System.Collections.Generic;
using System.Text;

namespace ArabicSupport
{
	public static class ArabicFixer
	{
		// Number of forms of U+0621..U+064A, in Presentation Forms-B order from U+FE80
		// (1 = hamza, no joining; 2 = joins only to the letter before; 4 = joins on both sides; 0 = not a letter here).
		const string Forms = "12222424244444222244444444" + "000000" + "4444444224";
		static readonly int[] _base = new int[Forms.Length];

		static ArabicFixer()
		{
			int b = 0xFE80;
			for (int i = 0; i < Forms.Length; i++)
			{
				_base[i] = b;
				b += Forms[i] - '0';
			}
		}

		public static string Fix(string str, bool showTashkeel, bool useHinduNumbers)
		{
			if (string.IsNullOrEmpty(str))
				return str;
			string[] lines = str.Split('\n');
			for (int i = 0; i < lines.Length; i++)
				lines[i] = FixLine(lines[i], showTashkeel, useHinduNumbers);
			return string.Join("\n", lines);
		}

		static bool IsArabic(char c) { return (c >= 0x0600 && c <= 0x06FF) || (c >= 0xFB50 && c <= 0xFDFF) || (c >= 0xFE70 && c <= 0xFEFF); }
		static bool IsMark(char c) { return (c >= 0x064B && c <= 0x065F) || c == 0x0670; }
		static int FormCount(char c) { return c == 0x0640 ? 4 : (c >= 0x0621 && c <= 0x064A ? Forms[c - 0x0621] - '0' : 0); }
		static bool JoinsBefore(char c) { return FormCount(c) >= 2; }

		static string FixLine(string line, bool showTashkeel, bool useHinduNumbers)
		{
			bool any = false;
			foreach (char c in line)
				if (IsArabic(c)) { any = true; break; }
			if (!any)
				return line;

			var src = new List<char>();
			foreach (char c in line)
			{
				if (IsMark(c) && !showTashkeel)
					continue;
				src.Add(useHinduNumbers && c >= '0' && c <= '9' ? (char)(0x0660 + c - '0') : c);
			}

			// Shape: each letter takes the form its neighbours (marks skipped) call for.
			var shaped = new List<char>();
			bool prevJoins = false;
			for (int i = 0; i < src.Count; i++)
			{
				char c = src[i];
				if (IsMark(c)) { shaped.Add(c); continue; }
				int n = FormCount(c);
				if (n == 0) { shaped.Add(c); prevJoins = false; continue; }
				int j = i + 1;
				while (j < src.Count && IsMark(src[j])) j++;
				char next = j < src.Count ? src[j] : '\0';
				bool before = prevJoins && n >= 2;
				if (c == 0x0644 && (next == 0x0622 || next == 0x0623 || next == 0x0625 || next == 0x0627))
				{
					int lig = next == 0x0622 ? 0xFEF5 : next == 0x0623 ? 0xFEF7 : next == 0x0625 ? 0xFEF9 : 0xFEFB;
					shaped.Add((char)(lig + (before ? 1 : 0)));
					for (int k = i + 1; k < j; k++) shaped.Add(src[k]);
					i = j;
					prevJoins = false;
					continue;
				}
				bool after = n == 4 && JoinsBefore(next);
				if (c == 0x0640) shaped.Add(c);
				else if (n == 1) shaped.Add((char)_base[c - 0x0621]);
				else shaped.Add((char)(_base[c - 0x0621] + (before && after ? 3 : after ? 2 : before ? 1 : 0)));
				prevJoins = after;
			}
			return Order(shaped);
		}

		static bool IsLtr(char c) { return char.IsLetterOrDigit(c) && !IsArabic(c); }

		// The line reads right to left: runs of left-to-right text (with what lies between their letters)
		// keep their order; the rest is reversed, mirrored brackets and all, marks staying after their letter.
		static string Order(List<char> s)
		{
			var sb = new StringBuilder(s.Count);
			int end = s.Count;
			while (end > 0)
			{
				int i = end - 1;
				if (IsLtr(s[i]))
				{
					int start = i;
					for (int k = i - 1; k >= 0 && !IsArabic(s[k]); k--)
						if (IsLtr(s[k])) start = k;
					for (int k = start; k < end; k++) sb.Append(s[k]);
					end = start;
					continue;
				}
				int first = i;
				while (first > 0 && IsMark(s[first])) first--;
				sb.Append(Mirror(s[first]));
				for (int k = first + 1; k < end; k++) sb.Append(s[k]);
				end = first;
			}
			return sb.ToString();
		}

		static char Mirror(char c)
		{
			const string pairs = "()[]{}<>";
			int i = pairs.IndexOf(c);
			return i < 0 ? c : pairs[i ^ 1];
		}
	}
}
