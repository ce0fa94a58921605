// Stands in for Android starting the app: starts the server stand-in, launches the activity marked
// MainLauncher, then shows the screen and takes one command a line from standard input.
using System;
using System.IO;
using System.Reflection;
using Newtonsoft.Json.Linq;
using VeldaNo.Server;
using Xamarin.Forms.Platform.Android;

// The port the app's own configuration names for its servers.
int port;
using (var config = new StreamReader(typeof(VeldaNo.App).Assembly.GetManifestResourceStream(VeldaNo.Helpers.StringHelper._configDevFilePath)))
{
    port = new Uri((string)JObject.Parse(config.ReadToEnd())["BaseUrl"]).Port;
}
using var server = StubServer.Start(port);
Console.WriteLine("server stand-in at " + server.BaseUrl + "; device storage in " + AndroidDevice.DataDirectory);

AndroidDevice.EventLogged += text => Console.WriteLine(">> " + text);
AndroidDevice.Launch(Assembly.Load("VeldaNo.Droid"));
Screen.Do("show");
Console.Write(Screen.Text);

string line;
while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
{
    if (Console.IsInputRedirected)
    {
        Console.WriteLine("> " + line);
    }
    var error = Screen.Do(line);
    if (error != null)
    {
        Console.WriteLine("?? " + error);
    }
    Console.Write(Screen.Text);
}
