/*
 * Checks HTMLBuilderHelper's exact output, first for a full page built with every kind of item,
 * then for the encoding, indentation and clearing rules in isolation.
 */
using System;
using Xunit;
using Seldario.Libraries.Helper.HTML;

namespace Seldario.Libraries.Helper.Tests {
	/// <summary>Pruebas de la generación de HTML</summary>
	public class HTMLBuilderHelperTests {
		/// <summary>Una página completa con cada tipo de elemento</summary>
		[Fact]
		public void Page_WritesEachItemEncodedAndIndented() {
			HTMLBuilderHelper objInner = new HTMLBuilderHelper();
			HTMLBuilderHelper objHTML = new HTMLBuilderHelper();

			objInner.Add(1, "Canción");
			objHTML.AddHeader("Título", "estilo.css");
			objHTML.Add("a\tb\nc");
			objHTML.Add(1, 42);
			objHTML.Add(2, new DateTime(2026, 3, 5, 7, 8, 9));
			objHTML.Add(1, true);
			objHTML.Add(0, false);
			objHTML.AddAnchor("fichero.txt", "Descarga é");
			objHTML.Add(objInner);
			objHTML.AddFoot();
			// Level n indents 4n spaces and lines end in CRLF. A tab becomes four &nbsp; and \n
			// becomes <br>. Booleans print as Sí or No, and the anchor text stays unencoded.
			Assert.Equal("<html>\r\n<head>\r\n<title>T&iacute;tulo</title>\r\n<link href='estilo.css' rel='stylesheet' type='text/css'>\r\n</head>\r\n<body>\r\n"
				+ "a&nbsp;&nbsp;&nbsp;&nbsp;b<br>c\r\n    42\r\n        05-03-2026 07:08:09\r\n    S&iacute;\r\nNo\r\n"
				+ "<a href='fichero.txt'>Descarga é</a>    Canci&oacute;n\r\n</body>\r\n</html>\r\n", objHTML.ToString());
		}

		/// <summary>Reglas de codificación e indentación y el borrado</summary>
		[Fact]
		public void Add_EncodesOnlyLowercaseAccentsAndClearEmpties() {
			HTMLBuilderHelper objHTML = new HTMLBuilderHelper();

			// Level -1 indents nothing, and only lowercase accented vowels are encoded, so Á, ñ, &
			// and the tags pass through unchanged.
			objHTML.Add(-1, "<b>Á á é í ó ú & ñ</b>");
			Assert.Equal("<b>Á &aacute; &eacute; &iacute; &oacute; &uacute; & ñ</b>\r\n", objHTML.ToString());
			objHTML.Clear();
			Assert.Equal("", objHTML.ToString());
			objHTML.Add(3, "x");
			Assert.Equal("            x\r\n", objHTML.ToString());
		}
	}
}
