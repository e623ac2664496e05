// Stand-in for the hotel's PMS server (not ours, can't be had here): it answers the paths the
// app calls from data held in memory, seeded at start. This is that data and its rules.
using System.Globalization;
using System.Net;

namespace PmsServer;

internal class Room { public int Id, TypeId, Status; public string Name = ""; }

internal class Charge
{
    public Guid Id; public int Type, Quantity; public DateTime Date; public double Rate;
    public string Name = "", Comment = "";
    public double Total => Quantity * Rate;
}

internal class Booking
{
    public Guid Id; public int RoomId, SourceId, RentType, Status, Adult;
    public string FirstName = "", LastName = "", Phone = "", Comment = "";
    public DateTime Arrival, Departure; public double RoomRate;
    public List<Charge> Charges = new();
    public List<PaymentDTO> Payments = new();
    public bool Active => Status is 0 or 1;
    public bool Covers(DateTime day) => Arrival <= day && day < Departure;
    public double Balance => Math.Round(Charges.Sum(c => c.Total) - Payments.Sum(p => p.Amount), 2);
}

internal class PmsData
{
    const int CompanyId = 10;
    const string CompanyName = "Cloud Hotel Demo";
    static readonly string[] AllPerms =
    {
        "pro.roomtype", "pro.floor", "pro.room", "pro.blockroom", "bo.client", "bo.postcharge", "inventory.product",
        "inventory.room.rate", "fo.viewreservation", "fo.searchreservation", "fo.addnewreservation", "fo.editreservation",
        "fo.changeroom", "fo.cancelreservation", "fo.checkin", "fo.undocheckin", "fo.checkout", "fo.groupcheckout",
        "fo.undocheckout", "fo.noshow", "fo.guestinhouse", "fo.guestledger", "fo.frontdesk", "fo.nightaudit",
        "fo.addextracharge", "fo.changeroomrate", "fo.editextracharge", "fo.deleteextracharge", "fo.addroomcharge",
        "fo.editroomcharge", "fo.deleteroomcharge", "fo.addpayment", "fo.deletepayment", "fo.audittrail",
        "fo.folio.transfer", "fo.printfolio", "fo.addbooking", "fo.editbooking", "fo.searchbooking", "fo.crm", "fo.expense",
        "report.fo.arrivallist", "report.fo.pendingcheckout", "report.fo.pendingclean", "report.fo.guestinhouse",
        "report.fo.dailypayment", "report.fo.dailycheckoutpayment", "report.fo.cancelreservation", "report.fo.noshow",
        "report.revenue.byroomtype", "report.revenue.bycustomroomtype", "report.revenue.byclient",
        "report.revenue.bycustomclient", "report.revenue.extracharge", "report.revenue.detail",
        "report.occupancy.byroomtype", "report.cityledgersummary", "report.cityledgerdetail", "report.auditlog",
        "report.depositreport", "report.summary", "fo.adddoc", "fo.viewdoc", "fo.deletedoc",
    };

    readonly List<(Guid Id, string Name, string Password, string[] Perms)> users = new()
    {
        (new Guid("a0000000-0000-0000-0000-000000000001"), "admin", "admin", AllPerms),
        (new Guid("c0000000-0000-0000-0000-000000000002"), "clerk", "clerk",
            AllPerms.Except(new[] { "fo.editbooking", "report.revenue.detail" }).ToArray()),
    };
    readonly Dictionary<int, (string Name, double Rate)> roomTypes = new()
    {
        [1] = ("Standard", 500000), [2] = ("Deluxe", 800000), [3] = ("Suite", 1200000),
    };
    readonly List<Room> rooms = new();
    readonly List<Booking> bookings = new();
    public readonly List<SourceDTO> Sources = new() { new(1, "Direct"), new(2, "OTA"), new(3, "TA") };
    public readonly List<PaymentTypeDTO> PaymentTypes = new() { new(0, "Cash"), new(1, "Card"), new(2, "Transfer") };
    public readonly List<ProductDTO> Products = new()
    {
        new(1, "Coca Cola", 20000), new(2, "Beer", 30000), new(3, "Laundry", 50000), new(4, "Breakfast", 100000),
    };

    public PmsData()
    {
        var names = new[] { "101", "102", "103", "201", "202", "203", "301", "302" };
        var types = new[] { 1, 1, 1, 2, 2, 2, 3, 3 };
        for (int i = 0; i < names.Length; i++)
            rooms.Add(new Room { Id = i + 1, Name = names[i], TypeId = types[i], Status = names[i] == "103" ? 1 : 0 });
        var today = DateTime.Today;
        bookings.Add(new Booking
        {
            Id = Guid.NewGuid(), RoomId = 2, FirstName = "Nguyen", LastName = "Van A", Arrival = today,
            Departure = today.AddDays(2), Adult = 2, RoomRate = 500000, SourceId = 1, Status = 0,
        });
        var inHouse = new Booking
        {
            Id = Guid.NewGuid(), RoomId = 4, FirstName = "Tran", LastName = "Thi B", Arrival = today.AddDays(-1),
            Departure = today.AddDays(1), Adult = 1, RoomRate = 800000, SourceId = 2, Status = 1,
        };
        inHouse.Charges.Add(new Charge { Id = Guid.NewGuid(), Type = 0, Date = today.AddDays(-1), Name = "Room charge", Quantity = 1, Rate = 800000 });
        inHouse.Charges.Add(new Charge { Id = Guid.NewGuid(), Type = 1, Date = today.AddDays(-1).AddHours(20), Name = "Coca Cola", Quantity = 2, Rate = 20000 });
        inHouse.Payments.Add(new PaymentDTO(Guid.NewGuid(), inHouse.Id, CompanyId, users[0].Id, today.AddDays(-1).AddHours(14), 500000, 0, ""));
        bookings.Add(inHouse);
    }

    static BaseResponse Ok() => new(true, null);
    static BaseResponse No(string why) => new(false, why);
    Room RoomOf(int id) => rooms.FirstOrDefault(r => r.Id == id);
    Booking Find(Guid id) => bookings.FirstOrDefault(b => b.Id == id);
    string TypeName(Room r) => r != null && roomTypes.TryGetValue(r.TypeId, out var t) ? t.Name : "";
    bool IsFree(int roomId, DateTime a, DateTime d, Guid except) =>
        !bookings.Any(b => b.Id != except && b.RoomId == roomId && b.Active && b.Arrival < d && a < b.Departure);

    public LoginDTO Login(LoginIn l)
    {
        var u = users.FirstOrDefault(u => u.Name == l?.userName && u.Password == l?.password);
        return u.Name == null ? new LoginDTO(false, "Invalid login", 0, null, null, null)
            : new LoginDTO(true, null, CompanyId, CompanyName, u.Id.ToString(), u.Name);
    }

    public PermissionDTO Perms(string userId) =>
        new(users.FirstOrDefault(u => Guid.TryParse(userId, out var id) && u.Id == id).Perms ?? Array.Empty<string>());

    public List<FORoomDTO> FrontOffice()
    {
        var today = DateTime.Today;
        return rooms.OrderBy(r => r.Name).Select(r =>
        {
            var b = bookings.FirstOrDefault(b => b.RoomId == r.Id && b.Status == 1)
                ?? bookings.FirstOrDefault(b => b.RoomId == r.Id && b.Status == 0 && b.Covers(today));
            return new FORoomDTO(r.Id, r.Name, r.TypeId, TypeName(r), r.Status, b == null ? 0 : b.Status == 1 ? 2 : 1,
                b?.Id ?? Guid.Empty, b == null ? "" : $"{b.FirstName} {b.LastName}", b?.Arrival, b?.Departure, b?.Adult ?? 0);
        }).ToList();
    }

    public BaseResponse HouseKeeping(ChangeRoomStatusDTO c)
    {
        var r = RoomOf(c.roomId);
        if (r == null) return No("Room not found");
        if (c.status is not (0 or 1)) return No("Unknown room status");
        r.Status = c.status;
        return Ok();
    }

    public BaseResponse SetStatus(BookingStatusDTO s)
    {
        var b = Find(s.BookingId);
        if (b == null) return No("Booking not found");
        switch (s.Status)
        {
            case 1 or -1 when b.Status != 0: return No("Booking is not reserved");
            case 0 or 2 when b.Status != 1: return No("Booking is not in house");
            case 2 when b.Balance > 0: return No("Balance is owed");
            case 2: RoomOf(b.RoomId).Status = 1; break;
            case 1 or 0 or -1: break;
            default: return No("Unknown booking status");
        }
        b.Status = s.Status;
        return Ok();
    }

    public BookingDTO Get(Guid id)
    {
        var b = Find(id);
        if (b == null) return null;
        var room = RoomOf(b.RoomId);
        var charges = b.Charges.OrderBy(c => c.Date).Select(c => new ChargeDTO(c.Id, c.Type, c.Date.ToString("dd/MM"), c.Date,
            room?.Name, c.Name, c.Quantity, c.Rate, c.Total, c.Comment)).ToList();
        return new BookingDTO(b.Id, CompanyId, Guid.Empty, b.RoomId, room?.Name, TypeName(room), b.SourceId, b.RentType,
            b.FirstName, b.LastName, b.Phone, b.Status, b.Arrival, b.Departure, b.Adult, b.RoomRate, b.Comment,
            b.Payments.Sum(p => p.Amount), charges, b.Payments.ToList());
    }

    public BaseResponse Put(Guid id, BookingDTO d)
    {
        if (d == null) return No("No booking given");
        DateTime a = d.arrival.Date, dep = d.departure.Date;
        if (dep <= a) return No("Departure must be after arrival");
        var b = Find(id);
        if (b == null)
        {
            if (RoomOf(d.roomId) == null || !IsFree(d.roomId, a, dep, Guid.Empty)) return No("Room is not available");
            b = new Booking { Id = Guid.NewGuid(), RoomId = d.roomId, Status = 0 };
            bookings.Add(b);
        }
        else if (b.Active && !IsFree(b.RoomId, a, dep, b.Id)) return No("Room is not available");
        b.FirstName = d.firstName ?? ""; b.LastName = d.lastName ?? ""; b.Phone = d.phone ?? ""; b.Comment = d.comment ?? "";
        b.Arrival = a; b.Departure = dep; b.Adult = d.adult; b.RoomRate = d.roomRate;
        b.SourceId = d.sourceId; b.RentType = d.rentType;
        return Ok();
    }

    public BaseResponse AddServiceCharges(ServiceChargeDTO[] list)
    {
        if (list == null || list.Any(s => Find(s.bookingRoomId) == null)) return No("Booking not found");
        foreach (var s in list)
            Find(s.bookingRoomId).Charges.Add(new Charge
            {
                Id = s.chargeId == Guid.Empty ? Guid.NewGuid() : s.chargeId, Type = 1, Date = DateTime.Now,
                Name = s.productName ?? "", Quantity = s.quantity, Rate = s.price, Comment = s.comment ?? "",
            });
        return Ok();
    }

    public BaseResponse UpdateCharge(Guid id, ServiceChargeDTO s)
    {
        var c = bookings.SelectMany(b => b.Charges).FirstOrDefault(c => c.Id == id);
        if (c == null || s == null) return No("Charge not found");
        c.Quantity = s.quantity; c.Rate = s.price; c.Comment = s.comment ?? "";
        return Ok();
    }

    public BaseResponse DeleteCharge(Guid id, bool roomCharge)
    {
        foreach (var b in bookings)
            if (b.Charges.RemoveAll(c => c.Id == id && (c.Type == 0) == roomCharge) > 0) return Ok();
        return No("Charge not found");
    }

    public BaseResponse AddRoomCharge(AddRoomChargeDTO a)
    {
        var b = Find(a.BookingRoomId);
        if (b == null) return No("Booking not found");
        if (!b.Active) return No("Booking is not reserved or in house");
        b.Charges.Add(new Charge
        {
            Id = Guid.NewGuid(), Type = 0, Date = b.Arrival.AddDays(b.Charges.Count(c => c.Type == 0)),
            Name = "Room charge", Quantity = 1, Rate = b.RoomRate,
        });
        return Ok();
    }

    public BaseResponse AddPayment(PaymentDTO p)
    {
        var b = Find(p.BookingRoomId);
        if (b == null) return No("Booking not found");
        if (p.Amount <= 0) return No("Amount must be more than zero");
        b.Payments.Add(p with
        {
            PaymentId = p.PaymentId == Guid.Empty ? Guid.NewGuid() : p.PaymentId, CompanyId = CompanyId,
            PaymentDate = DateTime.Now, Comment = p.Comment ?? "",
        });
        return Ok();
    }


    public BaseResponse DeletePayment(Guid id) =>
        bookings.Sum(b => b.Payments.RemoveAll(p => p.PaymentId == id)) > 0 ? Ok() : No("Payment not found");

    public List<RoomDTO> Available(DateTime a, DateTime d) =>
        rooms.Where(r => d.Date > a.Date && IsFree(r.Id, a.Date, d.Date, Guid.Empty)).OrderBy(r => r.Name)
            .Select(r => new RoomDTO(r.Id, r.Name, r.TypeId)).ToList();

    public BaseResponse ChangeRoom(ChangeRoomDTO c)
    {
        var b = Find(c.BookingRoomId);
        if (b == null) return No("Booking not found");
        if (!b.Active) return No("Booking is not reserved or in house");
        if (RoomOf(c.RoomId) == null || c.RoomId == b.RoomId || !IsFree(c.RoomId, b.Arrival, b.Departure, b.Id))
            return No("Room is not available");
        b.RoomId = c.RoomId;
        return Ok();
    }

    static string Page(string title, IEnumerable<IEnumerable<object>> rows) =>
        $"<html><body><h1>{title}</h1><table>" + string.Concat(rows.Select((r, i) => "<tr>" + string.Concat(r.Select(c =>
            i == 0 ? $"<th>{WebUtility.HtmlEncode($"{c}")}</th>" : $"<td>{WebUtility.HtmlEncode($"{c}")}</td>")) + "</tr>"))
        + "</table></body></html>";

    static IEnumerable<DateTime> Week() => Enumerable.Range(0, 7).Select(i => DateTime.Today.AddDays(i));

    public string BookingDiagram() => Page("Booking diagram",
        new[] { new object[] { "Room" }.Concat(Week().Select(d => d.ToString("dd/MM"))) }.Concat(
        rooms.OrderBy(r => r.Name).Select(r => new object[] { r.Name }.Concat(Week().Select(d =>
            bookings.FirstOrDefault(b => b.RoomId == r.Id && b.Active && b.Covers(d))?.LastName ?? "")))));

    public string Occupancy() => Page("Occupancy",
        new[] { new object[] { "Date", "Occupied", "Rooms", "Percent" } }.Concat(Week().Select(d =>
        {
            int used = bookings.Where(b => b.Active && b.Covers(d)).Select(b => b.RoomId).Distinct().Count();
            return new object[] { d.ToString("dd/MM"), used, rooms.Count, (used * 100.0 / rooms.Count).ToString("0") + "%" };
        })));

    public string MarketRevenue() => Page("Revenue by source",
        new[] { new object[] { "Source", "Revenue" } }.Concat(Sources.Select(s => new object[]
        {
            s.ClientName, bookings.Where(b => b.SourceId == s.Id && b.Status != -1).SelectMany(b => b.Charges)
                .Sum(c => c.Total).ToString("#,##0", CultureInfo.InvariantCulture),
        })));
}
