// Stand-in for the studio's server, which is not rebuilt: an HttpListener on 127.0.0.1 that answers
// POST /prod/userdevice with the game config read from a JSON file, and POST
// /prod/purchase/google|apple with success for a request that carries a transactionId and a
// productId, an error otherwise. It prints each request.
// Usage: DalmelixServer PORT CONFIG.json
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;

public class DalmelixServer : IDisposable
{
	const int Success = 200;
	const int Error = 400;

	readonly HttpListener listener = new HttpListener();
	readonly string configPath;

	public DalmelixServer(int port, string configPath)
	{
		this.configPath = configPath;
		listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		listener.Start();
		new Thread(Serve) { IsBackground = true }.Start();
	}

	public static void Main(string[] args)
	{
		using (new DalmelixServer(int.Parse(args[0]), args[1]))
		{
			Console.WriteLine("Studio server stand-in on http://127.0.0.1:" + args[0] + "/prod/ with " + args[1]);
			Thread.Sleep(Timeout.Infinite);
		}
	}

	void Serve()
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
			string body = new StreamReader(context.Request.InputStream).ReadToEnd();
			string path = context.Request.Url.AbsolutePath;
			Console.WriteLine("[server] " + context.Request.HttpMethod + " " + path + " " + body);
			string answer;
			try
			{
				answer = Answer(context.Request.HttpMethod, path, body);
				if (answer == null)
				{
					context.Response.StatusCode = 404;
					answer = "{}";
				}
			}
			catch (Exception e)
			{
				context.Response.StatusCode = 500;
				answer = new JsonObject { ["Status"] = Error, ["ErrorMessage"] = e.Message }.ToJsonString();
			}
			byte[] bytes = Encoding.UTF8.GetBytes(answer);
			context.Response.ContentType = "application/json";
			context.Response.OutputStream.Write(bytes, 0, bytes.Length);
			context.Response.Close();
		}
	}

	string Answer(string method, string path, string body)
	{
		if (method != "POST")
		{
			return null;
		}
		if (path == "/prod/userdevice")
		{
			var answer = new JsonObject { ["Status"] = Success, ["GameConfig"] = JsonNode.Parse(File.ReadAllText(configPath)) };
			return answer.ToJsonString();
		}
		if (path == "/prod/purchase/google" || path == "/prod/purchase/apple")
		{
			JsonNode request = null;
			try
			{
				request = JsonNode.Parse(body);
			}
			catch (JsonException)
			{
			}
			bool valid = request is JsonObject o && !string.IsNullOrEmpty((string)o["transactionId"]) && !string.IsNullOrEmpty((string)o["productId"]);
			var answer = valid ? new JsonObject { ["Status"] = Success, ["Data"] = new JsonObject { ["IsTest"] = true } } : new JsonObject { ["Status"] = Error, ["ErrorMessage"] = "transactionId and productId are needed" };
			return answer.ToJsonString();
		}
		return null;
	}

	public void Dispose()
	{
		listener.Close();
	}
}
