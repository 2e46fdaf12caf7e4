/*
 * Rewrites a plist from a template. Start calls UpdatePlist once. It loads the template XML and
 * replaces each string element whose text is exactly "{$DEVELOPMENT_TEAM}". It re-serializes the
 * document with two-space indentation, removes every "[]", and overwrites the output file with the
 * result.
 */
using System.IO;
using System.Xml;
using System.Xml.XPath;

using UnityEngine;

/// <summary>
/// 文字列を書き換える
/// </summary>
namespace Test
{
    /// <summary>
    /// plistの開発チームIDを書き換える
    /// </summary>
    public class FileReadTest : MonoBehaviour
	{
		
		
		// Use this for initialization
		void Start ()
		{
            
            string plist= @"/Users/devuser/workspace2/arc_client/rom/exportOptions.plist";

            UpdatePlist(plist);
        }

        // Update is called once per frame
        void Update ()
		{
			
		}
		private static void UpdatePlist(string plist)
		{
		string templateFile = @"/Users/devuser/workspace2/arc_client/rom/template.plist";

		// ファイルを読み込み
		StreamReader reader = File.OpenText(templateFile);
		XmlDocument doc = new XmlDocument();
		// With no resolver, external resources the document names, such as a DTD, are not loaded.
		doc.XmlResolver = null;
		doc.Load(reader);
		XPathNavigator nav = doc.CreateNavigator();
		// "//string" matches string elements at any depth.
		foreach (XPathNavigator b2 in nav.Select("//string"))
		{
			if ("{$DEVELOPMENT_TEAM}" == b2.Value)
			{
				b2.SetValue("YOUR_TEAM_ID");
			}
		}
		string xmlString = FormatXmlDocument(doc);
		xmlString = SanitizeText(xmlString);

		// ファイルに書き出す
		Save(plist, xmlString);

	}

	// XMLのフォーマットを整える
	private static string FormatXmlDocument(XmlDocument xmlDocument)
	{
		var stream = new MemoryStream();
		var xmlTextWriter = new XmlTextWriter(stream, System.Text.Encoding.Unicode);
		xmlTextWriter.Formatting = Formatting.Indented;
		xmlTextWriter.Indentation = 2;
		xmlTextWriter.IndentChar = ' ';
		xmlDocument.WriteContentTo(xmlTextWriter);
		xmlTextWriter.Flush();
		stream.Flush();
		// Rewinding is required; otherwise ReadToEnd starts at the end of the written data and
		// returns an empty string.
		stream.Position = 0;
		var streamReader = new StreamReader(stream);
		var formattedXml = streamReader.ReadToEnd();
		return formattedXml;
	}

	// XMLのサニタイジング
	private static string SanitizeText(string text)
	{
		string str = null;
		if (text == null){
			Debug.LogWarning("error: text is null.");
		}else{
			// Removes every "[]" pair, so "a[]b" becomes "ab"; null input only logs a warning and
			// returns null.
			str = text.Replace("[]", string.Empty);
		}
		return str;
	}

	// ファイルへの保存
	private static void Save(string file, string text)
	{
		// An existing file gets Normal attributes before deletion so a read-only file can still be
		// removed.
		ClearFile(file);

		var streamWriter = new StreamWriter(file, false);

		// WriteLine adds a trailing newline after the XML.
		streamWriter.WriteLine(text);
		streamWriter.Close();
	}

	// ファイルのクリア
	private static void ClearFile(string filePath)
	{
		if (File.Exists(filePath))
		{
			File.SetAttributes(filePath, FileAttributes.Normal);
			File.Delete(filePath);
		}
	}
	}
}
