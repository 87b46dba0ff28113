// Stands in for the outside servers that the add-ons call, none of which can be reached here: an HTTP
// server on this machine that answers from a data folder, every answer read from the folder's files.
//   GET  /<file>                        a file of the folder: the financial administration's published
//                                       lists of VAT payers' accounts (ds_dph_iban.zip, ds_dph_oud.zip;
//                                       setting CALLAZA_FS_SERVER) and the ECB's exchange rates
//                                       (stats/eurofxref/eurofxref-hist-90d.xml; CALLAZA_ECB_SERVER)
//   GET  /.../<list>/search?column=<field>&search=<value>   the register's search service
//                                       (CALLAZA_FS_API_SERVER): the rows (ITEM) of <list>.xml in the
//                                       folder's <list>.zip whose field holds the value, as JSON
//                                       {"data":[{"<field>":"<value>",...}]} with the fields in lower
//                                       case; 404 when no row holds it
//   POST /...                           the EU VAT number service's checkVat SOAP call
//                                       (CALLAZA_VAT_SERVICE_URL): valid when checkVatService.txt of the
//                                       folder holds the number (country code and number, one a line)
// Start: mono OutsideServers.exe <folder> [address, default http://localhost:8180/]
using System;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Text;
using System.Xml;

namespace OutsideServers
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            string folder = Path.GetFullPath(args.Length > 0 ? args[0] : ".");
            string address = args.Length > 1 ? args[1] : "http://localhost:8180/";
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(address);
            listener.Start();
            Console.WriteLine("Serving " + folder + " at " + address);
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                try
                {
                    byte[] body = Answer(context.Request, context.Response, folder);
                    context.Response.OutputStream.Write(body, 0, body.Length);
                }
                catch (Exception e)
                {
                    context.Response.StatusCode = 500;
                    Console.WriteLine(e.Message);
                }
                Console.WriteLine(context.Request.HttpMethod + " " + context.Request.Url.PathAndQuery + " " + context.Response.StatusCode);
                context.Response.Close();
            }
        }

        /// <summary>The answer to a request from the folder (its status and content type set on the response).</summary>
        public static byte[] Answer(HttpListenerRequest request, HttpListenerResponse response, string folder)
        {
            string path = Uri.UnescapeDataString(request.Url.AbsolutePath).Trim('/');
            if (request.HttpMethod == "POST")
            {
                response.ContentType = "text/xml; charset=utf-8";
                return CheckVat(request.InputStream, Path.Combine(folder, "checkVatService.txt"));
            }
            if (path.EndsWith("/search"))
            {
                response.ContentType = "application/json; charset=utf-8";
                string list = Path.GetFileName(path.Substring(0, path.Length - "/search".Length));
                string json = Search(Path.Combine(folder, list + ".zip"), list + ".xml", request.QueryString["column"] ?? "", request.QueryString["search"] ?? "");
                response.StatusCode = json.Length > 0 ? 200 : 404;
                return Encoding.UTF8.GetBytes("{\"data\":[" + json + "]}");
            }
            string file = Path.Combine(folder, path);
            if (!File.Exists(file))
            {
                response.StatusCode = 404;
                return new byte[0];
            }
            return File.ReadAllBytes(file);
        }

        // The rows of the list whose field (named in any case) holds the value, as JSON objects.
        private static string Search(string zip, string entry, string column, string value)
        {
            XmlDocument list = new XmlDocument();
            using (ZipArchive archive = ZipFile.OpenRead(zip))
            using (Stream stream = archive.GetEntry(entry).Open())
            {
                list.Load(stream);
            }
            StringBuilder json = new StringBuilder();
            foreach (XmlNode row in list.DocumentElement.ChildNodes)
            {
                bool found = false;
                StringBuilder fields = new StringBuilder();
                foreach (XmlNode field in row.ChildNodes)
                {
                    if (field.NodeType != XmlNodeType.Element)
                    {
                        continue;
                    }
                    found |= field.Name.Equals(column, StringComparison.OrdinalIgnoreCase) && field.InnerText.Trim() == value;
                    fields.Append((fields.Length > 0 ? "," : "") + Json(field.Name.ToLowerInvariant()) + ":" + Json(field.InnerText.Trim()));
                }
                if (found)
                {
                    json.Append((json.Length > 0 ? "," : "") + "{" + fields + "}");
                }
            }
            return json.ToString();
        }

        private static string Json(string text)
        {
            StringBuilder json = new StringBuilder("\"");
            foreach (char c in text)
            {
                json.Append(c == '"' || c == '\\' ? "\\" + c : c < ' ' ? "\\u" + ((int)c).ToString("x4") : c.ToString());
            }
            return json.Append('"').ToString();
        }

        // The answer of checkVat for the country code and number asked: valid when the file holds them.
        private static byte[] CheckVat(Stream request, string file)
        {
            XmlDocument soap = new XmlDocument();
            soap.Load(request);
            string country = soap.GetElementsByTagName("countryCode", "*")[0].InnerText.Trim();
            string number = soap.GetElementsByTagName("vatNumber", "*")[0].InnerText.Trim();
            bool valid = false;
            foreach (string line in File.Exists(file) ? File.ReadAllLines(file) : new string[0])
            {
                valid |= line.Replace(" ", "").Trim().Equals(country + number, StringComparison.OrdinalIgnoreCase);
            }
            return Encoding.UTF8.GetBytes("<soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body>"
                + "<checkVatResponse xmlns=\"urn:ec.europa.eu:taxud:vies:services:checkVat:types\"><countryCode>" + System.Security.SecurityElement.Escape(country)
                + "</countryCode><vatNumber>" + System.Security.SecurityElement.Escape(number) + "</vatNumber><requestDate>" + DateTime.Today.ToString("yyyy-MM-dd")
                + "</requestDate><valid>" + (valid ? "true" : "false") + "</valid></checkVatResponse></soap:Body></soap:Envelope>");
        }
    }
}
