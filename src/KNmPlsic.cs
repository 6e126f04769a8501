/*
 * Exposes a COM object that forwards data-access calls (the AS_ methods) and a set of custom
 * operations to a remote WCF service over one session channel, turning results and failures into
 * forms a COM caller can use. Set_Appserver must run first to create the channel and record the
 * endpoint values, and ProgramLogin then keeps the login input. When a call loses its connection,
 * several methods run InicializaServer, which rebuilds the channel from the recorded endpoint and
 * replays the kept login before sending the call once more. Other failures reach the caller as
 * COMException, whose text joins the exception type name with either the service message or a
 * fixed inactivity message.
 */
using System;
using System.Runtime.InteropServices;
using System.ServiceModel;

using Midas;
using KactusDiscovery;


namespace KNmPlsicBD
{
    /// <summary>
    /// AutoDual generates a class interface that both late-bound and early-bound COM clients can
    /// call, and the ProgId lets COM callers create the object by that name. The Guid fixes the
    /// class identity in the registry, so changing it breaks clients that are already registered.
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ComVisible(true)]
    [Guid("A50ABC38-2C22-466B-87C6-69396567EDBF")]
    [ProgId("KNmPlsicBD.KNmPlsic")]

    public class KNmPlsic : IKNmPlsic, IAppServer, System.IDisposable
    {

        /// <summary>
        /// Session channel to the remote service. It is null until Set_Appserver runs, so a call
        /// made earlier fails inside its try block and reaches the caller as a COMException from
        /// the generic handler.
        /// </summary>
        private ServiceReference.IKNmPlsicWCF com;

        /// <summary>
        /// Fixed inactivity text appended to the exception type name when a timeout, and in some
        /// methods a lost connection, is reported to the COM caller.
        /// </summary>
        private string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
        /// <summary>
        /// Last login input, stored by ProgramLogin so that InicializaServer can log in again on a
        /// fresh channel with the same data.
        /// </summary>
        private object g_data_in;
        /// <summary>
        /// Receive the outputs of the login that InicializaServer replays; g_Txterror becomes the
        /// COMException text when that login returns 1.
        /// </summary>
        private object g_data_out;
        private string g_Txterror;
        /// <summary>
        /// Endpoint values recorded by Set_Appserver and reused by InicializaServer to rebuild the
        /// channel.
        /// </summary>
        private string g_host;
        private string g_port;

        //EMPIEZAN LAS FUNCIONES PARA EL COM
        //------------------------------------------------------

        public KNmPlsic()
        {
         
        }


        /// <summary>
        /// Sends the client's pending changes to the named provider. On connection loss it
        /// reconnects, logs in again and resends the same Delta once; on a timeout it reconnects and
        /// logs in again, but reports the inactivity message instead of resending.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            try
            {

                object t = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                // A null result is handed to COM as DBNull.Value, so the caller sees a database
                // null rather than an empty variant.
                if (t == null)
                {
                    return DBNull.Value;
                }

                return t;

            }
            catch (FaultException ex)
            {
                // FaultException derives from CommunicationException, so this handler must stay
                // first; otherwise a fault reported by the service would trigger a reconnect and a
                // resend.
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                // The resend sits outside the try block, so if it fails again, these handlers do
                // not wrap that exception and no further attempt is made.
                InicializaServer();
                object t = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (t == null)
                {
                    return DBNull.Value;
                }

                return t;
            }
            catch (TimeoutException ex)
            {
                // The server may already have applied the Delta, so it is not resent.
                InicializaServer();
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {

                // Example: an InvalidCastException becomes a message that starts with
                // System.InvalidCastException followed directly by its text, with no separator
                // between them.
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }
        /// <summary>
        /// Normalizes the COM inputs before forwarding them: a null CommandText becomes an empty
        /// string, and Params is always sent as an object array.
        /// </summary>
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {

            if (CommandText == null)
            {
                CommandText = "";
            }
            // A DBNull Params becomes an empty string, which the next step wraps. DBNull gives
            // {""}, a scalar 5 gives {5}, and an object[] {1, 2} is sent unchanged.
            if (Params is DBNull)
            {
                Params = "";
            }

            object[] pparam;

            if (Params is object[] && !(Params is DBNull))
            {
                pparam = (object[])Params;
            }
            else
            {
                pparam = new object[1];
                pparam[0] = Params;
            }


            try
            {
                object Demo = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref pparam, ref OwnerData);
                // Params is reset to an empty string on return, so values the service writes back
                // into pparam are not copied to the caller.
                Params = "";
                return Demo;


            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);

            }
            catch (CommunicationException)
            {
                InicializaServer();
                object Demo = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref pparam, ref OwnerData);

                Params = "";
                return Demo;
            }
            catch (TimeoutException)
            {
                // Unlike AS_ApplyUpdates, a timeout here reconnects, logs in again and sends the
                // read again.
                InicializaServer();
                object Demo = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref pparam, ref OwnerData);
                Params = "";
                return Demo;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }
        public object AS_DataRequest(string ProviderName, object Data)
        {

            // Data must be DBNull or an object[], and DBNull is sent as {""}. The cast runs before
            // the try block, so any other type raises InvalidCastException directly instead of a
            // COMException from these handlers. A null Data passes the check and is sent as null.
            object[] dat = null;
            if (!(Data is DBNull))
            {
                dat = (object[])Data;
            }
            else
            {
                dat = new object[1];
                dat[0] = "";
            }


            try
            {
                object Demo = com.AS_DataRequest(ProviderName, dat);
                return Demo;

            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);


            }
            catch (CommunicationException)
            {
                // A lost connection reconnects and resends once. A timeout only reports the
                // inactivity message and does not rebuild the channel.
                InicializaServer();
                object Demo = com.AS_DataRequest(ProviderName, dat);
                return Demo;
            }
            catch (TimeoutException e)
            {

                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }
        public object AS_GetProviderNames()
        {
            try
            {

                object Demo = com.AS_GetProviderNames();

                return Demo;


            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);

            }
            catch (CommunicationException)
            {
                // Same reconnect-and-resend step as the other AS_ reads; it takes no input, so
                // nothing needs to be rebuilt before the second call.
                InicializaServer();
                object Demo = com.AS_GetProviderNames();

                return Demo;
            }
            catch (TimeoutException e)
            {
                // Timeouts are reported here without reconnecting, so the next call uses the same
                // channel.
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception ex)
            {


                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                object Demo = com.AS_GetParams(ProviderName, ref OwnerData);
                return Demo;



            }
            catch (FaultException ex)
            {

                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                // The same OwnerData reference is passed again, so any value written by the failed
                // first attempt is what the resend carries.
                object Demo = com.AS_GetParams(ProviderName, ref OwnerData);

                return Demo;
            }
            catch (TimeoutException e)
            {

                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception ex)
            {

                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }
        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                object Demo = com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
                return Demo;
            }
            catch (FaultException ex)
            {

                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                // Row and RequestType are resent unchanged after the channel and login are
                // rebuilt.
                InicializaServer();
                object Demo = com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
                return Demo;
            }
            catch (TimeoutException e)
            {

                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception ex)
            {

                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {

            try
            {

                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);

            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);


            }
            catch (CommunicationException ex)
            {
                // Unlike the other AS_ calls, a lost connection is not retried here, and only the
                // service message is passed on, without the type name.
                throw new COMException(ex.Message);

            }
            catch (TimeoutException e)
            {

                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception ex)
            {

                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }


        // FUNCIONES PERSONALIZADAS DE KACTUS
        // ---------------------------------------------------------------
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {

            try
            {
                // Stored before the cast and the call, so a later reconnect replays this input
                // even when this login fails.
                g_data_in = p_data_in;

                object[] data_in = (object[])p_data_in;
                object[] data_out;

                int Demo = com.ProgramLogin(data_in, out data_out, out p_txtError);

                p_data_out = data_out;

                return Demo;


            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);

            }
            catch (CommunicationException ex)
            {

                // Connection failures and timeouts are not thrown. They return 0, with 0 in
                // p_data_out and the exception text as the error. InicializaServer, which calls
                // this method, treats only a result of 1 as a failed login.
                p_data_out = 0;
                p_txtError = ex.Message;
                return 0;

            }
            catch (TimeoutException ex)
            {


                p_data_out = 0;
                p_txtError = ex.Message;
                return 0;
            }
            catch (Exception ex)
            {

                throw new COMException(ex.Message);
            }
        }
        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] arr;
            // DBNull input is sent as {""}. The cast to object[] is outside the try block, so any
            // other input that is not an array fails with an InvalidCastException that these
            // handlers do not wrap.
            if (pDataIN is DBNull)
            {
                arr = new object[1];
                arr[0] = "";
            }
            else
            {
                arr = (object[])pDataIN;
            }

            try
            {
                object[] data_out;

                int Demo = com.Generic(arr, out data_out);

                pDataOUT = data_out;

                return Demo;





            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);

            }
            catch (CommunicationException ex)
            {
                // Nothing is resent here: a lost connection and a timeout both report the
                // inactivity message.
                throw new COMException(ex.GetType().FullName + Message);


            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);

            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }


        public DateTime BuscarFechaServidor()
        {
            try
            {

                DateTime Demo = com.BuscarFechaServidor();
                return Demo;


            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);

            }
            catch (CommunicationException ex)
            {

                // From this method on, the messages put two spaces between the type name and the
                // text.
                throw new COMException(ex.GetType().FullName + "  " + Message);


            }
            catch (TimeoutException ex)
            {

                throw new COMException(ex.GetType().FullName + "  " + Message);

            }
            catch (Exception ex)
            {

                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {

                com.ActualizarSalidas(pStCodProg);




            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);

            }
            catch (CommunicationException ex)
            {
                // ActualizarSalidas, BuscarPathProgramaArreglo, GenerarRMT and AsignaEmpresa
                // report a lost connection without reconnecting, the same as BuscarFechaServidor.
                throw new COMException(ex.GetType().FullName + "  " + Message);


            }
            catch (TimeoutException ex)
            {

                throw new COMException(ex.GetType().FullName + "  " + Message);

            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {

            try
            {
                // The cast sits inside the try block, so an argument that is not an array becomes
                // a COMException through the generic handler.
                object[] pArrayIN = (object[])pArrPrograma;

                object[] data_out;

                com.BuscarPathProgramaArreglo(pArrayIN, pStParams, pStTipUsua, pStCodUsua, out data_out);

                // The service's output array is passed back as the COM out value; it is left
                // unassigned only when an exception is thrown.
                pDataOUT = data_out;



            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);

            }
            catch (CommunicationException ex)
            {

                throw new COMException(ex.GetType().FullName + "  " + Message);


            }
            catch (TimeoutException ex)
            {

                throw new COMException(ex.GetType().FullName + "  " + Message);

            }
            catch (Exception ex)
            {

                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        public int GenerarRMT(object pDataIN)
        {

            try
            {
                object[] pArrayIN = (object[])pDataIN;

                int reto = com.GenerarRMT(pArrayIN);
                return reto;


            }

            catch (FaultException ex)
            {
                throw new COMException(ex.Message);

            }
            catch (CommunicationException ex)
            {

                throw new COMException(ex.GetType().FullName + "  " + Message);


            }
            catch (TimeoutException ex)
            {

                throw new COMException(ex.GetType().FullName + "  " + Message);

            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        public void AsignaEmpresa(object pDataIN)
        {

            try
            {
                // A null pDataIN casts to null and is sent as is; any other type that is not an
                // array ends in the generic handler.
                object[] pArrayIN = (object[])pDataIN;

                com.AsignaEmpresa(pArrayIN);


            }

            catch (FaultException ex)
            {
                throw new COMException(ex.Message);

            }
            catch (CommunicationException ex)
            {

                throw new COMException(ex.GetType().FullName + "  " + Message);


            }
            catch (TimeoutException ex)
            {

                throw new COMException(ex.GetType().FullName + "  " + Message);

            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {



            try
            {
                object[] pArrayIN = (object[])pDataIN;

                object[] data_out;

                int reto = com.EjecutarSQL(pArrayIN, out data_out, out pStError);
                pDataOUT = data_out;

                return reto;



            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);

            }
            catch (CommunicationException)
            {
                // The cast is repeated because pArrayIN from the try block is out of scope here;
                // the statement is sent once more after reconnecting.
                InicializaServer();
                object[] pArrayIN = (object[])pDataIN;
                object[] data_out;
                int reto = com.EjecutarSQL(pArrayIN, out data_out, out pStError);
                pDataOUT = data_out;

                return reto;
            }
            catch (TimeoutException ex)
            {
                // The server may already have run the statement, so it is not resent.
                InicializaServer();
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {

                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        public int Procesar(object pDataIn, out object pDataOut, out string pStError)
        {
            try
            {
                object[] pArrayIN = (object[])pDataIn;

                object[] data_out;

                int r = com.Procesar(pArrayIN, out data_out, out pStError);

                pDataOut = data_out;
                return r;


            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {


                // As in ProgramLogin, transport failures are returned as 0 with the message in
                // pStError rather than thrown, and nothing is resent.
                pDataOut = 0;
                pStError = ex.Message;
                return 0;


            }
            catch (TimeoutException ex)
            {

                pDataOut = 0;
                pStError = ex.Message;
                return 0;


            }
            catch (Exception ex)
            {

                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }

        }

        public int Progreso(object pDataIn, out object pDataOut, out string pStError)
        {
            try
            {

                object[] pArrayIN = (object[])pDataIn;

                object[] data_out;

                int r = com.Progreso(pArrayIN, out data_out, out pStError);

                pDataOut = data_out;
                return r;


            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                object[] pArrayIN = (object[])pDataIn;

                object[] data_out;

                int r = com.Progreso(pArrayIN, out data_out, out pStError);

                pDataOut = data_out;
                return r;
            }
            catch (TimeoutException)
            {
                // Unlike EjecutarSQL, a timeout here reconnects and resends the same input.
                InicializaServer();
                object[] pArrayIN = (object[])pDataIn;

                object[] data_out;

                int r = com.Progreso(pArrayIN, out data_out, out pStError);

                pDataOut = data_out;
                return r;
            }
            catch (Exception ex)
            {

                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

    
        /// <summary>
        /// Rebuilds the channel from the stored endpoint, then replays the stored login on it. The
        /// contract requires a session, so the new channel needs its own login before the call is
        /// resent. A login result of 1 is raised as a COMException that carries the service error
        /// text, and it propagates out of the calling catch block.
        /// </summary>
        private void InicializaServer()
        {

            Set_Appserver(g_host, g_port);
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
            {
                throw new COMException(g_Txterror);
            }
        }


        /// <summary>
        /// Stores the two endpoint values for later reconnects and replaces the channel. The
        /// previous channel is aborted first.
        /// </summary>
        public void Set_Appserver(string valueA, string valueB)
        {
            g_host = valueA;
            g_port = valueB;
            // Abort drops the old channel at once, without a graceful close that could throw on a
            // faulted channel.
            if (com != null)
            {
                ((System.ServiceModel.IClientChannel)com).Abort();
            }

            com=new ServiceWrapper<ServiceReference.IKNmPlsicWCF>(valueA, valueB).Channel;
        }

   
        private void OnChannelFaulted(object sender, EventArgs e)
        {
        }


        #region IDisposable Support

        public void Dispose()
        {
            if (com != null)
            {
                // Close on a faulted WCF channel throws, so a faulted channel is aborted instead.
                if (((System.ServiceModel.IClientChannel)com).State == System.ServiceModel.CommunicationState.Faulted)
                {
                    ((System.ServiceModel.IClientChannel)com).Abort();
                }
                else
                {
                    ((System.ServiceModel.ICommunicationObject)com).Close();
                }
            }
        }
        #endregion IDisposable Support

    }

    /// <summary>
    /// COM interface for the setup, login and custom operations. The AS_ data-access methods are
    /// reached through IAppServer instead, and this Guid identifies the interface to COM clients.
    /// </summary>
    [ComVisible(true)]
    [Guid("0E92BD9C-0EBA-42D2-B0B8-DC6CE2040108")]
    public interface IKNmPlsic
    {

        /// <summary>
        /// Must be called first, because it creates the channel that every other member uses.
        /// </summary>
        void Set_Appserver(string valueA, string valueB);

        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
        int Generic(object pDataIN, out object pDataOUT);


        DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);

        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);
        int GenerarRMT(object pDataIN);

        void AsignaEmpresa(object pDataIN);

        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
        int Procesar(object pDataIn, out object pDataOut, out string pStError);
        int Progreso(object pDataIn, out object pDataOut, out string pStError);

    }
}
