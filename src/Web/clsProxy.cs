using System;

namespace Seldario.Libraries.Helper.Web {
	/// <summary>Clase con la conexión de un proxy</summary>
	public class clsProxy {
		/// <summary>Tipos de conexiones</summary>
		public enum TypeProxy { 
			None, Sockets4, Sockets5, HTTP
		}

		/// <summary>Registro con los valores adicionales de la conexión</summary>
		private bool blnEnabled;
		/// <summary>
		/// The fields are stored without validation. Only Enabled, Server, Port, User and Password
		/// are read when a download builds its request.
		/// </summary>
		private string strServer;
		private string strUser;
		private string strPassword;
		private int intPort;
		private TypeProxy intType;

		/// <summary>Inicializa una nueva instancia de la clase</summary>
		public clsProxy() : this (false, TypeProxy.HTTP, null, 80, null, null) {}
		/// <summary>Inicializa una nueva instancia de la clase</summary>
		/// <param name="blnEnabled">Se puede usar el proxy</param>
		/// <param name="intType">Tipo del proxy</param>
		/// <param name="strServer">Servidor</param>
		/// <param name="intPort">Puerto</param>
		/// <param name="strUser">Usuario</param>
		/// <param name="strPassword">Contraseña</param>
		public clsProxy(bool blnEnabled, TypeProxy intType, string strServer, int intPort, string strUser, string strPassword) {
			// The default constructor leaves the proxy disabled, with type HTTP, port 80 and a
			// null server and credentials. Before turning Enabled on, a caller must also set
			// Server, because the download passes Server and Port straight to WebProxy.
			this.Enabled = blnEnabled;
			this.Type = intType;
			this.Server = strServer;
			this.Port = intPort;
			this.User = strUser;
			this.Password = strPassword;
		}

		/// <summary>Servidor</summary>
		public string Server {
			get { return this.strServer; }
			set { this.strServer = value; }
		}
		/// <summary>Número de puerto</summary>
		public int Port {
			get { return this.intPort; }
			set { this.intPort = value; }
		}
		/// <summary>Nombre de usuario</summary>
		public string User {
			get { return this.strUser; }
			set { this.strUser = value; }
		}
		/// <summary>Contraseña</summary>
		public string Password {
			// The password is kept as a plain string and handed unchanged to a NetworkCredential.
			get { return this.strPassword; }
			set { this.strPassword = value; }
		}
		/// <summary>Indica si se permite usar el servidor proxy (true) o no (false)</summary>
		public bool Enabled {
			get { return this.blnEnabled; }
			set { this.blnEnabled = value; }
		}
		/// <summary>Tipo de proxy</summary>
		public TypeProxy Type {
			get { return this.intType; }
			set { this.intType = value; }
		}
	}
}
