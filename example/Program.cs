// Example caller of the library: start the stand-in in stubs/ first, as the README says.
using System;
using System.Collections.Generic;
using System.Net.Http;
using SYSADEX.SDK.Core;
using SYSADEX.SDK.Core.Auth;
using SYSADEX.SDK.Core.Exception;
using SYSADEX.SDK.Core.Interface;

// No base address: it comes from the SYSADEX_SDK_BASE_PATH app setting in App.config.
var client = new SysadexWebServiceClient(null, new ConsoleLogger());
var keys = new DefaultAuthKeyProvider();
keys.setCredentials("example-service", "user-42");

Print(client.Execute<Echo>(new SysadexRequestDetails {
    URL = "/echo/customers/{customer}/orders/{id}",
    RequestHttpMethod = HttpMethod.Post,
    PathParams = new List<object> { "acme/eu", 7 },
    QueryParams = new Dictionary<string, object> { { "expand", "lines" }, { "tag", new List<string> { "new", "paid" } } },
    Entity = new { item = "Zoë's book", quantity = 2 },
    ResponseHeaders = new Dictionary<string, string> { { "Content-Type", "application/json" } },
    Authkey = keys.provideUserAuthKey()
}));

Print(await client.ExecuteAsync<Echo>(new SysadexRequestDetails {
    URL = "/echo/status",
    RequestHttpMethod = HttpMethod.Get,
    Authkey = keys.providePublicAuthKey()
}));

try {
    client.Execute<Echo>(new SysadexRequestDetails { URL = "/missing", RequestHttpMethod = HttpMethod.Get, Authkey = keys.providePublicAuthKey() });
} catch (SysadexSDKException e) {
    Console.WriteLine($"Caught {e.GetType().Name}: Code {e.Code}, {e.Description}, message '{e.Message}'");
}

static void Print(Echo echo) {
    Console.WriteLine($"Echo: {echo.Method} {echo.Path} service={echo.Service} principal={echo.PrincipalId} body={echo.Body} receivedAt={echo.ReceivedAt} ({echo.ReceivedAt.Kind})");
}

/// <summary>
/// What the stand-in echoes back.
/// </summary>
class Echo {
    public string Method { get; set; }
    public string Path { get; set; }
    public string Service { get; set; }
    public string PrincipalId { get; set; }
    public string Body { get; set; }
    public DateTime ReceivedAt { get; set; }
}

/// <summary>
/// Writes every SDK message to the console.
/// </summary>
class ConsoleLogger : ISDKLogger {
    public void Log(LogLevel level, string message, SysadexSDKException ex) {
        Console.WriteLine($"[{level}] {message}");
    }
}
