// Stand-in for the hotel's PMS server (not ours, can't be had here): run alone, it answers the
// paths the app calls from data held in memory, seeded at start.
//   dotnet run --project stubs/PmsServer -- --urls http://127.0.0.1:5080
var url = "http://127.0.0.1:5080";
for (int i = 0; i < args.Length; i++)
{
    if (args[i] == "--urls" && i + 1 < args.Length) url = args[i + 1];
    else if (args[i].StartsWith("--urls=")) url = args[i]["--urls=".Length..];
}
var app = PmsServerApp.Start(url);
Console.WriteLine(PmsServerApp.BaseUrl(app));
app.WaitForShutdown();
