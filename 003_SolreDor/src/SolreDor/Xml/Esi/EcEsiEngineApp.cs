/*
 * Keeps a multicast notification delegate that handlers can join or leave from several threads
 * without a lock. Notify raises it with an engine code and arguments. The class also creates
 * config devices bound to this instance.
 */
using System;
using System.Threading;

namespace SolreDor.Xml.Esi
{
    public class EcEsiEngineApp
    {
        public delegate void NotificationHandler( EcEsiEngineCode code, params object[] args );

        NotificationHandler NotificationEvent;

        /// <summary>
        /// This is a lock-free add that builds the combined delegate from a snapshot. It stores it
        /// only if the field still holds that snapshot and otherwise retries with the newer value,
        /// so concurrent adds are not lost.
        /// </summary>
        internal void AddNotification( NotificationHandler handler )
        {
            NotificationHandler current = NotificationEvent;
            NotificationHandler original;
            do
            {
                original = current;
                var combined = (NotificationHandler)Delegate.Combine( original, handler );
                current = Interlocked.CompareExchange( ref NotificationEvent, combined, original );
            } while( current != original );
        }

        /// <summary>
        /// Uses the same compare-and-retry loop as AddNotification. Removing a handler that is not
        /// subscribed leaves the delegate unchanged.
        /// </summary>
        internal void RemoveNotification( NotificationHandler handler )
        {
            NotificationHandler current = NotificationEvent;
            NotificationHandler original;
            do
            {
                original = current;
                var remaining = (NotificationHandler)Delegate.Remove( original, handler );
                current = Interlocked.CompareExchange( ref NotificationEvent, remaining, original );
            } while( current != original );
        }

        public void Notify( EcEsiEngineCode code, params object[] args )
        {
            // Copying the field first means a removal on another thread between the check and the
            // call cannot turn the call into a null invocation.
            NotificationHandler handler = NotificationEvent;
            if( handler != null )
            {
                handler( code, args );
            }
        }

        internal EcEsiConfigDevice CreateConfigDevice()
        {
            return new EcEsiConfigDevice( this );
        }
    }
}
