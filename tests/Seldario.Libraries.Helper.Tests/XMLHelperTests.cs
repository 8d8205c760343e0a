/*
 * Checks XMLHelper's writers, readers and XSL transforms, by exact text and by round trips. Values
 * are written in fixed forms, yes/no and dd-MM-yyyy HH:mm:ss. The read-back test runs under en-US
 * to show that dates are not parsed month first. Missing values fall back to the caller's default,
 * and so do unreadable node texts and dates, but an unreadable number in an attribute throws
 * instead.
 */
using System;
using System.Globalization;
using System.IO;
using System.Xml;
using Xunit;
using Seldario.Libraries.Helper.XML;

namespace Seldario.Libraries.Helper.Tests {
	/// <summary>Pruebas de la escritura, lectura y transformación de XML</summary>
	public class XMLHelperTests {
		/// <summary>Fecha de pruebas: el día y el mes se confunden si se leen al revés</summary>
		private static readonly DateTime dtmDate = new DateTime(2026, 3, 5, 10, 20, 30);

		/// <summary>Texto de cada nodo, con y sin CDATA</summary>
		[Fact]
		public void GetXMLNode_WritesEachTypePlainAndCData() {
			Assert.Equal("<?xml version='1.0' encoding='utf-8'?>\n", XMLHelper.GetHeaderFile());
			Assert.Equal("<n>Ñandú</n>\n", XMLHelper.GetXMLNode("n", "Ñandú", false));
			// With CDATA the content sits on its own line between the tags.
			Assert.Equal("<n>\n<![CDATA[a < b]]>\n</n>\n", XMLHelper.GetXMLNode("n", "a < b", true));
			Assert.Equal("<n>42</n>\n", XMLHelper.GetXMLNode("n", 42, false));
			// 5 March 2026 is written day first, as 05-03-2026.
			Assert.Equal("<n>05-03-2026 10:20:30</n>\n", XMLHelper.GetXMLNode("n", dtmDate, false));
			Assert.Equal("<n>yes</n>\n", XMLHelper.GetXMLNode("n", true, false));
			Assert.Equal("<n>\n<![CDATA[no]]>\n</n>\n", XMLHelper.GetXMLNode("n", false, true));
			Assert.Equal("<![CDATA[x]]>", XMLHelper.GetCData("x"));
			Assert.Equal("yes/no", XMLHelper.Format(true) + "/" + XMLHelper.Format(false));
			// Double quotes become single quotes, so the result fits inside a double-quoted
			// attribute.
			Assert.Equal("say 'hi'", XMLHelper.Format("say \"hi\""));
		}

		/// <summary>Los valores escritos se leen de nuevo, también en una cultura que pone el mes delante, y los que faltan dan su valor por defecto</summary>
		[Fact]
		public void LoadXMLNode_ReadsBackWrittenValuesAndDefaults() {
			CultureInfo.CurrentCulture = new CultureInfo("en-US");
			string strXML = "<data name='Ñandú' count='7' flag='yes' when='" + dtmDate.ToString("dd-MM-yyyy HH:mm:ss") + "'>"
				+ XMLHelper.GetXMLNode("count", 42, true) + XMLHelper.GetXMLNode("when", dtmDate, false)
				+ XMLHelper.GetXMLNode("flag", false, false) + "</data>";
			// Passes false because the header is already in the text.
			XmlNode objNode = XMLHelper.LoadXMLNode(XMLHelper.GetHeaderFile() + strXML, "data", false);

			Assert.Equal("Ñandú", XMLHelper.GetAttribute(objNode, "name", "x"));
			Assert.Equal(7, XMLHelper.GetAttribute(objNode, "count", 0));
			// An attribute reading yes gives true over a false default.
			Assert.True(XMLHelper.GetAttribute(objNode, "flag", false));
			Assert.Equal(dtmDate, XMLHelper.GetAttribute(objNode, "when", DateTime.MinValue));
			Assert.Equal(42, XMLHelper.GetValue(objNode["count"], 0));
			Assert.Equal(dtmDate, XMLHelper.GetValue(objNode["when"], DateTime.MinValue));
			Assert.False(XMLHelper.GetValue(objNode["flag"], true));
			Assert.Equal("x", XMLHelper.GetAttribute(objNode, "missing", "x"));
			Assert.Equal(-1, XMLHelper.GetAttribute(objNode, "missing", -1));
			Assert.True(XMLHelper.GetAttribute(objNode, "missing", true));
			Assert.Equal(DateTime.MaxValue, XMLHelper.GetAttribute(objNode, "missing", DateTime.MaxValue));
		}

		/// <summary>La cabecera añadida, el nodo que no está en el primer nivel y los textos que no se pueden leer</summary>
		[Fact]
		public void Readers_FollowTheirRulesOnOddText() {
			XmlNode objNode = XMLHelper.LoadXMLNode("<a n='x' b='Yes' d='nunca'><v>Yes</v><w>4.2</w><d>nunca</d></a>", "a", true);

			Assert.Equal("xml", objNode.OwnerDocument.FirstChild.Name);
			// A name found only below the top element gives null.
			Assert.Null(XMLHelper.LoadXMLNode("<a><v/></a>", "v", true));
			// An unreadable number throws when read from an attribute but gives the default when
			// read from a node, as the next check shows.
			Assert.Throws<FormatException>(() => XMLHelper.GetAttribute(objNode, "n", 0));
			Assert.Equal(-1, XMLHelper.GetValue(objNode["w"], -1));
			// Yes with a capital is not read as true: the attribute yields false, and the node
			// keeps whichever default is passed.
			Assert.False(XMLHelper.GetAttribute(objNode, "b", true));
			Assert.True(XMLHelper.GetValue(objNode["v"], true));
			Assert.False(XMLHelper.GetValue(objNode["v"], false));
			// Unreadable dates give the default whether read from attributes or from nodes.
			Assert.Equal(DateTime.MaxValue, XMLHelper.GetAttribute(objNode, "d", DateTime.MaxValue));
			Assert.Equal(DateTime.MaxValue, XMLHelper.GetValue(objNode["d"], DateTime.MaxValue));
		}

		/// <summary>Transformación XSL desde un texto y desde un fichero</summary>
		[Fact]
		public void Transform_WritesTheTransformedTextToTheTarget() {
			string strFolder = Directory.CreateTempSubdirectory().FullName;
			string strXSL = Path.Combine(strFolder, "test.xsl"), strXMLFile = Path.Combine(strFolder, "test.xml");
			string strXML = XMLHelper.GetHeaderFile() + "<a n='Ñandú'/>";

			File.WriteAllText(strXSL, "<xsl:stylesheet version='1.0' xmlns:xsl='http://www.w3.org/1999/XSL/Transform'>"
				+ "<xsl:output method='text'/><xsl:template match='/'>Hola <xsl:value-of select='a/@n'/></xsl:template></xsl:stylesheet>");
			XMLHelper.TransformStringXML(strXML, strXSL, Path.Combine(strFolder, "string.txt"));
			Assert.Equal("Hola Ñandú", File.ReadAllText(Path.Combine(strFolder, "string.txt")));
			// The file gets different text so that its output can't be mistaken for the string
			// transform's.
			File.WriteAllText(strXMLFile, strXML.Replace("Ñandú", "fichero"));
			XMLHelper.TransformFileXML(strXMLFile, strXSL, Path.Combine(strFolder, "file.txt"));
			Assert.Equal("Hola fichero", File.ReadAllText(Path.Combine(strFolder, "file.txt")));
			Directory.Delete(strFolder, true);
		}
	}
}
