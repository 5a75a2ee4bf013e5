/*
 * Contract for a pooled object that can be released, optionally by force, and raises BecameUnused.
 * Two flags report whether it may be pooled and whether it may be released.
 */
using System;

namespace com.lordazo.DRAROLOR.Utils.Pool
{
    public interface IReusable
    {
        bool IsNotPoolable { get; }
        event EventHandler BecameUnused;
        void Release( bool force = false );
        bool isReleasable { get; }
    }
}
