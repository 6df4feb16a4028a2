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
    /// Serves diagnostic trouble code rows from dtcevents, selected either by device and date
    /// window or by record id.
    /// </summary>
    public class DTCInfoController : ApiController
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
        /// <summary>
        /// Row cap used by the overloads that take no maxRows.
        /// </summary>
        private const int DEFAULT_MAX_ROWS = 100;
        /// <summary>
        /// Fill DTC record with SQL statement fields
        /// </summary>
        /// <param name="stmt">SqlStmt object executing the query</param>
        /// <returns></returns>
        private DTCInfo FillDTCInfo(SqlStmt stmt)
        {
            // Reads the row the statement is currently positioned on. Only one code family is
            // filled per record; the other family's fields keep their default values.
            DTCInfo rec = new DTCInfo();
            rec.Id       = stmt.ifetch("id");
            rec.UTCDate  = stmt.dtfetch("rdate");
            rec.DevId    = stmt.ifetch("hand_code");
            rec.COG      = stmt.ifetch("degrees");
            rec.Lat      = stmt.dfetch("latitude");
            rec.Lon      = stmt.dfetch("longitude");
            rec.CodeIsOBD = stmt.tfetch("bus_type");
            rec.CodeClr  = stmt.tfetch("off_bit");
            // bus_type selects the layout. When it is true the OBD code and ECU are read;
            // otherwise the J-Bus SPN, FMI and occurrence count are read.
            if(rec.CodeIsOBD)
            {
              rec.OBDCode = stmt.fetch("obd_code");
              rec.OBDecu  = stmt.ifetch("obd_ecu");
            }
            else
            {
              rec.JBusSPN = stmt.ifetch("jbus_spn");
              rec.JBusFMI = stmt.ifetch("jbus_fmi");
              rec.JBusOCC = stmt.ifetch("jbus_occ");
            }
            rec.LampBits = stmt.ifetch("lamp_bits");
            return rec;
        }
        /// <summary>
        /// Gets DTC records based on device ID and mapped dates
        /// </summary>
        /// <param name="devId">Handheld ID to which record is assigned</param>
        /// <param name="startDate">Start date for query records</param>
        /// <param name="endDate">End date for query records</param>
        /// <param name="maxRows">Maximum number of rows returned, passed only by rows that share the last row's date</param>
        /// <returns></returns>
        // GET: api/DTCInfo/5/2016-12-26/2016-12-30
        public DTCInfo[] GetByDateRangeDevId(int devId, System.DateTime startDate, System.DateTime endDate, int maxRows)
        {
            // Starts as an empty array, so an invalid login or no matching rows return an empty
            // array and never null.
            DTCInfo[] dtc = new DTCInfo[0];
            WebApiApplication.messLog.Flush("DTCInfoController GetByDateRangeDevId()");
            // Connection string is null if it is not valid or user not valid
            string connStr = MQueue.GetConnectionString(WebApiApplication.GetAuthorization());
            SqlStmt stmt = null;
            try
            {
                // GetStmt returning false skips the query, and the empty array is returned.
                if(WebApiApplication.GetStmt(connStr, out stmt))
                {
                    // The window excludes the start and includes the end. Both bounds are
                    // converted to UTC first. For example, with a start of 10:00:00, a row stamped
                    // 10:00:00 is skipped. WITH TIES ends a page only after all rows of its last
                    // date, so passing the last returned UTCDate as the next start pages forward
                    // without repeating or losing rows.
                    bool more = stmt.DoSQLFormat("SELECT TOP {0} WITH TIES * FROM dtcevents with (nolock) WHERE hand_code = {1} and rdate > {{ts '{2}'}} and rdate <= {{ts '{3}'}} ORDER BY rdate",
                                                 maxRows, devId, startDate.ToUniversalTime().ToString(START_DATE), endDate.ToUniversalTime().ToString(LONG_DATE));
                    if(more)
                    {
                        List<DTCInfo> dtcList = new List<DTCInfo>();
                        // more is true while the statement sits on a row. dbSkip advances it and
                        // reports whether another row exists.
                        while(more)
                        {
                          dtcList.Add(FillDTCInfo(stmt));
                          more = stmt.dbSkip();
                        }
                        dtc = dtcList.ToArray();
                        dtcList.Clear();
                    }
                }
            }
            catch (System.Exception e)
            {
              // The exception is logged and thrown on, so the caller sees the failure and not an
              // empty array.
              WebApiApplication.messLog.Flush("DTCInfoController GetByDateRangeDevId() Excp: {0}", e.Message);
              throw;
            }
            finally
            {  // No matter the outcome, close db
               // Runs on every path, including failure, so the statement is released per request.
               if(stmt != null) stmt.Close();
            }
            return dtc;
        }
        /// <summary>
        /// Gets DTC records based on device ID and mapped dates
        /// </summary>
        /// <param name="devId">Handheld ID to which record is assigned</param>
        /// <param name="startDate">Start date for query records</param>
        /// <param name="endDate">End date for query records</param>
        /// <returns></returns>
        public DTCInfo[] GetByDateRangeDevId(int devId, System.DateTime startDate, System.DateTime endDate)
        {
            return GetByDateRangeDevId(devId, startDate, endDate, DEFAULT_MAX_ROWS);
        }
        /// <summary>
        /// Gets DTC records based on device ID and mapped dates
        /// </summary>
        /// <param name="devId">Handheld ID to which record is assigned</param>
        /// <param name="startDate">Start date for query records</param>
        /// <param name="maxRows">Maximum number of rows returned, passed only by rows that share the last row's date</param>
        /// <returns></returns>
        // GET: api/DTCInfo/5/2016-12-26/2016-12-30
        public DTCInfo[] GetByDateRangeDevId(int devId, System.DateTime startDate, int maxRows)
        {
            // DateTime.MaxValue acts as an open upper bound, so every row after startDate
            // qualifies, up to maxRows.
            return GetByDateRangeDevId(devId, startDate, System.DateTime.MaxValue, maxRows);
        }
        /// <summary>
        /// Gets DTC records based on device ID and mapped dates
        /// </summary>
        /// <param name="devId">Handheld ID to which record is assigned</param>
        /// <param name="startDate">Start date for query records</param>
        /// <returns></returns>
        // GET: api/DTCInfo/5/2016-12-26/2016-12-30
        public DTCInfo[] GetByDateRangeDevId(int devId, System.DateTime startDate)
        {
            return GetByDateRangeDevId(devId, startDate, System.DateTime.MaxValue, DEFAULT_MAX_ROWS);
        }
        /// <summary>
        /// Gets DTC records starting at a record ID and at most maxRows
        /// </summary>
        /// <param name="startId">Record ID to start search</param>
        /// <param name="maxRows">Maximum number of rows returned</param>
        /// <returns></returns>
        // GET: api/DTCInfo/5/100
        public DTCInfo[] GetById(int startId, int maxRows)
        {
            // GET: api/DTCInfo/50/100
            DTCInfo[] dtc = new DTCInfo[0];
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
                if (WebApiApplication.GetStmt(connStr, out stmt))
                {
                    // The id bound is exclusive. For example, startId 50 with maxRows 100 returns
                    // up to 100 rows with id 51 upward, in id order. Passing the last returned Id
                    // fetches the next page.
                    bool more = stmt.DoSQLFormat("SELECT TOP {0} * FROM dtcevents with (nolock) WHERE id > {1} ORDER BY id",
                              maxRows, startId);
                    if (more)
                    {
                        List<DTCInfo> dtcList = new List<DTCInfo>();
                        while (more)
                        {
                            dtcList.Add(FillDTCInfo(stmt));
                            more = stmt.dbSkip();
                        }
                        dtc = dtcList.ToArray();
                        dtcList.Clear();
                    }
                }
            }
            catch (System.Exception e)
            {
                WebApiApplication.messLog.Flush("DTCInfoController GetByDateRangeDevId() Excp: {0}", e.Message);
                throw;
            }
            finally
            {  // Closing the current RowSet

                // Always closes the statement, whether the query succeeded, returned nothing or
                // threw.
                if (stmt != null) stmt.Close();
            }
            return dtc;
        }
        /// <summary>
        /// Gets DTC records starting at a record ID and at most default 100
        /// </summary>
        /// <param name="startId">Record ID to start search</param>
        /// <returns></returns>
        // GET: api/DTCInfo/5/100
        public DTCInfo[] GetById(int startId)
        {
            return GetById(startId, DEFAULT_MAX_ROWS);
        }
    }
}
