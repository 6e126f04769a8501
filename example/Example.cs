// Does the COM client's part: Example.exe HOST PORT USER PASSWORD [RECORD...]
using System;
using System.Linq;
using System.Text;
using KNmPlsicBD;

/// <summary>
/// Its overview would go on the first line of code, which has no number, so none is given.
/// </summary>
class Example
{
    static void Main(string[] args)
    {
        var client = new KNmPlsic();
        client.Set_Appserver(args[0], args[1]);
        object dataOut;
        string error;
        // The array carries the user and then the password; the result is 0 when the server
        // accepts the login, and otherwise error holds the server's text.
        int result = client.ProgramLogin(new object[] { args[2], args[3] }, out dataOut, out error);
        Console.WriteLine("ProgramLogin: " + result + " " + error);
        if (result == 0)
        {
            Console.WriteLine("BuscarFechaServidor: " + client.BuscarFechaServidor());
            int errors, count;
            object owner = null, param = DBNull.Value;
            // Each argument after the password becomes one line of a UTF-8 packet, so these
            // records are stored under provider Ejemplo before they are read back.
            client.AS_ApplyUpdates("Ejemplo", Encoding.UTF8.GetBytes(string.Join("\n", args.Skip(4))), -1, out errors, ref owner);
            object records = client.AS_GetRecords("Ejemplo", -1, out count, 0, "", ref param, ref owner);
            Console.WriteLine("AS_GetRecords: " + count);
            Console.WriteLine(Encoding.UTF8.GetString((byte[])records));
        }
        client.Dispose();
    }
}
