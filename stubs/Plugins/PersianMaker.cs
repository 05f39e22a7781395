// Stand-in for the PersianMaker text plugin: shapes Persian letters and puts each line in left-to-right visual order.
using System.Collections.Generic;
using System.Text;

namespace PersianSupportForSilverlight {
	public class PersianMaker {
		// Letter, isolated presentation form, number of forms (1: none join, 2: iso fin, 4: iso fin ini med).
		static readonly (char Letter, char Iso, int Count)[] Table = {
			('\u0621', '\uFE80', 1), ('\u0622', '\uFE81', 2), ('\u0623', '\uFE83', 2), ('\u0624', '\uFE85', 2),
			('\u0625', '\uFE87', 2), ('\u0626', '\uFE89', 4), ('\u0627', '\uFE8D', 2), ('\u0628', '\uFE8F', 4),
			('\u0629', '\uFE93', 2), ('\u062A', '\uFE95', 4), ('\u062B', '\uFE99', 4), ('\u062C', '\uFE9D', 4),
			('\u062D', '\uFEA1', 4), ('\u062E', '\uFEA5', 4), ('\u062F', '\uFEA9', 2), ('\u0630', '\uFEAB', 2),
			('\u0631', '\uFEAD', 2), ('\u0632', '\uFEAF', 2), ('\u0633', '\uFEB1', 4), ('\u0634', '\uFEB5', 4),
			('\u0635', '\uFEB9', 4), ('\u0636', '\uFEBD', 4), ('\u0637', '\uFEC1', 4), ('\u0638', '\uFEC5', 4),
			('\u0639', '\uFEC9', 4), ('\u063A', '\uFECD', 4), ('\u0641', '\uFED1', 4), ('\u0642', '\uFED5', 4),
			('\u0643', '\uFED9', 4), ('\u0644', '\uFEDD', 4), ('\u0645', '\uFEE1', 4), ('\u0646', '\uFEE5', 4),
			('\u0647', '\uFEE9', 4), ('\u0648', '\uFEED', 2), ('\u0649', '\uFEEF', 2), ('\u064A', '\uFEF1', 4),
			('\u067E', '\uFB56', 4), ('\u0686', '\uFB7A', 4), ('\u0698', '\uFB8A', 2), ('\u06AF', '\uFB92', 4),
			('\u06A9', '\uFB8E', 4), ('\u06CC', '\uFBFC', 4),
		};
		static readonly Dictionary<char, (char Iso, int Count)> Forms = new Dictionary<char, (char, int)>();

		static PersianMaker() {
			foreach (var t in Table) Forms[t.Letter] = (t.Iso, t.Count);
		}

		public string ToPersian(string text) {
			var lines = (text ?? "").Split('\n');
			for (int i = 0; i < lines.Length; i++) {
				string line = lines[i], cr = "";
				if (line.EndsWith("\r")) { line = line.Substring(0, line.Length - 1); cr = "\r"; }
				lines[i] = Visual(Shape(line)) + cr;
			}
			return "\u200F" + string.Join("\n", lines);
		}

		static int Count(char c) { return Forms.TryGetValue(c, out var f) ? f.Count : 0; }

		static string Shape(string s) {
			var sb = new StringBuilder(s.Length);
			for (int i = 0; i < s.Length; i++) {
				if (!Forms.TryGetValue(s[i], out var f)) { sb.Append(s[i]); continue; }
				bool prev = i > 0 && Count(s[i - 1]) == 4;
				bool next = f.Count == 4 && i + 1 < s.Length && Count(s[i + 1]) >= 2;
				int form = f.Count == 1 || !prev && !next ? 0 : prev && next ? 3 : prev ? 1 : 2;
				sb.Append((char)(f.Iso + form));
			}
			return sb.ToString();
		}

		// ASCII letters and digits, and Arabic-Indic and Persian digits, keep their order.
		static bool IsLtr(char c) {
			return c >= '0' && c <= '9' || c >= 'A' && c <= 'Z' || c >= 'a' && c <= 'z' || c >= '\u0660' && c <= '\u0669' || c >= '\u06F0' && c <= '\u06F9';
		}

		static bool IsRtl(char c) {
			return !IsLtr(c) && (c >= '\u0590' && c <= '\u08FF' || c >= '\uFB1D' && c <= '\uFEFC');
		}

		static char Mirror(char c) {
			switch (c) {
				case '(': return ')';
				case ')': return '(';
				case '[': return ']';
				case ']': return '[';
				case '{': return '}';
				case '}': return '{';
				default: return c;
			}
		}

		// Reverses the line; a run from one left-to-right character to the last one before any right-to-left letter stays in order.
		static string Visual(string s) {
			var sb = new StringBuilder(s.Length);
			for (int i = s.Length - 1; i >= 0; ) {
				if (!IsLtr(s[i])) { sb.Append(Mirror(s[i--])); continue; }
				int start = i;
				for (int j = i; j >= 0 && !IsRtl(s[j]); j--) if (IsLtr(s[j])) start = j;
				sb.Append(s, start, i - start + 1);
				i = start - 1;
			}
			return sb.ToString();
		}
	}
}
