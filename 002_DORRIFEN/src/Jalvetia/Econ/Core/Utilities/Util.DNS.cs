namespace Jalvetia.Econ.Core.Utilities
{
    using System;
    using System.Net;

    internal static class Dns
    {
        /// <summary>
        /// Returns alias of host in uri using local name servers
        /// </summary>
        internal static string GetAlias(this Uri uri)
        {
            // No name servers given, so the client uses the ones configured on the machine, with
            // caching on.
            DnsClient.LookupClient dnsClient = new DnsClient.LookupClient { UseCache = true };
            return GetAlias(uri, dnsClient);
        }
        /// <summary>
        /// Returns alias of host in uri using provided nameservers
        /// </summary>
        internal static string GetAlias(Uri uri, params IPAddress[] nameServers)
        {
            DnsClient.LookupClient dnsClient = new DnsClient.LookupClient(nameServers);
            return GetAlias(uri, dnsClient);
        }

        private static string GetAlias(Uri uri, DnsClient.LookupClient dnsClient)
        {
            // Throws when there is no CNAME answer; only the first answer is used, and casting it
            // fails if it is another record type.
            var result = dnsClient.Query(uri.Host, DnsClient.QueryType.CNAME, DnsClient.QueryClass.IN);
            if (result.HasError) throw new Exception(result.ErrorMessage);
            if (result.Answers.Count == 0) throw new Exception("No answers on CNAME request!");
            var output = ((DnsClient.Protocol.CNameRecord)result.Answers[0]).CanonicalName.Value;
            // remove dot at end
            if (output.EndsWith(".")) output = output.Substring(0, output.Length - 1);
            return output;
        }
    }
}
