// A small working replacement for the game's time server (GameManager.GetTime asks it for the time):
// it answers every HTTP GET with the current Unix time in seconds as plain text, on 127.0.0.1 and
// the port it is given. Clients reach it as their HTTP proxy (http_proxy), so the game's URL stays.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

public static class TimeServer
{
    public static void Main(string[] args)
    {
        Console.WriteLine("Time server on 127.0.0.1:" + Start(int.Parse(args[0])));
        Thread.Sleep(Timeout.Infinite);
    }

    // Serves in the background; returns the port (a free one when asked for 0).
    public static int Start(int port)
    {
        var listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        new Thread(() =>
        {
            while (true)
            {
                Answer(listener.AcceptTcpClient());
            }
        }) { IsBackground = true }.Start();
        return ((IPEndPoint)listener.LocalEndpoint).Port;
    }

    static void Answer(TcpClient client)
    {
        using (client)
        {
            NetworkStream stream = client.GetStream();
            var reader = new StreamReader(stream, Encoding.ASCII);
            while (!string.IsNullOrEmpty(reader.ReadLine()))
            {
            }
            string body = DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString();
            byte[] reply = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Type: text/plain\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n" + body);
            stream.Write(reply, 0, reply.Length);
        }
    }
}
