/*
 * Provides the generic base for parsed server replies, along with a type for maintenance notices.
 * Parse creates a T, attaches the raw GameSparks event response and, when that response has no
 * errors, runs the subclass's ParseInner on the response object inside its script data. The
 * subclasses here call base.ParseInner first, so server time and maintenance data are read before
 * their own fields. A reply with errors returns the bare instance, and any exception returns null.
 */
using System;
using GameSparks.Api.Responses;
using GameSparks.Core;
using Talnotor.DataTemplates;
using Talnotor.Extensions.GSHelpers;
using Talnotor.Loggers;
using UnityEngine;

namespace Talnotor.Responses {
    /// <summary>
    /// Holds a maintenance window's start and end times, an active flag and a message; Create
    /// returns null when the reply carries no maintenance object.
    /// </summary>
    public sealed class MaintenanceData {
        public MaintenanceData() { }
        public DateTime MaintenanceStart { get; private set; }
        public DateTime MaintenanceEnd { get; private set; }
        public bool Active { get; private set; }
        public GSData Message { get; private set; }

        public static MaintenanceData Create( GSData data ) {
            if (data!=null) {
                MaintenanceData m = new MaintenanceData ();

                // The times are milliseconds since the Unix epoch: 60000 becomes the epoch plus
                // one minute, and a missing value gives the epoch itself.
                m.MaintenanceStart = new DateTime(1970, 1, 1).AddMilliseconds((double)data.GetLong("start", 0));
                m.MaintenanceEnd = new DateTime(1970, 1, 1).AddMilliseconds((double)data.GetLong("end", 0));
                m.Active = data.GetBoolean("active", false);
                m.Message = data.GetGSData("message");

                return m;
            } else {
                
                return null;
            }
        }
    }

    /// <summary>
    /// Контейнер представляет собой базовый класс для всех ответов.
    /// Содержит поле не параметрированного ответа, а также ошибки, если такие есть.
    /// </summary>
    public class TalnotorResponse<T> where T : class, new() {
        public TalnotorResponse() {
            
        }

        /// <summary>
        /// Флаг, информирующий был успешным запрос или произошла ошибка.
        /// </summary>
        public bool HasErrors { get { return this.RawResponse != null && this.RawResponse.HasErrors; } }

        /// <summary>
        /// Ответ, полученный из GameSparks.
        /// </summary>
        public LogEventResponse RawResponse { get; private set; }
        
        public long ServerTime { get; private set; }
        public MaintenanceData MaintenanceData { get; protected set; }



        /// <summary>
        /// Reads the fields that every reply shares; the cast to T works because each subclass
        /// passes its own type as T.
        /// </summary>
        protected virtual T ParseInner( GSData data ) {
            ServerTime = data.GetLong("serverTime", 0);
            this.MaintenanceData = MaintenanceData.Create(data.GetGSData("maintenance"));

            return this as T;
        }

        /// <summary>
        /// Parse the specified response.
        /// </summary>
        /// <param name="response">Response.</param>
        public static T Parse( LogEventResponse response ) {
            try {
                T result = new T();
                // The new T is viewed through the base type so that Parse can use the private
                // RawResponse setter.
                var x_result = (result as TalnotorResponse<T>);
                x_result.RawResponse = response;

                if (x_result.HasErrors) {
                    Debug.LogWarning( string.Format("Request completed with error(s). Request id: {0}. Error message: {1}", x_result.RawResponse.RequestId, x_result.RawResponse.Errors.JSON) );
                }

                // если GS вернул ошибку - сразу маскируем это
                if (x_result.HasErrors) {
                    return result;
                }

                // The payload sits under the response key of the script data, and ParseInner
                // receives that object rather than the whole script data.
                return x_result.ParseInner(response.ScriptData.GetGSData("response"));
            }catch(Exception e) {
                Debug.LogError("Error in TalnotorResponse:Parse object:" + e.Message);
                Debug.LogException(e);
                return null;
            }
        }
    }
}
