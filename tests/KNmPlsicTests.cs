/*
 * These tests run the KNmPlsic client against the in-process AppServer stub over net.tcp on a free
 * loopback port. The constructor opens the host and points the client at it, and Dispose closes
 * the host. Logins belong to the stub's per-session state, so RestartServer drops them, while
 * provider records live in static dictionaries and survive restarts. ShortTimeout reaches into the
 * client's private channel so that a held reply times out.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.InteropServices;
using System.ServiceModel;
using System.Text;
using KNmPlsicBD;
using Xunit;

public class KNmPlsicTests : IDisposable
{
    readonly int port;
    ServiceHost host;
    readonly KNmPlsic client = new KNmPlsic();

    public KNmPlsicTests()
    {
        // Port 0 lets the system pick a free port; the listener is stopped at once so the host can
        // bind that port.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        host = AppServer.AppServer.Open(port);
        client.Set_Appserver("localhost", port.ToString());
    }

    public void Dispose()
    {
        host.Close();
    }

    void Login()
    {
        object dataOut;
        string error;
        // The result is ignored; a non-empty user and password are enough for the stub to accept
        // the login.
        client.ProgramLogin(new object[] { "ana", "clave" }, out dataOut, out error);
    }

    void RestartServer()
    {
        host.Close();
        host = AppServer.AppServer.Open(port);
    }

    void ShortTimeout()
    {
        // Reads the private field com by reflection and cuts its OperationTimeout to 500 ms, below
        // a 2000 ms ReplyDelay.
        var channel = (IContextChannel)typeof(KNmPlsic).GetField("com", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(client);
        channel.OperationTimeout = TimeSpan.FromMilliseconds(500);
    }

    static byte[] Packet(params string[] lines)
    {
        return Encoding.UTF8.GetBytes(string.Join("\n", lines));
    }

    static string Text(object packet)
    {
        return Encoding.UTF8.GetString((byte[])packet);
    }

    [Fact]
    public void LoginIsAcceptedOrRefusedWithTheServersText()
    {
        object dataOut;
        string error;
        Assert.Equal(1, client.ProgramLogin(new object[] { "ana", "" }, out dataOut, out error));
        Assert.NotEmpty(error);
        Assert.Equal(0, client.ProgramLogin(new object[] { "ana", "clave" }, out dataOut, out error));
        Assert.Equal(new object[] { "ana" }, (object[])dataOut);
    }

    [Fact]
    public void ProviderDataGoesThroughTheAppServerMethods()
    {
        Login();
        int errors, recsOut;
        object owner = null, param = DBNull.Value;
        // The stub returns null here, and the assertion expects the client to hand it back as
        // DBNull.Value.
        Assert.Equal(DBNull.Value, client.AS_ApplyUpdates("Personas", Packet("1;Ana", "2;Luis", "3;Eva"), -1, out errors, ref owner));
        Assert.Equal(0, errors);

        // A Count of 2 gives the first two records in the order they were applied.
        Assert.Equal("1;Ana\n2;Luis", Text(client.AS_GetRecords("Personas", 2, out recsOut, 0, "", ref param, ref owner)));
        Assert.Equal(2, recsOut);
        // The previous call may have changed param, so it is set back to DBNull.Value before the
        // next call.
        param = DBNull.Value;
        Assert.Equal("1;Ana\n2;Luis\n3;Eva", Text(client.AS_GetRecords("Personas", -1, out recsOut, 0, null, ref param, ref owner)));
        Assert.Equal(3, recsOut);
        // After the call, the client leaves an empty string in Params.
        Assert.Equal("", param);

        Assert.Contains("Personas", Text(client.AS_GetProviderNames()).Split('\n'));
        object execParams = Packet("Ana");
        client.AS_Execute("Personas", "select", ref execParams, ref owner);
        Assert.Equal("Ana", Text(client.AS_GetParams("Personas", ref owner)));
        // Only rows that already exist come back, so 9;Nadie is dropped.
        Assert.Equal("2;Luis", Text(client.AS_RowRequest("Personas", Packet("2;Luis", "9;Nadie"), 0, ref owner)));
        Assert.Equal("", Text(client.AS_DataRequest("Personas", DBNull.Value)));
    }

    [Fact]
    public void ServerDateGenericAndProgramCalls()
    {
        Login();
        Assert.True((DateTime.Now - client.BuscarFechaServidor()).Duration() < TimeSpan.FromMinutes(1));
        object dataOut;
        // DBNull.Value goes out as one empty string, and the stub echoes it, so the count is 1.
        Assert.Equal(1, client.Generic(DBNull.Value, out dataOut));
        Assert.Equal(new object[] { "" }, (object[])dataOut);
        Assert.Equal(2, client.Generic(new object[] { "a", 5 }, out dataOut));
        Assert.Equal(new object[] { "a", 5 }, (object[])dataOut);
        client.ActualizarSalidas("NOM001");
        client.AsignaEmpresa(new object[] { "EMP1" });
        client.BuscarPathProgramaArreglo(new object[] { "NOM001" }, "", "U", "ana", out dataOut);
        Assert.EndsWith("NOM001.exe", (string)((object[])dataOut)[0]);
        Assert.Equal(3, client.GenerarRMT(new object[] { 1, 2, 3 }));
    }

    [Fact]
    public void SqlAndBatchProcessing()
    {
        Login();
        object dataOut;
        string error;
        Assert.Equal(0, client.EjecutarSQL(new object[] { "update t set a = 1" }, out dataOut, out error));
        Assert.Equal(new object[] { "update t set a = 1" }, (object[])dataOut);
        Assert.Equal(1, client.EjecutarSQL(new object[] { "" }, out dataOut, out error));
        Assert.NotEmpty(error);

        Assert.Equal(0, client.Procesar(new object[] { "nomina" }, out dataOut, out error));
        object number = ((object[])dataOut)[0];
        Assert.Equal(100, client.Progreso(new object[] { number }, out dataOut, out error));
        Assert.Equal(new object[] { number, 100 }, (object[])dataOut);
        // -1 is outside 1 to the number of started processes, so the result is 1.
        Assert.Equal(1, client.Progreso(new object[] { -1 }, out dataOut, out error));
    }

    [Fact]
    public void ServerFaultReachesTheCallerAsComException()
    {
        object dataOut;
        // Without a login the stub raises a FaultException, which the client turns into a
        // COMException carrying the server's text.
        var ex = Assert.Throws<COMException>(() => client.Generic(new object[] { "a" }, out dataOut));
        Assert.Contains("iniciar sesión", ex.Message);
    }

    [Fact]
    public void LostConnectionIsHandledAsEachMethodSays()
    {
        Login();
        object dataOut;
        string error;

        int errors, recsOut;
        object owner = null, param = "";

        RestartServer();
        // After the restart, this call still yields an empty packet rather than an exception.
        Assert.Equal("", Text(client.AS_GetRecords("Vacio", -1, out recsOut, 0, "", ref param, ref owner)));

        // ReplyDelay is static, so it must be reset to 0 below or it would slow other tests.
        AppServer.AppServer.ReplyDelay = 2000;
        ShortTimeout();
        Assert.Throws<COMException>(() => client.AS_ApplyUpdates("Pendientes", Packet("1;Ana"), -1, out errors, ref owner));
        // The limit is set again on whatever channel the field holds after the first timed-out
        // call.
        ShortTimeout();
        Assert.Throws<COMException>(() => client.EjecutarSQL(new object[] { "update t set a = 1" }, out dataOut, out error));
        AppServer.AppServer.ReplyDelay = 0;
        // The stub stored the record before holding its reply, so the timed-out update is still on
        // the server.
        Assert.Equal("1;Ana", Text(client.AS_GetRecords("Pendientes", -1, out recsOut, 0, "", ref param, ref owner)));

        RestartServer();
        var ex = Assert.Throws<COMException>(() => client.Generic(new object[] { "a" }, out dataOut));
        // The message ends with a request to log in again.
        Assert.EndsWith("por favor ingrese nuevamente", ex.Message);

        client.Set_Appserver("localhost", port.ToString());
        Login();
        RestartServer();
        // After this restart, Procesar does not throw: it returns 0, sets dataOut to 0 rather than
        // an array, and puts the problem in error.
        Assert.Equal(0, client.Procesar(new object[] { "nomina" }, out dataOut, out error));
        Assert.Equal(0, dataOut);
        Assert.NotEmpty(error);
    }

    [Fact]
    public void DisposeClosesTheChannel()
    {
        Login();
        // After Dispose, calls through the client throw a COMException.
        client.Dispose();
        object dataOut;
        Assert.Throws<COMException>(() => client.Generic(new object[] { "a" }, out dataOut));
    }
}
