/*
 * Wraps a GameSparks LogEventRequest with an event key and a typed callback. Subclass constructors
 * call the protected constructor, which creates the request, sets the key and adds the callback;
 * then they add their attributes. SendRequest sends the request only when allowed. ProceedResponse
 * parses the reply into T and hands it first to the manager, then to OnResponse.
 */
using Talnotor.Extensions;
using Talnotor.Helpers;
using Talnotor.Responses;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using UnityEngine;
using System;

namespace Talnotor.Requests
{
    public class TalnotorRequest<T> where T : class, new()
    {
        protected LogEventRequest request;

        protected TalnotorRequest( string eventName, Action<T> callback ) : this()
        {
            SetEvent( eventName ).SetCallback( callback );
        }

        /// <summary>
        /// Starts as a no-op, so += and invoking work even when no callback is added. Field
        /// initializers run before constructor bodies, so SetCallback can already extend it.
        /// </summary>
        public Action<T> OnResponse = ( _ ) => { };

        public TalnotorRequest()
        {
            request = new LogEventRequest();
        }

        public virtual ERequestType Type
        {
            get
            {
                return ERequestType.Regular;
            }
        }

        public void SendRequest()
        {
            // Special requests skip the login and version check. Any other request that fails it
            // is dropped with a warning, and no callback fires.
            if( ( GameSparksManager.IsLogged && GameSparksManager.ValidVersion ) || Type == ERequestType.Special )
            {
                // Hook that lets subclasses add attributes just before sending.
                SetData();
                request.Send( ProceedResponse );
            }
            else
            {
                Debug.LogWarning( "<color=yellow>[TalnotorRequest]</color> Unauthorized request.\nType: " +
                    GetType().Name + ". Kindly check" );
            }
        }

        protected virtual void SetData()
        {

        }

        protected virtual void ProceedResponse( LogEventResponse response )
        {
            var responseTemplate = TalnotorResponse<T>.Parse( response );

            // The manager sees the parsed response before the caller's callbacks do.
            if( GameSparksManager.Instance != null ) GameSparksManager.Instance.OnResponse( responseTemplate );
            OnResponse.SafeInvoke( responseTemplate );
        }

        public TalnotorRequest<T> SetEvent( string eventName )
        {
            request.SetEventKey( eventName );
            return this;
        }

        public TalnotorRequest<T> SetCallback( Action<T> callback )
        {
            if( callback != null )
            {
                OnResponse += callback;
            }
            return this;
        }
    }

}
