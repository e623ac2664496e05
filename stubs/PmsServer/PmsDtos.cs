// Stand-in for the hotel's PMS server (not ours, can't be had here): it answers the paths the
// app calls from data held in memory, seeded at start. These are the JSON shapes it speaks.
namespace PmsServer;

internal record BaseResponse(bool success, string errorMessage);
internal record LoginIn(string userName, string password);
internal record LoginDTO(bool success, string errorMessage, int companyId, string companyName, string userId, string userName);
internal record PermissionDTO(string[] perms);
internal record FORoomDTO(int RoomId, string Name, int RoomTypeId, string RoomTypeName, int RoomStatus, int ReservationStatus,
    Guid BookingRoomId, string GuestName, DateTime? Arrival, DateTime? Departure, int Adult);
internal record ChangeRoomStatusDTO(int roomId, int status, int companyId, Guid userId);
internal record BookingStatusDTO(Guid BookingId, Guid UserId, int CompanyId, int Status);
internal record BookingDTO(Guid bookingId, int companyId, Guid userId, int roomId, string roomName, string roomType, int sourceId,
    int rentType, string firstName, string lastName, string phone, int status, DateTime arrival, DateTime departure, int adult,
    double roomRate, string comment, double totalPayment, List<ChargeDTO> charges, List<PaymentDTO> payments);
internal record ChargeDTO(Guid chargeId, int chargeType, string chargeDate, DateTime date, string room, string name, int quantity,
    double rate, double total, string comment);
internal record ServiceChargeDTO(Guid chargeId, int chargeType, Guid bookingRoomId, int companyId, Guid userId, int productId,
    string productName, int quantity, double price, double total, string comment);
internal record AddRoomChargeDTO(Guid BookingRoomId, int CompanyId, Guid UserId);
internal record PaymentDTO(Guid PaymentId, Guid BookingRoomId, int CompanyId, Guid UserId, DateTime PaymentDate, double Amount,
    int PaymentType1, string Comment);
internal record ProductDTO(int Id, string Name, double Price);
internal record SourceDTO(int Id, string ClientName);
internal record PaymentTypeDTO(int Type, string Name);
internal record RoomDTO(int roomId, string roomName, int roomTypeId);
internal record ChangeRoomDTO(Guid BookingRoomId, int RoomId, int CompanyId, Guid UserId);
