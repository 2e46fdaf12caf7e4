/*
 * String helpers for UI text: breaking lines at a fixed length while keeping punctuation at line
 * ends, wrapping text in rich-text color, size, bold and italic tags, and Sanitize, which strips
 * surrogate-pair characters, then characters matched by the block list, then BBCode tag pairs.
 */
using UnityEngine;
using System;
using System.Text.RegularExpressions;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Collections.Generic;
using System.Globalization;

namespace Engine.Platforms.Unity {
public static class StringExtensions
{
	/// <summary>
	/// Each entry is a regex whose matches Sanitize deletes; an empty entry matches only the empty
	/// string and changes nothing.
	/// </summary>
	static readonly List<string> InputBlockRegexList = new List<string>
	{
		// 発音していないいくつかの記号
		"[⏳]",
		// 絵文字の一部 https://en.wikipedia.org/wiki/Emoji#Unicode_blocks
		"[◽-◾]",
		"[☀-⛿]",
		"[✅]",
		"[✔]",
		"[❤]",
		"[❌]",
		"[❎]",
		"[❓-❕]",
		"[❗]",
		"[➿]",
		"[➕-➗]",
		"[⭐]",
		"[⭕]",
		"[⬛-⬜]",
		// その他の文字
		"[\u0530-֏]",
		"[\u0A00-\u0A7F]", // 合字１
		"",
		"[\uE000-\uF8FF]", // 合字２
		"", "", "", "",
		"[☀-➿]",
	};

	const RegexOptions OPTIONS = RegexOptions.IgnoreCase;

	//指定した文字数単位で改行を挿入する
	public static string JPKinsoku(this string str,int line_word_max)
	{
		var t = string.Empty ;
		
		//改行記号を非表示文字に置換
	    str = str.Replace("\r", string.Empty);
		var ltl = 0;
		
		// Inserts a break before a character once the line already holds line_word_max characters,
		// except before '。', '、' or '\n', which stay on the full line. With a limit of 3, "abcdef"
		// becomes "abc\ndef" and "abc。d" becomes "abc。\nd". A limit of 0 or less puts a break
		// before every ordinary character.
		for(int i=0;i<str.Length;i++ ){

			//指定した文字数単位で改行を挿入する
			if(line_word_max <= ltl) {
                if (str[i] != '。' && str[i] != '、' && str[i] != '\n')
                {
					t += "\n";
					ltl = 0;
				}
			}
			
			t += str[i]; 
			ltl++;
			
			// An existing newline starts a fresh count.
			if(str[i] == '\n')
				ltl = 0;
		}
		
		return t;
	}

	public static string Coloring(this string str,string color)
	{
		return string.Format("<color={0}>{1}</color>", color,str);
	}
	
	public static string Red(this string str)
	{
		return Coloring(str,"red");
	}

	public static string Green(this string str)
	{
		return Coloring(str,"green");
	}

    public static string Blue(this string str)
	{
		return Coloring(str,"blue");
	}

    public static string Resize(this string str,int size)
	{
		return string.Format("<size={0}>{1}</size>", size, str);
	}

	public static string Medium(this string str)
	{
		return Resize(str,11);
	}

	public static string Small(this string str)
	{
		return Resize(str,9);
	}

	public static string Large(this string str)
	{
		return Resize(str,16);
	}

    public static string Bold(this string str)
	{
		return string.Format("<b>{0}</b>", str);
	}

	public static string Italic(this string str)
	{
		return string.Format("<i>{0}</i>", str);
	}

	/// <summary>
	/// Each pattern removes one tag pair and keeps its inner text; the greedy groups do not cross
	/// line breaks, so one call strips at most one pair of each kind per line, e.g. "[b]a[/b]
	/// [b]c[/b]" becomes "[b]a[/b] c".
	/// </summary>
	public static string RemoveBBCode(this string self)
		{
			self = Regex.Replace(self, @"(.*)\[[bB]\](.*)\[\/[bB]\](.*)", m => m.Groups[1].Value + m.Groups[2].Value + m.Groups[3].Value, OPTIONS);
			self = Regex.Replace(self, @"(.*)\[[iI]\](.*)\[\/[iI]\](.*)", m => m.Groups[1].Value + m.Groups[2].Value + m.Groups[3].Value, OPTIONS);
			self = Regex.Replace(self, @"(.*)\[[uU]\](.*)\[\/[uU]\](.*)", m => m.Groups[1].Value + m.Groups[2].Value + m.Groups[3].Value, OPTIONS);
			self = Regex.Replace(self, @"(.*)\[[sS]\](.*)\[\/[sS]\](.*)", m => m.Groups[1].Value + m.Groups[2].Value + m.Groups[3].Value, OPTIONS);
			self = Regex.Replace(self, @"(.*)\[(?:sub|SUB)\](.*)\[\/(?:sub|SUB)\](.*)", m => m.Groups[1].Value + m.Groups[2].Value + m.Groups[3].Value, OPTIONS);
			self = Regex.Replace(self, @"(.*)\[(?:sup|SUP)\](.*)\[\/(?:sup|SUP)\](.*)", m => m.Groups[1].Value + m.Groups[2].Value + m.Groups[3].Value, OPTIONS);
			self = Regex.Replace(self, @"(.*)\[(?:url=.*?|URL=.*?)\](.*)\[\/(?:url|URL)\](.*)", m => m.Groups[1].Value + m.Groups[2].Value + m.Groups[3].Value, OPTIONS);
			// Also strips tags of six hex digits closed by "[-]", e.g. "[a1b2c3]hi[-]" becomes
			// "hi".
			self = Regex.Replace(self, @"(.*)\[[0-9a-fA-F]{6}\](.*)\[\-\](.*)", m => m.Groups[1].Value + m.Groups[2].Value + m.Groups[3].Value, OPTIONS);

			return self;
		}

		public static string Sanitize(this string str)
		{
			// The enumerator walks the original string, so reassigning str in the loop does not
			// disturb it; Replace removes every occurrence of the element at once.
			var si = StringInfo.GetTextElementEnumerator(str);
			while (si.MoveNext ()) {
				string te = si.GetTextElement ();
				var is_found = false;
				Debug.Log (te);
				foreach (var c in te) {
					if (char.IsSurrogate (c)) {
						Debug.Log ("サロゲート文字が含まれています。");
						is_found = true;
						break;
					}
				}
				if (is_found)
					str = str.Replace (te, string.Empty);
			}
			//入力禁止文字削除（正規表現）
			for (int i = 0; i < InputBlockRegexList.Count; i++)
			{
				str = Regex.Replace(str, InputBlockRegexList[i], string.Empty);
			}
			//BBCode削除（正規表現）
			str = RemoveBBCode(str);

			return str;
		}
}
}
