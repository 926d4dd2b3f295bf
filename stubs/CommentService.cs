// Stand-in for the comment service of the game's server: a small HTTP server on 127.0.0.1 at a free
// port that keeps comments in memory. A script whose name starts with "Send" stores its "comment" query
// value; one whose name starts with "Get" answers every stored comment as "id<TAB>comment" lines.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

public class CommentService : IDisposable
{
	readonly HttpListener listener = new HttpListener();
	readonly List<string> comments = new List<string>();

	public string Url { get; private set; }

	public CommentService()
	{
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		Url = string.Format("http://127.0.0.1:{0}/", ((IPEndPoint)probe.LocalEndpoint).Port);
		probe.Stop();
		listener.Prefixes.Add(Url);
		listener.Start();
		new Thread(Serve) { IsBackground = true }.Start();
	}

	void Serve()
	{
		while (listener.IsListening)
		{
			HttpListenerContext context;
			try { context = listener.GetContext(); }
			catch (Exception) { return; }
			string script = context.Request.Url.Segments[context.Request.Url.Segments.Length - 1];
			StringBuilder answer = new StringBuilder();
			lock (comments)
			{
				if (script.StartsWith("Send"))
					comments.Add(context.Request.QueryString["comment"]);
				else if (script.StartsWith("Get"))
					for (int i = 0; i < comments.Count; i++)
						answer.Append(i + 1).Append('\t').Append(comments[i]).Append('\n');
			}
			byte[] body = Encoding.UTF8.GetBytes(answer.ToString());
			context.Response.OutputStream.Write(body, 0, body.Length);
			context.Response.Close();
		}
	}

	public void Dispose()
	{
		listener.Close();
	}
}
