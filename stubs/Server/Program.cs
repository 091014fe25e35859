// Part of the server replacement: a stand-in for the product's web API, which cannot be reached.
// Start: dotnet run --project stubs/Server -- --urls http://127.0.0.1:5080
// The app then talks to it with TELMEZO_API_URL=http://127.0.0.1:5080/api
Telmezo.Server.ServerHost.Build(args).Run();
