// Stand-in for the VIGIL DVR server's Database class. The onboard database is the VIGIL database
// stand-in on this machine (stubs/vigildb.py); its port comes from VIGIL_DB_PORT (default 14330).
using System;

namespace Vigil.Dvr.Server
{
    public static class Database
    {
        public enum DatabaseLocationType
        {
            Onboard
        }

        public static string GetVigilDBConnectionString(DatabaseLocationType location)
        {
            string port = Environment.GetEnvironmentVariable("VIGIL_DB_PORT") ?? "14330";
            return "Data Source=127.0.0.1," + port + ";Initial Catalog=vigil;User ID=vigil;Password=vigil;Connect Timeout=5";
        }
    }
}
