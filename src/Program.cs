using System;
using System.IO;
using Microsoft.AspNetCore.Builder;
using SMDescriptions.Methods;
using SMDescriptions.Models.Requests;
using UMKBCoreAPI;

namespace SMDescriptions
{
    /// <summary>
    /// Starts the service over the knowledge-base stand-in; UmkbDataFile names its JSON file,
    /// relative to the build output unless absolute.
    /// </summary>
    public class Program
    {
        public static void Main(string[] args)
        {
            var builder = WebApplication.CreateBuilder(args);
            var cache = new Cache(new UmkbApiStub(Path.Combine(AppContext.BaseDirectory, builder.Configuration["UmkbDataFile"])));
            var app = builder.Build();
            app.MapPost("/api/descriptions", (RequestDescriptionsByCodes request) => cache.GetDescriptionsForPatient(request));
            app.Run();
        }
    }
}
