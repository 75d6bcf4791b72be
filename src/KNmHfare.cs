/*
 * Exposes a WCF service to COM clients by forwarding each call to a channel of IKNmHfareWCF. COM
 * variants such as DBNull or a single value are turned into the object[] arrays the contract
 * expects, and service errors come back as COMException. Set_Appserver must run first to build the
 * channel, and ProgramLogin should run next because it records the login input. InicializaServer
 * later replays those saved arguments to rebuild the channel and log in again. A few calls retry
 * once after that reconnect; the rest report failures, often with the fixed inactivity message.
 */
using System;
using System.Runtime.InteropServices;
using KactusDiscovery;
using System.ServiceModel;
using KNmHfareBD.ServiceReference;

namespace KNmHfareBD
{
    /// <summary>
    /// AutoDual gives COM clients a dual interface over all public members of the class, and the
    /// ProgId lets late-bound clients create it by name.
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDual), Guid("6699D40F-C837-4197-AC39-358666E63443"), ProgId("KNmHfareBD.KNmHfare"), ComVisible(true)]
    public class KNmHfare : IKNmHfare, Midas.IAppServer, IDisposable
    {
        /// <summary>
        /// Spanish notice that the idle time was exceeded and the user must log in again. It is
        /// used as the COMException text for communication and timeout failures that are not
        /// retried.
        /// </summary>
        string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
        /// <summary>
        /// Channel built by Set_Appserver and replaced on every reconnect. It is null until
        /// Set_Appserver runs, so a call made before that fails inside its try and surfaces as a
        /// COMException naming NullReferenceException.
        /// </summary>
        IKNmHfareWCF com;
        /// <summary>
        /// Login input saved by ProgramLogin so InicializaServer can send the same login again.
        /// </summary>
        private object g_data_in;
        /// <summary>
        /// Receives the output of a replayed login. g_Txterror receives its error text, which
        /// becomes the COMException message when that login fails.
        /// </summary>
        private object g_data_out;
        private string g_Txterror;
        /// <summary>
        /// Last arguments given to Set_Appserver, reused by InicializaServer to rebuild the
        /// channel.
        /// </summary>
        private string g_valueA;
        private string g_valueB;
        # region IAppServer Members
        /// <summary>
        /// Sends a delta to the service. On a communication or timeout failure it reconnects and
        /// tries exactly once more, so ErrorCount and OwnerData then come from the second call.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Object retorno;
            try
            {
                retorno = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);

                // A null result is returned as DBNull.Value so the COM caller receives a null
                // variant rather than an empty one.
                if (retorno == null)
                {
                    return (DBNull.Value);
                }
                else
                {
                    return (retorno);
                }
            }
            catch (System.ServiceModel.FaultException fex)
            {
                // FaultException derives from CommunicationException, so it has to be caught
                // first. Otherwise a service-side fault would trigger a reconnect and a retry
                // instead of being reported.
                throw new System.Runtime.InteropServices.COMException(fex.Message);
            }
            catch (CommunicationException CEx)
            {
                // The retry runs inside this catch block, so an exception from it is not handled
                // by the catch clauses of this method.
                InicializaServer();
                retorno = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);

                if (retorno == null)
                {
                    return (DBNull.Value);
                }
                else
                {
                    return (retorno);
                }
            }
            catch (System.TimeoutException ex)
            {
                InicializaServer();
                retorno = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);

                if (retorno == null)
                {
                    return (DBNull.Value);
                }
                else
                {
                    return (retorno);
                }
            }
            catch (Exception ex)
            {
                // Type name and message are joined with no separator, e.g.
                // "System.InvalidCastException" followed directly by the message text.
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }
        /// <summary>
        /// Normalises the COM arguments before the call. A null CommandText becomes "". A DBNull
        /// Params becomes "" and is then wrapped as { "" }, a scalar such as 5 becomes { 5 }, and
        /// an object[] is passed unchanged.
        /// </summary>
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            if (CommandText == null)
            {
                CommandText = "";
            }
            if (Params is System.DBNull)
            {
                Params = "";
            }
            object[] arrObj;
            // The DBNull test can never be true here, because DBNull was already replaced by ""
            // above.
            if ((Params is object[]) && !(Params is System.DBNull))
            {
                arrObj = (object[])Params;
            }
            else
            {
                arrObj = new object[1];
                arrObj[0] = Params;
            }
            Object retorno;
            try
            {
                retorno = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref arrObj, ref OwnerData);
                // Params is reset to "" after the call, so whatever the service writes back into
                // arrObj is not returned to the COM caller.
                Params = "";
                return (retorno);
            }
            catch (System.ServiceModel.FaultException fex)
            {
                throw new System.Runtime.InteropServices.COMException(fex.Message);
            }
            catch (CommunicationException CEx)
            {
                InicializaServer();
                retorno = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref arrObj, ref OwnerData);
                Params = "";
                return (retorno);
            }
            catch (System.TimeoutException ex)
            {
                InicializaServer();
                retorno = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref arrObj, ref OwnerData);
                Params = "";
                return (retorno);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }
        /// <summary>
        /// Any non-DBNull Data must already be an object[]. The cast runs before the try, so a
        /// scalar value throws InvalidCastException without being converted to COMException.
        /// </summary>
        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] arrObj;
            if (!(Data is System.DBNull))
            {
                arrObj = (Object[])Data;
            }
            else
            {
                arrObj = new object[1];
                arrObj[0] = "";
            }
            try
            {
                return com.AS_DataRequest(ProviderName, arrObj);
            }
            catch (System.ServiceModel.FaultException fex)
            {
                throw new System.Runtime.InteropServices.COMException(fex.Message);
            }
            catch (CommunicationException CEx)
            {
                // Only communication failures are retried here; a timeout is reported with the
                // inactivity message, unlike in AS_ApplyUpdates and AS_GetRecords.
                InicializaServer();
                return com.AS_DataRequest(ProviderName, arrObj);
            }
            catch (System.TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }
        public object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();
            }
            catch (System.ServiceModel.FaultException fex)
            {
                throw new System.Runtime.InteropServices.COMException(fex.Message);
            }
            catch (CommunicationException CEx)
            {
                // Reconnects and retries once. A timeout is not retried.
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (System.TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }
        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException fex)
            {
                throw new System.Runtime.InteropServices.COMException(fex.Message);
            }
            catch (CommunicationException CEx)
            {
                // Reconnects and retries once, with OwnerData passed back by ref from the second
                // call.
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (System.TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }
        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException fex)
            {
                throw new System.Runtime.InteropServices.COMException(fex.Message);
            }
            catch (CommunicationException CEx)
            {
                // Reconnects and retries once. A timeout is not retried.
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (System.TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }
        /// <summary>
        /// Unlike the other IAppServer members, this one never reconnects. A communication failure
        /// is reported with its own message and no type name.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException fex)
            {
                throw new System.Runtime.InteropServices.COMException(fex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }
        #endregion
        /// <summary>
        /// Leaves the channel unset; Set_Appserver must be called before any service method.
        /// </summary>
        public KNmHfare()
        {
        }

        /// <summary>
        /// Reconnects using the last Set_Appserver arguments and the last login input. A return of
        /// 1 from ProgramLogin is treated as a failed login, as is a connection or timeout failure,
        /// for which ProgramLogin also returns 1.
        /// </summary>
        private void InicializaServer()
        {
            // Passes the saved arguments back through Set_Appserver, which also aborts the old,
            // possibly faulted channel.
            Set_Appserver(g_valueA, g_valueB);
            int retorno = ProgramLogin(g_data_in, out g_data_out, out g_Txterror);
            if (retorno == 1)
            {
                // Because callers reach this from inside their catch blocks, this exception
                // replaces the original communication or timeout error.
                throw new System.Runtime.InteropServices.COMException(g_Txterror);
            }
        }

        public void Set_Appserver(string valueA, string valueB)
        {
            g_valueA = valueA;
            g_valueB = valueB;
            // The previous channel, which may be faulted, is aborted once the new one is made.
            IKNmHfareWCF previous = com;
            // The new channel is assigned before the old one is aborted, so com never refers to an
            // aborted channel.
            com = new KactusDiscovery.ServiceWrapper<IKNmHfareWCF>(valueA, valueB).Channel;
            if (previous != null)
                ((ICommunicationObject)previous).Abort();
        }

        private void OnChannelFaulted(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// A faulted WCF channel throws if Close is called on it, so it is aborted instead. A
        /// healthy channel is closed normally.
        /// </summary>
        public void Dispose()
        {
            if (com != null)
            {
                if (((ICommunicationObject)com).State == CommunicationState.Faulted)
                    ((ICommunicationObject)com).Abort();
                else
                    ((ICommunicationObject)com).Close();
            }
        }


        /// <summary>
        /// Returns the service's login code. Communication and timeout failures are not thrown:
        /// they return 1, which InicializaServer treats as a failed login.
        /// </summary>
        public int ProgramLogin(object p_data_in, out object p_data_out, out String p_txtError)
        {
            try
            {
                // The input is saved before the cast, so even input that fails the cast is kept
                // for a later replay.
                g_data_in = p_data_in;
                // A non-array input throws InvalidCastException, which the last catch turns into a
                // COMException carrying only the message.
                object[] pDataIN = (Object[])p_data_in;
                object[] pDataOUT;
                int retorno = com.ProgramLogin(pDataIN, out pDataOUT, out p_txtError);
                p_data_out = pDataOUT;
                return retorno;
            }
            catch (System.ServiceModel.FaultException fex)
            {
                throw new System.Runtime.InteropServices.COMException(fex.Message);
            }
            catch (CommunicationException ex)
            {
                // p_data_out becomes a boxed 0 rather than an array, so COM callers should check
                // the return code before reading it.
                p_data_out = 0;
                p_txtError = ex.Message;
                return 1;
            }
            catch (System.TimeoutException ex)
            {
                p_data_out = 0;
                p_txtError = ex.Message;
                return 1;
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
        }

        /// <summary>
        /// Runs a generic service operation. A DBNull input is sent as { "" }, and any other input
        /// must be an object[].
        /// </summary>
        public int Generic(object pDataIN, out object pDataOUT)
        {
            Object[] arrIN;
            if (pDataIN is System.DBNull)
            {
                arrIN = new object[1];
                arrIN[0] = "";
            }
            else
            {
                // This cast sits outside the try, so a non-array input throws InvalidCastException
                // unconverted.
                arrIN = (Object[])pDataIN;
            }
            try
            {
                object[] pDataOUTb;
                int retorno = com.Generic(arrIN, out pDataOUTb);
                pDataOUT = pDataOUTb;
                return retorno;
            }
            catch (System.ServiceModel.FaultException fex)
            {
                throw new System.Runtime.InteropServices.COMException(fex.Message);
            }
            catch (CommunicationException EX)
            {
                // Communication failures are not retried here. They are reported as the exception
                // type name followed by the inactivity message, not the real message.
                throw new System.Runtime.InteropServices.COMException(EX.GetType().FullName + Message);
            }
            catch (System.TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Returns the service's DateTime. From here on, type names and messages are separated by
        /// two spaces.
        /// </summary>
        public DateTime BuscarFechaServidor()
        {
            try
            {
                return com.BuscarFechaServidor();
            }
            catch (System.ServiceModel.FaultException fex)
            {
                throw new System.Runtime.InteropServices.COMException(fex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        /// <summary>
        /// Sends a single program code to the service. There is no reconnect; failures come back as
        /// COMException.
        /// </summary>
        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                com.ActualizarSalidas(pStCodProg);
            }
            catch (System.ServiceModel.FaultException fex)
            {
                throw new System.Runtime.InteropServices.COMException(fex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// The input cast sits inside the try, so a non-array input becomes a COMException that
        /// names InvalidCastException.
        /// </summary>
        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                object[] arrObj = (Object[])pArrPrograma;
                object[] pDataOUTb;
                com.BuscarPathProgramaArreglo(arrObj, pStParams, pStTipUsua, pStCodUsua, out pDataOUTb);
                pDataOUT = pDataOUTb;
            }
            catch (System.ServiceModel.FaultException fex)
            {
                throw new System.Runtime.InteropServices.COMException(fex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// Returns the service's integer result for the given input array. There is no reconnect or
        /// retry.
        /// </summary>
        public int GenerarRMT(object pDataIN)
        {
            try
            {
                object[] pDataINb = (Object[])pDataIN;
                return com.GenerarRMT(pDataINb);
            }
            catch (System.ServiceModel.FaultException fex)
            {
                throw new System.Runtime.InteropServices.COMException(fex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        /// <summary>
        /// Forwards the input array with no result. Communication and timeout failures report the
        /// inactivity message.
        /// </summary>
        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                object[] pDataINb = (Object[])pDataIN;
                com.AsignaEmpresa(pDataINb);
            }
            catch (System.ServiceModel.FaultException fex)
            {
                throw new System.Runtime.InteropServices.COMException(fex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// Runs SQL on the service. On a communication or timeout failure it reconnects and repeats
        /// the whole call once, recasting pDataIN.
        /// </summary>
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out String pStError)
        {
            try
            {
                object[] arrObj = (Object[])pDataIN;
                object[] pDataOUTb;
                Int32 retorno = com.EjecutarSQL(arrObj, out pDataOUTb, out pStError);
                pDataOUT = pDataOUTb;
                return retorno;
            }
            catch (System.ServiceModel.FaultException fex)
            {
                throw new System.Runtime.InteropServices.COMException(fex.Message);
            }
            catch (CommunicationException ex)
            {
                // If the replayed login returns 1, InicializaServer throws its error text and the
                // SQL is not retried.
                InicializaServer();
                object[] arrObj = (Object[])pDataIN;
                object[] pDataOUTb;
                Int32 retorno = com.EjecutarSQL(arrObj, out pDataOUTb, out pStError);
                pDataOUT = pDataOUTb;
                return retorno;
            }
            catch (System.TimeoutException ex)
            {
                InicializaServer();
                object[] arrObj = (Object[])pDataIN;
                object[] pDataOUTb;
                Int32 retorno = com.EjecutarSQL(arrObj, out pDataOUTb, out pStError);
                pDataOUT = pDataOUTb;
                return retorno;
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// Same shape as EjecutarSQL, but without any reconnect: every communication or timeout
        /// failure becomes a COMException.
        /// </summary>
        public int DiviPol(object pDataIn, out object pDataOut, out String pStError)
        {
            try
            {
                object[] arrObj = (Object[])pDataIn;
                object[] pDataOutb;
                Int32 retorno = com.DiviPol(arrObj, out pDataOutb, out pStError);
                pDataOut = pDataOutb;
                return retorno;
            }
            catch (System.ServiceModel.FaultException fex)
            {
                throw new System.Runtime.InteropServices.COMException(fex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
    }

    /// <summary>
    /// COM interface listing the methods that are not part of IAppServer. The same members are also
    /// reachable through the class's AutoDual interface.
    /// </summary>
    [ComVisible(true), Guid("447522DA-F90C-4D52-BB8A-F24DD3FEB5DF")]
    public interface IKNmHfare
    {
        void Set_Appserver(string valueA, string valueB);
        /// <summary>
        /// Returns 1 on a communication or timeout failure, with the error text in p_txtError.
        /// </summary>
        int ProgramLogin(object p_data_in, out object p_data_out, out String p_txtError);
        int Generic(object pDataIN, out object pDataOUT);
        DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);
        int GenerarRMT(object pDataIN);
        void AsignaEmpresa(object pDataIN);
        int EjecutarSQL(object pDataIN, out object pDataOUT, out String pStError);
        int DiviPol(object pDataIn, out object pDataOut, out String pStError);
    }
}
