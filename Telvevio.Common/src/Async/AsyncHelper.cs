using System;
using System.Reflection;

namespace Telvevio.Common.Async
{
    /// <summary>
    /// This class contains the output arguments returned from completion
    /// routine as the result of a background asynchronous operation.
    /// </summary>
    public class AsyncHelperCallBackArgs
    {
        private readonly AsyncHelperCallBack _callBack;
        /// <summary>
        /// Only one of _error and _returnValue is set by each constructor. The other keeps its
        /// default of null.
        /// </summary>
        private readonly Exception _error;
        private readonly MethodInfo _method;
        private readonly object _returnValue;
        private readonly object _sender;

        /// <summary>
        /// CallbackArgs holding methodinfo, exception or return value
        /// </summary>
        public AsyncHelperCallBackArgs(Delegate d, AsyncHelperCallBack cb, Object value)
        {
            // Target is null when the delegate refers to a static method, so Sender is null then.
            _sender = d.Target;
            _method = d.Method;
            _callBack = cb;
            // The value is null when the invoked method returns void, so a null ReturnValue alone
            // does not show that a result was produced.
            _returnValue = value;
        }

        /// <summary>
        /// CallbackArgs holding methodinfo, exception or return value
        /// </summary>
        public AsyncHelperCallBackArgs(Delegate d, AsyncHelperCallBack cb, Exception e)
        {
            // With this constructor, ReturnValue stays null and Error is the only outcome.
            _sender = d.Target;
            _method = d.Method;
            _callBack = cb;
            _error = e;
        }

        /// <summary>
        /// Get the callback method being invoked.
        /// </summary>
        public AsyncHelperCallBack CallBack
        {
            // This is the same callback passed to RunAsync. The completion routine invokes it only
            // when it is not null, on the thread pool thread that ran the operation rather than
            // the caller's thread.
            get { return _callBack; }
        }

        /// <summary>
        /// Get the exception that occured during background operation.
        /// </summary>
        public Exception Error
        {
            // Error is null on success. An exception thrown by the invoked method arrives wrapped
            // in a TargetInvocationException, with the original in InnerException.
            get { return _error; }
        }

        /// <summary>
        /// Get the methodinfo back from delegate.
        /// </summary>
        public MethodInfo Method
        {
            get { return _method; }
        }

        /// <summary>
        /// Return the result from background operation.
        /// </summary>
        public Object ReturnValue
        {
            get { return _returnValue; }
        }

        /// <summary>
        /// Get the object associated with delegate.
        /// </summary>
        public Object Sender
        {
            // This is the delegate's target object, not the sender argument passed to
            // FireAsyncEvents.
            get { return _sender; }
        }
    }

    /// <summary>
    /// This delegate represents the definition for Asynchronous Callback function
    /// to handle the callback from a background operation routine running on
    /// a different thread.
    /// </summary>
    /// <remarks>
    /// Use the delegate as callback to the operation running asynchronously.
    /// </remarks>
    public delegate void AsyncHelperCallBack(AsyncHelperCallBackArgs args);

    /// <summary>
    /// This class helps in invoking any delegates (event handlers)
    /// asynchronously on a thread from thread pool.
    /// The operations using the thread from threadpool cannot update
    /// user controls directly thus this should be used to run
    /// background operations and notify through callback.
    /// </summary>
    public static class AsyncHelper
    {
        // Singleton Instance of the delegate wrapper used
        // to for async invokation
        private static readonly DelegateWrapper _wrapperInstance = InvokeWrappedDelegate;

        // Singleton instance of AsyncCallback to handle the return call
        private static readonly AsyncCallback _callback = EndWrapperInvoke;

        /// <summary>
        /// Fire events that has delegates asynchronously.
        /// </summary>
        /// <param name="handler"></param>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        /// <param name="target"></param>
        /// <param name="callBack"></param>
        public static void FireAsyncEvents(Delegate handler, Object sender, EventArgs args, Object target = null, AsyncHelperCallBack callBack = null)
        {
            // Now asynchronously invoke all delegates
            foreach (var eh in handler.GetInvocationList())
            {
                // If the target argument is provided than use that else execute
                // the complete delegate list
                if (target == null || target == eh.Target)
                    RunAsync(eh, callBack, sender, args);
            }
        }

        /// <summary>
        /// Run method references asynchronously
        /// </summary>
        /// <param name="d">Delegate instance holding method reference (typically event handlers)</param>
        /// <param name="cb">Optional callback method to be invoked once an asychronous method is finished </param>
        /// <param name="args">Arraylist of argument list to the method reference</param>
        public static void RunAsync(Delegate d, AsyncHelperCallBack cb, params Object[] args)
        {
            // Invoke the wrapper that dynamically invokes method asynchronously
            _wrapperInstance.BeginInvoke(d, cb, args, _callback, _wrapperInstance);
        }

        // AsyncCallBack method that usually is invoked by callback to indicate
        // the thread operation that was run in background has completed.
        private static void EndWrapperInvoke(IAsyncResult ar)
        {
            // End the invoke on the wrapper
            var args = ((DelegateWrapper) ar.AsyncState).EndInvoke(ar);

            // Cleanup the wait handle
            ar.AsyncWaitHandle.Close();

            // If there is a passed callback to that was supplied during call
            // to run the thread asynchronously then call it with the response
            // args
            if (args.CallBack != null)
                args.CallBack(args);
        }

        // Internal method that wraps the delegate call
        private static AsyncHelperCallBackArgs InvokeWrappedDelegate(Delegate d, AsyncHelperCallBack cb, object[] args)
        {
            // Every failure is turned into a result object instead of escaping. Because of this,
            // EndInvoke in the completion routine does not rethrow, and the callback always
            // receives args.
            try
            {
                // DynamicInvoke checks args against the method signature at run time. A wrong
                // count or type fails here and is reported through Error like any other exception.
                return new AsyncHelperCallBackArgs(d, cb, d.DynamicInvoke(args));
            }
            catch (Exception e)
            {
                // This path also covers argument mismatches, such as a handler receiving sender
                // and args when it expects a different signature.
                return new AsyncHelperCallBackArgs(d, cb, e);
            }
        }

        // Define the delegate that will be called to make the background call to
        // any operation wrapped by it        
        private delegate AsyncHelperCallBackArgs DelegateWrapper(Delegate d, AsyncHelperCallBack cb, Object[] args);
    }
}
