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
    /// Serves spreader and GPS rows from spreader_gps, selected by device and date window or by
    /// record id.
    /// </summary>
    public class VehicleInfoController : ApiController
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
        /// Fill spreader record with SQL statement fields
        /// </summary>
        /// <param name="stmt">SqlStmt object executing the query</param>
        /// <returns></returns>
        private VehicleInfo FillVehicleInfo(SqlStmt stmt)
        {
            // Maps one spreader_gps row onto a record. The statement must already be positioned on
            // a row.
            VehicleInfo rec = new VehicleInfo();
            rec.Id       = stmt.ifetch("id");
            rec.spData   = stmt.tfetch("spreader_flag");
            rec.UTCDate  = stmt.dtfetch("rdate");
            rec.DevId    = stmt.ifetch("hand_code");
            rec.SOG      = stmt.ifetch("speed");
            rec.COG      = stmt.ifetch("degrees");
            rec.Lat      = stmt.dfetch("latitude");
            rec.Lon      = stmt.dfetch("longitude");
            rec.Dist     = stmt.dfetch("distance");
            // The *_diff and distance columns are copied exactly as stored. No totals are
            // accumulated here.
            rec.DistLiq  = stmt.dfetch("spread_distance_diff_liq");
            rec.DistMat1 = stmt.dfetch("spread_distance_diff_mat1");
            rec.DistMat2 = stmt.dfetch("spread_distance_diff_mat2");
            rec.Odom     = stmt.dfetch("odometer");
            rec.DryOn    = stmt.tfetch("start_spread_dry");
            rec.LiqOn    = stmt.tfetch("start_spread_liq");
            rec.PWOn     = stmt.tfetch("start_prewt");
            rec.DryAmt   = stmt.dfetch("amount_dry_diff");
            rec.DryAmtMat1= stmt.dfetch("amount_dry_diff_mat1");
            rec.DryAmtMat2= stmt.dfetch("amount_dry_diff_mat2");
            rec.LiqAmt   = stmt.dfetch("amount_liq_diff");
            rec.PWAmt    = stmt.dfetch("amount_prewet_diff");
            rec.BlastDryAmt = stmt.dfetch("amount_blast_dry_diff");
            rec.BlastLiqAmt = stmt.dfetch("amount_blast_liq_diff");
            rec.Alarm    = stmt.ifetch("alarm_status");
            rec.AirTemp  = stmt.dfetch("temp_air");
            rec.SurfTemp = stmt.dfetch("temp_road");
            // Plow, wing and tow flags are read from the obrazo_* columns.
            rec.Plow     = stmt.tfetch("obrazo_plow");
            rec.Wing     = stmt.tfetch("obrazo_wing");
            rec.Tow      = stmt.tfetch("obrazo_tow");
            rec.spType   = stmt.ifetch("spreader_type");
            rec.DryRate  = stmt.dfetch("dry_rate");
            rec.WetRate  = stmt.dfetch("wet_rate");
            rec.RateMode = stmt.ifetch("rate_mode");
            return rec;
        }
        /// <summary>
        /// Gets spreader records based on device ID and mapped dates
        /// </summary>
        /// <param name="devId">Handheld ID to which record is assigned</param>
        /// <param name="startDate">Start date for query records</param>
        /// <param name="endDate">End date for query records</param>
        /// <param name="maxRows">Maximum number of rows returned, passed only by rows that share the last row's date</param>
        /// <returns></returns>
        // GET: api/VehicleInfo/5/2016-12-26/2016-12-30
        public VehicleInfo[] GetByDateRangeDevId(int devId, System.DateTime startDate, System.DateTime endDate, int maxRows)
        {
            // Starts as an empty array, so an invalid login or no matching rows return an empty
            // array and never null.
            VehicleInfo[] vhcl = new VehicleInfo[0];
            // Connection string is null if it is not valid or user not valid
            string connStr = MQueue.GetConnectionString(WebApiApplication.GetAuthorization());
            SqlStmt stmt = null;
            try
            {
                // GetStmt returning false skips the query, and the empty array is returned.
                if(WebApiApplication.GetStmt(connStr, out stmt))
                {
                    // The window excludes the start and includes the end, after conversion to UTC.
                    // For example, a start of 10:00:00 skips a row stamped exactly 10:00:00.
                    // WITH TIES ends a page only after all rows of its last date, so reusing the
                    // last UTCDate as the next start neither repeats nor loses rows.
                    bool more = stmt.DoSQLFormat("SELECT TOP {0} WITH TIES * FROM spreader_gps with (nolock) WHERE hand_code = {1} and rdate > {{ts '{2}'}} and rdate <= {{ts '{3}'}} ORDER BY rdate",
                                                 maxRows, devId, startDate.ToUniversalTime().ToString(START_DATE), endDate.ToUniversalTime().ToString(LONG_DATE));
                    if(more)
                    {
                        List<VehicleInfo> vhclList = new List<VehicleInfo>();
                        // more is true while positioned on a row. dbSkip advances the statement
                        // and returns false once the rows run out.
                        while(more)
                        {
                          vhclList.Add(FillVehicleInfo(stmt));
                          more = stmt.dbSkip();
                        }
                        vhcl = vhclList.ToArray();
                        vhclList.Clear();
                    }
                }
            }
            catch (System.Exception e)
            {
              // The exception is logged and thrown on, so the caller sees the failure and not an
              // empty array.
              WebApiApplication.messLog.Flush("VehicleInfoController GetByDateRangeDevId() Excp: {0}", e.Message);
              throw;
            }
            finally
            {  // No matter the outcome, close db
               // Runs on every path, so the statement is released per request.
               if(stmt != null) stmt.Close();
            }
            return vhcl;
        }
        /// <summary>
        /// Gets spreader records based on device ID and mapped dates
        /// </summary>
        /// <param name="devId">Handheld ID to which record is assigned</param>
        /// <param name="startDate">Start date for query records</param>
        /// <param name="endDate">End date for query records</param>
        /// <returns></returns>
        public VehicleInfo[] GetByDateRangeDevId(int devId, System.DateTime startDate, System.DateTime endDate)
        {
            return GetByDateRangeDevId(devId, startDate, endDate, DEFAULT_MAX_ROWS);
        }
        /// <summary>
        /// Gets spreader records based on device ID and mapped dates
        /// </summary>
        /// <param name="devId">Handheld ID to which record is assigned</param>
        /// <param name="startDate">Start date for query records</param>
        /// <param name="maxRows">Maximum number of rows returned, passed only by rows that share the last row's date</param>
        /// <returns></returns>
        // GET: api/VehicleInfo/5/2016-12-26/2016-12-30
        public VehicleInfo[] GetByDateRangeDevId(int devId, System.DateTime startDate, int maxRows)
        {
            // DateTime.MaxValue acts as an open upper bound on the date window.
            return GetByDateRangeDevId(devId, startDate, System.DateTime.MaxValue, maxRows);
        }
        /// <summary>
        /// Gets spreader records based on device ID and mapped dates
        /// </summary>
        /// <param name="devId">Handheld ID to which record is assigned</param>
        /// <param name="startDate">Start date for query records</param>
        /// <returns></returns>
        // GET: api/VehicleInfo/5/2016-12-26/2016-12-30
        public VehicleInfo[] GetByDateRangeDevId(int devId, System.DateTime startDate)
        {
            return GetByDateRangeDevId(devId, startDate, System.DateTime.MaxValue, DEFAULT_MAX_ROWS);
        }
        /// <summary>
        /// Gets spreader records starting at a record ID and at most maxRows
        /// </summary>
        /// <param name="startId">Record ID to start search</param>
        /// <param name="maxRows">Maximum number of rows returned</param>
        /// <returns></returns>
        // GET: api/VehicleInfo/5/100
        public VehicleInfo[] GetById(int startId, int maxRows)
        {
            // GET: api/VehicleInfo/50/100
            VehicleInfo[] vhcl = new VehicleInfo[0];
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
                    // The id bound is exclusive. For example, startId 50 with maxRows 100 returns
                    // up to 100 rows with id 51 upward, in id order.
                    bool more = stmt.DoSQLFormat("SELECT TOP {0} * FROM spreader_gps with (nolock) WHERE id > {1} ORDER BY id",
                                                 maxRows, startId);
                    if(more) 
                    {
                       List<VehicleInfo> vhclList = new List<VehicleInfo>();
                       while(more)
                       {
                          vhclList.Add(FillVehicleInfo(stmt));
                          more = stmt.dbSkip();
                       }
                       vhcl = vhclList.ToArray();
                       vhclList.Clear();
                    }
                }
            }
            catch (System.Exception e)
            {
              WebApiApplication.messLog.Flush("VehicleInfoController GetByDateRangeDevId() Excp: {0}", e.Message);
              throw;
            }
            finally
            {  // Closing the current RowSet

               // Always closes the statement, whether the query succeeded, returned nothing or
               // threw.
               if(stmt != null) stmt.Close();
            }
            return vhcl;
        }
        /// <summary>
        /// Gets spreader records starting at a record ID and at most default 100
        /// </summary>
        /// <param name="startId">Record ID to start search</param>
        /// <returns></returns>
        // GET: api/VehicleInfo/5/100
        public VehicleInfo[] GetById(int startId)
        {
            return GetById(startId, DEFAULT_MAX_ROWS);
        }
    }
}
