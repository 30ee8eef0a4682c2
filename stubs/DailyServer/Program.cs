// Stands in for the game's daily-puzzle server: GET /Gravitron/Game/Today answers today's day file (yyyy_MM_dd.txt) from a folder.
using System;
using System.Globalization;
using System.IO;
using System.Net;

public static class Program
{
	public static void Main(string[] args) {
		int port = int.Parse(args[0]);
		string folder = args[1];
		HttpListener listener = new HttpListener();
		listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		listener.Start();
		Console.WriteLine("DailyServer listening on http://127.0.0.1:" + port + "/");
		while(true) {
			HttpListenerContext context = listener.GetContext();
			string name = DateTime.Now.ToString("yyyy_MM_dd", CultureInfo.InvariantCulture) + ".txt";
			string path = Path.Combine(folder, name);
			HttpListenerResponse response = context.Response;
			if(context.Request.HttpMethod == "GET" && context.Request.Url.AbsolutePath == "/Gravitron/Game/Today" && File.Exists(path)) {
				byte[] body = File.ReadAllBytes(path);
				response.ContentType = "text/plain; charset=utf-8";
				response.ContentLength64 = body.Length;
				response.OutputStream.Write(body, 0, body.Length);
				Console.WriteLine(context.Request.HttpMethod + " " + context.Request.Url.AbsolutePath + " -> 200 " + name);
			} else {
				response.StatusCode = 404;
				Console.WriteLine(context.Request.HttpMethod + " " + context.Request.Url.AbsolutePath + " -> 404");
			}
			response.Close();
		}
	}
}
