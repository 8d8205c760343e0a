using System;
using System.Xml;
using System.IO;
using System.Text;
using System.Xml.Xsl;
using System.Globalization;

/// <summary>Namespace con los accesos a los ficheros XML</summary>
namespace Seldario.Libraries.Helper.XML {
    /// <summary>Clase con los accesos XML</summary>
    public class XMLHelper {
		/// <summary>Literal con el valor true en XML</summary>
        private const string cnstStrTrue = "yes";
		/// <summary>Literal con el valor false en XML</summary>
        private const string cnstStrFalse = "no";
		/// <summary>Formato de las fechas en XML</summary>
		private const string cnstStrDateFormat = "dd-MM-yyyy HH:mm:ss";

		/// <summary>Devuelve la cabecera de texto XML</summary>
		public static string GetHeaderFile() {
			// The declaration uses single quotes and ends with a newline.
			return "<?xml version='1.0' encoding='utf-8'?>\n";
		}
		/// <summary>Formatea los campos para pasarlos a XML</summary>
		/// <param name="blnValue">Valor a formatear</param>
		public static string Format(bool blnValue) {
			// Comprueba los valores
			if (blnValue)
				return cnstStrTrue;
			else
				return cnstStrFalse;
		}
		/// <summary>Formatea una cadena para pasarla a XML</summary>
		/// <param name="strValue">Valor a formatear</param>
		public static string Format(string strValue) {
			// Only double quotes change, to single quotes: say "hi" becomes say 'hi'. A null value
			// throws.
			return strValue.Replace("\"", "'");
		}

        /// <summary>Obtiene el atributo de de texto de un XmlNode</summary>
        /// <param name="objXMLNode">Nodo XML</param>
        /// <param name="strAttribute">Attributo a leer</param>
        /// <param name="strDefault">Valor por defecto, en caso de no existir el attributo</param>
		public static string GetAttribute(XmlNode objXMLNode, string strAttribute, string strDefault) {
			// Si existe, devuelve el valor solicitado
			if (objXMLNode.Attributes[strAttribute] == null)
				return strDefault;
			else
				return objXMLNode.Attributes[strAttribute].Value;
		}
        /// <summary>Obtiene el atributo de de texto de un XmlNode</summary>
        /// <param name="objXMLNode">Nodo XML</param>
        /// <param name="strAttribute">Attributo a leer</param>
        /// <param name="intDefault">Valor por defecto, en caso de no existir el attributo</param>
		public static int GetAttribute(XmlNode objXMLNode, string strAttribute, int intDefault) {
			// Si existe, devuelve el valor solicitado
			if (objXMLNode.Attributes[strAttribute] == null)
				return intDefault;
			else
				return int.Parse(objXMLNode.Attributes[strAttribute].Value);
		}
        /// <summary>Lee un atributo booleano</summary>
        /// <param name="objXMLNode">Nodo XML</param>
        /// <param name="strAttribute">Atributo a leer</param>
        /// <param name="blnDefault">Valor cuando no existe el atributo</param>
		public static bool GetAttribute(XmlNode objXMLNode, string strAttribute, bool blnDefault) {
			// Si existe, devuelve el valor solicitado
			if (objXMLNode.Attributes[strAttribute] == null)
				return blnDefault;
			else
				return objXMLNode.Attributes[strAttribute].Value == cnstStrTrue;
		}
        /// <summary>Lee un atributo de fecha</summary>
        /// <param name="objXMLNode">Nodo XML</param>
        /// <param name="strAttribute">Atributo a leer</param>
        /// <param name="dtmDefault">Valor cuando no existe el atributo</param>
		public static DateTime GetAttribute(XmlNode objXMLNode, string strAttribute, DateTime dtmDefault) {
			// A missing attribute or one that does not parse gives the default. The day-first text
			// from GetXMLNode is read first; other text follows the current culture.
			DateTime dtmValue;
			
			// Si existe, devuelve el valor solicitado
			if (objXMLNode.Attributes[strAttribute] == null || !TryParseDate(objXMLNode.Attributes[strAttribute].Value, out dtmValue))
				return dtmDefault;
			else
				return dtmValue;
		}
        /// <summary>Lee un nodo de fecha</summary>
        /// <param name="objXMLNode">Nodo XML</param>
        /// <param name="dtmDefault">Valor cuando no existe el atributo</param>
		public static DateTime GetValue(XmlNode objXMLNode, DateTime dtmDefault) {
			// A node whose text does not parse gives the default. A null node throws when
			// InnerText is read.
			DateTime dtmValue;
			
			// Si existe, devuelve el valor solicitado
			if (!TryParseDate(objXMLNode.InnerText, out dtmValue))
				return dtmDefault;
			else
				return dtmValue;
		}
		/// <summary>Interpreta una fecha, primero con el formato de GetXMLNode y después con la cultura actual</summary>
		/// <param name="strValue">Texto de la fecha</param>
		/// <param name="dtmValue">Fecha leída</param>
		private static bool TryParseDate(string strValue, out DateTime dtmValue) {
			return DateTime.TryParseExact(strValue, cnstStrDateFormat, null, DateTimeStyles.AllowWhiteSpaces, out dtmValue) || DateTime.TryParse(strValue, out dtmValue);
		}
        /// <summary>Lee un nodo de tipo entero</summary>
        /// <param name="objXMLNode">Nodo XML</param>
        /// <param name="intDefault">Valor cuando no existe el atributo</param>
		public static int GetValue(XmlNode objXMLNode, int intDefault) {
			// Text that is not an integer or is outside the Int32 range gives the default.
			// Surrounding whitespace is accepted, so " 42 " gives 42 and "4.2" gives the default.
			// The attribute reader uses int.Parse and throws instead.
			int intValue;
			
			// Si existe, devuelve el valor solicitado
			if (!int.TryParse(objXMLNode.InnerText, out intValue))
				return intDefault;
			else
				return intValue;
		}
        /// <summary>Devuelve el atributo booleano</summary>
        /// <param name="objXMLNode">Nodo XML</param>
        /// <param name="blnDefault">Valor devuelto si no existe el nodo</param>
        public static bool GetValue(XmlNode objXMLNode, bool blnDefault) {
			// Comprueba si existe un nodo
			if (objXMLNode.InnerText == cnstStrTrue) return true;
			// Only an exact lowercase "yes" or "no" matches; "Yes", "true" or " yes" give the
			// default. The attribute reader instead treats any value other than "yes" as false.
			if (objXMLNode.InnerText == cnstStrFalse) return false;

			return blnDefault;
		}

		/// <summary>Obtiene el texto de un nodo</summary>
		/// <param name="strName">Nombre del nodo</param>
		/// <param name="intValue">Valor del nodo</param>
		public static string GetXMLNode(string strName, int intValue, bool blnIsCData) {
			return GetXMLNode(strName, intValue.ToString(), blnIsCData);
		}
		/// <summary>Obtiene el texto de un nodo</summary>
		/// <param name="strName">Nombre del nodo</param>
		/// <param name="dtmValue">Valor del nodo</param>
		public static string GetXMLNode(string strName, DateTime dtmValue, bool blnIsCData) {
			return GetXMLNode(strName, dtmValue.ToString(cnstStrDateFormat), blnIsCData);
		}
		/// <summary>Obtiene el texto de un nodo</summary>
		/// <param name="strName">Nombre del nodo</param>
		/// <param name="blnValue">Valor del nodo</param>
		public static string GetXMLNode(string strName, bool blnValue, bool blnIsCData) {
			// "yes" and "no" match what the boolean readers recognise.
			return GetXMLNode(strName, (blnValue ? cnstStrTrue : cnstStrFalse), blnIsCData);
		}
		/// <summary>Obtiene el texto de un nodo</summary>
		/// <param name="strName">Nombre del nodo</param>
		/// <param name="strValue">Valor del nodo</param>
		public static string GetXMLNode(string strName, string strValue, bool blnIsCData) {
			// The name and value are inserted unescaped. With blnIsCData the CDATA sits on its own
			// lines, so ("a", "x", true) gives "<a>\n<![CDATA[x]]>\n</a>\n" and the newlines
			// become part of the element's text.
			string strXML = "<" + strName + ">";
			// Si el nodo debe de tener blnIsCData entonces se lo pone
			if (blnIsCData) strXML += "\n<![CDATA[";
			strXML += strValue;
			// Si el nodo debe de tener blnIsCData entonces se lo pone
			if (blnIsCData) strXML += "]]>\n";
			strXML += "</" + strName + ">\n";
			return strXML;
		}
		/// <summary>Formatea el texto de CDATA</summary>
		/// <param name="strValue">Texto con los datos de la CDATA</param>
		public static string GetCData(string strValue) {
			// Unlike GetXMLNode, no line breaks are added around the section.
			return  "<![CDATA[" + strValue + "]]>";
		}

		/// <summary>Procesa el XML con un fichero XSL y lo graba</summary>
		/// <param name="strXML">Texto XML a procesar</param>
		/// <param name="strXSLFileName">Fichero XSL</param>
		/// <param name="strTargetFileName">Fichero destino</param>
		public static void TransformStringXML(string strXML, string strXSLFileName, string strTargetFileName) {
			// Crea un fichero temporal
			string strTempFileName = Path.GetTempFileName();
			// This encoding writes a byte order mark and UTF-8 text. WriteLine adds a trailing
			// newline.
			using (StreamWriter objWriter = new StreamWriter(strTempFileName, false, Encoding.GetEncoding("UTF-8"))) {
				objWriter.WriteLine(strXML);
				objWriter.Close();
			}

			try {
				// Procesa el fichero XML
				XMLHelper.TransformFileXML(strTempFileName, strXSLFileName, strTargetFileName);
			} finally {
				// Borra el fichero temporal
				try {
					// The attributes are reset so a read-only temp file can still be deleted. A failed
					// delete is ignored and leaves the file behind. If the transform throws, the temp
					// file is still deleted and the error goes on to the caller.
					File.SetAttributes(strTempFileName, FileAttributes.Normal);
					File.Delete(strTempFileName);
				} catch { }
			}
		}
		/// <summary>Procesa el XML con un fichero XSL y lo graba</summary>
		/// <param name="strXMLFileName">Fuente XML</param>
		/// <param name="strXSLFileName">Fichero XSL</param>
		/// <param name="strTargetFileName">Fichero destino</param>
		public static void TransformFileXML(string strXMLFileName, string strXSLFileName, string strTargetFileName) {
			XslCompiledTransform objTransform = new XslCompiledTransform();

			// The stylesheet is loaded again on every call, with default settings. Transform
			// creates or overwrites the target file.
			objTransform.Load(strXSLFileName);
			objTransform.Transform(strXMLFileName, strTargetFileName);
		}

		/// <summary>Devuelve el XmlNode de un texto</summary>
		/// <param name="strXML">Texto XML</param>
		/// <param name="strName">Nombre del nodo</param>
		/// <param name="blnAddHeader">Indica si se añade el cabecero XML</param>
		public static XmlNode LoadXMLNode(string strXML, string strName, bool blnAddHeader) {
			// Carga el elemento XML
			XmlDocument objDocument = new XmlDocument();
			// Evita la resolución de entidades externas
			objDocument.XmlResolver = null;
			// Añade la cabecera si está indicado
			if (blnAddHeader) strXML = XMLHelper.GetHeaderFile() + strXML;
			// Carga el contenido
			objDocument.LoadXml(strXML);
			// Busca el nombre del nodo
			foreach (XmlNode objValue in objDocument.ChildNodes) {
				// Only top-level nodes are searched, so strName must be the root element's
				// qualified name. The XML declaration's name is "xml". The first match is
				// returned, null if none. With blnAddHeader true, the text must not already start
				// with a declaration, or LoadXml throws.
				if (objValue.Name == strName) return objValue;
			}
			// Devuelve nulo si no encuentra ningún nodo coincidente
			return null;
		}
	}
}
