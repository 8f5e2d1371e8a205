// Stand-in for the game's web service (not available here): a small HTTP server on 127.0.0.1 that
// answers from its data folder. Store.xml is the catalogue, one Table per entry with its category
// in Type; GameInfo.xml the version and ad answer; AdsSwitch.xml the ad service's switch; Files/
// the files that the catalogue's Url names. "{Url}" in the data becomes this server's Files/ URL.
// Usage: Server <port> <data folder>
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml;

public static class Server
{
    // Downloads counted by song or item ID.
    public static Dictionary<int, int> DownLoads = new Dictionary<int, int>();

    public static void Main(string[] args)
    {
        Start(int.Parse(args[0]), args[1]);
        Console.WriteLine("web service on http://127.0.0.1:" + args[0]);
        Thread.Sleep(Timeout.Infinite);
    }

    public static HttpListener Start(int iPort, string strData)
    {
        HttpListener listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + iPort + "/");
        listener.Start();
        string strUrl = "http://127.0.0.1:" + iPort + "/Files/";
        Thread thread = new Thread(() =>
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                try
                {
                    byte[] body = Answer(context.Request, strData, strUrl);
                    context.Response.StatusCode = body == null ? 404 : 200;
                    context.Response.OutputStream.Write(body ?? new byte[0]);
                    context.Response.Close();
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine(e.Message);
                    context.Response.Abort();
                }
            }
        });
        thread.IsBackground = true;
        thread.Start();
        return listener;
    }

    private static byte[] Answer(HttpListenerRequest request, string strData, string strUrl)
    {
        string strPath = request.Url.AbsolutePath;
        if (strPath.StartsWith("/Files/"))
        {
            string strFile = Path.Combine(strData, "Files", Path.GetFileName(strPath));
            return File.Exists(strFile) ? File.ReadAllBytes(strFile) : null;
        }
        string strText = null;
        if (strPath == "/Store2")
        {
            XmlDocument catalogue = Catalogue(strData, strUrl);
            foreach (XmlNode table in catalogue.SelectNodes("//Table[Type!=" + int.Parse(request.QueryString["iType"]) + "]"))
            {
                table.ParentNode.RemoveChild(table);
            }
            strText = catalogue.OuterXml;
        }
        else if (strPath == "/GetMusicPrice")
        {
            XmlNode price = Catalogue(strData, strUrl).SelectSingleNode("//Table[ID=" + int.Parse(request.QueryString["strID"]) + "]/Price");
            strText = price == null ? null : "<string>" + price.InnerText + "</string>";
        }
        else if (strPath == "/DownLoad")
        {
            int iID = int.Parse(request.QueryString["iID"]);
            lock (DownLoads)
            {
                DownLoads[iID] = DownLoads.GetValueOrDefault(iID) + 1;
                strText = "<int>" + DownLoads[iID] + "</int>";
            }
            Console.WriteLine("downloads of " + iID + ": " + DownLoads[iID]);
        }
        else if (strPath == "/GetVerInfo")
        {
            strText = File.ReadAllText(Path.Combine(strData, "GameInfo.xml")).Replace("{Url}", strUrl);
        }
        else if (strPath == "/AdsSwitch")
        {
            strText = File.ReadAllText(Path.Combine(strData, "AdsSwitch.xml"));
        }
        return strText == null ? null : Encoding.UTF8.GetBytes(strText);
    }

    private static XmlDocument Catalogue(string strData, string strUrl)
    {
        XmlDocument catalogue = new XmlDocument();
        catalogue.LoadXml(File.ReadAllText(Path.Combine(strData, "Store.xml")).Replace("{Url}", strUrl));
        return catalogue;
    }
}
