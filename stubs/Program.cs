// Stand-in for the SYSADEX REST web service, which can't be had here: an echo and nothing more.
// Start it with --urls http://127.0.0.1:5080. Any method on /echo/{**path} answers 200 with JSON
// of what it received; every other path gets the framework's own 404.
using System.Text;

var app = WebApplication.CreateBuilder(args).Build();

app.Map("/echo/{**path}", async (HttpRequest request) => {
    long receivedAt = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
    return new {
        method = request.Method,
        path = request.Path.Value + request.QueryString,
        service = request.Headers["Alnorex-Service"].ToString(),
        principalId = request.Headers["Alnorex-Principal-Id"].ToString(),
        body = await new StreamReader(request.Body, Encoding.UTF8).ReadToEndAsync(),
        receivedAt
    };
});

app.Run();
