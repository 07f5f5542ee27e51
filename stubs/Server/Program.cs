// Stand-in for the product middleware and the hosted search service, which can't be had here:
// it serves the routes the library calls from the data in data.json. See README.md.
StandIn.Server.Create(args).Run();
