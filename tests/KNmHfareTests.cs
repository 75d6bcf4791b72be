/*
 * Drives KNmHfare end to end against an in-process AppServerHost on a free loopback port. The
 * constructor gives each test a fresh server, client and logged-in session, and Dispose tears them
 * down. The tests check how the client converts arguments and results: DBNull, null and values
 * that are not arrays. They also check that service faults arrive as COMException carrying the
 * fault text. Restart reopens the host on the same port to lose the channel, after which some
 * calls log in again and retry while others report a timeout. The shared log collects the server's
 * line for each call, so tests search or count it.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using AppServer;
using KNmHfareBD;
using Xunit;

public class KNmHfareTests : IDisposable
{
    readonly int port;
    readonly StringWriter log = new StringWriter();
    AppServerHost host;
    readonly KNmHfare client = new KNmHfare();
    /// <summary>
    /// The refused-login test empties login[0] after the constructor has run, and the re-login then
    /// sends the empty user, so that test relies on the client using this same array.
    /// </summary>
    readonly object[] login = { "admin", "secret" };
    /// <summary>
    /// Passed by ref to several calls, so a value set by the server, such as AS_RowRequest's
    /// request type, stays for the rest of the test.
    /// </summary>
    object owner = "";

    public KNmHfareTests()
    {
        // Port 0 lets the system pick a free port; the probe is stopped so the host can bind it.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        host = new AppServerHost(port, log);
        client.Set_Appserver("localhost", port.ToString());
        object dataOut;
        string error;
        Assert.Equal(0, client.ProgramLogin(login, out dataOut, out error));
        Assert.Equal(login, dataOut);
    }

    public void Dispose()
    {
        client.Dispose();
        host.Close();
    }

    /// <summary>Closes the server and opens it again on the same port: the client's channel is lost.</summary>
    void Restart()
    {
        // The new host serves a new session, so the client's channel, its login and the registered
        // providers are all gone.
        host.Close();
        host = new AppServerHost(port, log);
    }

    [Fact]
    public void ProgramLoginRefusesAnEmptyUser()
    {
        object dataOut;
        string error;
        Assert.Equal(1, client.ProgramLogin(new object[] { "", "secret" }, out dataOut, out error));
        Assert.Equal("ProgramLogin: the user is missing", error);
    }

    [Fact]
    public void GetRecordsSendsProviderCommandAndParams()
    {
        int count;
        object parameters = new object[] { "2026", 12 };
        var records = client.AS_GetRecords("Nomina", -1, out count, 0, "SELECT 1", ref parameters, ref owner);
        Assert.Equal(new object[] { "Nomina", "SELECT 1", "2026", 12 }, records);
        Assert.Equal(2, count);
    }

    [Fact]
    public void GetRecordsNormalisesItsInputs()
    {
        int count;
        object parameters = DBNull.Value;
        // A null command is sent as "", and DBNull params are sent as { "" }. After the call, the
        // ref argument comes back as "".
        Assert.Equal(new object[] { "P", "", "" }, client.AS_GetRecords("P", -1, out count, 0, null, ref parameters, ref owner));
        Assert.Equal("", parameters);
        parameters = 5;
        // A scalar params value is wrapped as { 5 }.
        Assert.Equal(new object[] { "P", "C", 5 }, client.AS_GetRecords("P", -1, out count, 0, "C", ref parameters, ref owner));
        Assert.Equal("", parameters);
    }

    [Fact]
    public void ApplyUpdatesReturnsTheResultAndNullAsDBNull()
    {
        int errors;
        Assert.Equal(new object[] { "delta", 1 }, client.AS_ApplyUpdates("P", new object[] { "delta", 1 }, 0, out errors, ref owner));
        Assert.Equal(0, errors);
        // A null result from the server reaches the caller as the DBNull.Value instance itself.
        Assert.Same(DBNull.Value, client.AS_ApplyUpdates("P", null, 0, out errors, ref owner));
    }

    [Fact]
    public void DataRequestSendsAnArrayAndDBNullAsEmpty()
    {
        Assert.Equal(new object[] { "a", 2 }, client.AS_DataRequest("P", new object[] { "a", 2 }));
        Assert.Equal(new object[] { "" }, client.AS_DataRequest("P", DBNull.Value));
        // A value that is neither an array nor DBNull fails the cast to object[].
        Assert.Throws<InvalidCastException>(() => client.AS_DataRequest("P", "a"));
    }

    [Fact]
    public void GetProviderNamesListsTheSessionsProviders()
    {
        client.AS_GetParams("Empleados", ref owner);
        client.AS_DataRequest("Cargos", DBNull.Value);
        // Names come in order of first use within the session, joined by commas; the login
        // registers none.
        Assert.Equal("Empleados,Cargos", client.AS_GetProviderNames());
    }

    [Fact]
    public void GetParamsRowRequestAndExecuteReachTheProvider()
    {
        Assert.Equal("Empleados", client.AS_GetParams("Empleados", ref owner));
        Assert.Equal(new object[] { "row" }, client.AS_RowRequest("Empleados", new object[] { "row" }, 7, ref owner));
        // The server sets OwnerData to the request type, and it flows back through ref.
        Assert.Equal(7, owner);
        object parameters = "";
        client.AS_Execute("Empleados", "DELETE", ref parameters, ref owner);
        Assert.Equal("DELETE", parameters);
    }

    [Fact]
    public void GenericSendsAnArrayAndDBNullAsEmpty()
    {
        object dataOut;
        Assert.Equal(2, client.Generic(new object[] { "a", 1 }, out dataOut));
        Assert.Equal(new object[] { "a", 1 }, dataOut);
        // DBNull is sent as { "" }, so the echoed length is 1.
        Assert.Equal(1, client.Generic(DBNull.Value, out dataOut));
        Assert.Equal(new object[] { "" }, dataOut);
        Assert.Throws<InvalidCastException>(() => client.Generic("a", out dataOut));
    }

    [Fact]
    public void UtilitiesReachTheServer()
    {
        Assert.InRange(client.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        client.ActualizarSalidas("P01");
        client.AsignaEmpresa(new object[] { "E1" });
        Assert.Equal(2, client.GenerarRMT(new object[] { "r", 1 }));
        object dataOut;
        client.BuscarPathProgramaArreglo(new object[] { "prog" }, "params", "tipo", "user", out dataOut);
        Assert.Equal(new object[] { "prog", "params", "tipo", "user" }, dataOut);
        string error;
        // DiviPol echoes the array, returning its length of 1.
        Assert.Equal(1, client.DiviPol(new object[] { "05" }, out dataOut, out error));
        Assert.Equal(new object[] { "05" }, dataOut);
        // Each log line is the operation name and the shown input.
        Assert.Contains("ActualizarSalidas P01", log.ToString());
        Assert.Contains("AsignaEmpresa {E1}", log.ToString());
    }

    [Fact]
    public void EjecutarSQLReturnsTheServersAnswer()
    {
        object dataOut;
        string error;
        Assert.Equal(1, client.EjecutarSQL(new object[] { "UPDATE T SET A = 1" }, out dataOut, out error));
        Assert.Equal(new object[] { "UPDATE T SET A = 1" }, dataOut);
    }

    [Fact]
    public void ServiceFaultsReachTheCallerAsCOMException()
    {
        // The fault text arrives unchanged as the COMException message.
        Assert.Equal("AS_GetParams: the provider name is empty",
            Assert.Throws<COMException>(() => client.AS_GetParams("", ref owner)).Message);
        object dataOut;
        string error;
        Assert.Equal("EjecutarSQL: the SQL text is empty",
            Assert.Throws<COMException>(() => client.EjecutarSQL(new object[] { "" }, out dataOut, out error)).Message);
    }

    [Fact]
    public void DisposeClosesTheChannel()
    {
        client.Dispose();
        // After Dispose, the failure is wrapped in COMException, and its message names
        // ObjectDisposedException.
        Assert.Contains("ObjectDisposedException", Assert.Throws<COMException>(() => client.BuscarFechaServidor()).Message);
    }

    [Fact]
    public void LostConnectionLogsInAgainWhereTheCallRetries()
    {
        int count;
        object parameters = DBNull.Value;
        Restart();
        // Each of these three calls finds the channel lost, logs in again and retries; DBNull
        // params again show up as "".
        Assert.Equal(new object[] { "P", "C", "" }, client.AS_GetRecords("P", -1, out count, 0, "C", ref parameters, ref owner));
        Restart();
        Assert.Equal("delta", client.AS_ApplyUpdates("P", "delta", 0, out count, ref owner));
        Restart();
        object dataOut;
        string error;
        Assert.Equal(1, client.EjecutarSQL(new object[] { "SELECT 1" }, out dataOut, out error));
        // Four logins: the constructor's plus one for each Restart.
        Assert.Equal(4, log.ToString().Split(new[] { "ProgramLogin admin" }, StringSplitOptions.None).Length - 1);
    }

    [Fact]
    public void LostConnectionWithARefusedLoginThrowsTheLoginError()
    {
        // With an empty user, the re-login is refused, and the call throws the login error instead
        // of retrying.
        login[0] = "";
        Restart();
        int count;
        object parameters = DBNull.Value;
        Assert.Equal("ProgramLogin: the user is missing",
            Assert.Throws<COMException>(() => client.AS_GetRecords("P", -1, out count, 0, "C", ref parameters, ref owner)).Message);
    }

    [Fact]
    public void LostConnectionWithoutRetryReportsTheTimeout()
    {
        Restart();
        // BuscarFechaServidor does not retry; the lost channel is reported as this timeout text.
        Assert.Equal("System.TimeoutException  El tiempo de inactividad ha sido superado, por favor ingrese nuevamente",
            Assert.Throws<COMException>(() => client.BuscarFechaServidor()).Message);
    }

    [Fact]
    public void ProgramLoginOnALostConnectionReturnsTheError()
    {
        Restart();
        object dataOut;
        string error;
        Assert.Equal(1, client.ProgramLogin(login, out dataOut, out error));
        Assert.False(string.IsNullOrEmpty(error));
        // ProgramLogin does not throw on a lost channel: it returns 1 with an error text and 0 as
        // dataOut.
        Assert.Equal(0, dataOut);
    }
}
