using System;
using System.Configuration;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Web;
using System.Web.Http;
using System.Web.Http.Tracing;
using OBRAZOServices;
using DataAPI.Models;

namespace DataAPI.Controllers
{
    /// <summary>
    /// Serves engine readings from enginein, selected by device and date window or by record id.
    /// </summary>
    public class ECMInfoController : ApiController
    {
        /// <summary>
        /// The end date goes into the SQL timestamp literal in this format, so anything finer than
        /// whole seconds is dropped and DateTime.MaxValue stays within SQL Server's datetime range.
        /// </summary>
        private const string LONG_DATE = "yyyy-MM-dd HH:mm:ss";
        /// <summary>
        /// The start date keeps its milliseconds, so a returned UTCDate passed back as the next
        /// start skips only the rows already returned.
        /// </summary>
        private const string START_DATE = "yyyy-MM-dd HH:mm:ss.fff";
        private const int DEFAULT_MAX_ROWS = 100;
        /// <summary>
        /// Fill ECM record with SQL statement fields
        /// </summary>
        /// <param name="stmt">SqlStmt object executing the query</param>
        /// <returns></returns>
        private ECMInfo FillECMInfo(SqlStmt stmt)
        {
            // Reads the current row. Several flags and switch states are unpacked from the single
            // status_bits column.
            ECMInfo rec = new ECMInfo();
            rec.Id       = stmt.ifetch("id");
            rec.UTCDate  = stmt.dtfetch("rdate");
            rec.DevId    = stmt.ifetch("hand_code");
            rec.SOG      = stmt.ifetch("speed");
            rec.COG      = stmt.ifetch("degrees");
            rec.Lat      = stmt.dfetch("latitude");
            rec.Lon      = stmt.dfetch("longitude");
            // status_bits layout: bits 0-1 hold PBSwitch, bits 2-3 hold BeltSwitch, and bit 4
            // (0x10) holds HardBrake.
            int bits     = stmt.ifetch("status_bits");
            // For example, bits 0x1B (binary 11011) gives HardBrake 1.
            rec.HardBrake = (bits & 0x10)>0 ? 1 : 0;
            // Each Val* flag says whether the readings that follow it are valid. The values are
            // copied as they are regardless of the flag.
            rec.ValRPM = stmt.tfetch("rpm_valid");
            rec.AvgRPM = stmt.dfetch("avgrpm");
            rec.MinRPM = stmt.dfetch("minrpm");
            rec.MaxRPM = stmt.dfetch("maxrpm");
            rec.ValSpd = stmt.tfetch("spd_valid");
            rec.AvgSpd = stmt.dfetch("avgspd");
            rec.MinSpd = stmt.dfetch("minspd");
            rec.MaxSpd = stmt.dfetch("maxspd");
            rec.ValCool = stmt.tfetch("cool_valid");
            rec.AvgCool = stmt.dfetch("avgcool");
            rec.MinCool = stmt.dfetch("mincool");
            rec.MaxCool = stmt.dfetch("maxcool");
            rec.ValOilP = stmt.tfetch("oilp_valid");
            rec.AvgOilP = stmt.dfetch("avgoilp");
            rec.MinOilP = stmt.dfetch("minoilp");
            rec.MaxOilP = stmt.dfetch("maxoilp");
            rec.FuelUsed = stmt.dfetch("fuelused");
            rec.ValHrs  = stmt.tfetch("enghours_valid");
            rec.EngHrs  = stmt.dfetch("enghours");
            rec.ValOdom = stmt.tfetch("odom_valid");
            rec.Odom    = stmt.dfetch("odom4");
            rec.IdleTim = stmt.dfetch("idle_secs");
            // Shift right by 2 and mask two bits. For example, 0x1B >> 2 = 6, and 6 & 3 = 2.
            rec.BeltSwitch = (BeltSwitchType)((bits >> 2) & 0x03);
            // Low two bits. For example, 0x1B & 3 = 3.
            rec.PBSwitch = (PBSwitchType)(bits & 0x03);
            return rec;
        }
        /// <summary>
        /// Gets ECM records based on device ID and mapped dates
        /// </summary>
        /// <param name="devId">Handheld ID to which record is assigned</param>
        /// <param name="startDate">Start date for query records</param>
        /// <param name="endDate">End date for query records</param>
        /// <param name="maxRows">Maximum number of rows returned, passed only by rows that share the last row's date</param>
        /// <returns></returns>
        // GET: api/ECMInfo/5/2016-12-26/2016-12-30
        public ECMInfo[] GetByDateRangeDevId(int devId, System.DateTime startDate, System.DateTime endDate, int maxRows)
        {
            // Starts as an empty array, so an invalid login or no matching rows return an empty
            // array and never null.
            ECMInfo[] ecm = new ECMInfo[0];
            WebApiApplication.messLog.Flush("ECMInfoController GetByDateRangeDevId()");
            // Connection string is null if it is not valid or user not valid
            string connStr = MQueue.GetConnectionString(WebApiApplication.GetAuthorization());
            SqlStmt stmt = null;
            try
            {
                // GetStmt returning false skips the query, and the empty array is returned.
                if(WebApiApplication.GetStmt(connStr, out stmt))
                {
                    // The window excludes the start and includes the end, in UTC. Passing the last
                    // returned UTCDate as the next start pages forward without repeating rows, and
                    // WITH TIES ends a page only after all rows of its last date, so none is lost.
                    bool more = stmt.DoSQLFormat("SELECT TOP {0} WITH TIES * FROM enginein with (nolock) WHERE hand_code = {1} and rdate > {{ts '{2}'}} and rdate <= {{ts '{3}'}} ORDER BY rdate",
                                                 maxRows, devId, startDate.ToUniversalTime().ToString(START_DATE), endDate.ToUniversalTime().ToString(LONG_DATE));
                    if(more)
                    {
                        List<ECMInfo> ecmList = new List<ECMInfo>();
                        // dbSkip advances the statement and returns false once the rows run out.
                        while(more)
                        {
                          ecmList.Add(FillECMInfo(stmt));
                          more = stmt.dbSkip();
                        }
                        ecm = ecmList.ToArray();
                        ecmList.Clear();
                    }
                }
            }
            catch (System.Exception e)
            {
              // The exception is logged and thrown on, so the caller sees the failure and not an
              // empty array.
              WebApiApplication.messLog.Flush("ECMInfoController GetByDateRangeDevId() Excp: {0}", e.Message);
              throw;
            }
            finally
            {  // No matter the outcome, close db
               // Runs on every path, so the statement is released per request.
               if(stmt != null) stmt.Close();
            }
            return ecm;
        }
        /// <summary>
        /// Gets ECM records based on device ID and mapped dates
        /// </summary>
        /// <param name="devId">Handheld ID to which record is assigned</param>
        /// <param name="startDate">Start date for query records</param>
        /// <param name="endDate">End date for query records</param>
        /// <returns></returns>
        public ECMInfo[] GetByDateRangeDevId(int devId, System.DateTime startDate, System.DateTime endDate)
        {
            return GetByDateRangeDevId(devId, startDate, endDate, DEFAULT_MAX_ROWS);
        }
        /// <summary>
        /// Gets ECM records based on device ID and mapped dates
        /// </summary>
        /// <param name="devId">Handheld ID to which record is assigned</param>
        /// <param name="startDate">Start date for query records</param>
        /// <param name="maxRows">Maximum number of rows returned, passed only by rows that share the last row's date</param>
        /// <returns></returns>
        // GET: api/ECMInfo/5/2016-12-26/2016-12-30
        public ECMInfo[] GetByDateRangeDevId(int devId, System.DateTime startDate, int maxRows)
        {
            // DateTime.MaxValue acts as an open upper bound, so only startDate and maxRows limit
            // the result.
            return GetByDateRangeDevId(devId, startDate, System.DateTime.MaxValue, maxRows);
        }
        /// <summary>
        /// Gets ECM records based on device ID and mapped dates
        /// </summary>
        /// <param name="devId">Handheld ID to which record is assigned</param>
        /// <param name="startDate">Start date for query records</param>
        /// <returns></returns>
        // GET: api/ECMInfo/5/2016-12-26/2016-12-30
        public ECMInfo[] GetByDateRangeDevId(int devId, System.DateTime startDate)
        {
            return GetByDateRangeDevId(devId, startDate, System.DateTime.MaxValue, DEFAULT_MAX_ROWS);
        }
        /// <summary>
        /// Gets ECM records starting at a record ID and at most maxRows
        /// </summary>
        /// <param name="startId">Record ID to start search</param>
        /// <param name="maxRows">Maximum number of rows returned</param>
        /// <returns></returns>
        // GET: api/ECMInfo/5/100
        public ECMInfo[] GetById(int startId, int maxRows)
        {
            // GET: api/ECMInfo/50/100
            ECMInfo[] ecm = new ECMInfo[0];
            // The trace writer is null when Web API tracing is not configured. Every trace call is
            // guarded for that case.
            var traceWriter = Configuration.Services.GetTraceWriter();
            if (traceWriter != null)
            {

                traceWriter.Trace(Request, "MyCategory", TraceLevel.Info, (traceRecord) =>
                {
                    traceRecord.Message = string.Format("Inside GetById() with param = {0}", startId);
                });
            }
            
            WebApiApplication.messLog.Flush("In GetById()");

            string authStr = WebApiApplication.GetAuthorization();
            if (traceWriter != null)
            {
                traceWriter.Trace(Request, "MyCategory", TraceLevel.Info, (traceRecord) =>
                {
                    // Only whether an authorization string exists is traced, never its contents.
                    traceRecord.Message = string.Format("Inside GetById() AuthStr provided = {0}", !string.IsNullOrEmpty(authStr));
                });
            }

            // Connection string is null if it is not valid or user not valid
            string connStr = MQueue.GetConnectionString(authStr);

            if (traceWriter != null)
            {
                traceWriter.Trace(Request, "MyCategory", TraceLevel.Info, (traceRecord) =>
                {
                    // A null connection string means the authorization was rejected, and the query
                    // below is then skipped.
                    traceRecord.Message = string.Format("Inside GetById() Connstr valid = {0}", connStr != null);
                });
            }

            SqlStmt stmt = null;
            try
            {
                if(WebApiApplication.GetStmt(connStr, out stmt))
                {
                    // The id bound is exclusive and rows come in id order. Passing the last
                    // returned Id fetches the next page of up to maxRows rows.
                    bool more = stmt.DoSQLFormat("SELECT TOP {0} * FROM enginein with (nolock) WHERE id > {1} ORDER BY id",
                                                 maxRows, startId);
                    if(more) 
                    {
                       List<ECMInfo> ecmList = new List<ECMInfo>();
                       while(more)
                       {
                          ecmList.Add(FillECMInfo(stmt));
                          more = stmt.dbSkip();
                       }
                       ecm = ecmList.ToArray();
                       ecmList.Clear();
                    }
                }
            }
            catch (System.Exception e)
            {
              WebApiApplication.messLog.Flush("ECMInfoController GetByDateRangeDevId() Excp: {0}", e.Message);
              throw;
            }
            finally
            {  // Closing the current RowSet

               // Always closes the statement, whether the query succeeded, returned nothing or
               // threw.
               if(stmt != null) stmt.Close();
            }
            return ecm;
        }
        /// <summary>
        /// Gets ECM records starting at a record ID and at most default 100
        /// </summary>
        /// <param name="startId">Record ID to start search</param>
        /// <returns></returns>
        // GET: api/ECMInfo/5/100
        public ECMInfo[] GetById(int startId)
        {
            return GetById(startId, DEFAULT_MAX_ROWS);
        }
    }
}
