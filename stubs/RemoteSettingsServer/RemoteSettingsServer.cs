// Stand-in for the remote settings server that CyneVik.RemoteConfigUtils.RemoteConfig fetches from: a small
// working replacement on 127.0.0.1 that answers GET /api/variables with the variables of a JSON file
// ({"name": value, ...}) in the form {"data":[{"name":"...","value":"..."}]}. The game reaches it through the
// standard proxy setting: http_proxy=http://127.0.0.1:PORT.
// Start: dotnet run --project stubs/RemoteSettingsServer -- PORT FILE
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

public static class RemoteSettingsServer
{
    public static TcpListener Start(int port, string file)
    {
        var listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Task.Run(async () =>
        {
            while (true)
            {
                using (var client = await listener.AcceptTcpClientAsync())
                {
                    var stream = client.GetStream();
                    var reader = new StreamReader(stream);
                    var request = (await reader.ReadLineAsync()).Split(' ');
                    while (!string.IsNullOrEmpty(await reader.ReadLineAsync())) { }
                    var status = "404 Not Found";
                    var answer = "";
                    if (request[0] == "GET" && new Uri(new Uri("http://localhost"), request[1]).AbsolutePath == "/api/variables")
                    {
                        var variables = JsonDocument.Parse(File.ReadAllText(file)).RootElement.EnumerateObject()
                            .Select(v => new { name = v.Name, value = v.Value.ToString() });
                        status = "200 OK";
                        answer = JsonSerializer.Serialize(new { data = variables });
                    }
                    var body = Encoding.UTF8.GetBytes(answer);
                    var head = Encoding.ASCII.GetBytes("HTTP/1.1 " + status + "\r\nContent-Type: application/json\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
                    await stream.WriteAsync(head);
                    await stream.WriteAsync(body);
                }
            }
        });
        return listener;
    }

    public static void Main(string[] args)
    {
        Start(int.Parse(args[0]), args[1]);
        Console.WriteLine("remote settings on 127.0.0.1:" + args[0] + " from " + args[1]);
        Task.Delay(-1).Wait();
    }
}
