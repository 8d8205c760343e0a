using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace Seldario.Libraries.Helper.Tests {
	/// <summary>Servidor HTTP de pruebas en 127.0.0.1: guarda la cabecera de cada petición y responde con la función indicada</summary>
	internal class clsTestServer : IDisposable {
		private readonly TcpListener objListener = new TcpListener(IPAddress.Loopback, 0);
		private readonly Func<string, byte[]> fncAnswer;
		/// <summary>Cabeceras de las peticiones recibidas</summary>
		public readonly List<string> Requests = new List<string>();

		/// <summary>Arranca el servidor en un puerto libre</summary>
		/// <param name="fncAnswer">Función que devuelve la respuesta completa a una cabecera de petición</param>
		public clsTestServer(Func<string, byte[]> fncAnswer) {
			this.fncAnswer = fncAnswer;
			objListener.Start();
			Task.Run(Serve);
		}

		/// <summary>Puerto del servidor</summary>
		public int Port => ((IPEndPoint) objListener.LocalEndpoint).Port;

		/// <summary>Compone una respuesta HTTP que cierra la conexión</summary>
		public static byte[] Response(string strStatus, byte[] bytBody, string strHeaders = "") {
			byte[] bytHead = Encoding.ASCII.GetBytes("HTTP/1.1 " + strStatus + "\r\n" + strHeaders + "Content-Length: " + bytBody.Length + "\r\nConnection: close\r\n\r\n");
			byte[] bytResponse = new byte[bytHead.Length + bytBody.Length];
			bytHead.CopyTo(bytResponse, 0);
			bytBody.CopyTo(bytResponse, bytHead.Length);
			return bytResponse;
		}

		/// <summary>Atiende las conexiones una a una hasta que se para el servidor</summary>
		private async Task Serve() {
			try {
				while (true) {
					using (TcpClient objClient = await objListener.AcceptTcpClientAsync()) {
						NetworkStream objStream = objClient.GetStream();
						StringBuilder sbHead = new StringBuilder();
						byte[] bytBuffer = new byte[1024];
						int intLength;
						while (!sbHead.ToString().Contains("\r\n\r\n") && (intLength = await objStream.ReadAsync(bytBuffer, 0, bytBuffer.Length)) > 0)
							sbHead.Append(Encoding.ASCII.GetString(bytBuffer, 0, intLength));
						lock (Requests) Requests.Add(sbHead.ToString());
						byte[] bytResponse = fncAnswer(sbHead.ToString());
						await objStream.WriteAsync(bytResponse, 0, bytResponse.Length);
					}
				}
			} catch (Exception) { }
		}

		/// <summary>Para el servidor</summary>
		public void Dispose() => objListener.Stop();
	}
}
