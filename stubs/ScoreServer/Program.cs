// Stand-in for the game's score server, not the server: listens on localhost, port 5100 or the one
// given as its argument, takes connections one after another and prints each 4-byte message that
// it receives, NUL padding left out.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;

var listener = new TcpListener(IPAddress.Loopback, args.Length > 0 ? int.Parse(args[0]) : 5100);
listener.Start();
Console.WriteLine($"listening on {listener.LocalEndpoint}");
var message = new byte[4];
while(true)
{
    using var client = listener.AcceptTcpClient();
    Console.WriteLine("connected");
    try
    {
        while(true)
        {
            client.GetStream().ReadExactly(message);
            Console.WriteLine(Encoding.ASCII.GetString(message).TrimEnd('\0'));
        }
    }
    catch(IOException)
    {
        Console.WriteLine("disconnected");
    }
}
