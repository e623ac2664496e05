// Stand-in for the hotel's PMS server (not ours, can't be had here): it answers under /pms the
// paths the app calls, from data held in memory, seeded afresh at each Start.
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Mvc;
using PmsServer;

public static class PmsServerApp
{
    public static WebApplication Start(string url)
    {
        var builder = WebApplication.CreateBuilder();
        builder.WebHost.UseUrls(url);
        builder.Logging.ClearProviders();
        builder.Services.ConfigureHttpJsonOptions(o =>
        {
            o.SerializerOptions.PropertyNamingPolicy = null;
            o.SerializerOptions.PropertyNameCaseInsensitive = true;
        });
        var app = builder.Build();
        Map(app.MapGroup("/pms"), new PmsData());
        app.StartAsync().GetAwaiter().GetResult();
        return app;
    }

    public static string BaseUrl(WebApplication app) =>
        app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>()!.Addresses.First().TrimEnd('/') + "/pms";

    static IResult Found<T>(T item) where T : class => item == null ? Results.NotFound() : Results.Json(item);

    static IResult Html(string page) => Results.Content(page, "text/html; charset=utf-8");

    static void Map(RouteGroupBuilder g, PmsData d)
    {
        g.MapPost("api/Login", (LoginIn l) => { lock (d) return d.Login(l); });
        g.MapGet("api/Permission", (string userId) => { lock (d) return d.Perms(userId); });
        g.MapGet("api/FrontOffice", () => { lock (d) return d.FrontOffice(); });
        g.MapPost("api/HouseKeeping", (ChangeRoomStatusDTO c) => { lock (d) return d.HouseKeeping(c); });
        g.MapPost("api/BookingRoomStatus", (BookingStatusDTO s) => { lock (d) return d.SetStatus(s); });
        g.MapGet("api/BookingRoom", (Guid bookingRoomId) => { lock (d) return Found(d.Get(bookingRoomId)); });
        g.MapPut("api/BookingRoom", (Guid bookingRoomId, BookingDTO b) => { lock (d) return d.Put(bookingRoomId, b); });
        g.MapPost("api/BookingServiceCharge", ([FromBody] ServiceChargeDTO[] list) => { lock (d) return d.AddServiceCharges(list); });
        g.MapPut("api/BookingServiceCharge/{chargeId:guid}", (Guid chargeId, ServiceChargeDTO s) => { lock (d) return d.UpdateCharge(chargeId, s); });
        g.MapDelete("api/BookingServiceCharge", (Guid chargeId) => { lock (d) return d.DeleteCharge(chargeId, false); });
        g.MapDelete("api/BookingRoomCharge", (Guid chargeId) => { lock (d) return d.DeleteCharge(chargeId, true); });
        g.MapPost("api/BookingRoomCharge", (AddRoomChargeDTO a) => { lock (d) return d.AddRoomCharge(a); });
        g.MapPost("api/BookingRoomPayment", (PaymentDTO p) => { lock (d) return d.AddPayment(p); });
        g.MapDelete("api/BookingRoomPayment", (Guid paymentId) => { lock (d) return d.DeletePayment(paymentId); });
        g.MapGet("api/Product", () => d.Products);
        g.MapGet("api/PaymentType", () => d.PaymentTypes);
        g.MapGet("api/Source", () => d.Sources);
        g.MapGet("api/AvailableRoom", (DateTime arrival, DateTime departure) => { lock (d) return d.Available(arrival, departure); });
        g.MapPost("api/ChangeRoom", (ChangeRoomDTO c) => { lock (d) return d.ChangeRoom(c); });
        g.MapGet("iOS/MyBookingList", () => { lock (d) return Html(d.BookingDiagram()); });
        g.MapGet("iOS/Cong-suat-phong-new", () => { lock (d) return Html(d.Occupancy()); });
        g.MapGet("iOS/MarketRevenue", () => { lock (d) return Html(d.MarketRevenue()); });
    }
}
