/*
 * Integration tests that call an already running DataAPI server over HTTP and check which seeded
 * rows each route returns, and in what order. Every call goes through Rows, which sends a GET,
 * adds the Authorization header when one is given, demands a success status and parses the body as
 * a JSON array. Ids then reduces those rows to their Id values in the order received.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;
using Xunit;

namespace DataAPI.Tests
{
    /// <summary>
    /// Calls the running server (DATAAPI_URL) with the Authorization value DATAAPI_AUTH, against
    /// the database made from schema.sql and tests/seed.sql.
    /// </summary>
    public class ApiTests
    {
        /// <summary>
        /// Built when the class is first used, so an unset DATAAPI_URL throws there and fails every
        /// test before any request is sent.
        /// </summary>
        private static readonly HttpClient client = new HttpClient
        {
            BaseAddress = new Uri(Environment.GetEnvironmentVariable("DATAAPI_URL")
                ?? throw new InvalidOperationException("DATAAPI_URL is not set"))
        };
        private static readonly string? auth = Environment.GetEnvironmentVariable("DATAAPI_AUTH");

        private static async Task<JsonElement[]> Rows(string path, string? authorization)
        {
            using var request = new HttpRequestMessage(HttpMethod.Get, path);
            // Sent without header validation, so a bare value such as "unknown" reaches the server
            // as is; with null the header is left out.
            if (authorization != null) request.Headers.TryAddWithoutValidation("Authorization", authorization);
            using HttpResponseMessage response = await client.SendAsync(request);
            // Any non-success status throws here, so the authorization test passes only if the
            // server answers with a success code and an empty array.
            response.EnsureSuccessStatusCode();
            return JsonDocument.Parse(await response.Content.ReadAsStringAsync()).RootElement.EnumerateArray().ToArray();
        }

        private static Task<JsonElement[]> Rows(string path) => Rows(path, auth);

        /// <summary>
        /// Keeps the server's order, so assertions check order too; where rows share a date,
        /// callers sort the Ids first.
        /// </summary>
        private static int[] Ids(JsonElement[] rows) => rows.Select(r => r.GetProperty("Id").GetInt32()).ToArray();

        [Fact]
        public async Task DtcByDeviceAndDateWindow()
        {
            Assert.Equal(new[] { 1, 2, 4 }, Ids(await Rows("api/DTCInfo/5/2016-12-26/2016-12-30")));
        }

        [Fact]
        public async Task DtcByIdIsExclusiveInOrderAndCapped()
        {
            // Id 1 with count 2 asks for the rows after Id 1, ascending, at most 2, which gives 2
            // and 3.
            Assert.Equal(new[] { 2, 3 }, Ids(await Rows("api/DTCInfo/1/2")));
        }

        [Fact]
        public async Task EcmByDeviceAndDate()
        {
            Assert.Equal(new[] { 10, 12 }, Ids(await Rows("api/ECMInfo/5/2016-12-26")));
            // A page ends only after every row of its last date.
            Assert.Equal(new[] { 13, 14 }, Ids(await Rows("api/ECMInfo?devId=7&startDate=2016-12-26&maxRows=1")).OrderBy(i => i));
        }

        [Fact]
        public async Task EcmById()
        {
            Assert.Equal(new[] { 11, 12, 13, 14 }, Ids(await Rows("api/ECMInfo/10")));
        }

        [Fact]
        public async Task VehicleByDeviceAndDate()
        {
            Assert.Equal(new[] { 20, 22 }, Ids(await Rows("api/VehicleInfo/5/2016-12-26/2016-12-30")));
            // A page ends only after every row of its last date, and a start with milliseconds skips only what is returned.
            Assert.Equal(new[] { 23, 24 }, Ids(await Rows("api/VehicleInfo?devId=7&startDate=2016-12-26&maxRows=1")).OrderBy(i => i));
            Assert.Equal(new[] { 26 }, Ids(await Rows("api/VehicleInfo?devId=7&maxRows=1&startDate=" + Uri.EscapeDataString("2016-12-29T13:00:00.25Z"))));
        }

        [Fact]
        public async Task VehicleById()
        {
            Assert.Equal(new[] { 21, 22 }, Ids(await Rows("api/VehicleInfo/20/2")));
        }

        [Fact]
        public async Task HomeServesItsView()
        {
            string page = await client.GetStringAsync("Home");
            Assert.Contains("<h1>DataAPI</h1>", page);
        }

        [Fact]
        public async Task DateWindowExcludesStartIncludesEndAndPagesOn()
        {
            // Row 1 stands on the start, row 4 on the end, row 3 is another device's.
            Assert.Equal(new[] { 2, 4 }, Ids(await Rows("api/DTCInfo?devId=5&startDate=2016-12-26T10:00:00&endDate=2016-12-30")));
            JsonElement[] page = await Rows("api/DTCInfo?devId=5&startDate=2016-12-26&maxRows=1");
            Assert.Equal(new[] { 1 }, Ids(page));
            // The next start is the last row's UTCDate exactly as the server wrote it; since the
            // start is exclusive, the following page begins with row 2.
            string last = page[0].GetProperty("UTCDate").GetString()!;
            Assert.Equal(new[] { 2 }, Ids(await Rows("api/DTCInfo?devId=5&maxRows=1&startDate=" + Uri.EscapeDataString(last))));
            // Device 7's rows 6 and 7 share a date, so a page of maxRows 1 still carries both.
            Assert.Equal(new[] { 6, 7 }, Ids(await Rows("api/DTCInfo?devId=7&startDate=2016-12-26&maxRows=1")).OrderBy(i => i));
        }

        [Fact]
        public async Task DtcFillsObdOrJBusFieldsByBusType()
        {
            JsonElement[] rows = await Rows("api/DTCInfo/0/2");
            Assert.Equal("P0301", rows[0].GetProperty("OBDCode").GetString());
            Assert.Equal(16, rows[0].GetProperty("OBDecu").GetInt32());
            Assert.Equal(0, rows[0].GetProperty("JBusSPN").GetInt32());
            Assert.Equal(JsonValueKind.Null, rows[1].GetProperty("OBDCode").ValueKind);
            Assert.Equal(new[] { 110, 3, 7 }, new[] { "JBusSPN", "JBusFMI", "JBusOCC" }.Select(f => rows[1].GetProperty(f).GetInt32()));
        }

        [Fact]
        public async Task EcmUnpacksStatusBits()
        {
            // 0x1B: HardBrake 1, BeltSwitch 2, PBSwitch 3; 0x04: HardBrake 0, BeltSwitch 1, PBSwitch 0.
            JsonElement[] rows = await Rows("api/ECMInfo/0/2");
            // Each row gives its three fields in turn, so the six numbers cover both rows.
            Assert.Equal(new[] { 1, 2, 3, 0, 1, 0 }, rows.SelectMany(r => new[] { "HardBrake", "BeltSwitch", "PBSwitch" }.Select(f => r.GetProperty(f).GetInt32())));
        }

        [Fact]
        public async Task MissingOrUnknownAuthorizationGivesEmpty()
        {
            Assert.Empty(await Rows("api/DTCInfo/0", null));
            Assert.Empty(await Rows("api/DTCInfo/5/2016-12-26", "unknown"));
        }
    }
}
