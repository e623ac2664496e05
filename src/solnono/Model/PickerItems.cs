/*
 * Small shapes for pickers and requests: id and name pairs for features, languages, sources, rent
 * types and payment types, room and room type entries, and the ChangeRoomDTO body that
 * BookingDataService.ChangeRoom sends.
 */
using System;

namespace solnono.Model
{
    public class MainFeatureItem
    {
        public int Id { get; set; }
        public string FeatureText { get; set; }
    }

    public class LanguageItem
    {
        public string Code { get; set; }
        public string Name { get; set; }
    }

    public class SourceDTO
    {
        public int Id { get; set; }
        public string ClientName { get; set; }
    }

    /// <summary>
    /// roomTypeId links a room to its RoomTypeDTO; RoomPickerViewModel filters rooms by it.
    /// </summary>
    public class RoomDTO
    {
        public int roomId { get; set; }
        public string roomName { get; set; }
        public int roomTypeId { get; set; }
    }

    public class RoomTypeDTO
    {
        public int roomTypeId { get; set; }
        public string roomTypeName { get; set; }
    }

    public class RentTypeItem
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }

    public class PaymentTypeDTO
    {
        public int Type { get; set; }
        public string Name { get; set; }
    }

    public class ChangeRoomDTO
    {
        public Guid BookingRoomId { get; set; }
        public int RoomId { get; set; }
        public int CompanyId { get; set; }
        public Guid UserId { get; set; }
    }
}
