/*
 * Holds shared constants: one integer value, two string markers, room sizes in a normal and a
 * small pair, and a long set of dotted string keys grouped by prefix. Because they are const,
 * their values are copied into each compiled caller, so a change takes effect only after those
 * callers are rebuilt.
 */
namespace solnono.Util
{
    public class Helper
    {
        public const int PRO_PMS_ID_FROM = 5000000;
        public const string HLS = "HLS";
        public const string BOOK_LOGIC = "BookLogic";
        /// <summary>
        /// Width and height pairs: 145 by 90 for the normal size, and 55 by 55 for the small one,
        /// which is square.
        /// </summary>
        public const int ROOM_WIDTH = 145;
        public const int ROOM_HEIGHT = 90;
        public const int ROOM_WIDTH_SMALL = 55;
        public const int ROOM_HEIGHT_SMALL = 55;

        /// <summary>
        /// Keys follow a prefix.name pattern with a lowercase prefix such as pro, bo, inventory or
        /// fo; some have three segments, such as inventory.room.rate and fo.folio.transfer, so code
        /// that splits them on dots must not assume two parts.
        /// </summary>
        public const string PRO_ROOM_TYPE = "pro.roomtype";
        public const string PRO_FLOOR = "pro.floor";
        public const string PRO_ROOM = "pro.room";
        /// <summary>
        /// The value does not mirror the name: PRO_LOCK_ROOM holds pro.blockroom. Likewise
        /// FO_ADD_RESERVATION holds fo.addnewreservation and FO_CUSTOMER_MANAGEMENT holds fo.crm,
        /// so search by value when tracing a key.
        /// </summary>
        public const string PRO_LOCK_ROOM = "pro.blockroom";
        public const string BO_CLIENT = "bo.client";
        public const string BO_POST_CHARGE = "bo.postcharge";
        public const string INVENTORY_PRODUCT = "inventory.product";
        public const string INVENTORY_ROOM_RATE = "inventory.room.rate";
        public const string FO_VIEW_RESERVATION = "fo.viewreservation";
        public const string FO_SEARCH_RESERVATION = "fo.searchreservation";
        public const string FO_ADD_RESERVATION = "fo.addnewreservation";
        public const string FO_EDIT_RESERVATION = "fo.editreservation";
        public const string FO_CHANGE_ROOM = "fo.changeroom";
        public const string FO_CANCEL_RESERVATION = "fo.cancelreservation";
        public const string FO_CHECK_IN = "fo.checkin";
        public const string FO_UNDO_CHECK_IN = "fo.undocheckin";
        public const string FO_CHECK_OUT = "fo.checkout";
        public const string FO_GROUP_CHECK_OUT = "fo.groupcheckout";
        public const string FO_UNDO_CHECK_OUT = "fo.undocheckout";
        public const string FO_NOSHOW = "fo.noshow";
        public const string FO_GUEST_IN_HOUSE = "fo.guestinhouse";
        public const string FO_GUEST_LEDGER = "fo.guestledger";
        public const string FO_FRONT_DESK = "fo.frontdesk";
        public const string FO_NIGHT_AUDIT = "fo.nightaudit";
        public const string FO_ADD_EXTRA_CHARGE = "fo.addextracharge";
        public const string FO_CHANGE_ROOM_RATE = "fo.changeroomrate";
        public const string FO_EDIT_EXTRA_CHARGE = "fo.editextracharge";
        public const string FO_DELETE_EXTRA_CHARGE = "fo.deleteextracharge";
        public const string FO_ADD_ROOM_CHARGE = "fo.addroomcharge";
        public const string FO_EDIT_ROOM_CHARGE = "fo.editroomcharge";
        public const string FO_DELETE_ROOM_CHARGE = "fo.deleteroomcharge";
        public const string FO_ADD_PAYMENT = "fo.addpayment";
        public const string FO_DELETE_PAYMENT = "fo.deletepayment";
        public const string FO_AUDIT_TRAIL = "fo.audittrail";
        public const string FO_FOLIO_TRANSFER = "fo.folio.transfer";
        public const string FO_PRINT_FOLIO = "fo.printfolio";
        public const string FO_ADD_BOOKING = "fo.addbooking";
        public const string FO_EDIT_BOOKING = "fo.editbooking";
        public const string FO_SEARCH_BOOKING = "fo.searchbooking";
        public const string FO_CUSTOMER_MANAGEMENT = "fo.crm";
        public const string FO_EXPENSE = "fo.expense";

        /// <summary>
        /// Report keys start with report. followed either by a sub-group such as fo, revenue or
        /// occupancy, or directly by the report name, as in report.auditlog.
        /// REPORT_CANCELLED_RESERVATION holds report.fo.cancelreservation and REPORT_DEPOSIT_LEDGER
        /// holds report.depositreport.
        /// </summary>
        public const string REPORT_ARRIVAL_LIST = "report.fo.arrivallist";
        public const string REPORT_PENDING_CHECK_OUT = "report.fo.pendingcheckout";
        public const string REPORT_PENDING_CLEAN = "report.fo.pendingclean";
        public const string REPORT_GUEST_IN_HOUSE = "report.fo.guestinhouse";
        public const string REPORT_DAILY_PAYMENT = "report.fo.dailypayment";
        public const string REPORT_DAILY_CHECKOUT_PAYMENT = "report.fo.dailycheckoutpayment";
        public const string REPORT_CANCELLED_RESERVATION = "report.fo.cancelreservation";
        public const string REPORT_NO_SHOW = "report.fo.noshow";
        public const string REPORT_REVENUE_BY_ROOM_TYPE = "report.revenue.byroomtype";
        public const string REPORT_REVENUE_BY_CUSTOM_ROOM_TYPE = "report.revenue.bycustomroomtype";
        public const string REPORT_REVENUE_BY_CLIENT = "report.revenue.byclient";
        public const string REPORT_REVENUE_BY_CUSTOM_CLIENT = "report.revenue.bycustomclient";
        public const string REPORT_REVENUE_EXTRA_CHARGE = "report.revenue.extracharge";
        public const string REPORT_REVENUE_DETAIL = "report.revenue.detail";
        public const string REPORT_OCCUPANCY_BY_ROOM_TYPE = "report.occupancy.byroomtype";
        public const string REPORT_CITY_LEDGER_SUMMARY = "report.cityledgersummary";
        public const string REPORT_CITY_LEDGER_DETAIL = "report.cityledgerdetail";
        public const string REPORT_AUDIT_LOG = "report.auditlog";
        public const string REPORT_DEPOSIT_LEDGER = "report.depositreport";
        public const string REPORT_SUMMARY_REPORT = "report.summary";

        /// <summary>
        /// Despite the DOC_ prefix in their names, these values sit under fo., alongside the
        /// front-office keys.
        /// </summary>
        public const string DOC_ADD = "fo.adddoc";
        public const string DOC_VIEW = "fo.viewdoc";
        public const string DOC_DEL = "fo.deletedoc";


        /// <summary>
        /// These two values do not follow the dotted scheme used by the keys above.
        /// </summary>
        public const string FOX_4RF57 = "4-RF57";
        public const string FOX_5RF50 = "5-RF50";
    }
}
