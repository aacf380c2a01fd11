// Game server stand-in, command line: dotnet run --project stubs/GameServer -- --urls http://127.0.0.1:5080 [--data DIR]
var app = GameServer.Server.Build(args);
app.Start();
Console.WriteLine("Game server stand-in listening on " + string.Join(", ", app.Urls));
app.WaitForShutdown();
