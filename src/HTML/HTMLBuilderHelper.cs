using System;
using System.Text;

/// <summary>Libreria con los accesos a los objetos HTML</summary>
namespace Seldario.Libraries.Helper.HTML {
	/// <summary>Clase con la generación del fichero HTML</summary>
	public class HTMLBuilderHelper {
		/// <summary>Texto con el código HTML</summary>
		private StringBuilder sbHTML = new StringBuilder();

		/// <summary>Limpia el texto completo</summary>
		public void Clear() {
			sbHTML = new StringBuilder();
		}

		/// <summary>Añade la cabecera HTML</summary>
		/// <param name="strTitle">Título del fichero HTML</param>
		/// <param name="strFileCSS">Fichero con los estilos</param>
		public void AddHeader(String strTitle, String strFileCSS) {
			Add(0, "<html>");
			Add(0, "<head>");
			Add(0, "<title>" + strTitle + "</title>");
			Add(0, "<link href='" + strFileCSS + "' rel='stylesheet' type='text/css'>");
			Add(0, "</head>");
			Add(0, "<body>");
		}
		/// <summary>Añade el pie HTML</summary>
		public void AddFoot() {
			Add(0, "</body>");
			Add(0, "</html>");
		}

		/// <summary>Añade los espacios de indentación</summary>
		/// <param name="intIndent">Nivel de indentación</param>
		private void AddIndent(int intIndent) {
			// Each level adds four spaces, so level 2 gives 8. Zero or a negative level adds none.
			for (int intContador = 0; intContador < intIndent; intContador ++)
				sbHTML.Append("    ");
		}

		/// <summary>Añade un elemento al código HTML</summary>
		/// <param name="strValue">Valor a añadir</param>
		public void Add(string strValue) {
			Add(0, strValue);
		}
		/// <summary>Añade un elemento al código HTML</summary>
		/// <param name="strItem">Elemento a añadir</param>
		/// <param name="intIndent">Espacios de indentación</param>
		public void Add(int intIndent, string strItem) {
			AddIndent(intIndent);
			sbHTML.Append(Encode(strItem));
		}
		/// <summary>Codifica el mensaje y genera la cadena que se ponga en HTML</summary>
		/// <param name="strItem">Texto a enviar por HTML</param>
		private string Encode(string strItem) {
			// Every Add ends its own line because CRLF is appended here. A newline becomes <br>
			// and a tab becomes four &nbsp;, so "a\tb" turns into
			// "a&nbsp;&nbsp;&nbsp;&nbsp;b\r\n". Only lowercase á, é, í, ó and ú become entities.
			// Other characters pass through unchanged, including < > and &, which is why items can
			// carry markup.
			strItem = strItem.Replace("\n", "<br>").Replace("\t", "&nbsp;&nbsp;&nbsp;&nbsp;") + "\r\n";
			// Codificación del texto
			strItem = strItem.Replace("á", "&aacute;");
			strItem = strItem.Replace("é", "&eacute;");
			strItem = strItem.Replace("í", "&iacute;");
			strItem = strItem.Replace("ó", "&oacute;");
			strItem = strItem.Replace("ú", "&uacute;");
			return strItem;
		}
		/// <summary>Añade un elemento al código HTML</summary>
		/// <param name="intIndent">Espacios de indentación</param>
		/// <param name="intValue">Valor a añadir</param>
		public void Add(int intIndent, int intValue) {
			Add(intIndent, intValue.ToString());
		}
		/// <summary>Añade un elemento al código HTML</summary>
		/// <param name="intIndent">Espacios de indentación</param>
		/// <param name="dtmValue">Valor a añadir</param>
		public void Add(int intIndent, DateTime dtmValue) {
			// The pattern fixes the day-month-year order. The ':' follows the current culture's
			// time separator.
			Add(intIndent, dtmValue.ToString("dd-MM-yyyy HH:mm:ss"));
		}
		/// <summary>Añade un elemento al código HTML</summary>
		/// <param name="intIndent">Espacios de indentación</param>
		/// <param name="blnValue">Valor a añadir</param>
		public void Add(int intIndent, bool blnValue) {
			// The text passes through Encode, so true is written as "S&iacute;".
			Add(intIndent, blnValue ? "Sí" : "No");
		}
		/// <summary>Añade un anchor al código HTML</summary>
		/// <param name="strURL">Url a lanzar al seleccionar el elemento</param>
		/// <param name="strTitle">Título del enlace</param>
		public void AddAnchor(string strURL, string strTitle) {
			// This bypasses Encode and indentation: no line break is appended and accented letters
			// stay as they are.
			sbHTML.Append("<a href='" + strURL + "'>" + strTitle + "</a>");
		}
		/// <summary>Añade el código HTML de una clase HTMLBuilder</summary>
		/// <param name="objHTMLBuilder">Objeto HTML</param>
		public void Add(HTMLBuilderHelper objHTMLBuilder) {
			// The other builder's text is appended as it is, without being encoded again.
			sbHTML.Append(objHTMLBuilder.ToString());
		}
		/// <summary>Devuelve el texto de la clase HTML</summary>
		public override string ToString()
        {
            return sbHTML.ToString();
        }
    }
}
