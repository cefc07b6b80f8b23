// Stand-in for the licence server behind the program's ActivationURL. It issues no licence: it
// listens on the URL given as its argument, refuses every activation with HTTP 403 and prints a
// line for each request that it refused.
using System;
using System.IO;
using System.Net;

namespace LicenseServer
{
    static class Program
    {
        static void Main(string[] args)
        {
            HttpListener listener = new();
            listener.Prefixes.Add(args[0]);
            listener.Start();
            Console.WriteLine($"Licence server stand-in refusing activations at {args[0]}");
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                string request = new StreamReader(context.Request.InputStream).ReadToEnd();
                Console.WriteLine($"Refused {context.Request.HttpMethod} {context.Request.Url}: {request}");
                context.Response.StatusCode = 403;
                context.Response.Close();
            }
        }
    }
}
