using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using Xunit;
using Seldario.Libraries.Helper.Web;

namespace Seldario.Libraries.Helper.Tests {
	/// <summary>Pruebas de la descarga HTTP, directa y a través de un proxy</summary>
	public class clsHTTPTests : IDisposable {
		/// <summary>Contenido del fichero remoto: más de un buffer de lectura</summary>
		private static readonly byte[] bytBody = CreateBody();
		/// <summary>Fichero local de la descarga</summary>
		private readonly string strLocalFileName = Path.GetTempFileName();

		/// <summary>Borra el fichero local</summary>
		public void Dispose() => File.Delete(strLocalFileName);

		/// <summary>Crea el contenido del fichero remoto</summary>
		private static byte[] CreateBody() {
			byte[] bytValue = new byte[1000];
			for (int intIndex = 0; intIndex < bytValue.Length; intIndex++)
				bytValue[intIndex] = (byte) (intIndex % 251);
			return bytValue;
		}

		/// <summary>Servidor que devuelve el contenido en /file.txt y 404 en cualquier otra ruta</summary>
		private static clsTestServer StartServer() {
			return new clsTestServer(strHead => strHead.StartsWith("GET /file.txt ") ? clsTestServer.Response("200 OK", bytBody) : clsTestServer.Response("404 Not Found", new byte[0]));
		}

		/// <summary>La descarga en espera escribe el fichero y lanza el error al llamador</summary>
		[Fact]
		public void Download_Waiting_WritesBytesAndThrowsFailure() {
			using (clsTestServer objServer = StartServer()) {
				string strURL = "http://127.0.0.1:" + objServer.Port + "/";

				new clsHTTP().Download(new clsProxy(), strURL + "file.txt", strLocalFileName);
				Assert.Equal(bytBody, File.ReadAllBytes(strLocalFileName));
				WebException objException = Assert.Throws<WebException>(() => new clsHTTP().Download(new clsProxy(), strURL + "missing.txt", strLocalFileName));
				Assert.Equal(HttpStatusCode.NotFound, ((HttpWebResponse) objException.Response).StatusCode);
			}
		}

		/// <summary>La descarga en el pool de hilos avisa del final y del error</summary>
		[Fact]
		public void Download_Callback_ReportsSuccessAndFailure() {
			using (clsTestServer objServer = StartServer()) {
				string strURL = "http://127.0.0.1:" + objServer.Port + "/";

				Assert.Equal((strLocalFileName, false, ""), DownloadWithCallback(strURL + "file.txt"));
				Assert.Equal(bytBody, File.ReadAllBytes(strLocalFileName));
				(string strFileName, bool blnError, string strError) = DownloadWithCallback(strURL + "missing.txt");
				Assert.Equal((strLocalFileName, true), (strFileName, blnError));
				Assert.Contains("404", strError);
				// Un callback que falla tras una descarga correcta no se llama de nuevo con error
				using (ManualResetEventSlim objFirst = new ManualResetEventSlim(), objSecond = new ManualResetEventSlim()) {
					new clsHTTP().Download(new clsProxy(), strURL + "file.txt", strLocalFileName, (strFileName, blnError, strError) => {
						if (objFirst.IsSet) {
							objSecond.Set();
							return;
						}
						objFirst.Set();
						throw new InvalidOperationException("Error del callback");
					});
					Assert.True(objFirst.Wait(TimeSpan.FromSeconds(30)));
					Assert.False(objSecond.Wait(TimeSpan.FromSeconds(1)));
				}
			}
		}

		/// <summary>Lanza la descarga con callback y espera a que se llame</summary>
		private (string, bool, string) DownloadWithCallback(string strURL) {
			(string, bool, string) objResult = default;
			using (ManualResetEventSlim objDone = new ManualResetEventSlim()) {
				new clsHTTP().Download(new clsProxy(), strURL, strLocalFileName, (strFileName, blnError, strError) => {
					objResult = (strFileName, blnError, strError);
					objDone.Set();
				});
				Assert.True(objDone.Wait(TimeSpan.FromSeconds(30)));
			}
			return objResult;
		}

		/// <summary>La petición va al proxy con la URL remota y responde a su petición de credenciales</summary>
		[Fact]
		public void Download_ThroughProxy_SendsUrlAndCredentials() {
			string strAuthorization = "Proxy-Authorization: Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes("usuario:clave")) + "\r\n";
			using (clsTestServer objProxy = new clsTestServer(strHead => strHead.Contains(strAuthorization)
					? clsTestServer.Response("200 OK", bytBody)
					: clsTestServer.Response("407 Proxy Authentication Required", new byte[0], "Proxy-Authenticate: Basic realm=\"proxy\"\r\n"))) {
				new clsHTTP().Download(new clsProxy(true, clsProxy.TypeProxy.HTTP, "127.0.0.1", objProxy.Port, "usuario", "clave"), "http://example.test/file.txt", strLocalFileName);

				Assert.Equal(bytBody, File.ReadAllBytes(strLocalFileName));
				Assert.Equal(2, objProxy.Requests.Count);
				Assert.All(objProxy.Requests, strHead => Assert.StartsWith("GET http://example.test/file.txt HTTP/1.1\r\n", strHead));
				Assert.DoesNotContain("Proxy-Authorization", objProxy.Requests[0]);
			}
		}
	}
}
