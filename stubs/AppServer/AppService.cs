// Part of the stand-in application server: one instance per client session.
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using KNmHfareBD.ServiceReference;

namespace AppServer
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class AppService : IKNmHfareWCF
    {
        readonly List<string> providers = new List<string>();

        static string Show(object value)
        {
            var items = value as object[];
            return items == null ? Convert.ToString(value) : "{" + string.Join(", ", items.Select(Show)) + "}";
        }

        static void Print(string operation, object input)
        {
            ((AppServerHost)OperationContext.Current.Host).Log.WriteLine(operation + " " + Show(input));
        }

        void Provider(string operation, string providerName)
        {
            Print(operation, providerName);
            if (string.IsNullOrEmpty(providerName))
                throw new FaultException(operation + ": the provider name is empty");
            if (!providers.Contains(providerName))
                providers.Add(providerName);
        }

        static int Echo(string operation, object[] input, out object[] output)
        {
            Print(operation, input);
            output = input;
            return input.Length;
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Provider("AS_ApplyUpdates", ProviderName);
            ErrorCount = 0;
            return Delta;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            Provider("AS_GetRecords", ProviderName);
            var records = new object[] { ProviderName, CommandText }.Concat(Params ?? new object[0]).ToArray();
            RecsOut = records.Length - 2;
            return records;
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            Provider("AS_DataRequest", ProviderName);
            return Data;
        }

        public object AS_GetProviderNames()
        {
            Print("AS_GetProviderNames", null);
            return string.Join(",", providers);
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            Provider("AS_GetParams", ProviderName);
            return ProviderName;
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            Provider("AS_RowRequest", ProviderName);
            OwnerData = RequestType;
            return Row;
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Provider("AS_Execute", ProviderName);
            Params = CommandText;
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            var user = pDataIN == null || pDataIN.Length == 0 ? null : Convert.ToString(pDataIN[0]);
            Print("ProgramLogin", user);
            pDataOUT = null;
            pStError = "";
            if (string.IsNullOrEmpty(user))
            {
                pStError = "ProgramLogin: the user is missing";
                return 1;
            }
            pDataOUT = pDataIN;
            return 0;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            return Echo("Generic", pDataIN, out pDataOUT);
        }

        public DateTime BuscarFechaServidor()
        {
            Print("BuscarFechaServidor", null);
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Print("ActualizarSalidas", pStCodProg);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            Print("BuscarPathProgramaArreglo", pArrPrograma);
            pDataOUT = pArrPrograma.Concat(new object[] { pStParams, pStTipUsua, pStCodUsua }).ToArray();
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Print("GenerarRMT", pDataIN);
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Print("AsignaEmpresa", pDataIN);
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            pStError = "";
            int count = Echo("EjecutarSQL", pDataIN, out pDataOUT);
            if (count == 0 || string.IsNullOrEmpty(Convert.ToString(pDataIN[0])))
                throw new FaultException("EjecutarSQL: the SQL text is empty");
            return count;
        }

        public int DiviPol(object[] pDataIn, out object[] pDataOut, out string pStError)
        {
            pStError = "";
            return Echo("DiviPol", pDataIn, out pDataOut);
        }
    }
}
