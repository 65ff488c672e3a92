// Stand-in for the backend Web API (see ApiServer): listens on http://localhost:5080 unless
// --urls says otherwise.
Api.ApiServer.Create(args).Run();
