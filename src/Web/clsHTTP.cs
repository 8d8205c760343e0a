using System;
using System.Threading;
using System.Net;
using System.IO;

namespace Seldario.Libraries.Helper.Web {
	/// <summary>Clase con las propiedades del servicio HTTP</summary>
	public class clsHTTP {
		/// <summary>Longitud del buffer de lectura</summary>
		private const int cnstIntLengthBuffer = 256;

		/// <summary>Delegado que se lanza al acabar el proceso de descarga</summary>
		/// <param name="strFileName">Nombre del fichero</param>
		/// <param name="blnError">Error producido durante la transferencia</param>
		/// <param name="strError">Texto con la información del error producido</param>
		public delegate void EndDownloadCallback(string strFileName, bool blnError, string strError);

		/// <summary>Descarga un fichero de internet</summary>
		/// <param name="objConnection">Conexión con el repositorio</param>
		/// <param name="strRemoteFileName">Nombre del fichero remoto</param>
		/// <param name="strLocalFileName">Nombre del fichero local</param>
		/// <param name="fncCallback">Función callback que se lanzará al acabar la transferencia</param>
		public void Download(clsProxy objConnection, string strRemoteFileName, string strLocalFileName, EndDownloadCallback fncCallback) {
			// The call returns false only if the item could not be queued. In that case no
			// callback ever runs and the caller gets this exception instead. Failures during the
			// download reach the callback on a pool thread, not this caller.
			if (!ThreadPool.QueueUserWorkItem(DownloadItem, new clsParameters(objConnection, strRemoteFileName, strLocalFileName, fncCallback)))
				throw new Exception("Error en la descarga");
		}
		/// <summary>Descarga un fichero de internet</summary>
		/// <param name="objProxy">Conexión con el repositorio</param>
		/// <param name="strRemoteFileName">Nombre del fichero remoto</param>
		/// <param name="strLocalFileName">Nombre del fichero local</param>
		public void Download(clsProxy objProxy, string strRemoteFileName, string strLocalFileName) {
			// This runs on the caller's thread with no callback, so any failure is rethrown to the
			// caller.
			DownloadItem(new clsParameters(objProxy, strRemoteFileName, strLocalFileName, null));
		}

		/// <summary>Descarga un fichero de internet</summary>
		/// <param name="objStateInfo">Objeto con los parámetros de conexión</param>
		private static void DownloadItem(object objStateInfo) {
			clsParameters objParameters = (clsParameters) objStateInfo;

			// Any exception from the request, the response or the file write is caught below. With
			// a callback it is reported as blnError true plus the message; without one it is
			// rethrown. A callback that throws after a successful download is not called again, and
			// its exception goes no further.
			bool blnDownloaded = false;

			try {
				// Crea la estrutura del proxy
				WebProxy objProxy;
				WebRequest objRequest = WebRequest.Create(objParameters.RemoteFileName);
				// Si existe el servidor proxy, lee las variables
				if (objParameters.Proxy.Enabled) {
					// Proxy must not be null, because Enabled is read on it. When it is disabled,
					// the request keeps its default proxy.
					objProxy = new WebProxy(objParameters.Proxy.Server, objParameters.Proxy.Port);
					objProxy.Credentials = new NetworkCredential(objParameters.Proxy.User, objParameters.Proxy.Password);
					objRequest.Proxy = objProxy;
				}
				// Lee la información de la página
				using (WebResponse objResponse = objRequest.GetResponse()) {
					using (Stream objStream = objResponse.GetResponseStream()) {
						// FileMode.Create overwrites an existing local file. A failure
						// mid-transfer leaves a partial file on disk.
						using (BinaryWriter objStreamWrite = new BinaryWriter(new FileStream(objParameters.LocalFileName, FileMode.Create))) {
							// Lee la información a trozos y la pasa a disco
							byte[] bytBuffer = new byte[cnstIntLengthBuffer];
							int intLength = objStream.Read(bytBuffer, 0, cnstIntLengthBuffer);
							// Read may return fewer than 256 bytes before the end of the stream,
							// and it returns 0 only at the end, so the loop stops on 0. Only
							// intLength bytes are written each time: a final read of 100 bytes
							// writes 100, not 256.
							while (intLength > 0) {
								objStreamWrite.Write(bytBuffer, 0, intLength);
								intLength = objStream.Read(bytBuffer, 0, cnstIntLengthBuffer);
							}
							objStreamWrite.Flush();
							objStreamWrite.Close();
						}
						objStream.Close();
					}
					objResponse.Close();
				}
				blnDownloaded = true;
				// Lanza el proceso final
				if (objParameters.FunctionCallback != null)
					// Lanza el proceso final
					objParameters.FunctionCallback(objParameters.LocalFileName, false, "");
			} catch (Exception objException) {
				// Lanza un error
				if (objParameters.FunctionCallback != null) {
					// Lanza el proceso final si el error es de la descarga y no del callback
					if (!blnDownloaded)
						objParameters.FunctionCallback(objParameters.LocalFileName, true, objException.Message);
				} else
					throw objException;
			}
		}

		/// <summary>Clase con los parámetros de conexión a la descarga</summary>
		private class clsParameters {
			/// <summary>Registro con los parámetros para la conexión</summary>
			private string strRemoteFileName;
			private string strLocalFileName;
			private clsProxy objProxy;
			private EndDownloadCallback fncCallback;

			/// <summary>Inicializa una nueva instancia de la clase</summary>
			/// <param name="objProxy">Proxy de la conexión</param>
			/// <param name="strRemoteFileName">Nombre del fichero remoto</param>
			/// <param name="strLocalFileName">Nombre del fichero local</param>
			/// <param name="fncCallback">Función que se lanzará al acabar la descarga</param>
			public clsParameters(clsProxy objProxy, string strRemoteFileName, string strLocalFileName, EndDownloadCallback fncCallback) {
				// All arguments travel in one object because QueueUserWorkItem passes a single
				// state value.
				this.Proxy = objProxy;
				this.RemoteFileName = strRemoteFileName;
				this.LocalFileName = strLocalFileName;
				this.FunctionCallback = fncCallback;
			}

			/// <summary>Proxy de la conexión</summary>
			public clsProxy Proxy {
				get { return this.objProxy; }
				set { this.objProxy = value; }
			}
			/// <summary>Nombre del fichero remoto</summary>
			public string RemoteFileName {
				get { return this.strRemoteFileName; }
				set { this.strRemoteFileName = value; }
			}
			/// <summary>Nombre del fichero local</summary>
			public string LocalFileName {
				get { return this.strLocalFileName; }
				set { this.strLocalFileName = value; }
			}
			/// <summary>Función que se lanzará al acabar la descarga</summary>
			public EndDownloadCallback FunctionCallback {
				get { return this.fncCallback; }
				set { this.fncCallback = value; }
			}
		}
	}
}
