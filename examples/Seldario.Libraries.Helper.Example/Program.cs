/*
 * Exercises the helper libraries from the command line. It builds an XML text, reads its values
 * back and prints them, then renders it through Example.xsl both from the text and from a file. It
 * then assembles an HTML page and downloads the URL twice: first blocking, then with a thread-pool
 * callback. Every output goes into the given folder. The exit code is 2 for wrong arguments, 1 for
 * a failed download and 0 for success.
 */
using System;
using System.IO;
using System.Threading;
using System.Xml;
using Seldario.Libraries.Helper.HTML;
using Seldario.Libraries.Helper.Web;
using Seldario.Libraries.Helper.XML;

namespace Seldario.Libraries.Helper.Example {
	/// <summary>Programa de ejemplo: XML, transformación XSL, página HTML y descarga de un fichero</summary>
	public class Program {
		/// <summary>Punto de entrada: url carpeta [servidorProxy puerto usuario contraseña]</summary>
		public static int Main(string[] args) {
			// Two arguments mean no proxy, and six add the proxy server, port, user and password;
			// any other count prints the usage and exits with 2.
			if (args.Length != 2 && args.Length != 6) {
				Console.WriteLine("Uso: url carpeta [servidorProxy puerto usuario contraseña]");
				return 2;
			}
			string strURL = args[0], strFolder = Directory.CreateDirectory(args[1]).FullName;
			string strLocalFileName = Path.Combine(strFolder, Path.GetFileName(new Uri(strURL).LocalPath));
			string strXSLFileName = Path.Combine(AppContext.BaseDirectory, "Example.xsl");
			clsProxy objProxy = args.Length == 6 ? new clsProxy(true, clsProxy.TypeProxy.HTTP, args[2], int.Parse(args[3]), args[4], args[5]) : new clsProxy();

			// Escribe el XML y lo vuelve a leer
			string strXML = "<data name=\"" + XMLHelper.Format("Canción \"única\"") + "\">\n" + XMLHelper.GetXMLNode("count", 42, false)
				+ XMLHelper.GetXMLNode("date", DateTime.Now, false) + XMLHelper.GetXMLNode("enabled", true, false)
				+ XMLHelper.GetXMLNode("note", "Nota con <marcas> & símbolos", true) + "</data>";
			// Passing true makes the loader add the XML header, which strXML does not have.
			XmlNode objNode = XMLHelper.LoadXMLNode(strXML, "data", true);
			Console.WriteLine("Nombre: " + XMLHelper.GetAttribute(objNode, "name", "") + ", cantidad: " + XMLHelper.GetValue(objNode["count"], 0)
				+ ", fecha: " + XMLHelper.GetValue(objNode["date"], DateTime.MinValue) + ", activo: " + XMLHelper.GetValue(objNode["enabled"], false)
				+ ", nota: " + objNode["note"].InnerText.Trim());

			// Transforma el XML desde el texto y desde un fichero
			string strXMLFileName = Path.Combine(strFolder, "data.xml");
			string strDocument = XMLHelper.GetHeaderFile() + strXML;
			File.WriteAllText(strXMLFileName, strDocument);
			XMLHelper.TransformStringXML(strDocument, strXSLFileName, Path.Combine(strFolder, "string.html"));
			XMLHelper.TransformFileXML(strXMLFileName, strXSLFileName, Path.Combine(strFolder, "file.html"));

			// Genera la página HTML
			HTMLBuilderHelper objInner = new HTMLBuilderHelper(), objHTML = new HTMLBuilderHelper();
			objInner.Add(2, "Sección anidada:\tfin");
			objHTML.AddHeader("Página de ejemplo", "estilo.css");
			objHTML.Add("Descarga de " + strURL + "\nvalores:");
			objHTML.Add(1, 42);
			objHTML.Add(1, DateTime.Now);
			objHTML.Add(2, true);
			// The link is relative and resolves from page.html because the download lands in the
			// same folder. The anchor ends without a line break, so the nested builder's text
			// follows it on the same line.
			objHTML.AddAnchor(Path.GetFileName(strLocalFileName), "Fichero descargado");
			objHTML.Add(objInner);
			objHTML.AddFoot();
			File.WriteAllText(Path.Combine(strFolder, "page.html"), objHTML.ToString());

			// Descarga el fichero en espera y después en el pool de hilos
			try {
				new clsHTTP().Download(objProxy, strURL, strLocalFileName);
				Console.WriteLine("Descargado: " + strLocalFileName + " (" + new FileInfo(strLocalFileName).Length + " bytes)");
			} catch (Exception objException) {
				Console.WriteLine("Error en la descarga: " + objException.Message);
				return 1;
			}
			bool blnCallbackError = true;
			// The event hands the end of the callback back to Main. Wait has no timeout, so Main
			// returns only after the callback has run and set blnCallbackError.
			using (ManualResetEventSlim objDone = new ManualResetEventSlim()) {
				new clsHTTP().Download(objProxy, strURL, strLocalFileName, (strFileName, blnError, strError) => {
					Console.WriteLine("Callback: " + strFileName + ", error: " + blnError + " " + strError);
					blnCallbackError = blnError;
					objDone.Set();
				});
				objDone.Wait();
			}
			return blnCallbackError ? 1 : 0;
		}
	}
}
