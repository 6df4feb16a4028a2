// Stand-in for OBRAZOServices.MQueue, the maker's sign-in lookup: here the authorization value
// names a connection string in Web.config.
using System.Configuration;

namespace OBRAZOServices
{
    /// <summary>
    /// Maps a request's authorization value to the connection string of the database it may read.
    /// </summary>
    public static class MQueue
    {
        /// <summary>
        /// The connection string that Web.config's connectionStrings holds under the name equal to
        /// the authorization value; null for an empty or unknown one.
        /// </summary>
        public static string GetConnectionString(string authorization)
        {
            if (string.IsNullOrEmpty(authorization)) return null;
            ConnectionStringSettings settings = ConfigurationManager.ConnectionStrings[authorization];
            return settings == null ? null : settings.ConnectionString;
        }
    }
}
