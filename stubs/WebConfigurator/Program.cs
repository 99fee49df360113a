// Stand-in for the outside web configurator program and its result service, on this machine only.
//   WebConfigurator.exe /<command> "<page url>" "<title>" Continue  (as the add-in starts it): opens the page, selects a variant
//     (the first unless one is selected), leaves the result as the session's result; exit code 1 = Continue, 0 = no result.
//   WebConfigurator.exe /serve <prefix> <folder>  (e.g. http://127.0.0.1:8765/): the page ?sessionID=&category= is
//     <folder>/<category>.xml; a POST ?sessionID= stores the session result; GET ?sessionID= returns it (zipped as
//     magicaddata.xml when the path holds XMLZIP, 400 Bad Request when unknown); other paths are files of <folder>.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Packaging;
using System.Net;
using System.Text;
using System.Xml;

namespace WebConfigurator
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args[0] == "/serve")
                serve(args[1], args[2]);
            try
            {
                using (WebClient web = new WebClient())
                {
                    XmlDocument page = new XmlDocument();
                    page.LoadXml(web.DownloadString(args[1]));
                    XmlElement variant = (XmlElement)(page.SelectSingleNode("//family/variant[@selected='1']") ?? page.SelectSingleNode("//family/variant"));
                    if (variant != null)
                        variant.SetAttribute("selected", "1");
                    web.UploadString(args[1], page.OuterXml);
                }
                Console.WriteLine(args[2] + ": Continue");
                return 1;
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(args[2] + ": " + e.Message);
                return 0;
            }
        }

        static void serve(string prefix, string folder)
        {
            Dictionary<string, byte[]> sessions = new Dictionary<string, byte[]>();
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                HttpListenerRequest request = context.Request;
                string sessionID = request.QueryString["sessionID"], category = request.QueryString["category"];
                string file = Path.Combine(folder, category != null ? category + ".xml" : request.Url.AbsolutePath.TrimStart('/'));
                byte[] data = null;
                if (request.HttpMethod == "POST")
                    sessions[sessionID] = data = Encoding.UTF8.GetBytes(new StreamReader(request.InputStream).ReadToEnd());
                else if (sessionID != null && category == null)
                {
                    if (sessions.TryGetValue(sessionID, out data) && request.Url.AbsolutePath.Contains("XMLZIP"))
                        data = zip(data);
                }
                else if (File.Exists(file))
                    data = File.ReadAllBytes(file);
                context.Response.StatusCode = data != null ? 200 : sessionID != null ? 400 : 404;
                if (data != null)
                    context.Response.OutputStream.Write(data, 0, data.Length);
                context.Response.Close();
            }
        }

        static byte[] zip(byte[] xml)
        {
            MemoryStream archive = new MemoryStream();
            using (Package package = Package.Open(archive, FileMode.Create))
            using (Stream part = package.CreatePart(new Uri("/magicaddata.xml", UriKind.Relative), "text/xml").GetStream())
                part.Write(xml, 0, xml.Length);
            return archive.ToArray();
        }
    }
}
