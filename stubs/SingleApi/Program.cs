// Stand-in for the Single API server (not part of this project): keeps entities in memory and
// answers the routes ApiClient calls. Start: dotnet run --project stubs/SingleApi -- --urls http://127.0.0.1:5080

SingleApi.SingleApiServer.Create(args).Run();
