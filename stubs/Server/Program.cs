// Stand-in for the game's backend server, written for this project: serves the ServerAPI endpoints
// on this machine (the address is a setting, the same as src/Resources/ServerAPI.json's base URLs).
var url = args.Length > 0 ? args[0] : "http://127.0.0.1:5080";
GameServer.Backend.Create(url).Run();
