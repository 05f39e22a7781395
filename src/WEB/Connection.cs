/*
 * Reports whether the network can be reached by opening a stream to a fixed web address, returning
 * false on any exception.
 */
using System.Net;

namespace WEB
{
    public static class Connection
    {
        public static bool isSet()
        {
            try
            {
                using (var client = new WebClient())
                {
                    using (client.OpenRead("http://www.google.com"))
                    {
                        return true;
                    }
                }
            }
            catch
            {
                return false;
            }
        }
    }
}
