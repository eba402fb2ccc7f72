// QuavoRo's three ways in, with the Raygun stand-in server on loopback in place of Raygun.
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using QuavoRo;
using Stubs;

// The key that RARayGunLogging sends.
const string ApiKey = "YOUR_RAYGUN_API_KEY";
using var raygun = new RaygunStandInServer(ApiKey);
var folder = Directory.CreateTempSubdirectory("quavoro-example-").FullName;

// 1. The default logger: console and debug output from Debug up.
NorviTor.LLog.AppLog.Info("Hello from NorviTor.LLog.AppLog");

// 2. A logger registered from a QuavoRoConfig section.
var configuration = new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string?>
{
    ["QuavoRoConfig:EnableConsole"] = "true",
    ["QuavoRoConfig:EnableFile"] = "true",
    ["QuavoRoConfig:LogFilePath"] = folder + Path.DirectorySeparatorChar,
    ["QuavoRoConfig:EnableRaygun"] = "true",
    ["QuavoRoConfig:RaygunApiKey"] = ApiKey,
}).Build();
var services = new ServiceCollection();
services.AddRalrinorLogger(configuration);
using (var provider = services.BuildServiceProvider())
{
    var logger = provider.GetRequiredService<IRalrinorLogger>();
    logger.Info("Roast started");
    logger.Error("Burner failed", new InvalidOperationException("Flame out"));
    raygun.WaitForEntries(1);
    Console.WriteLine($"Serilog log folder: {logger.GetLogDirectory().FullName}");
}

// 3. The log4net logger; an exception posts a crash report through RARayGunLogging.
QuavoRo.LLog.Init(folder, LSRLevel.Debug);
var log = new QuavoRo.LLog(QuavoRo.LLog.AppLog);
log.Info("Charge temperature reached");
log.Error("Drum stalled", new IOException("Drum motor not turning"));
Console.WriteLine($"log4net log folder: {log.GetLogDirectory()?.FullName}");

foreach (var file in Directory.GetFiles(folder))
{
    Console.WriteLine($"--- {file}");
    Console.WriteLine(File.ReadAllText(file));
}
Console.WriteLine($"The Raygun stand-in received {raygun.Entries.Count} entries:");
foreach (var entry in raygun.Entries)
{
    Console.WriteLine($"{entry.StatusCode} X-ApiKey={entry.ApiKey} {entry.Body}");
}
