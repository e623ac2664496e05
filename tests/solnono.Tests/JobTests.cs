/*
 * Drives the app end to end through a text-only phone. Each test starts a Device on its own
 * temporary folder, sends it lines such as type, tap, pick, open, rotate, refresh and back, and
 * matches substrings of the screen text that comes back. Some tests also call the data services
 * directly, outside the phone, to change or read server state, then check that the screen catches
 * up only after a refresh. The assembly attribute runs the tests one at a time. A second Device on
 * the same folder sees what the first one saved, and Dispose deletes the folder.
 */
using Xamarin.Essentials;
using Xunit;
using Device = solnono.Phone.Phone;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace solnono.Tests
{
    /// <summary>Each job from new App() on the phone, with the server stand-in in-process, as a user does it.</summary>
    public class JobTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own fresh GUID folder
        /// and saved settings never carry over between tests.
        /// </summary>
        readonly string folder = Path.Combine(Path.GetTempPath(), "solnono-test-" + Guid.NewGuid());
        /// <summary>
        /// Set by Login or by the test itself; Dispose allows it never to have been set.
        /// </summary>
        Device phone;

        /// <summary>
        /// Runs the lines in order and returns only the last screen, so a test asserts on where a
        /// sequence ends. With no lines it returns the empty string.
        /// </summary>
        string Do(params string[] lines)
        {
            var screen = "";
            foreach (var line in lines) screen = phone.Do(line);
            return screen;
        }

        /// <summary>
        /// Starts a new Device on the test's folder and signs in with the user name also typed as
        /// the password, which is how admin and clerk are signed in here. The default idiom is
        /// Phone.
        /// </summary>
        string Login(string user = "admin", DeviceIdiom idiom = DeviceIdiom.Phone)
        {
            phone = new Device(folder, idiom);
            return Do("type UserName " + user, "type Password " + user, "tap Login");
        }

        /// <summary>
        /// Tapping a room on the board opens its action menu, and Detail there opens the booking
        /// page.
        /// </summary>
        string Detail(string room) => Do("tap " + room, "tap Detail");

        /// <summary>
        /// Disposing the phone also stops the in-process server, which ServerDown_IsReportedAsItIs
        /// relies on. The folder is deleted afterwards, along with everything the app saved in it.
        /// </summary>
        public void Dispose()
        {
            phone?.Dispose();
            if (Directory.Exists(folder)) Directory.Delete(folder, true);
        }

        [Fact]
        public void LogIn_ShowsTheBoard_AndFillsInTheUserAtTheNextStart()
        {
            var board = Login();
            Assert.Contains("== FrontDesk ==", board);
            // Board dates are day/month without leading zeros and are computed from today, so the
            // seeded stay of 102 runs from today to today plus two. Gold is the reserved 102, and
            // IndianRed is what Check In turns a room to.
            Assert.Contains($"(Gold) 102  2 PAX Standard {DateTime.Today:d/M}  -  {DateTime.Today.AddDays(2):d/M} Nguyen Van A", board);
            Assert.Contains("(LightGray) 103  Dirty Standard", board);
            Assert.Contains("(IndianRed) 201", board);
            phone.Dispose();
            // A second phone on the same folder finds the login fields filled in. The five stars
            // match the five letters of admin.
            phone = new Device(folder);
            Assert.Contains("[User Name: admin]\n[Password: *****]", phone.Screen());
        }

        [Fact]
        public void WrongPassword_IsRefused()
        {
            phone = new Device(folder);
            var screen = Do("type UserName admin", "type Password nope", "tap Login");
            // A refused login raises a dialog, and OK leaves the login page, titled Cloud Hotel,
            // on screen.
            Assert.Contains(">> Error: Invalid Login, try again [OK]", screen);
            Assert.Contains("== Cloud Hotel ==", Do("tap OK"));
        }

        [Fact]
        public void Board_SearchesByRoomPrefix_AndClears()
        {
            Login();
            // The search keeps rooms whose name starts with the text, so "20" keeps 201 and 203
            // and drops 101. Typing nothing clears the search.
            var found = Do("type searchBar 20");
            Assert.Contains("201", found);
            Assert.Contains("203", found);
            Assert.DoesNotContain("101", found);
            Assert.Contains("101", Do("type searchBar"));
            // A status posted while the board is filtered still shows after the filter is cleared.
            Assert.Contains("(LightGreen) 103  Clean", Do("type searchBar 10", "tap 103", "tap Post Clean"));
            Assert.Contains("(LightGreen) 103  Clean", Do("type searchBar"));
        }

        [Theory]
        [InlineData(DeviceIdiom.Phone, 2, 3)]
        [InlineData(DeviceIdiom.Tablet, 3, 6)]
        public void Board_ColumnsFollowDeviceAndOrientation(DeviceIdiom idiom, int portrait, int landscape)
        {
            // Counts the cells of the first board row (the first line starting with "- (") by
            // splitting on its " | " separators. A phone shows 2 then 3 after rotate, a tablet 3
            // then 6.
            int Columns(string screen) => screen.Split('\n').First(l => l.StartsWith("- (")).Split(" | ").Length;
            Assert.Equal(portrait, Columns(Login("admin", idiom)));
            Assert.Equal(landscape, Columns(Do("rotate")));
        }

        [Fact]
        public void Board_PullToRefresh_ShowsWhatTheServerHolds()
        {
            Login();
            // Marks roomId 3 clean through the service, outside the phone; it shows up as room
            // 103. The screen keeps the old gray until a refresh fetches again.
            new Service.HouseKeepingDataService().UpdateStatus(new Model.ChangeRoomStatusDTO { roomId = 3, status = 0, companyId = 10 }).Wait();
            Assert.Contains("(LightGray) 103", phone.Screen());
            Assert.Contains("(LightGreen) 103  Clean", Do("refresh"));
        }

        [Fact]
        public async Task ServerDown_IsReportedAsItIs()
        {
            Login();
            phone.Dispose();
            // The disposed phone still takes commands: the refresh shows the connection error as
            // it is, and the services called directly throw HttpRequestException rather than
            // return a failed result.
            Assert.Contains(">> Error: Connection refused", Do("refresh"));
            await Assert.ThrowsAsync<HttpRequestException>(() => new Service.BookingDataService().GetBookingById(Guid.Empty));
            await Assert.ThrowsAsync<HttpRequestException>(() => new Service.BookingPaymentDataService().GetItemById(Guid.Empty));
        }

        [Fact]
        public void PostClean_ThenPostDirty()
        {
            Login();
            Assert.Contains("(LightGreen) 103  Clean", Do("tap 103", "tap Post Clean"));
            Assert.Contains("(LightGray) 103  Dirty", Do("tap 103", "tap Post Dirty"));
        }

        [Fact]
        public void CheckIn_ThenUndo()
        {
            Login();
            Assert.Contains("(IndianRed) 102", Do("tap 102", "tap Check In"));
            Assert.Contains("(Gold) 102", Do("tap 102", "tap Undo Check In"));
        }

        [Fact]
        public void CancelBooking_OnlyWhenConfirmed()
        {
            Login();
            // No leaves the reservation as it was; Yes frees 102, which then shows as clean.
            Assert.Contains("(Gold) 102", Do("tap 102", "tap Cancel Booking", "tap No"));
            Assert.Contains("(LightGreen) 102  Clean", Do("tap 102", "tap Cancel Booking", "tap Yes"));
        }

        [Fact]
        public void NewBooking_IsSavedInTheChosenRoom()
        {
            Login();
            // New Booking from a free room fills in that room and its room type.
            var form = Do("tap 101", "tap New Booking");
            Assert.Contains("[Room: 101]  [Room Type: Standard]", form);
            // Field names are used as the page labels them. The field typed as "0" reads back in
            // the detail as "[: 450000]". The end date is typed as dd/MM/yyyy.
            Do("type First Name Le", "type Last Name Van C", "pick ddlSource TA", "type txtPAX 3", "type 0 450000", "type Comment late", "type endDatePicker " + DateTime.Today.AddDays(3).ToString("dd/MM/yyyy"));
            Assert.Contains(">> Information: Saved", Do("tap Save"));
            // After OK the board shows 101 reserved, with the 3 PAX typed above.
            Assert.Contains("(Gold) 101  3 PAX Standard", Do("tap OK"));
            var detail = Detail("101");
            Assert.Contains("[Source: TA]", detail);
            Assert.Contains("[: 450000]", detail);
            Assert.Contains("[endDatePicker: " + DateTime.Today.AddDays(3).ToString("dd/MM/yyyy") + "]", detail);
        }

        [Fact]
        public void NewBooking_WithoutAFreeRoom_IsRefused()
        {
            Login();
            // Picking Deluxe leaves the Room field empty, and Save is then refused as not
            // available.
            Do("tap 101", "tap New Booking", "pick ddlRoomType Deluxe");
            Assert.Contains("[Room: ]", phone.Screen());
            Assert.Contains(">> Error: Room is not available", Do("tap Save"));
        }

        [Fact]
        public void BookingDetail_ShowsChargesAndTotals_AndSavesAnEdit()
        {
            Login();
            var detail = Detail("201");
            Assert.Contains("[First Name: Tran]  [Last Name: Thi B]", detail);
            // Seeded totals for 201: an 800,000 room charge plus Coca Cola at 2 x 20,000 makes
            // 840,000, and 500,000 paid leaves 340,000. Each charge line shows the amount,
            // yesterday's date as dd/MM, the room and the charge name.
            Assert.Contains("Total  840,000\nPaid  <500,000>\nBalance  340,000", detail);
            Assert.Contains("800,000 " + DateTime.Today.AddDays(-1).ToString("dd/MM") + "  201  Room charge", detail);
            Do("type First Name Tram", "tap Save", "tap OK");
            Assert.Contains("[First Name: Tram]", Detail("201"));
        }

        [Fact]
        public void ChangeRoom_MovesTheBooking_OnlyToAChosenFreeRoom()
        {
            Login();
            // Change Room with no room picked warns. The expected text is matched exactly as the
            // app spells it.
            Assert.Contains(">> Warning: Please select an avilable room", Do("tap 102", "tap Change Room", "tap OK"));
            // Picking Suite lists its free rooms. After OK the booking moves, so 102 shows clean
            // and 302 shows reserved.
            var picked = Do("tap OK", "pick ddlRoomType Suite", "pick ddlRoom 302");
            Assert.Contains("[Room Type: Suite]\n[Room: 302]", picked);
            var board = Do("tap OK");
            Assert.Contains("(LightGreen) 102  Clean", board);
            Assert.Contains("(Gold) 302", board);
        }

        [Fact]
        public void BookingMenu_ChangesStatusAndRoom()
        {
            Login();
            Detail("102");
            // The More.png menu on the booking page offers the same actions as the board; the
            // refresh lets the board show what the server now holds.
            Assert.Contains("(IndianRed) 102", Do("tap More.png", "tap Check In", "refresh"));
            Detail("102");
            Assert.Contains("(Gold) 102", Do("tap More.png", "tap Undo Check In", "refresh"));
            Detail("102");
            // Moves 102's booking into 101, so the next Detail opens it from 101.
            Assert.Contains("(Gold) 101", Do("tap More.png", "tap Change Room", "pick ddlRoom 101", "tap OK", "refresh"));
            Detail("101");
            Assert.Contains("(LightGreen) 101  Clean", Do("tap More.png", "tap Cancel Booking", "tap Yes", "refresh"));
        }

        [Fact]
        public void ProductList_SearchesByName_PicksAndClears()
        {
            Login();
            Detail("201");
            // The product search filters by name. Tapping a product adds one to the cart, shown as
            // <count | total>.
            var found = Do("tap MyAdd.png", "type searchBar Be");
            Assert.Contains("- Beer", found);
            Assert.DoesNotContain("Coca Cola", found);
            Assert.Contains("<1 | 30,000>", Do("tap Beer"));
            Assert.Contains("- Coca Cola", Do("type searchBar"));
        }

        [Fact]
        public void AddServiceCharges_OrderIsEditedAndSaved()
        {
            Login();
            Detail("201");
            Assert.Contains(">> Warining: Please choose at least one product", Do("tap MyAdd.png", "tap Select services"));
            // Two Beers at 30,000 plus one Laundry make 110,000, so Laundry costs 50,000.
            Assert.Contains("<3 | 110,000>", Do("tap OK", "tap Beer", "tap Beer", "tap Laundry"));
            // Tapping the cart opens the order. The plus on Beer makes 3 x 30,000 = 90,000, and
            // the minus goes back to 2 x 30,000 = 60,000.
            var order = Do("tap 3 | 110,000", "tap Beer", "tap MyAdd.png");
            Assert.Contains("- Beer  3  x  90,000  <MyAdd.png>", order);
            Assert.Contains("- Beer  2  x  60,000", Do("tap MySubstract.png"));
            Assert.DoesNotContain("Laundry", Do("tap Laundry", "tap Delete.png", "tap Yes"));
            // Save returns to the board. With Laundry deleted, 840,000 plus the 60,000 of beer
            // gives 900,000.
            Assert.Contains("== FrontDesk ==", Do("tap Save", "tap OK"));
            var detail = Detail("201");
            Assert.Contains("Total  900,000", detail);
            Assert.Contains("201  Beer", detail);
        }

        [Fact]
        public void EditCharge_UpdatesTheTotalAndBalance()
        {
            Login();
            Detail("201");
            var edit = Do("tap Coca Cola", "tap Update");
            // The price and quantity fields carry the labels Giá and Số lượng, which are typed as
            // they stand.
            Assert.Contains("Coca Cola\nPrice  [Giá: 20000]\nQuantity  [Số lượng: 2]", edit);
            var detail = Do("type Số lượng 5", "type Giá 30000", "type Comment cold", "tap Save");
            // 5 x 30,000 = 150,000 replaces the 40,000, so the total is 800,000 + 150,000 =
            // 950,000 and the balance is 950,000 - 500,000 = 450,000. The detail updates before
            // any refresh.
            Assert.Contains("Total  950,000\nPaid  <500,000>\nBalance  450,000", detail);
            // Reloading from the board shows that the server kept the new amount and the comment.
            Assert.Contains("150,000 " + DateTime.Today.AddDays(-1).ToString("dd/MM") + "  201  Coca Cola  cold", Do("back", "refresh", "tap 201", "tap Detail"));
        }

        [Theory]
        [InlineData("Room charge", "Total  40,000\nPaid  <500,000>\nBalance  -460,000")]
        [InlineData("Coca Cola", "Total  800,000\nPaid  <500,000>\nBalance  300,000")]
        public void DeleteCharge_OfEitherType(string charge, string totals)
        {
            Login();
            Detail("201");
            var detail = Do("tap " + charge, "tap Delete");
            Assert.Contains(totals, detail);
            Assert.DoesNotContain(charge, Do("back", "refresh", "tap 201", "tap Detail"));
        }

        [Fact]
        public void Payment_NeedsATypeAndAnAmount_ThenIsTaken()
        {
            Login();
            Detail("201");
            // The payment form starts with the balance, 340,000, as the amount. A type must be
            // picked, and an amount of 0 is refused.
            Assert.Contains("[Amount: 340000]", Do("tap More.png", "tap Payment"));
            Assert.Contains(">> Warning: Please select payment type", Do("tap Save"));
            Assert.Contains(">> Warning: Amount is required!", Do("tap OK", "pick ddlPaymentType Cash", "type Amount 0", "tap Save"));
            // Paying the full 340,000 brings Paid to 840,000 and the balance to 0.
            Assert.Contains("== FrontDesk ==", Do("tap OK", "type Amount 340000", "tap Save"));
            Assert.Contains("Paid  <840,000>\nBalance  0", Detail("201"));
        }

        [Fact]
        public void Deposit_ForAReservedBooking()
        {
            Login();
            Detail("102");
            // A deposit is taken on 102, which has not been checked in.
            Do("tap More.png", "tap Deposit", "pick ddlPaymentType Transfer", "type Amount 200000", "tap Save");
            Assert.Contains("Paid  <200,000>", Detail("102"));
        }

        [Fact]
        public void PaymentList_DeletesAPayment()
        {
            Login();
            Detail("201");
            // Tapping the paid amount opens the payment list, each line showing a dd/MM date and
            // the bare amount. Deleting the only payment brings Paid to 0 and the balance back to
            // 840,000.
            var list = Do("tap 500,000");
            Assert.Contains("- " + DateTime.Today.AddDays(-1).ToString("dd/MM") + "  500000", list);
            Do("tap 500000", "tap Delete");
            Assert.Contains("Paid  <0>\nBalance  840,000", Detail("201"));
        }

        [Fact]
        public void PostRoomCharge_AddsOneNight()
        {
            Login();
            Detail("201");
            // One more night at 800,000 takes the total from 840,000 to 1,640,000.
            Assert.Contains("== FrontDesk ==", Do("tap More.png", "tap Post Room Charge"));
            Assert.Contains("Total  1,640,000", Detail("201"));
        }

        [Fact]
        public void CheckOut_IsRefusedWhileOwed_ThenFreesTheRoom()
        {
            Login();
            Detail("201");
            // Check Out is refused while anything is owed. Saving the payment with the filled-in
            // amount pays off the balance.
            Assert.Contains(">> Warning!: Unable to check out: the balance is not paid", Do("tap More.png", "tap Check Out"));
            Do("tap OK", "tap More.png", "tap Payment", "pick ddlPaymentType Cash", "tap Save");
            Detail("201");
            var bookings = new Service.BookingDataService();
            // The booking id is read from the page on top of the phone. With status 0 set outside
            // the app, Check Out is refused as not in house; with status 1 it goes through, and
            // the room turns Dirty.
            var booking = new Model.BookingStatusDTO { BookingId = ((BookingRoom)phone.Top).vm.BookingRoomId, CompanyId = 10, Status = 0 };
            bookings.UpdateStatus(booking).Wait();
            Assert.Contains(">> Warning: Booking is not in house", Do("tap More.png", "tap Check Out"));
            booking.Status = 1;
            bookings.UpdateStatus(booking).Wait();
            Assert.Contains("(LightGray) 201  Dirty Deluxe", Do("tap OK", "tap More.png", "tap Check Out", "refresh"));
        }

        [Fact]
        public void Reports_ShowTheBookings()
        {
            Login();
            Assert.Contains("201 | Thi B | ", Do("tap More.png", "tap Booking Diagram"));
            // Report rows are cells joined by " | ". Today's occupancy row shows 2 and 8 with 25%,
            // which is 2 / 8.
            Assert.Contains(DateTime.Today.ToString("dd/MM") + " | 2 | 8 | 25% |", Do("back", "tap More.png", "tap Occupancy"));
            Assert.Contains("OTA | 840,000 |", Do("back", "tap More.png", "tap Revenue"));
        }

        [Fact]
        public void LogOut_ReturnsToLogin()
        {
            Login();
            Assert.Contains("== Cloud Hotel ==", Do("tap More.png", "tap Log Out"));
        }

        [Fact]
        public void PagesNothingOpens_OpenByName()
        {
            phone = new Device(folder);
            // Pages can be opened by name even before login, and the main page's menu still lists
            // the reports.
            Assert.Contains("[Booking Diagram] [Occupancy] [Revenue] [Log Out]", Do("open MainPage", "tap Front Desk", "tap More.png"));
            phone.Dispose();
            Login();
            Assert.Contains("- Front Desk", Do("open MainPage"));
            Assert.Contains("== FrontDesk ==", Do("tap Front Desk"));
            Assert.Contains("Occupancy", Do("open AllotmentForm"));
            var chart = Do("open MarketRevenue");
            // The market revenue chart reads back one "name: value" line per source.
            Assert.Contains("OTA: 10000000\nTA: 30000000\nDirect: 1000000", chart);
        }

        [Fact]
        public async Task DataServices_TakeASecondRequestOnTheSameInstance()
        {
            Login();
            var login = new Service.LoginService();
            // Each service instance is used for a second request. A wrong password returns success
            // false instead of throwing, and the same instance then signs in.
            Assert.False((await login.Login("admin", "nope")).success);
            Assert.True((await login.Login("admin", "admin")).success);
            var housekeeping = new Service.HouseKeepingDataService();
            Assert.True((await housekeeping.UpdateStatus(new Model.ChangeRoomStatusDTO { roomId = 3, status = 0, companyId = 10 })).success);
            Assert.True((await housekeeping.UpdateStatus(new Model.ChangeRoomStatusDTO { roomId = 3, status = 1, companyId = 10 })).success);
            var bookingId = (await new Service.FrontDeskDataService().GetItemsByComIdAsync(10, 0)).First(o => o.Name == "201").BookingRoomId;
            var bookings = new Service.BookingDataService();
            Assert.Equal(840000, (await bookings.GetBookingById(bookingId)).TotalCharge);
            Assert.True((await bookings.UpdateStatus(new Model.BookingStatusDTO { BookingId = bookingId, CompanyId = 10, Status = 0 })).success);
            var payments = new Service.BookingPaymentDataService();
            // Reading a list first (payment types, products) checks that a GET followed by a POST
            // works on one instance.
            await payments.GetPaymentTypes(10);
            Assert.True((await payments.AddPayment(new Model.PaymentDTO { BookingRoomId = bookingId, CompanyId = 10, Amount = 1000, PaymentType1 = 0 })).success);
            var charges = new Service.ChargeDataService();
            await charges.GetProducts(10);
            Assert.True((await charges.PostRoomCharge(new Model.AddRoomChargeDTO { BookingRoomId = bookingId, CompanyId = 10 })).success);
        }

        [Fact]
        public void Clerk_IsRefusedWhatItMayNotDo()
        {
            Login("clerk");
            // The clerk is refused the booking detail and the revenue report but may still check
            // in.
            Assert.Contains(">> Warning: Don't have permission!", Do("tap 201", "tap Detail"));
            Assert.Contains(">> Warning: Don't have permission!", Do("tap OK", "tap More.png", "tap Revenue"));
            Assert.Contains("(IndianRed) 102", Do("tap OK", "tap 102", "tap Check In"));
        }

        [Fact]
        public void Vietnamese_MenuAfterChoosingTiengViet()
        {
            phone = new Device(folder);
            // The language is picked on the login page. Afterwards the menu and the room actions
            // show in Vietnamese, and Cancel closes the menu.
            Do("type UserName admin", "type Password admin", "pick ddlLanguage Tiếng Việt", "tap Login");
            Assert.Contains("[Sơ đồ đặt phòng] [Công suất phòng] [Doanh thu] [Đăng xuất]", Do("tap More.png"));
            Assert.Contains("[Báo sạch] [Đặt phòng]", Do("tap Cancel", "tap 103"));
        }
    }
}
