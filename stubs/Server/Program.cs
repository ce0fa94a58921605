// Stands in for the plan's web services: `dotnet run --project stubs/Server [port]` serves them until Ctrl+C.
using VeldaNo.Server;

var port = args.Length > 0 ? int.Parse(args[0]) : 5080;
using var server = StubServer.Start(port);
Console.WriteLine($"Plan services stand-in listening on {server.BaseUrl} (outbox: {server.BaseUrl}/outbox)");

var stop = new ManualResetEventSlim();
Console.CancelKeyPress += (sender, e) =>
{
    e.Cancel = true;
    stop.Set();
};
stop.Wait();
