// Stand-in for the application server that KNmPlsic calls over WCF; the real one is a whole
// back-end program that cannot be had here. Every reply is computed from the request. Provider
// data is kept in memory; a data packet is a byte[] of UTF-8 text, one record a line.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Text;
using System.Threading;
using KNmPlsicBD.ServiceReference;

namespace AppServer
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class AppServer : IKNmPlsicWCF
    {
        static readonly Dictionary<string, List<string>> Providers = new Dictionary<string, List<string>>();
        static readonly Dictionary<string, object> ProviderParams = new Dictionary<string, object>();
        static int processes;
        // A test sets this to hold the reply of AS_ApplyUpdates and EjecutarSQL after the work is done.
        public static int ReplyDelay;
        string user;

        public static ServiceHost Open(int port)
        {
            var host = new ServiceHost(typeof(AppServer));
            host.AddServiceEndpoint(typeof(IKNmPlsicWCF), new NetTcpBinding(SecurityMode.None), "net.tcp://localhost:" + port + "/KNmPlsicWCF");
            host.Open();
            return host;
        }

        static void Main(string[] args)
        {
            Open(int.Parse(args[0]));
            Console.WriteLine("AppServer listening on net.tcp://localhost:" + args[0] + "/KNmPlsicWCF");
            Thread.Sleep(Timeout.Infinite);
        }

        static string[] Lines(object packet)
        {
            return packet is byte[] ? Encoding.UTF8.GetString((byte[])packet).Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries) : new string[0];
        }

        static byte[] Packet(IEnumerable<string> lines)
        {
            return Encoding.UTF8.GetBytes(string.Join("\n", lines));
        }

        void LoggedIn()
        {
            if (user == null) throw new FaultException("Debe iniciar sesión antes de usar el servidor");
        }

        List<string> Records(string provider)
        {
            LoggedIn();
            lock (Providers)
            {
                if (!Providers.ContainsKey(provider)) Providers[provider] = new List<string>();
                return Providers[provider];
            }
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            var records = Records(ProviderName);
            lock (Providers) records.AddRange(Lines(Delta));
            ErrorCount = 0;
            Thread.Sleep(ReplyDelay);
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            string[] records;
            lock (Providers) records = Records(ProviderName).Take(Count == -1 ? int.MaxValue : Count).ToArray();
            RecsOut = records.Length;
            return Packet(records);
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            LoggedIn();
            return Packet(Data.Select(item => Convert.ToString(item)));
        }

        public object AS_GetProviderNames()
        {
            LoggedIn();
            lock (Providers) return Packet(Providers.Keys.ToArray());
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            LoggedIn();
            lock (Providers) return ProviderParams.ContainsKey(ProviderName) ? ProviderParams[ProviderName] : Packet(new string[0]);
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            var records = Records(ProviderName);
            lock (Providers) return Packet(Lines(Row).Where(records.Contains).ToArray());
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            LoggedIn();
            lock (Providers) ProviderParams[ProviderName] = Params;
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            pDataOUT = null;
            pStError = "";
            if (string.IsNullOrEmpty(Convert.ToString(pDataIN[0])) || string.IsNullOrEmpty(Convert.ToString(pDataIN[1])))
            {
                pStError = "Usuario o contraseña vacíos";
                return 1;
            }
            user = Convert.ToString(pDataIN[0]);
            pDataOUT = new object[] { user };
            return 0;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            LoggedIn();
            pDataOUT = pDataIN;
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            LoggedIn();
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            LoggedIn();
            Console.WriteLine(user + ": ActualizarSalidas " + pStCodProg);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            LoggedIn();
            pDataOUT = pArrPrograma.Select(code => (object)Path.GetFullPath(code + ".exe")).ToArray();
        }

        public int GenerarRMT(object[] pDataIN)
        {
            LoggedIn();
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            LoggedIn();
            Console.WriteLine(user + ": AsignaEmpresa " + string.Join(", ", pDataIN));
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            LoggedIn();
            pDataOUT = new object[] { pDataIN[0] };
            pStError = "";
            if (string.IsNullOrEmpty(Convert.ToString(pDataIN[0])))
            {
                pStError = "El texto SQL está vacío";
                return 1;
            }
            Thread.Sleep(ReplyDelay);
            return 0;
        }

        public int Procesar(object[] pDataIn, out object[] pDataOut, out string pStError)
        {
            LoggedIn();
            pDataOut = new object[] { Interlocked.Increment(ref processes) };
            pStError = "";
            return 0;
        }

        public int Progreso(object[] pDataIn, out object[] pDataOut, out string pStError)
        {
            LoggedIn();
            int number = Convert.ToInt32(pDataIn[0]);
            pDataOut = new object[] { number, 100 };
            pStError = "";
            if (number < 1 || number > processes)
            {
                pStError = "Proceso " + number + " desconocido";
                return 1;
            }
            return 100;
        }
    }
}
